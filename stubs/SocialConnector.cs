// Stand-in for the SocialConnector plug-in: the device's share sheet.
// Not the plug-in's code: written from MIO's calls. It prints what is shared and keeps the last share.
using System;

public class SocialConnector
{
	public static string lastText, lastUrl, lastImagePath;

	public static void Share (string text, string url)
	{
		Share(text, url, null);
	}

	public static void Share (string text, string url, string textureUrl)
	{
		Console.WriteLine("Share: " + text + " " + url + (textureUrl == null ? string.Empty : " [" + textureUrl + "]"));
		lastText = text;
		lastUrl = url;
		lastImagePath = textureUrl;
	}
}
