/*
 * Exercises the dialog canvas built from the "Menu/Dialog" resource. Each test starts from
 * Frame.Fresh, builds dialogs through helpers that find parts by child name, and advances
 * simulated time with Frame.Run before checking button presses, layout, fades, effects,
 * localisation and cancel handling. Press invokes a button's listeners directly, so what the
 * canvas does with a press, such as ignoring it while fading in, is decided by the canvas and not
 * by the button. Some tests add children to the loaded prefab itself, so dialogs instantiated from
 * it afterwards carry those children too.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MyCanvasTests
{
	/// <summary>
	/// Instantiates a new copy of the prefab on each call; the cast assumes the resource is a
	/// GameObject carrying a MyCanvas.
	/// </summary>
	static MyCanvas New () { return ((GameObject)Object.Instantiate(Resources.Load("Menu/Dialog"))).GetComponent<MyCanvas>(); }
	static MyCanvas Dialog (string mes, params string[] btn) { MyCanvas c = New(); c.Setup(mes, btn); return c; }
	static GameObject Part (Component c, string name) { return c.gameObject.GetChildFromAll(name); }
	/// <summary>
	/// Buttons are named "Button_0" followed by the index, so indexes 0 to 9 give Button_00 to
	/// Button_09.
	/// </summary>
	static Transform Btn (MyCanvas c, int n) { return Part(c, "Button_0" + n).transform; }
	static string Label (MyCanvas c, int n) { return Btn(c, n).FindChild("Text").GetComponent<Text>().text; }
	/// <summary>
	/// UnityEvent.Invoke runs the listeners whatever the button's interactable state.
	/// </summary>
	static void Press (MyCanvas c, int n) { Btn(c, n).GetComponent<Button>().onClick.Invoke(); }
	static float Alpha (MyCanvas c) { return Part(c, "Panel").GetComponent<CanvasGroup>().alpha; }
	/// <summary>
	/// The RectTransform lets UI components be added to the new child.
	/// </summary>
	static GameObject Add (GameObject parent, string name, params System.Type[] comps)
	{
		GameObject g = new GameObject(name, typeof(RectTransform));
		g.transform.parent = parent.transform;
		foreach (System.Type t in comps) { g.AddComponent(t); }
		return g;
	}

	[Fact]
	public void DialogGivesThePressedButtonOnceFadedIn ()
	{
		Frame.Fresh();
		MyCanvas c = Dialog("Hello", "Yes", "No|");
		// This is 0.1 s into the fade-in, so the press below comes too early.
		Frame.Run(0.1f);
		Press(c, 1);	// fading in: ignored
		Assert.Equal("", c.GetPushButton());
		Assert.True(Alpha(c) < 1f);
		// 0.1 + 0.44 = 0.54 s has passed, which is past the fade-in, so input is open and the
		// panel is opaque.
		Frame.Run(0.44f);
		Assert.Equal(MyCanvas.MODE.INPUT, c.mode);
		Assert.Equal(1f, Alpha(c));
		Press(c, 1);
		// GetPushButton returns the pressed index as a string once, then an empty string until the
		// next press.
		Assert.Equal("1", c.GetPushButton());
		Assert.Equal("", c.GetPushButton());
		Assert.Equal("Hello", Part(c, "TextMessage").GetComponent<Text>().text);
	}

	[Fact]
	public void SetupLaysButtonsOverLines ()
	{
		Frame.Fresh();
		MyCanvas c = New();
		// Dialog calls Setup right after instantiation; this call comes after the canvas has run a
		// frame.
		Frame.Run(0.02f);	// set up after its Start
		c.Setup("Hi", "{Yes", "}No_", "#Close|", "A", "AppTitle(40)|", "-", "@Share|");
		Frame.Run(0.6f);
		Transform l0 = Part(c, "PanelLine_00").transform;
		for (int i = 0; i < 3; ++i) { Assert.Equal(Btn(c, i), l0.GetChild(i)); }
		Assert.True(Btn(c, 0).FindChild("IconL") != null && Btn(c, 1).FindChild("IconR") != null);
		Assert.Equal(3, Btn(c, 2).childCount);	// Text, IconL, IconR
		Assert.False(Btn(c, 1).GetComponent<Button>().interactable || Btn(c, 1).GetComponent<Image>() != null);	// faded
		Assert.Equal("No", Label(c, 1));
		Assert.Equal(40f, Part(c, "PanelLine_01").GetComponent<LayoutElement>().preferredHeight);
		Assert.Equal("Program", Label(c, 4));
		Assert.Equal(0, Part(c, "PanelLine_02").transform.childCount);	// rule
		Assert.Equal(10f, Part(c, "PanelLine_02").GetComponent<LayoutElement>().preferredHeight);
		Assert.Equal("Icon", Btn(c, 5).GetChild(0).name);	// no text
		Assert.Null(Part(c, "PanelLine_04"));
		Press(c, 5);
		Assert.Equal("5", c.GetPushButton());
		// an image instead of the message; nothing at all
		MyCanvas t = Dialog("Texture:WaterMark/WaterMark", "OK"), n = Dialog(string.Empty, "OK");
		Frame.Run(0.02f);
		// A 48x12 image drawn 100 wide is 100 × 12 / 48 = 25 high.
		Assert.Equal(25f, Part(t, "MainImage").GetComponent<LayoutElement>().minHeight);	// a 48x12 image, 100 wide
		// The image dialog hides its text, and the text-only dialog c hides its image.
		Assert.False(Part(t, "TextMessage").activeSelf || Part(c, "MainImage").activeSelf);
		Assert.False(Part(n, "TextMessage").activeSelf || Part(n, "MainImage").activeSelf);
	}

	[Fact]
	public void FadesAndEffectsMoveThePanel ()
	{
		Frame.Fresh();
		// z keeps the default effect and p pops up, then destroys itself once faded out. n has no
		// fade, so it opens and hides at once.
		MyCanvas z = Dialog("Zoom", "A"), p = Dialog("Pop", "A"), n = Dialog("Now", "A");
		p.fadeEffect = MyCanvas.FADE_EFFECT.POPUP;
		p.withDestroy = true;
		n.fadeEffect = MyCanvas.FADE_EFFECT.NOP;
		Transform zp = Part(z, "Panel").transform, pp = Part(p, "Panel").transform;
		Frame.Run(0.1f);
		// At 0.1 s the zoom panel is still shrinking from above 1, while the pop panel is still
		// growing from below 1.
		Assert.True(zp.localScale.x > 1.1f && pp.localScale.x < 0.9f);	// zoom in, pop up
		Assert.True(n.mode == MyCanvas.MODE.INPUT && Alpha(n) == 1f && Part(n, "Panel").transform.localScale.x == 1f);	// at once
		n.FadeOut();
		Frame.Run(0.02f);
		Assert.False(n.gameObject.activeSelf);
		Frame.Run(0.44f);
		Assert.True(zp.localScale.x == 1f && Mathf.Abs(pp.localScale.x - 1f) < 0.001f);
		z.FadeOut();
		p.FadeOut();
		Frame.Run(0.1f);
		Assert.True(Alpha(z) < 0.9f && zp.localScale.x > 1f && Alpha(p) < 0.9f);
		Frame.Run(0.44f);
		// p == null relies on Unity's equality, which is true for a destroyed object.
		Assert.True(!z.gameObject.activeSelf && Alpha(z) == 0f && p == null);
		z.FadeOut();	// hidden: stays so
		Assert.False(z.gameObject.activeSelf);
		z.FadeIn();
		// The effect is set after FadeIn; by 0.6 s swing-bubble has tilted the panel and scaled it
		// unevenly.
		z.effect = MyCanvas.EFFECT.SWING_BUBBLE;
		Frame.Run(0.6f);
		Assert.Equal(MyCanvas.MODE.INPUT, z.mode);
		Assert.NotEqual(0f, zp.eulerAngles.z);
		Assert.NotEqual(zp.localScale.x, zp.localScale.y);
		z.effect = MyCanvas.EFFECT.SWELL;
		Frame.Run(0.1f);
		Assert.True(zp.localScale.x == zp.localScale.y && zp.localScale.x != 1f);
		z.SetupPosition(new Vector2(3f, 4f));
		Assert.Equal(new Vector3(3f, 4f, 0f), zp.localPosition);
		z.Disable();
		Frame.Run(0.02f);
		Assert.False(z.gameObject.activeSelf);
	}

	// a dialog whose prefab shows textures named Title and Logo
	static MyCanvas Images ()
	{
		GameObject dlg = Resources.Load("Menu/Dialog") as GameObject;
		MyCanvas c = dlg.GetComponent<MyCanvas>();
		// The titles are added only once, since they go onto the loaded prefab and stay there
		// across calls.
		if (c.localizeImage.Length == 0) {
			c.localizeFolder = new[] { "Loc", "Loc" };
			c.localizeImage = new[] { Add(dlg, "Title", typeof(RawImage)).GetComponent<RawImage>(), Add(dlg, "Logo", typeof(RawImage)).GetComponent<RawImage>() };
			// Naming each texture after its image lets a kept texture be recognised later by name.
			foreach (RawImage r in c.localizeImage) { r.texture = new Texture2D(1, 1) { name = r.name }; }
		}
		return New();
	}
	static Texture Image (MyCanvas c, string name) { return Part(c, name).GetComponent<RawImage>().texture; }

	[Fact]
	public void LocalisesTextsAndImagesToTheSystemLanguage ()
	{
		Frame.Fresh();
		Texture2D ger = new Texture2D(1, 1), eng = new Texture2D(1, 1);
		// Assets are looked up as folder/name(language); Title has only a German one, Logo only an
		// English one.
		Host.SetAsset("Loc/Title(Ger)", ger);
		Host.SetAsset("Loc/Logo(Eng)", eng);
		Application.systemLanguage = SystemLanguage.German;
		// "Later" and "Review" have German entries, while "NoKey" has none and stays as written.
		MyCanvas c = Dialog("Later", "Review|", "NoKey|");
		Frame.Run(0.02f);
		Assert.Equal("Später", Part(c, "TextMessage").GetComponent<Text>().text);
		Assert.Equal("Bewerten", Label(c, 0));
		Assert.Equal("NoKey", Label(c, 1));
		MyCanvas m = Images();
		Assert.Same(ger, Image(m, "Title"));
		Assert.Same(eng, Image(m, "Logo"));	// no German one: English
		Application.systemLanguage = SystemLanguage.Japanese;
		Assert.Equal("Title", Image(Images(), "Title").name);	// Japanese: kept
	}

	[Fact]
	public void MenuUpdateTakesACornerButtonAsCancel ()
	{
		Frame.Fresh();
		GUITexture g = new GameObject("Back", typeof(GUITexture)).GetComponent<GUITexture>();
		g.transform.position = new Vector3(0.5f, 0.5f, 0f);
		CornerButton crn = g.gameObject.AddComponent<CornerButton>();
		crn.texturePush = new Texture2D(1, 1);
		MyCanvas c = Dialog("Hi", "A", "B");
		Frame.Run(0.02f);
		crn.Push();
		for (int i = 0; i < 30; ++i) { Assert.Equal("", c.MenuUpdate(crn, true)); Frame.Run(0.02f); }
		// With the button pushed, 30 frames pass with no click and give no result; this mouse
		// press is the click the test expects to yield "Cancel".
		Input.mousePosition = new Vector3(320f, 480f, 0f);	// a click on it
		Input.SetMouseButton(0, true);
		Assert.Equal("Cancel", c.MenuUpdate(crn, true));
		Assert.Null(g.texture);	// released
		// a pressed button comes first, releases it if asked
		crn.Push();
		Press(c, 1);
		// With false, the press is returned and the corner button keeps its pushed texture.
		Assert.Equal("1", c.MenuUpdate(crn, false));
		Assert.NotNull(g.texture);
		Press(c, 0);
		Assert.Equal("0", c.MenuUpdate(crn, true));
		Assert.Null(g.texture);
		// With no button pressed, this overload hands back the name it was given.
		Assert.Equal("Back", c.MenuUpdate("Back", null, false));
		c.dialogMode = true;	// a dialog fades out on a press
		Press(c, 0);
		Assert.Equal("0", c.MenuUpdate());
		Assert.Equal(MyCanvas.MODE.FADE_OUT, c.mode);
	}

	[Fact]
	public void CanvasFadesPullsUpAndHidesItsButtons ()
	{
		Frame.Fresh();
		GameObject dlg = Resources.Load("Menu/Dialog") as GameObject;
		// These are added to the loaded prefab, so the dialog made below contains a Share button
		// and an open pulldown with one item.
		Add(dlg, "Share", typeof(MyButton), typeof(Button));
		MyButton pd = Add(dlg, "Pulldown", typeof(MyButton)).GetComponent<MyButton>();
		pd.type = MyButton.TYPE.PULLDOWN;
		pd.isOn = true;
		Add(pd.gameObject, "Item", typeof(MyButton));
		MyCanvas c = Dialog("Hi", "A");
		Frame.Run(0.6f);
		Button share = Part(c, "Share").GetComponent<Button>();
		GameObject pull = Part(c, "Pulldown");
		// FadeOut at once stops the Share button taking input, closes the pulldown and hides its
		// item.
		c.FadeOut();
		Assert.False(share.interactable);
		Assert.False(pull.GetComponent<MyButton>().isOn || Part(c, "Item").activeSelf);
		Frame.Run(0.6f);
		c.FadeIn();
		Assert.True(share.interactable);
		Frame.Run(0.6f);
		// Disable deactivates the extra buttons, and FadeIn activates them again.
		c.Disable();
		Assert.False(share.gameObject.activeSelf || pull.activeSelf);
		c.FadeIn();
		Assert.True(share.gameObject.activeSelf && pull.activeSelf);
	}
}
