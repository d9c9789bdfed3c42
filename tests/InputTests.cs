/*
 * Tests the input scripts frame by frame on the stub host. Each test builds an object while it is
 * inactive, sets its fields, activates it, then sets the mouse, touches or keys and steps Host,
 * checking positions, textures, colours and selections. The stub screen is 640×960 and the camera
 * has orthographic size 5 at z -10, so screen pixel (416,576) is viewport (0.65,0.6), which is
 * world (1,1). Click calls the button's per-frame method after setting input and before stepping,
 * because the end of Step clears the one-frame Down and Up flags.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests
{
	// set up before it wakes
	static CornerButton Button (TextAnchor an, float x, float y)
	{
		GameObject obj = Sleeping("Btn");
		obj.AddComponent<GUITexture>();
		CornerButton cb = obj.AddComponent<CornerButton>();
		cb.anchor = an;
		cb.texturePush = new Texture2D(1, 1);
		cb.textureRelease = new Texture2D(1, 1);
		obj.transform.position = new Vector3(x, y, 0f);
		obj.SetActive(true);
		return cb;
	}

	// a frame of the game: the mouse, the button asked
	static bool Click (CornerButton cb, float x, float y, bool pressed, bool cancel = false)
	{
		Input.mousePosition = new Vector3(x, y, 0f);
		Input.SetMouseButton(0, pressed);
		// This must run before Host.Step, because Input.EndFrame at the end of the step clears the
		// Down and Up flags that SetMouseButton has just set.
		bool ret = cancel ? cb.CallEveryCancelFrame(true) : cb.CallEveryFrame(true);
		Host.Step(0.02f);
		return ret;
	}

	static void At (Component c, float x, float y)
	{
		// The 3 is a precision in decimal places, so values within about 0.0005 pass.
		Assert.Equal(x, c.transform.position.x, 3);
		Assert.Equal(y, c.transform.position.y, 3);
	}

	static GameObject Sleeping (string name)
	{
		GameObject obj = new GameObject(name);
		// It is deactivated at once so that Host.Wake, which only acts on objects active in the
		// hierarchy, runs Awake after the caller's fields are set, when SetActive(true) is called.
		obj.SetActive(false);
		return obj;
	}

	[Fact]
	public void CornerButtonSlidesInPushesReleasesAndSlidesOut ()
	{
		Frame.Fresh();
		CornerButton cb = Button(TextAnchor.UpperRight, 1f, 1f);
		GUITexture tex = cb.GetComponent<GUITexture>();
		// It starts 0.1 beyond its corner, off screen, and slides in from there.
		At(cb, 1.1f, 1.1f);
		Assert.False(Click(cb, 620, 940, true));	// sliding in: ignored
		Click(cb, 620, 940, false);
		// Run(0.2) is ten frames of 0.02 s, so the button should be part of the way in.
		Frame.Run(0.2f);
		Assert.InRange(cb.transform.position.x, 1.01f, 1.09f);
		Frame.Run(0.3f);
		At(cb, 1f, 1f);
		// With an inset of -64 both ways, the texture covers pixels 576–640 by 896–960 left of and
		// below the corner. That holds (620,940) but not (320,480).
		Assert.Equal(-64f, tex.pixelInset.x, 0.5f);
		Assert.Equal(-64f, tex.pixelInset.y, 0.5f);
		Assert.False(Click(cb, 620, 940, true));	// not up first
		Click(cb, 620, 940, false);
		Assert.False(Click(cb, 320, 480, true));	// outside
		Click(cb, 620, 940, false);
		Assert.True(Click(cb, 620, 940, true));
		Assert.Same(cb.texturePush, tex.texture);
		// On the cancel path, the release returns false and the next press returns true, bringing
		// back the release texture.
		Assert.False(Click(cb, 620, 940, false, true));
		Assert.True(Click(cb, 620, 940, true, true));
		Assert.Same(cb.textureRelease, tex.texture);
		// false starts the slide out, which 30 frames complete.
		cb.CallEveryFrame(false);
		Frame.Run(0.6f);
		At(cb, 1.1f, 1.1f);
	}

	[Fact]
	public void CornerButtonIsCappedInCentimetres ()
	{
		Frame.Fresh();
		// 1.5 cm is 1.5 / 2.54 inch, and at 40 dpi that is about 23.6 px.
		Screen.dpi = 40f;	// 1.5 cm = 23.6 px, under the 64 asked
		try {
			CornerButton cb = Button(TextAnchor.LowerLeft, 0f, 0f);
			At(cb, -0.1f, -0.1f);
			Click(cb, 30, 30, false);
			Frame.Run(0.6f);
			At(cb, 0f, 0f);
			Rect r = cb.GetComponent<GUITexture>().pixelInset;
			Assert.Equal(23.6f, r.height, 0.5f);
			Assert.Equal(r.height, r.width, 3);
			// The inset starts at the corner, so the area is pixels 0–23.6. That takes (10,10) but
			// not (30,30).
			Assert.Equal(0f, r.x, 3);
			Assert.Equal(0f, r.y, 3);
			// its area too
			Click(cb, 30, 30, false);
			Assert.False(Click(cb, 30, 30, true));
			Click(cb, 10, 10, false);
			Assert.True(Click(cb, 10, 10, true));
		} finally {
			Screen.dpi = 160f;
		}
	}

	[Fact]
	public void CentredButtonKeepsItsInsetAndArea ()
	{
		Frame.Fresh();
		CornerButton cb = Button(TextAnchor.LowerCenter, 0.5f, 0f);
		Click(cb, 0, 500, false);
		Frame.Run(1f);
		Rect r = cb.GetComponent<GUITexture>().pixelInset;
		// An inset x of -32 centres 64 px on pixel 320: 288–352 holds 320 but not 600.
		Assert.Equal(-32f, r.x, 0.5f);
		Assert.Equal(0f, r.y, 0.5f);
		Click(cb, 600, 20, false);
		Assert.False(Click(cb, 600, 20, true));	// far to its right
		Click(cb, 320, 20, false);
		Assert.True(Click(cb, 320, 20, true));
	}

	[Fact]
	public void CornerButtonBlinksBubblesSwellsAndStops ()
	{
		Frame.Fresh();
		CornerButton cb = Button(TextAnchor.UpperRight, 1f, 1f);
		GUITexture tex = cb.GetComponent<GUITexture>();
		Color c0 = tex.color;
		// This frame runs Start and Update for the newly activated button before CallDispOnly is
		// used.
		Host.Step(0.02f);
		// hidden in place, no effect runs
		cb.CallDispOnly(false);
		Assert.False(tex.enabled);
		At(cb, 1f, 1f);
		cb.blinking = true;	// blinks by itself
		cb.CallEveryFrame(true);
		Frame.Run(0.2f);
		// While hidden, green is unchanged after ten frames even though blinking is set.
		Assert.Equal(c0.g, tex.color.g, 3);
		cb.CallDispOnly(true);
		Frame.Run(0.2f);
		// Once shown, green rises by more than 0.1 within 0.2 s.
		Assert.True(c0.g + 0.1f < tex.color.g);
		cb.blinking = false;
		// The 50 frames let the blink settle before r0 is taken as the resting inset.
		Frame.Run(1f);
		Rect r0 = tex.pixelInset;
		cb.Blink(new Color(1f, 0f, 0f, 1f), new Color(0f, 0f, 1f, 1f), 2f, 1f);
		cb.Bubble(new Vector2(0.5f, 0.5f), 2f, 1f, false);
		Frame.Run(0.3f);
		Assert.True(tex.color.g < 0.3f);
		Assert.NotEqual(tex.pixelInset.width, tex.pixelInset.height, 1);
		Frame.Run(1.5f);
		// After 1.8 s in all, both effects are over: colour and width are back to their resting
		// values.
		Assert.Equal(c0.g, tex.color.g, 3);
		Assert.Equal(r0.width, tex.pixelInset.width, 0.5f);
		cb.Swell(new Vector2(0.5f, 0.5f), 2f, 1f, false);
		Frame.Run(0.3f);
		// Unlike Bubble, Swell keeps the inset square while changing its size.
		Assert.Equal(tex.pixelInset.width, tex.pixelInset.height, 3);
		Assert.NotEqual(r0.width, tex.pixelInset.width, 0);
	}

	[Fact]
	public void MyTouchPicksTheObjectUnderTheMouseUnlessUIIsInTheWay ()
	{
		Frame.Fresh();
		// The box sits at world (1,1,0), right under screen pixel (416,576).
		new GameObject("Box", typeof(BoxCollider)).transform.position = new Vector3(1f, 1f, 0f);
		GameObject obj = Sleeping("Touch");
		ParticleSystem par = obj.AddComponent<ParticleSystem>();
		obj.AddComponent<MyTouch>().useEffect = true;
		obj.SetActive(true);
		Frame.Mouse(416, 576, true);	// on the box
		Assert.Equal("Box", MyTouch.selectedGameObject.name);
		Assert.Same(MyTouch.selectedGameObject, MyTouch.selectedGameObjectDown);
		// The ray starts on the camera plane at z -10 and goes along +z, so the first face it
		// meets is expected at z -0.5.
		Assert.Equal(-0.5f, MyTouch.selectedHit.z, 3);
		Assert.Equal(20, par.particleCount);
		At(par, 1f, 1f);
		Assert.Equal(5f, obj.transform.position.z, 3);
		Frame.Mouse(416, 576, false);	// released: no "down" left standing
		Assert.Null(MyTouch.selectedGameObjectDown);
		// A new press after the release sets Down again, but only for that frame: holding on the
		// next frame clears it while the selection stays.
		Frame.Mouse(416, 576, true);
		Frame.Mouse(416, 576, true);
		Assert.Null(MyTouch.selectedGameObjectDown);
		Assert.NotNull(MyTouch.selectedGameObject);
		// Pixel (10,10) is viewport (0.0156,0.0104), which is world x ≈ -3.23, where nothing lies.
		// The effect object moves there.
		Frame.Mouse(10, 10, true);
		Assert.Null(MyTouch.selectedGameObject);
		Assert.True(obj.transform.position.x < -3f);
		Frame.Mouse(416, 576, true);
		Assert.NotNull(MyTouch.selectedGameObject);
		// Its centre is on the pointer, so the distance tested in EventSystem.Over is zero and the
		// press counts as over UI.
		new GameObject("UI", typeof(RectTransform), typeof(Image)).transform.position = new Vector3(416, 576, 0f);
		Frame.Mouse(416, 576, true);
		Assert.Null(MyTouch.selectedGameObject);
	}

	static Touch Finger (int id, float x, float y, TouchPhase ph)
	{
		return new Touch { fingerId = id, position = new Vector2(x, y), phase = ph };
	}

	[Fact]
	public void MyTouchKeepsEachFingerInItsSlot ()
	{
		Frame.Fresh();
		// At the default position the box is at world (0,0), which is screen pixel (320,480).
		new GameObject("Box", typeof(BoxCollider));	// at the screen's centre
		GameObject obj = Sleeping("Touch");
		obj.AddComponent<MyTouch>().useMultiTouch = true;
		obj.SetActive(true);
		MyTouch.TouchStatus[] st = MyTouch.status;
		// without touches the mouse is finger 0
		Frame.Mouse(320, 480, true);
		Assert.Equal(TouchPhase.Began, st[0].phase);
		Assert.Equal("Box", st[0].selectedGameObjectDown.name);
		Frame.Mouse(320, 480, false);
		Assert.Equal(TouchPhase.Ended, st[0].phase);
		Frame.Mouse(320, 480, false);
		// One frame after Ended, the slot is freed and its fingerId is -1.
		Assert.Equal(-1, st[0].fingerId);
		Input.touches = new[] { Finger(3, 320, 480, TouchPhase.Began), Finger(7, 10, 10, TouchPhase.Began) };
		Host.Step(0.02f);
		Assert.Equal(3, st[0].fingerId);
		Assert.Equal("Box", st[0].selectedGameObjectDown.name);
		Assert.Equal(7, st[1].fingerId);
		Assert.Null(st[1].selectedGameObject);
		// finger 3 leaves, 7 moves onto the box, 9 comes
		Input.touches = new[] { Finger(7, 320, 480, TouchPhase.Moved), Finger(9, 10, 10, TouchPhase.Began) };
		Host.Step(0.02f);
		// Finger 7 stays in slot 1 and finger 9 takes slot 2, not the freed slot 0.
		Assert.Equal(-1, st[0].fingerId);
		Assert.Equal("Box", st[1].selectedGameObject.name);
		Assert.Null(st[1].selectedGameObjectDown);
		Assert.Equal(9, st[2].fingerId);
		// a finger on UI is let go
		new GameObject("UI", typeof(RectTransform), typeof(Image)).transform.position = new Vector3(320, 480, 0f);
		// The touches are unchanged. Finger 7 now lies on the UI and is dropped; finger 9 at
		// (10,10) stays.
		Host.Step(0.02f);
		Assert.Equal(-1, st[1].fingerId);
		Assert.Equal(9, st[2].fingerId);
	}

	[Fact]
	public void HandFollowsClosesAndFadesWithShift ()
	{
		Frame.Fresh();
		GameObject obj = Sleeping("Hand");
		GUITexture tex = obj.AddComponent<GUITexture>();
		tex.texture = new Texture2D(142, 179);	// the palm's tip at its upper right
		Hand hand = obj.AddComponent<Hand>();
		hand.sizePerViewPort = 0.1f;
		hand.texture = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		obj.SetActive(true);
		Frame.Mouse(320, 480, false);
		// Pointer viewport (0.5,0.5) puts the hand at an offset of -0.05 in x and -0.1/3 in y.
		At(hand, 0.45f, 0.5f - 0.1f / 3f);
		Assert.Same(hand.texture[0], tex.texture);
		Frame.Mouse(64, 96, true);
		// Pixel (64,96) is viewport (0.1,0.1), and the hand keeps the same offset as before.
		At(hand, 0.05f, 0.1f - 0.1f / 3f);
		Assert.Same(hand.texture[1], tex.texture);
		Frame.Run(0.6f);
		Assert.Equal(0.5f, tex.color.a, 3);
		Input.SetKey(KeyCode.LeftShift, true);
		Frame.Run(0.2f);
		Input.SetKey(KeyCode.LeftShift, false);
		// Holding Shift for ten frames lowers alpha from 0.5 to 0.3.
		Assert.Equal(0.3f, tex.color.a, 3);
	}

	[Fact]
	public void IndicatorCyclesItsTexturesWhileActive ()
	{
		Frame.Fresh();
		GameObject obj = Sleeping("Indicator");
		GUITexture tex = obj.AddComponent<GUITexture>();
		Indicator ind = obj.AddComponent<Indicator>();
		Texture2D[] pat = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		ind.texture = pat;
		ind.termChange = 0.1f;
		obj.SetActive(true);
		ind.SetUp(new Vector2(0.3f, 0.7f), 0.2f);
		At(ind, 0.3f, 0.7f);
		// The height is scaled by width/height: 0.2 × 640/960 ≈ 0.1333.
		Assert.Equal(0.2f * 640 / 960, obj.transform.localScale.y, 4);
		Assert.False(obj.activeSelf);
		ind.SetActive(true);
		for (int i = 0; i < 4; i++) {
			// The first check comes after 3 frames (0.06 s), then every 5 frames: at 0.16, 0.26
			// and 0.36 s. With a change every 0.1 s, each check falls mid-period and expects
			// patterns 0, 1, 2, 0.
			Frame.Run(i == 0 ? 0.06f : 0.1f);
			Assert.Same(pat[i % 3], tex.texture);
		}
		ind.SetActive(false);
		Frame.Run(0.1f);
		// After deactivation, the indicator is back on the first pattern.
		Assert.Same(pat[0], tex.texture);
	}
}
