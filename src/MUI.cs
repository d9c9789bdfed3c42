/*
 * Animates the alpha of a full-screen GUITexture overlay each frame for fades and flashes, and
 * opens the review dialog. The static calls go through the one instance stored in Awake, so that
 * Awake must have run first. Begin resets the timer and colour, and Update turns elapsed time over
 * the term into the alpha. A fade-in ends by hiding the overlay, while a fade-out stops at full
 * colour and stays shown. The open dialog is kept in scrDialog and polled for its pressed button.
 */
using UnityEngine;

//--------------------------------
//
//  MUI : 画面フェード、ダイアログ、GUI配置
//
//--------------------------------
public class MUI : MonoBehaviour
{
	public enum PLANE { XY, XZ };
	private enum FADE { NOP, FADE_IN, FADE_OUT, FLASH };

	public static PLANE planeMode = PLANE.XY;  //2Dの平面
	public static MyCanvas scrDialog;           //表示中のダイアログ

	static MUI scr;
	GUITexture cmpFade;                         //全画面のフェード
	FADE mode;
	Color col;
	float term;
	float count;

	//------------------------------
	// Awake
	//------------------------------
	void Awake ()
	{
		scr = this;
		GameObject obj = new GameObject("ScreenFade");
		obj.transform.parent = transform;
		obj.transform.position = new Vector3(0.5f, 0.5f, 100f);
		cmpFade = obj.AddComponent<GUITexture>();
		// Stays hidden until Begin enables it.
		cmpFade.enabled = false;
	}

	//------------------------------
	// Update
	//------------------------------
	void Update ()
	{
		if (mode == FADE.NOP) { return; }
		count += Time.deltaTime;
		// Progress is elapsed time over the term: with term 0.5, after 0.2 s a is 0.4; a term of
		// zero or less jumps straight to the end.
		float a = (term <= 0f) ? 1f : count / term;
		switch (mode) {
		case FADE.FADE_OUT:
			SetAlpha(Mathf.Clamp01(a));
			// The overlay stays enabled at full colour, covering the screen until a fade-in or
			// FlashStop.
			if (1f <= a) { mode = FADE.NOP; }
			break;
		case FADE.FADE_IN:
			SetAlpha(1f - Mathf.Clamp01(a));
			if (1f <= a) { FlashStop(); }
			break;
		case FADE.FLASH:
			// PingPong makes one rise or fall last one term, for example a = 1.5 gives 0.5; a
			// flash runs until FlashStop.
			SetAlpha(Mathf.PingPong(a, 1f));
			break;
		}
	}

	void SetAlpha (float a)
	{
		// The given colour's alpha is the peak opacity, scaled by the progress value.
		cmpFade.color = new Color(col.r, col.g, col.b, col.a * a);
	}

	void Begin (FADE md, float trm, Color c)
	{
		mode = md;
		term = trm;
		col = c;
		count = 0f;
		// Sets the starting alpha at once, so the overlay shows its first state before the next
		// Update.
		SetAlpha(md == FADE.FADE_IN ? 1f : 0f);
		cmpFade.enabled = true;
	}

	//------------------------------
	// 画面フェード : 透明からcolへ
	//------------------------------
	public static void FadeOut (float trm, Color c)
	{
		scr.Begin(FADE.FADE_OUT, trm, c);
	}

	//------------------------------
	// 画面フェード : colから透明へ
	//------------------------------
	public static void FadeIn (float trm, Color c)
	{
		scr.Begin(FADE.FADE_IN, trm, c);
	}

	//------------------------------
	// 画面フラッシュ : trmごとに往復
	//------------------------------
	public static void FlashStart (float trm, Color c)
	{
		scr.Begin(FADE.FLASH, trm, c);
	}

	public static void FlashStop ()
	{
		scr.mode = FADE.NOP;
		scr.cmpFade.enabled = false;
	}

	//------------------------------
	// GUITextureのpixelInset : 高さsizeの正方形、maxCentimeter以下、anchorで配置
	//------------------------------
	public static Rect GetGuiPixelInsetAdjustH (int size, TextAnchor anchor, float maxCentimeter)
	{
		float h = size;
		// Caps the height at a physical size: at 160 dpi, 1 cm is about 63 px, so a size of 100
		// becomes 63; an unknown dpi of 0 keeps the size.
		if (0f < Screen.dpi) { h = Mathf.Min(h, maxCentimeter / 2.54f * Screen.dpi); }
		float w = h;
		//TextAnchorは上段から左・中・右の順
		float x = -w * ((int)anchor % 3) / 2f;
		float y = -h * (2 - (int)anchor / 3) / 2f;
		return new Rect(x, y, w, h);
	}

	//------------------------------
	// レビューのダイアログ : "0"あとで "1"レビュー "2"しない
	//------------------------------
	public static void DialogSetupReview (bool flgNever)
	{
		// Each call makes a fresh copy of the dialog asset and stores it in scrDialog, replacing
		// any earlier reference.
		scrDialog = (Instantiate(Resources.Load("Menu/Dialog")) as GameObject).GetComponent<MyCanvas>();
		scrDialog.dialogMode = true;
		scrDialog.withDestroy = true;
		if (flgNever) {
			scrDialog.Setup(Localize.GetText("ReviewMessage"), "Later|", "Review|", "Never|");
		} else {
			scrDialog.Setup(Localize.GetText("ReviewMessage"), "Later|", "Review|");
		}
	}

	public static string DialogUpdate ()
	{
		if (scrDialog == null) { return string.Empty; }
		// Returns empty while there is no dialog, including after it has been destroyed, since a
		// destroyed object compares equal to null.
		return scrDialog.GetPushButton();
	}

	public static void DialogClose ()
	{
		if (scrDialog != null) { scrDialog.FadeOut(); }
	}
}
