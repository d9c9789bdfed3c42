/*
 * Drives an on-screen GUITexture button. The button slides in from a point offset toward its
 * anchor edge, registers clicks inside a viewport rectangle, and runs optional colour-blink and
 * scale-pulse effects. Start calls SetArea with the Inspector size. The caller then invokes
 * CallEveryFrame or CallEveryCancelFrame once per frame; these start FadeIn or FadeOut, and once
 * the slide reaches INPUT they test the mouse and call Push or Release. Update advances the blink,
 * the scale effect and the slide while the texture is enabled. Push and Release swap the texture,
 * store the pressed state and start a short Swell.
 */
using UnityEngine;

public class CornerButton : MonoBehaviour
{
	/*****************************************************
	 * カウント
	 */
	private const float LIMIT_FADE = 0.5f;      // フェードイン&アウトのリミットカウント

	/*****************************************************
	 * Inspectorビュー項目
	 */
	public Texture2D texturePush;           // ボタン外観(押された時)
	public Texture2D textureRelease;			// ボタン外観(離された時)
	public TextAnchor anchor = TextAnchor.MiddleCenter;	// 配置場所アンカー
	public Vector2 size = new Vector2(64f, 64f);		// ボタンの大きさ
	public float maxCentimeter = 1.5f;	// デバイスでの幅
	/// <summary>
	/// True after Push and false after Release; it decides which of the two per-frame calls reads
	/// clicks.
	/// </summary>
	private bool buttonValue;           // ボタンの値

	/// <summary>
	/// Built once in SetArea from the resting position posA. It is not updated when the scale
	/// effect resizes the inset.
	/// </summary>
	private Rect area;					// 配置を反映済・たちあがり時の配置につき無視
	private float maxSize;

	// 押下可能不可能フラグ
	private bool readyPush;

	/*****************************************************
	 * ほか
	 */
	public enum MODE
	{
		NOP,
		FADE_IN,
		INPUT,
		FADE_OUT,
	}
	public MODE mode = MODE.NOP;                // 稼働モード
	/// <summary>
	/// Seconds elapsed in the current slide; FadeIn and FadeOut reset it to 0.
	/// </summary>
	private float count;                // 致死カウント用(時間を気にする処理には.deltaTime注意)

	/*****************************************************
	 * スケールエフェクト
	 */
	public enum EFFECT
	{
		BUBBLE,
		SWELL,
	}
	public enum PHASE
	{
		START,
		NORMAL,
		FINAL,
	}
	private bool sclEnabled;
	private float sclCount;				// 演出カウント
	private float sclLimit;				// 演出継続時間
	private PHASE sclPhase;				// 演出持続フェーズ
	/// <summary>
	/// Advances by deltaTime times sclSpeed. In START and FINAL it is the 0-to-1 fraction of the
	/// amplitude ramp, and in NORMAL it is compared to sclLimit.
	/// </summary>
	private float sclPhaseCount;			// 演出持続フェーズカウント
	private float sclSpeed;				// 演出スピード
	private EFFECT effect;
	private Vector2 sclScale;				// 演出倍率

	// ボタンを設定した際の初期位置
	private Rect defaultRect;

	// 点滅
	public bool blinking;                   // 描画直後勝手に点滅してね
	private bool blinkEnabled;
	private Color colA;
	private Color colB;
	/// <summary>
	/// Colour the texture had when Blink was called; START blends out of it and FINAL blends back
	/// into it.
	/// </summary>
	private Color colD;
	private float blinkCount;				// 演出カウント
	private float blinkLimit;				// 演出継続時間
	private PHASE blinkPhase;				// 演出持続フェーズ
	private float blinkPhaseCount;			// 演出持続フェーズカウント
	private float blinkSpeed;				// 演出スピード

	private Vector3 posA;					// 本来のボタン位置
	private Vector3 posB;					// たちあがり時の低い位置

	private GUITexture cmpTex;          // GUITextureのコンポーネント

	/*****************************************************
	 * Unity以下，一般処理
	 */

	// 初回

	void Awake ()
	{
		// コンポーネントを要求しておく
		cmpTex = GetComponent<GUITexture> ();

		// ポジションデータを保持
		posA = transform.position;

		// posB is posA moved 0.1 viewport units toward the anchor's edges, for example LowerLeft
		// at (0.9, 0.1) gives (0.8, 0.0). MiddleCenter gets no offset, so its slide does not move.
		switch (anchor) {
		case TextAnchor.LowerCenter:
			posB = posA + new Vector3 (0f, -0.1f);
			break;
		case TextAnchor.LowerLeft:
			posB = posA + new Vector3 (-0.1f, -0.1f);
			break;
		case TextAnchor.LowerRight:
			posB = posA + new Vector3 (0.1f, -0.1f);
			break;

		case TextAnchor.MiddleCenter:
			posB = posA + new Vector3 (0f, 0f);
			break;
		case TextAnchor.MiddleLeft:
			posB = posA + new Vector3 (-0.1f, 0f);
			break;
		case TextAnchor.MiddleRight:
			posB = posA + new Vector3 (0.1f, 0f);
			break;

		case TextAnchor.UpperCenter:
			posB = posA + new Vector3 (0f, 0.1f);
			break;
		case TextAnchor.UpperLeft:
			posB = posA + new Vector3 (-0.1f, 0.1f);
			break;
		case TextAnchor.UpperRight:
			posB = posA + new Vector3 (0.1f, 0.1f);
			break;		
		}
        
		// The button starts at the offset position, so the first FadeIn slides it from posB to
		// posA.
		transform.position = posB;
	}
	
	// 初フレーム

	void Start ()
	{
		SetArea (size, maxCentimeter);
	}
	
	// フレーム更新

	void Update ()
	{
		// While the texture is hidden, blinking, scaling and sliding all pause, including a slide
		// already under way.
		if (!cmpTex.enabled) {
			return;
		}

		// 点滅演出の稼働
		if (blinkEnabled) {
			Update_Blink ();
		}

		// スケールエフェクト
		if (sclEnabled) {
			Update_Scale ();
		}

		switch (mode) {
		case MODE.NOP: 
			break;
		case MODE.FADE_IN:
			Update_FadeIn ();
			break;
		case MODE.INPUT: 
			break;
		case MODE.FADE_OUT:
			Update_FadeOut ();
			break;
		default:
			break;
		}
		
	}

	/*****************************************************
	 * ハンドル処理・コア
	 */

	/* フェードイン */

	private void Update_FadeIn ()
	{
		// フェード時間のカウント
		count += Time.deltaTime;
		// Clamping before SmoothStep makes the last frame land exactly on posA and switch to
		// INPUT, the only mode in which clicks are read. For example, after 0.25 s the fraction is
		// 0.5 and the button is at the midpoint.
		if (LIMIT_FADE <= count) {
			count = LIMIT_FADE;
			mode = MODE.INPUT;
		}

		float x = Mathf.SmoothStep (posB.x, posA.x, count / LIMIT_FADE);
		float y = Mathf.SmoothStep (posB.y, posA.y, count / LIMIT_FADE);
		transform.position = new Vector3 (x, y, transform.position.z);

	}

	/* フェードアウト */

	private void Update_FadeOut ()
	{
		// フェード時間のカウント
		count += Time.deltaTime;
		// Mirror of the slide in: it ends at posB and returns to NOP, so a later FadeIn is
		// accepted again.
		if (LIMIT_FADE <= count) {
			count = LIMIT_FADE;
			mode = MODE.NOP;
		}

		float x = Mathf.SmoothStep (posA.x, posB.x, count / LIMIT_FADE);
		float y = Mathf.SmoothStep (posA.y, posB.y, count / LIMIT_FADE);
		transform.position = new Vector3 (x, y, transform.position.z);
	}

	/* 点滅演出 */

	private void Update_Blink ()
	{
		// PingPong rises from 0 to 1 and back every 2 units of blinkCount, so the colour swings
		// between colA and colB.
		float r = Mathf.Lerp (colA.r, colB.r, Mathf.PingPong (blinkCount, 1f));
		float g = Mathf.Lerp (colA.g, colB.g, Mathf.PingPong (blinkCount, 1f));
		float b = Mathf.Lerp (colA.b, colB.b, Mathf.PingPong (blinkCount, 1f));
		float a = Mathf.Lerp (colA.a, colB.a, Mathf.PingPong (blinkCount, 1f));
		Color col = new Color (r, g, b, a);

		//カウント
		switch (blinkPhase) {
		// Mathf.Lerp clamps its fraction, so START blends from colD into the blink over
		// 1/blinkSpeed seconds and then stays on it.
		case PHASE.START: 
			blinkPhaseCount += Time.deltaTime * blinkSpeed;
			col = new Color (
				Mathf.Lerp (colD.r, r, blinkPhaseCount),
				Mathf.Lerp (colD.g, g, blinkPhaseCount),
				Mathf.Lerp (colD.b, b, blinkPhaseCount),
				Mathf.Lerp (colD.a, a, blinkPhaseCount)
			);
			if (1f <= blinkPhaseCount) {
				blinkPhase = PHASE.NORMAL;
			}
			break;
		case PHASE.NORMAL:
			blinkPhaseCount += Time.deltaTime * blinkSpeed;
			// blinkPhaseCount is not reset when START ends, so blinkLimit counts from the start of
			// the blink, and a limit below 1 stops on the first NORMAL frame. With speed 3 and
			// limit 0.5, as in CallEveryFrame, the blink fades in for 1/3 s and out for 1/3 s.
			if (blinkLimit <= blinkPhaseCount) {
				BlinkStop ();
			}
			break;
		case PHASE.FINAL:
			blinkPhaseCount += Time.deltaTime * blinkSpeed;
			col = new Color (
				Mathf.Lerp (r, colD.r, blinkPhaseCount),
				Mathf.Lerp (g, colD.g, blinkPhaseCount),
				Mathf.Lerp (b, colD.b, blinkPhaseCount),
				Mathf.Lerp (a, colD.a, blinkPhaseCount)
			);
			// The last FINAL frame writes colD exactly, because Lerp clamps, and then the effect
			// stops updating.
			if (1f <= blinkPhaseCount) {
				blinkEnabled = false;
			}
			break;
		}

		cmpTex.color = col;
		blinkCount += Time.deltaTime * blinkSpeed;
	}

	/* スケールエフェクト */

	private void Update_Scale ()
	{
		// The phase is sclCount times 9 radians, so at sclSpeed 4 one cycle takes about 0.17 s.
		// BUBBLE pairs sine with cosine so width and height peak a quarter cycle apart, while
		// SWELL uses the same sine for both.
		float ampX = Mathf.Sin (sclCount * 9f) * sclScale.x;
		float ampY = 0f;
		switch (effect) {
		case EFFECT.BUBBLE:
			ampY = Mathf.Cos (sclCount * 9f) * sclScale.y;
			break;
		case EFFECT.SWELL:
			ampY = Mathf.Sin (sclCount * 9f) * sclScale.y;
			break;
		}
		
		// フェーズカウント
		switch (sclPhase) {
		// START ramps the amplitude from 0 to full as sclPhaseCount goes from 0 to 1. FINAL ramps
		// it back down after ScaleEffectStop has reset the count.
		case PHASE.START:
			sclPhaseCount += Time.deltaTime * sclSpeed;
			ampX *= sclPhaseCount;
			ampY *= sclPhaseCount;
			
			if (1f <= sclPhaseCount) {
				sclPhase = PHASE.NORMAL;
			}
			break;
		case PHASE.NORMAL:
			sclPhaseCount += Time.deltaTime * sclSpeed;
			
			if (sclLimit <= sclPhaseCount) {
				ScaleEffectStop ();
			}
			break;
		case PHASE.FINAL:
			sclPhaseCount += Time.deltaTime * sclSpeed;
			ampX *= (1f - sclPhaseCount);
			ampY *= (1f - sclPhaseCount);
			
			if (1f <= sclPhaseCount) {
				sclEnabled = false;
			}
			break;
		}
		// Turns the amplitude into a size factor around 1. At the sine peak with sclScale 0.15 the
		// factor is 1.15, so a 64-pixel inset becomes 73.6 pixels.
		ampX++;
		ampY++;

		// By default the enlarged inset is centred on the transform, for example x = -36.8 for a
		// width of 73.6. The checks below instead pin the left or bottom edge at the stored inset
		// origin, or the right or top edge at 0, according to the anchor.
		float x = -defaultRect.width * ampX / 2f;
		float y = -defaultRect.height * ampY / 2f;
		float wid = defaultRect.width * ampX;
		float hei = defaultRect.height * ampY;

		if (anchor == TextAnchor.LowerLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.UpperLeft) {
			x = defaultRect.x;
		} else if (anchor == TextAnchor.LowerRight || anchor == TextAnchor.MiddleRight || anchor == TextAnchor.UpperRight) {
			x = -defaultRect.width * ampX;
		}

		if (anchor == TextAnchor.LowerCenter || anchor == TextAnchor.LowerLeft || anchor == TextAnchor.LowerRight) {
			y = defaultRect.y;
		} else if (anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperRight) {
			y = -defaultRect.height * ampY;
		}

		cmpTex.pixelInset = new Rect (x, y, wid, hei);

		sclCount += Time.deltaTime * sclSpeed;
	}

	/*****************************************************
	 * 一般的な関数
	 */

	// エリアの更新(推奨割合)

	public void SetArea (Vector2 sz, float cm)
	{
		// size and maxSize must be stored before Release, which sizes the inset from them. The
		// inset Release produces then becomes defaultRect, the base for every scale effect.
		size = sz;
		maxSize = cm;

		Release ();
		defaultRect = cmpTex.pixelInset;

		// Converts the pixel inset to viewport fractions and adds it to posA. For example, posA.x
		// 0.9 with inset x -64 on a 1280-wide screen gives a left edge of 0.85.
		area = new Rect (
			posA.x + cmpTex.pixelInset.x / Screen.width,						//X
			posA.y + cmpTex.pixelInset.y / Screen.height,						//Y
			cmpTex.pixelInset.width / Screen.width,					//Widthのデフォルトを反映済
			cmpTex.pixelInset.height / Screen.height					//Heightのデフォルトを反映済
		);

	}

	// 点滅する

	public void Blink (Color ca, Color cb, float spd, float lmt)
	{
		// Every counter restarts, so calling Blink during a running blink begins again at START
		// and blends from whatever colour is showing now.
		blinkEnabled = true;
		blinkCount = 0f;
		blinkLimit = lmt;
		blinkPhaseCount = 0f;
		blinkPhase = PHASE.START;
		blinkSpeed = spd;
		colD = cmpTex.color;

		colA = ca;
		colB = cb;
	}

	/// <summary>
	/// Resetting the count lets FINAL measure its own 0-to-1 fade back to colD.
	/// </summary>
	public void BlinkStop ()
	{
		blinkPhase = PHASE.FINAL;
		blinkPhaseCount = 0f;
	}

	// 縮小膨張

	public void Swell (Vector2 param, float spd, float lmt, bool flgRapid)
	{
		ScaleEffect (EFFECT.SWELL, param, spd, lmt, flgRapid);
	}

	// 膨張縮小

	public void Bubble (Vector2 param, float spd, float lmt, bool flgRapid)
	{
		ScaleEffect (EFFECT.BUBBLE, param, spd, lmt, flgRapid);
	}

	// エフェクト混ぜる用

	private void ScaleEffect (EFFECT eff, Vector2 param, float spd, float lmt, bool flgRapid)
	{
		effect = eff;
		sclEnabled = true;
		sclCount = 0f;
		sclLimit = lmt;
		sclPhaseCount = 0f;
		// flgRapid skips the START ramp. Push and Release use it with speed 4 and limit 1, giving
		// a 0.25 s pulse followed by a 0.25 s fade.
		sclPhase = flgRapid ? PHASE.NORMAL : PHASE.START;
		sclSpeed = spd;
		sclScale = param;
	}

	public void ScaleEffectStop ()
	{
		sclPhase = PHASE.FINAL;
		sclPhaseCount = 0f;
	}

	/*****************************************************
	 * 記述を簡単にするための処理
	 */

	// 毎フレームの呼び出し(キャンセルボタンは使わないもの)

	public bool CallEveryFrame (bool enabled)
	{
		// 一定時間ごとに挙動したいなら
		if (blinking && !blinkEnabled) {
			// While blinking is set and no blink runs, blinkCount acts as a countdown in seconds
			// and reloads to 5 to 8 after starting a white blink. The blink itself adds deltaTime
			// times 3 to the same field, so the next wait is about 2 s longer.
			blinkCount -= Time.deltaTime;
			if (blinkCount <= 0f) {
				// 発光!
				Blink (Color.white, Color.white, 3f, .5f);
				blinkCount = Random.Range (5f, 8f);
			}
		}

		// A true flag starts FadeIn unless the button is already sliding in or ready; a false flag
		// starts FadeOut unless it is already sliding out or idle.
		if (enabled && mode != MODE.FADE_IN && mode != MODE.INPUT) {
			FadeIn ();
		} else if (!enabled && mode != MODE.FADE_OUT && mode != MODE.NOP) {
			FadeOut ();
		}

		// Only an unpushed button in INPUT tests for a click; a click inside area calls Push and
		// returns true.
		if ((mode != MODE.INPUT) || buttonValue) {
			return false;
		}

		return CallEveryCancelFrame (enabled, false);
	}

	// 毎フレームの呼び出し(キャンセルボタン付き)

	public bool CallEveryCancelFrame (bool enabled)
	{
		if (enabled && mode != MODE.FADE_IN && mode != MODE.INPUT) {
			FadeIn ();
		} else if (!enabled && mode != MODE.FADE_OUT && mode != MODE.NOP) {
			FadeOut ();
		}

		// The reverse of CallEveryFrame: it reacts only while the button is pushed, and a click
		// inside area calls Release.
		if ((mode != MODE.INPUT) || !buttonValue) {
			return false;
		}

		return CallEveryCancelFrame (enabled, true);
	}

	private bool CallEveryCancelFrame (bool enabled, bool flgCancel)
	{
		// ボタンの入力検知
		if (Input.GetMouseButtonDown (0) && readyPush) {
			readyPush = false;	// 押せない状態へ
			// Viewport coordinates run from 0 to 1, the same space area was built in.
			Vector2 vec = Camera.main.ScreenToViewportPoint (Input.mousePosition);		// 画面のローカル座標を取得
			// A press outside area still clears readyPush, so dragging a held press onto the
			// button does not trigger it.
			if (area.Contains (vec)) {	// 正規のサイズ(面積)と判定
				if (flgCancel) {
					Release ();
				} else {
					Push ();
				}
				return true;
			}
		}
		if (!Input.GetMouseButton (0)) {	// 離された判定
			readyPush = true;
		}
		return false;
	}

	/*****************************************************
	 * 公開関数
	 */
	public void CallDispOnly (bool enabled)
	{
		// 表示のみ
		cmpTex.enabled = enabled;					// 柔軟表示指定＊他で使いそうだし残します
		// Mode is left as it is, so a later FadeIn still starts its slide from posB.
		transform.position = posA;                  // 隠した位置修正リセット
	}

	public void Push ()
	{
		// ボタンを押した時の見た目調整
		cmpTex.texture = texturePush;																	// テクスチャ置換
		// The inset is rebuilt from size.y, anchor and maxSize. The Swell started below then
		// pulses from defaultRect, not from this inset.
		cmpTex.pixelInset = MUI.GetGuiPixelInsetAdjustH ((int)size.y, anchor, maxSize);					// 適正サイズ
		buttonValue = true;																		// 演算記録

		// スケールエフェクトのテスト
		Swell (new Vector2 (0.15f, 0.15f), 4f, 1f, true);
	}

	public void Release ()
	{
		// ボタンを放した時の見た目調整
		cmpTex.texture = textureRelease;																// テクスチャ置換
		cmpTex.pixelInset = MUI.GetGuiPixelInsetAdjustH ((int)size.y, anchor, maxSize);					// 適正サイズ
		// Release also re-enables the texture, so SetArea makes a hidden button visible.
		cmpTex.enabled = true;																		// 表示
		buttonValue = false;																	// 演算記録

		// スケールエフェクトのテスト
		Swell (new Vector2 (0.15f, 0.15f), 4f, 1f, true);
	}

	// 入場したい

	public void FadeIn ()
	{
		if (mode == MODE.FADE_IN || mode == MODE.INPUT) {
			return;
		}
		mode = MODE.FADE_IN;
		count = 0f;
		// Reactivates the GameObject; FadeOut never deactivates it.
		gameObject.SetActive (true);
	}

	// 退場したい

	public void FadeOut ()
	{
		if (mode == MODE.FADE_OUT || mode == MODE.NOP) {
			return;
		}
		mode = MODE.FADE_OUT;
		count = 0f;
	}


}
