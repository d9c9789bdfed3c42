using UnityEngine;
using UnityEngine.UI;
using System.IO;

//--------------------------------
//
//  The start: the host's part. Builds the scene, then drives the framework for a few seconds
//  as a game would and prints what came back.
//
//--------------------------------
public static class Example
{
	static void Main ()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ProgramExample");
		Application.platform = RuntimePlatform.Android;
		Application.bundleIdentifier = "com.example.program";
		Host.NewScene();
		Scene.Build();
		Run(0.1f);

		//Screenshot, shown on a signboard, then saved
		MIO.TakeScreenShot();
		Run(0.02f);
		MonoBehaviour.print("Screenshot taken: " + MIO.EndOfTakeScreenShot() + ", " + MIO.captureTexture.width + "x" + MIO.captureTexture.height);
		MIO.DispScreenShot(new Vector3(0.5f, 0.5f, 10f), new Vector3(0.3f, 0.7f, 10f), 0.5f, 0f, true);
		Run(1.5f);
		MonoBehaviour.print("Signboard at " + MIO.scrSignboard.transform.position + ", scale " + MIO.scrSignboard.transform.localScale + ", period " + MIO.scrSignboard.IsPeriod);
		MIO.SaveCaptureImage();
		MonoBehaviour.print("Saved " + new FileInfo(MIO.captureFileName).Length + " bytes");
		MIO.DestroyScreenShot();

		//Review: the count reaches zero, the dialog opens, "Review" is pressed
		MIO.SaveCountForReview(1);
		MIO.DispReviewDialog();
		Run(0.6f);
		GameObject btn = GameObject.Find("Button_01");
		MonoBehaviour.print("Dialog: \"" + GameObject.Find("TextMessage").GetComponent<Text>().text + "\" [" + btn.transform.FindChild("Text").GetComponent<Text>().text + "]");
		btn.GetComponent<Button>().onClick.Invoke();
		MIO.ReviewInSwitch();
		Run(0.6f);
		MonoBehaviour.print("Dialog closed: " + (MUI.scrDialog == null) + ", review count " + MIO.countForReview);
		MonoBehaviour.print("Tweet: " + MIO.GetUrlTwitter(MIO.GetDefaultTweet()));
		Host.NewScene();
	}

	//frames of 1/50 s
	static void Run (float sec)
	{
		for (float t = 0f; t < sec; t += 0.02f) { Host.Step(0.02f); }
	}
}
