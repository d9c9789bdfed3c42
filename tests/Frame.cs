using UnityEngine;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: an empty scene, a temporary persistentDataPath, the example's scene, one frame run
public static class Frame
{
	public static void Fresh ()
	{
		Host.NewScene();
		// A new random folder gives PlayerPrefs a new file path, so it reloads empty and never
		// keeps an earlier test's values.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ProgramTests", Path.GetRandomFileName());
		Application.platform = RuntimePlatform.Android;
		Application.systemLanguage = SystemLanguage.English;
		Scene.Build();
		Run(0.02f);
	}

	// frames of 1/50 s
	public static void Run (float sec)
	{
		// The 0.001 slack stops float drift from adding a frame, so Run(0.2f) always steps exactly
		// 10 times.
		for (float t = 0f; t < sec - 0.001f; t += 0.02f) { Host.Step(0.02f); }
	}

	// the mouse at a screen point, pressed or not, for one frame
	public static void Mouse (float x, float y, bool pressed)
	{
		Input.mousePosition = new Vector3(x, y, 0f);
		Input.SetMouseButton(0, pressed);
		Host.Step(0.02f);
	}
}
