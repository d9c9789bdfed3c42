// Stand-in for the Everyplay SDK: the video recording service and its face camera.
// Not the SDK's code: written from MIO's calls. It keeps the state that each call sets.
using System;
using System.Collections.Generic;

/// <summary>
/// Show only prints and sets shown here. The real SDK opens its video page.
/// </summary>
public class Everyplay
{
	public enum FaceCamPreviewOrigin { TopLeft, TopRight, BottomLeft, BottomRight }

	public static bool recording, sessionRunning, permissionGranted, audioOnly, previewVisible, retina = true, shown;
	public static FaceCamPreviewOrigin previewOrigin = FaceCamPreviewOrigin.TopLeft;
	public static int previewX, previewY;
	public static Dictionary<string, object> metadata = new Dictionary<string, object>();

	// the service's video page
	public static void Show ()
	{
		Console.WriteLine("Everyplay: video page");
		shown = true;
	}

	public static void StartRecording () { recording = true; }
	public static void StopRecording () { recording = false; }
	public static bool IsRecording () { return recording; }
	public static void SetMetadata (string key, object val) { metadata[key] = val; }

	// permission is granted once requested
	public static bool FaceCamIsRecordingPermissionGranted () { return permissionGranted; }
	public static void FaceCamRequestRecordingPermission () { permissionGranted = true; }
	public static bool FaceCamIsSessionRunning () { return sessionRunning; }
	public static void FaceCamStartSession () { sessionRunning = true; }
	public static void FaceCamStopSession () { sessionRunning = false; }
	public static void FaceCamSetAudioOnly (bool flg) { audioOnly = flg; }
	public static void FaceCamSetPreviewVisible (bool flg) { previewVisible = flg; }
	public static void FaceCamSetPreviewOrigin (FaceCamPreviewOrigin origin) { previewOrigin = origin; }
	public static void FaceCamSetPreviewPositionX (int x) { previewX = x; }
	public static void FaceCamSetPreviewPositionY (int y) { previewY = y; }
	public static void FaceCamSetPreviewScaleRetina (bool flg) { retina = flg; }
}
