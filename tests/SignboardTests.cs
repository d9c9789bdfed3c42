/*
 * Drives the Signboard animation timeline and the screenshot display built on it, on a 640x960
 * screen. Boards come from the Signboard_XY prefab, and actions are queued with Add calls at times
 * counted from Init. Frame.Run then advances time, after which the tests read position, scale,
 * rotation, tint, the screen fade and the clips played by the System object's sound source.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using Xunit;

public class SignboardTests
{
	/// <summary>
	/// Vectors count as near within a distance of 0.05, and colours when their summed channel
	/// differences stay under 0.05.
	/// </summary>
	static void Near (Vector3 e, Vector3 a) { Assert.True((e - a).magnitude < 0.05f, e + " " + a); }
	static void Near (Color e, Color a) { Assert.True(Mathf.Abs(e.r - a.r) + Mathf.Abs(e.g - a.g) + Mathf.Abs(e.b - a.b) + Mathf.Abs(e.a - a.a) < 0.05f, e + " " + a); }

	// "System": 0 Sound's, 1 Music's
	static AudioSource Aud (int i) { return GameObject.Find("System").GetComponents<AudioSource>()[i]; }
	/// <summary>
	/// The names of the clips the sound source has played, in order and joined by commas.
	/// </summary>
	static string Played () { return string.Join(",", Aud(0).played.Select(c => c.name)); }

	// on a 640x960 screen
	static void Fresh ()
	{
		// The screen size is set before the fresh frame is built.
		Screen.width = 640;
		Screen.height = 960;
		Frame.Fresh();
	}

	static Signboard Board ()
	{
		var s = (Object.Instantiate(Resources.Load("PreFab/Signboard/Signboard_XY")) as GameObject).GetComponent<Signboard>();
		s.Init();
		return s;
	}

	// press, release
	static bool Up (Signboard s, float x, float y)
	{
		// Presses at (x, y) and then releases, so CheckMouseButtonUp sees a release at that point.
		Frame.Mouse(x, y, true);
		Input.SetMouseButton(0, false);
		return s.CheckMouseButtonUp(0);
	}

	[Fact]
	public void ScreenShotIsSavedWithTheWaterMarkAndDestroyed ()
	{
		Fresh();
		MIO.TakeScreenShot();
		// The capture finishes only after a step.
		Assert.False(MIO.EndOfTakeScreenShot());
		Host.Step(0.02f);
		Assert.True(MIO.EndOfTakeScreenShot());
		MIO.SaveCaptureImage();
		var png = new Texture2D(2, 2);
		Assert.True(png.LoadImage(File.ReadAllBytes(MIO.captureFileName)));
		int w = png.width, ww = MIO.waterMark.width, wh = MIO.waterMark.height;
		Color[] p = png.GetPixels();
		Color bg = Camera.main.backgroundColor;
		bg.a = 1f;
		// white on the lower right corner, the background beside it and elsewhere
		Near(Color.white, p[w - 1]);
		// GetPixels starts at the bottom row, so this index is the top-left pixel of a watermark
		// placed in the lower-right corner.
		Near(Color.white, p[(wh - 1) * w + w - ww]);
		// These are the pixel just left of the watermark, the one just above it on the right edge,
		// the bottom-left corner and the top-right corner.
		foreach (int i in new[] { w - ww - 1, wh * w + w - 1, 0, p.Length - 1 }) { Near(bg, p[i]); }
		Texture2D pic = MIO.pictureTexture, cap = MIO.captureTexture;
		MIO.DestroyCaptureImage();
		Host.Step(0.02f);
		Assert.False(File.Exists(MIO.captureFileName));
		// == null is true for destroyed Unity objects, while the cast to object shows the
		// references still exist, so both textures were destroyed.
		Assert.True(pic == null && cap == null && (object)pic != null);
		MIO.SaveCaptureImage();     // nothing captured: no file
		Assert.False(File.Exists(MIO.captureFileName));
	}

	[Fact]
	public void DispScreenShotFadesInMovesTurnsSoundsAndLoopsItsZoom ()
	{
		Fresh();
		MIO.TakeScreenShot();
		Host.Step(0.02f);
		// sc is half the view width, 10/3, and at the picture's 2:3 ratio it is 5 tall.
		Vector3 a = new Vector3(0.5f, 0.5f, 5f), b = new Vector3(0.2f, 0.8f, 5f), sc = new Vector3(10f / 3f, 5f, 1f);
		MIO.DispScreenShot(a, b, 0.5f, 0f, true);
		Signboard old = MIO.scrSignboard;
		MIO.DispScreenShot(a, b, 0.5f, 0f, true);   // replaces the first
		Signboard s = MIO.scrSignboard;
		Renderer r = s.GetComponent<Renderer>();
		Assert.Same(MIO.pictureTexture, r.material.mainTexture);
		Near(sc, s.transform.localScale);   // half the screen wide, as the picture
		Frame.Run(0.3f);
		// By 0.3 s the replaced board has been destroyed.
		Assert.True(old == null);
		Assert.Same(s.gameObject, GameObject.Find("DispCapture"));
		Assert.True(r.enabled);
		Assert.InRange(r.material.GetColor("_TintColor").a, 0.05f, 0.45f);
		Assert.Equal("", Played());
		// By 1.02 s the board has faded in to a half tint, moved to b, turned to within 10° of
		// upright, and played its sound.
		Frame.Run(0.72f);
		Near(new Color(0.5f, 0.5f, 0.5f, 0.5f), r.material.GetColor("_TintColor"));
		Near(Camera.main.ViewportToWorldPoint(b), s.transform.position);
		Near(Vector3.forward, s.transform.localRotation * Vector3.forward);
		// Adding 10 and wrapping into 0..360 puts an angle within ±10° of zero into 0..20.
		Assert.InRange(Mathf.Repeat(s.transform.eulerAngles.z + 10f, 360f), 0f, 20f);
		Assert.Equal("DISP_CAPTURE", Played());
		Assert.True(s.IsPeriod);
		// zoomed in at 4 s: the zoom of 1..3 s loops
		Frame.Run(3f);
		Assert.True(sc.x * 1.02f < s.transform.localScale.x);
		MIO.DestroyScreenShot();
		Host.Step(0.02f);
		Assert.Null(GameObject.Find("DispCapture"));
		// without a fit the zoom keeps the picture's own size
		MIO.DispScreenShot(a, b, 0f, 0f, true);
		Frame.Run(2.5f);
		Assert.True(0.9f < MIO.scrSignboard.transform.localScale.y);

		// XZ: the camera looks down, the picture turns round y, no zoom without flgAnm
		MUI.planeMode = MUI.PLANE.XZ;
		try {
			Transform cam = Camera.main.transform;
			cam.position = new Vector3(0f, 10f, 0f);
			cam.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
			MIO.DispScreenShot(a, b, 0f, 0.5f, false);
			s = MIO.scrSignboard;
			Frame.Run(3f);
			Near(Camera.main.ViewportToWorldPoint(b), s.transform.position);
			Near(new Vector3(0f, 1f, 0f), s.transform.localRotation * new Vector3(0f, 1f, 0f));
			Assert.InRange(Mathf.Repeat(s.transform.eulerAngles.y + 10f, 360f), 0f, 20f);
			// In XZ the picture's height lies along z, so the scale is 10/3 by 1 by 5.
			Near(new Vector3(10f / 3f, 1f, 5f), s.transform.localScale);
		} finally {
			MUI.planeMode = MUI.PLANE.XY;
		}
	}

	[Fact]
	public void Signboard3DRunsEveryActionOfItsTimeline ()
	{
		Fresh();
		Signboard s = Board();
		Renderer r = s.GetComponent<Renderer>();
		// Registered under the name that AddMaterial("Red") loads at 0.45 s.
		var red = new Material(Resources.Load("Material/BalloonTail") as Material);
		red.mainTexture = new Texture2D(2, 2);
		Host.SetAsset("Material/Signboard/Red", red);
		GUITexture fade = GameObject.Find("System").transform.FindChild("ScreenFade").GetComponent<GUITexture>();
		s.Init(new Vector3(0.5f, 0.5f, 10f));
		Assert.False(r.enabled);
		// At depth 10 the view is 20/3 by 10, so a fit of 0.5 by Y gives 5, and by X gives 10/3.
		s.SetScaleFitY(0.5f);
		Near(new Vector3(5f, 5f, 1f), s.transform.localScale);
		s.SetScaleFitX(0.5f);
		Vector3 sc = new Vector3(10f / 3f, 10f / 3f, 1f);
		Near(sc, s.transform.localScale);
		s.AddFadeIn(0f, 0.2f);
		s.AddMove(0f, 0.4f, new Vector3(1f, 1f, 10f), Signboard.SMOOTH_MODE.LERP);
		s.AddZoom(0f, 0.4f, 2f);
		s.AddRotate(0f, 0.4f, new Vector3(0f, 0f, 90f));
		s.AddTailMove(0.05f, 0.2f, new Vector3(1f, -2f, 0f), 0.3f, Color.white, Color.black);
		s.AddScreenFadeOut(0.05f, 0.2f, Color.black);
		s.AddSound(0.1f, Game.SE.START);
		s.AddSound(0.1f, Sound.SE.CLICK);
		s.AddMusic(0.1f, Game.BGM.TITLE);
		s.AddMusicPitch(0.2f, Game.BGM.TITLE, 1.5f, 0.5f);
		s.AddColor(0.4f, 0.2f, Color.white);
		s.AddMaterial(0.45f, "Red");
		s.AddStack(0.5f);
		s.AddScreenFlash(0.5f, 0.2f, Color.white);
		s.AddTailBack(0.6f, 0.1f);
		s.AddScreenFlash(0.85f);
		s.AddFadeOut(0.9f, 0.2f);
		s.AddPeriod(1f);
		s.AddScreenFadeIn(1f, 0.3f, new Color(1f, 0f, 0f));
		s.AddEnd(1.3f);
		Frame.Run(0.3f);
		Assert.True(r.enabled);
		Near(new Color(0.5f, 0.5f, 0.5f, 0.5f), r.material.GetColor("_TintColor"));
		// The start is the view centre and the target the top-right corner, (10/3, 5); 3/4 of that
		// is (2.5, 3.75).
		Near(new Vector3(2.5f, 3.75f, 0f), s.transform.position);   // LERP: 3/4 of the way
		LineRenderer tail = s.GetComponent<LineRenderer>();
		// The tail runs from 0.05 s to 0.25 s, so at 0.3 s its end sits at the target with its
		// root on the board.
		Near(new Vector3(1f, -2f, 0f), tail.GetPosition(0));
		Near(s.transform.position, tail.GetPosition(1));
		Assert.True(fade.enabled);
		Near(Color.black, fade.color);
		Assert.Equal("START,CLICK", Played());
		AudioSource m = Aud(1);
		Assert.True(m.isPlaying && m.clip.name == "TITLE" && m.pitch == 1.5f && m.volume == 0.5f);
		// The move, zoom and rotation ended at 0.4 s, and zoom 2 doubles sc. The white colour ran
		// from 0.4 s to 0.6 s and the red material arrived at 0.45 s. Stack at 0.5 s stored the
		// base position and size, and the tail was withdrawn from 0.6 s.
		Frame.Run(0.5f);    // 0.8 s
		Near(new Vector3(10f / 3f, 5f, 0f), s.transform.position);
		Near(sc * 2f, s.transform.localScale);
		Assert.Equal(90f, s.transform.eulerAngles.z, 1);
		Near(Color.white, r.material.GetColor("_TintColor"));
		Assert.Same(red.mainTexture, r.material.mainTexture);
		Near(s.transform.position, s.basePosition);
		Near(sc * 2f, s.baseSize);
		Assert.Null(s.GetComponent<LineRenderer>());
		Assert.True(fade.enabled && fade.color.b == 1f);   // flashing white
		Frame.Run(0.15f);   // 0.95 s
		Assert.False(fade.enabled);
		Assert.InRange(r.material.GetColor("_TintColor").a, 0.1f, 0.45f);
		// Fade-out ended at 1.1 s, Period was reached at 1.0 s, and the red screen fade-in from
		// 1.0 s is part way.
		Frame.Run(0.25f);   // 1.2 s
		Assert.False(r.enabled);
		Assert.True(s.IsPeriod && s.gameObject.activeSelf);
		Assert.True(fade.enabled && fade.color.b == 0f);
		Assert.InRange(fade.color.a, 0.1f, 0.9f);
		// Past End at 1.3 s the board is finished and deactivated.
		Frame.Run(0.2f);    // 1.4 s
		Assert.True(s.IsBattiEnd && !s.gameObject.activeSelf && !s.enabled);
		Assert.False(fade.enabled);
	}

	[Fact]
	public void GuiSignboardFitsAnchorsFadesAndTakesAReleaseOnItsRect ()
	{
		Fresh();
		var g = new GameObject("Board", typeof(GUITexture), typeof(Signboard));
		Signboard s = g.GetComponent<Signboard>();
		GUITexture t = g.GetComponent<GUITexture>();
		s.SetTexture(new Texture2D(2, 1));
		s.Init(new Vector3(0.5f, 0.5f, 0f));
		Assert.False(t.enabled);
		// 2:1 round the centre: 320x160 px by X, 480x240 px by Y
		s.SetScaleFitX(0.5f);
		Assert.True(Up(s, 161f, 559f));
		Assert.False(Up(s, 159f, 480f));
		Assert.False(Up(s, 320f, 561f));
		// A quarter of 960 is 240 high and so 480 wide, spanning x 80..560 and y 360..600.
		s.SetScaleFitY(0.25f);
		Assert.True(Up(s, 81f, 599f));
		Assert.False(Up(s, 320f, 601f));
		// With MiddleLeft the left edge is at x 320, so the board spans x 320..800.
		s.SetAnchor(TextAnchor.MiddleLeft);     // its left edge on the point
		Assert.True(Up(s, 790f, 480f));
		Assert.False(Up(s, 310f, 480f));
		s.Init(new Vector3(0.5f, 0.5f, 0f));    // the timeline counts from Init
		s.AddFadeIn(0f, 0.2f);
		s.AddMove(0f, 0.2f, new Vector3(0.2f, 0.3f, 0f));
		s.AddColor(0.3f, 0.1f, Color.white);
		s.AddFadeOut(0.5f, 0.1f);
		// At 0.1 s the 0.2 s fade-in is half done.
		Frame.Run(0.1f);
		Assert.InRange(t.color.a, 0.05f, 0.45f);
		// At 0.45 s the move and the white colour, which ended at 0.4 s, are both complete.
		Frame.Run(0.35f);
		Near(new Vector3(0.2f, 0.3f, 0f), g.transform.position);   // in screen fractions
		Near(Color.white, t.color);
		// At 0.7 s the fade-out from 0.5 s to 0.6 s has ended and the texture is hidden.
		Frame.Run(0.25f);
		Assert.False(t.enabled);
	}

	[Fact]
	public void SignboardLoopsBackToItsLabel ()
	{
		Fresh();
		Signboard a = Board(), b = Board(), c = Board();
		// a: CANCEL, then CLICK looped for ever; b: START looped twice
		a.AddSound(0.05f, Sound.SE.CANCEL);
		a.AddLabel(0.1f, "L");
		a.AddSound(0.15f, Sound.SE.CLICK);
		a.AddLoop(0.2f, "L");
		b.AddLabel(0.1f, "L");
		b.AddSound(0.15f, Game.SE.START);
		// With a count of 2, START plays once on the way through and twice more after jumping
		// back.
		b.AddLoop(0.2f, "L", 2);
		// c: 41 actions, no room for the last
		for (int i = 0; i < 41; i++) { c.AddSound(0f, i < 40 ? Sound.SE.DISP_CAPTURE : Sound.SE.CANCEL); }
		Frame.Run(3f);
		string[] p = Played().Split(',');
		// Only a's CANCEL plays, so c's 41st action never runs.
		Assert.Single(p, "CANCEL");
		Assert.Equal(40, p.Count(n => n == "DISP_CAPTURE"));
		Assert.InRange(p.Count(n => n == "CLICK"), 20, 30);
		Assert.Equal(3, p.Count(n => n == "START"));	// once, then twice again
	}

	[Fact]
	public void SignboardEasesInReverseFitsTheScreenAndFadesOutOnce ()
	{
		Fresh();
		Signboard s = Board(), f = Board(), w = Board(), h = Board();
		Renderer r = s.GetComponent<Renderer>(), fr = f.GetComponent<Renderer>();
		Vector3 at = s.transform.position, to = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 10f)), sc = s.transform.localScale;
		// reverse over 2 s: half way at 1 s
		s.AddMove(0f, 2f, new Vector3(1f, 1f, 10f), Signboard.SMOOTH_MODE.SMOOTH_STEP_REVERSE);
		s.AddZoom(0f, 2f, 3f, Signboard.SMOOTH_MODE.SMOOTH_STEP_REVERSE);
		s.AddRotate(0f, 2f, new Vector3(0f, 0f, 90f), Signboard.SMOOTH_MODE.SMOOTH_STEP_REVERSE);
		s.AddColor(0f, 0f, new Color(1f, 0f, 0f));	// a fresh board does not fade out over it
		f.FadeIn(0.2f, 0.2f);
		Frame.Run(1f);
		Near((at + to) / 2f, s.transform.position);
		// Half of a zoom from 1 to 3 is 2, and half of 90° is 45.
		Near(sc * 2f, s.transform.localScale);
		Assert.Equal(45f, s.transform.eulerAngles.z, 1);
		Near(new Color(1f, 0f, 0f), r.material.GetColor("_TintColor"));
		Frame.Run(0.6f);	// shown 0.2 s, faded out over 1 s, and no more
		Assert.False(fr.enabled);
		Assert.Equal(0f, fr.material.GetColor("_TintColor").a);
		// wider or taller than the screen (20/3 x 10): fitted, its ratio kept
		w.SetScale(new Vector3(10f, 1f, 1f));
		h.SetScale(new Vector3(1f, 20f, 1f));
		Vector3 dw = w.transform.localScale, dh = h.transform.localScale;
		w.SetScaleAdjustInScreen(new Vector2(0f, 0f));
		h.SetScaleAdjustInScreen(new Vector2(0f, 0f));
		// The 10-wide board is capped at 20/3, and its other sides shrink by the same factor.
		Near(dw * (20f / 3f / dw.x), w.transform.localScale);
		// The 20-tall board is capped at 10, so its width scales by 10/20.
		Near(new Vector3(dh.x * 10f / dh.y, 10f, dh.z), h.transform.localScale);
	}
}
