// Stand-in for Unity (UnityEngine): Application, PlayerPrefs and WWW.
// Not Unity's code: written from what src/ calls. The setters are the host's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "Program");

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string bundleIdentifier { get; set; } = "com.Company.ProductName";

		// the folder is made when first used
		public static string persistentDataPath {
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}

		// the device's browser: the last address it was given
		public static string openedURL { get; private set; }

		/// <summary>
		/// This only prints and records the address. Unity opens the device's browser here.
		/// </summary>
		public static void OpenURL (string url)
		{
			Console.WriteLine("Open URL: " + url);
			openedURL = url;
		}
	}

	// kept in a file under persistentDataPath: written by Save and when the game quits
	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string file;

		static Dictionary<string, string> Data {
			get {
				string f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (f != file) {
					file = f;
					data = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
				}
				return data;
			}
		}

		public static void SetInt (string key, int value) { Data[key] = "i" + value; }
		public static int GetInt (string key, int defaultValue = 0)
		{
			string v;
			return Data.TryGetValue(key, out v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
		}
		public static void SetString (string key, string value) { Data[key] = "s" + value; }
		public static string GetString (string key, string defaultValue = "")
		{
			string v;
			return Data.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue;
		}
		public static bool HasKey (string key) { return Data.ContainsKey(key); }
		public static void Save ()
		{
			var d = Data;
			File.WriteAllText(file, JsonSerializer.Serialize(d));
		}

		// written to the file it was read from; read anew when next used
		internal static void Quit ()
		{
			if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(data));
			file = null;
		}
	}

	// downloads http(s):// and file:// in the background
	public class WWW
	{
		static HttpClient client = new HttpClient();

		float done;
		byte[] data = new byte[0];

		public string error { get; private set; }

		public WWW (string url)
		{
			Task.Run(() => {
				try {
					var uri = new Uri(url);
					data = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : client.GetByteArrayAsync(uri).Result;
				} catch (Exception e) {
					error = (e.InnerException ?? e).Message;
				}
				Volatile.Write(ref done, 1f);
			});
		}

		// reaches 1 when done, failed or not
		public float progress { get { return Volatile.Read(ref done); } }
		public byte[] bytes { get { return data; } }

		public void LoadImageIntoTexture (Texture2D tex) { tex.LoadImage(data); }

		public static string EscapeURL (string s) { return WebUtility.UrlEncode(s); }
	}
}
