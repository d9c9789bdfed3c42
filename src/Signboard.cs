/*
 * Drives one on-screen sign through a timeline of queued actions. The sign is either a GUITexture
 * or a 3D Renderer, and a null GUITexture selects the Renderer path in nearly every branch.
 * Callers reset it with Init or Cont and then queue entries with the Add methods. Entries are
 * stored in fixed 40-slot parallel arrays. Each frame Update fires every entry whose start time
 * has been reached. A fired entry either acts at once (sound, music, screen effects, material,
 * flags) or starts a position, scale, rotation, colour, fade or tail tween, which later frames
 * advance. LOOP entries rewind the timeline to a LABEL entry and re-arm the entries after it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Signboard : MonoBehaviour {

	/// <summary>
	/// Kinds of timeline entry. NOP (-1) marks a free slot; GetEmptyIndex looks for it and
	/// BattiReset writes it back. LABEL does nothing when fired; its time only serves as a jump
	/// target for LOOP.
	/// </summary>
	public enum ACTION {
		NOP = -1,
		MOVE,
		ZOOM,
		ROTATE,
		COLOR,
		FADE_IN,
		FADE_OUT,
		SCREEN_FADE_IN,
		SCREEN_FADE_OUT,
		SCREEN_FLASH,
		SCREEN_FLASH_STOP,
		TAIL_MOVE,
		TAIL_BACK,
		STACK,
		MATERIAL,
		SOUND,
		SYSTEM_SOUND,
		MUSIC,
		MUSIC_PITCH,
		PERIOD,
		END,
		LABEL,
		LOOP
	}
	
	/// <summary>
	/// Easing used by the move, zoom and rotate tweens. SMOOTH_STEP_REVERSE feeds SmoothStep with t
	/// = (term - count) / term, so t falls from 1 to 0 and the value starts at the target end and
	/// heads toward the start. When the term ends, the tween still snaps to the target.
	/// </summary>
	public enum SMOOTH_MODE {
		LERP = 0,		// 等速
		SMOOTH_STEP,	// 加減速
		SMOOTH_STEP_REVERSE	// 加減速(逆)
	}
	
	/// <summary>
	/// Slot capacity of the timeline. An Add call made when all slots are in use returns without
	/// queuing anything.
	/// </summary>
	const int MAX_BATTI = 40;
	/// <summary>
	/// The fade constants and the tail constants reuse the same numbers, but they are kept in two
	/// separate fields, mode and modeTail, so they never mix.
	/// </summary>
	const int MODE_NOP = 0;
	const int MODE_FADE_IN = 1;
	const int MODE_FADE_OUT = 2;
	const int MODE_TAIL_MOVE = 1;
	const int MODE_TAIL_BACK = 2;
	
	/// <summary>
	/// Seconds of timeline time since the last BattiReset, advanced in Update. Rewind and BattiLoop
	/// overwrite it.
	/// </summary>
	private float battiCount = 0.0f;
    /// <summary>
    /// Set by a PERIOD entry and cleared only by BattiReset.
    /// </summary>
    public bool IsPeriod = false;
	public bool IsBattiEnd = false;

	/// <summary>
	/// Shared by fade-in and fade-out. Starting either one resets count, so the newer fade replaces
	/// the running one.
	/// </summary>
	private float count;
	private float term;
    /// <summary>
    /// A value of -1 means no automatic hide. Any other value counts down only while no fade is
    /// running, that is after a fade-in has finished. When it reaches zero it triggers FadeOut(1).
    /// </summary>
    private float remainTime = -1.0f;
	private int mode = MODE_NOP;
	/// <summary>
	/// Material copy owned by this sign. SetMaterial destroys it when it is replaced.
	/// </summary>
	private Material material = null;
    private Texture texture = null;
	private Vector3 size;
	private Vector3 posTarget;
	/// <summary>
	/// Camera view size in world units, computed by InitScreen and read by the scale-fit methods.
	/// </summary>
	private Rect worldRect;

	private int modeTail = MODE_NOP;
	private float tailCount = 0.0f;
	private Vector3 tailFr;
	private Vector3 tailTo;
	/// <summary>
	/// Current tip of the tail. The next TailMove or TailBack tweens from here.
	/// </summary>
	private Vector3 tailPos;
	private float tailTerm;
	/// <summary>
	/// LineRenderer on this GameObject. Point 0 is the moving tip and point 1 is anchored just off
	/// the sign.
	/// </summary>
	private LineRenderer objTail = null;

    /// <summary>
    /// Position and scale snapshot taken by SetStack.
    /// </summary>
    public Vector3 basePosition;
    public Vector3 baseSize;

	// 移動
	private bool IsMove = false;
	private float moveCount;
	private Vector3 moveFr;
	private Vector3 moveTo;
	private float moveTerm;
	private SMOOTH_MODE moveMode;
	
	// 拡大縮小
	private bool IsZoom = false;
	private float zoomCount;
	private Vector3 zoomFr;
	private Vector3 zoomTo;
	private float zoomTerm;
	private SMOOTH_MODE zoomMode;

    /// <summary>
    /// Aspect-derived scale written by Init. The fit methods keep its proportions.
    /// </summary>
    private Vector3 actualScale;
    /// <summary>
    /// Reference scale. Zoom entries multiply it when queued, and the fit, SetScale and adjust
    /// methods overwrite it.
    /// </summary>
    private Vector3 defaultScale;

	// 回転
	private bool IsRotate = false;
	private float rotateCount;
	private Vector3 rotateFr;
	private Vector3 rotateTo;
	private float rotateTerm;
	private SMOOTH_MODE rotateMode;

	// 色
	private bool IsColor = false;
	private float colorCount;
	private Color colorFr;
	private Color colorTo;
	private float colorTerm;

	// 台詞バッチ用
	private ACTION[] batAct = new ACTION[MAX_BATTI];
	/// <summary>
	/// True once an entry has fired, so it is skipped until BattiLoop re-arms it or BattiReset
	/// clears it.
	/// </summary>
	private bool[] batFlag = new bool[MAX_BATTI];
	/// <summary>
	/// Target position, scale or Euler angles, or the tail tip, depending on the action.
	/// </summary>
	private Vector3[] batPos = new Vector3[MAX_BATTI];
	private Color[] batCol = new Color[MAX_BATTI];
	/// <summary>
	/// Bottom colour of the tail for TAIL_MOVE entries.
	/// </summary>
	private Color[] batCol2 = new Color[MAX_BATTI];
	private float[] batTime = new float[MAX_BATTI];
	/// <summary>
	/// Duration in seconds. For MUSIC_PITCH it carries the pitch instead.
	/// </summary>
	private float[] batTerm = new float[MAX_BATTI];
	/// <summary>
	/// Material name for MATERIAL entries, or label name for LABEL entries.
	/// </summary>
	private string[] batName = new string[MAX_BATTI];
	/// <summary>
	/// Integer argument: the easing mode, a sound or music id, or, for LOOP, the slot index of the
	/// target label.
	/// </summary>
	private int[] batPara = new int[MAX_BATTI];
	/// <summary>
	/// Float argument: tail width for TAIL_MOVE, or volume for MUSIC_PITCH.
	/// </summary>
	private float[] batParf = new float[MAX_BATTI];
	/// <summary>
	/// Loop repeats left for a LOOP entry; -1 means repeat forever.
	/// </summary>
	private int[] batLast = new int[MAX_BATTI];
	
	private GUITexture cmpTex = null;
	private Renderer cmpRen = null;
	
	/// <summary>
	/// Texture aspect corrected by the source size. Init uses it as the x scale.
	/// </summary>
	private float aspectRatio = 1.0f;
	private TextAnchor anchor = TextAnchor.MiddleCenter;
	
	// 起動
	void Awake() {
		// Either cached component may be null. cmpTex decides which drawing path is used
		// everywhere else.
		cmpTex = GetComponent<GUITexture>();
		cmpRen = GetComponent<Renderer>();
	}
	void Start() {
		InitScreen();
    }

	/// <summary>
	/// The timeline runs before the tweens. A tween started this frame is therefore already
	/// advanced by this frame's deltaTime.
	/// </summary>
	void Update() {
		// 台詞
		battiCount += Time.deltaTime;
        // Slots are scanned in index order. When several entries become due in the same frame,
        // they fire in slot order, not in time order.
        for (int i = 0; i < MAX_BATTI; i++) {
            if (batAct[i] == ACTION.NOP || batFlag[i]) {
				continue;
            }
			// An entry fires on the first frame whose accumulated time has reached its start. For
			// example, an entry at 1.0 s with frames at 0.98 and 1.01 fires at 1.01.
			if (batTime[i] <= battiCount) {
				switch (batAct[i]) {
				case ACTION.MOVE:
					MoveTarget(batPos[i], batTerm[i], (SMOOTH_MODE)batPara[i]);
					break;
				case ACTION.ZOOM:
					ZoomTarget(batPos[i], batTerm[i], (SMOOTH_MODE)batPara[i]);
					break;
				case ACTION.ROTATE:
					RotateTarget(batPos[i], batTerm[i], (SMOOTH_MODE)batPara[i]);
					break;
				case ACTION.COLOR:
					ColorChange(batCol[i], batTerm[i]);
					break;
				case ACTION.FADE_IN:
					FadeIn(batTerm[i]);
					break;
				case ACTION.FADE_OUT:
					FadeOut(batTerm[i]);
					break;
				case ACTION.SCREEN_FADE_IN:
					MUI.FadeIn(batTerm[i], batCol[i]);
					break;
				case ACTION.SCREEN_FADE_OUT:
					MUI.FadeOut(batTerm[i], batCol[i]);
					break;
				case ACTION.SCREEN_FLASH:
					MUI.FlashStart(batTerm[i], batCol[i]);
					break;
				case ACTION.SCREEN_FLASH_STOP:
					MUI.FlashStop();
					break;
				case ACTION.TAIL_MOVE:
					TailMove(batPos[i], batTerm[i], batParf[i], batCol[i], batCol2[i]);
					break;
				case ACTION.TAIL_BACK:
					TailBack(batTerm[i]);
					break;
                case ACTION.STACK:
                    SetStack();
                    break;
				case ACTION.MATERIAL:
					SetMaterial(batName[i]);
					break;
				case ACTION.SOUND:
					Sound.Play((Game.SE)batPara[i]);
					break;
				case ACTION.SYSTEM_SOUND:
					Sound.Play((Sound.SE)batPara[i]);
					break;
				case ACTION.MUSIC:
					Music.Cont((Game.BGM)batPara[i]);
					break;
				case ACTION.MUSIC_PITCH:
					Music.Cont((Game.BGM)batPara[i], batTerm[i], batParf[i]);
					break;
				case ACTION.PERIOD:
					IsPeriod = true;
					break;
				// END hides the object, but the scan keeps going, so later slots that are due this
				// frame still fire.
				case ACTION.END:
					IsBattiEnd = true;
					gameObject.SetActive(false);
					enabled = false;
					break;
				case ACTION.LOOP:
					BattiLoop(i);
					break;
				}
				// A LOOP entry stays armed so it can fire again. BattiLoop flags it itself once
				// its repeats run out. After a rewind, battiCount sits at the label's time, which
				// is earlier than the loop's own time.
				if (batAct[i] != ACTION.LOOP) {
					batFlag[i] = true;
				}
			}
		}
		
		// 移動
		if (IsMove) {
			// t = count / term. With a 2 s term, after 0.5 s t is 0.25. Lerp and SmoothStep both
			// clamp t to the 0..1 range.
			moveCount += Time.deltaTime;
			switch (moveMode) {
			case SMOOTH_MODE.LERP:
				transform.position = Vector3.Lerp(moveFr, moveTo, moveCount / moveTerm);
				break;
			case SMOOTH_MODE.SMOOTH_STEP:
				float smoothValue1 = moveCount / moveTerm;
				transform.position = new Vector3(Mathf.SmoothStep(moveFr.x, moveTo.x, smoothValue1), Mathf.SmoothStep(moveFr.y, moveTo.y, smoothValue1), Mathf.SmoothStep(moveFr.z, moveTo.z, smoothValue1));
                break;
			case SMOOTH_MODE.SMOOTH_STEP_REVERSE:
				float smoothValue2 = (moveTerm - moveCount) / moveTerm;
				transform.position = new Vector3(Mathf.SmoothStep(moveFr.x, moveTo.x, smoothValue2), Mathf.SmoothStep(moveFr.y, moveTo.y, smoothValue2), Mathf.SmoothStep(moveFr.z, moveTo.z, smoothValue2));
                break;
			}
			// Snaps exactly to the target so the end point does not depend on frame timing.
			if (moveTerm <= moveCount) {
				transform.position = moveTo;
				IsMove = false;
			}
			// Keeps the tail's base end on the moving sign.
			if (objTail != null) {
				objTail.SetPosition(1, transform.position);
			}
		}

		// 拡大縮小
		if (IsZoom) {
			zoomCount += Time.deltaTime;
			switch (zoomMode) {
			case SMOOTH_MODE.LERP:
				transform.localScale = Vector3.Lerp(zoomFr, zoomTo, zoomCount / zoomTerm);
				break;
			case SMOOTH_MODE.SMOOTH_STEP:
				float smoothValue1 = zoomCount / zoomTerm;
				transform.localScale = new Vector3(Mathf.SmoothStep(zoomFr.x, zoomTo.x, smoothValue1), Mathf.SmoothStep(zoomFr.y, zoomTo.y, smoothValue1), Mathf.SmoothStep(zoomFr.z, zoomTo.z, smoothValue1));
				break;
			case SMOOTH_MODE.SMOOTH_STEP_REVERSE:
				float smoothValue2 = (zoomTerm - zoomCount) / zoomTerm;
				transform.localScale = new Vector3(Mathf.SmoothStep(zoomFr.x, zoomTo.x, smoothValue2), Mathf.SmoothStep(zoomFr.y, zoomTo.y, smoothValue2), Mathf.SmoothStep(zoomFr.z, zoomTo.z, smoothValue2));
                break;
			}
			if (zoomTerm <= zoomCount) {
				transform.localScale = zoomTo;
				IsZoom = false;
			}
		}
		
		// 回転
		if (IsRotate) {
			// Interpolates Euler components rather than quaternions. Going from z 350 to z 10
			// therefore turns 340 degrees backwards.
			rotateCount += Time.deltaTime;
			switch (rotateMode) {
			case SMOOTH_MODE.LERP:
				transform.localRotation = Quaternion.Euler(Vector3.Lerp(rotateFr, rotateTo, rotateCount / rotateTerm));
				break;
			case SMOOTH_MODE.SMOOTH_STEP:
				float smoothValue1 = rotateCount / rotateTerm;
				transform.localRotation = Quaternion.Euler(new Vector3(Mathf.SmoothStep(rotateFr.x, rotateTo.x, smoothValue1), Mathf.SmoothStep(rotateFr.y, rotateTo.y, smoothValue1), Mathf.SmoothStep(rotateFr.z, rotateTo.z, smoothValue1)));
				break;
			case SMOOTH_MODE.SMOOTH_STEP_REVERSE:
				float smoothValue2 = (rotateTerm - rotateCount) / rotateTerm;
				transform.localRotation = Quaternion.Euler(new Vector3(Mathf.SmoothStep(rotateFr.x, rotateTo.x, smoothValue2), Mathf.SmoothStep(rotateFr.y, rotateTo.y, smoothValue2), Mathf.SmoothStep(rotateFr.z, rotateTo.z, smoothValue2)));
                break;
			}
			if (rotateTerm <= rotateCount) {
				transform.localRotation = Quaternion.Euler(rotateTo);
				IsRotate = false;
			}
		}
		
		// 尻尾
		if (modeTail != MODE_NOP) {
			// The tail always eases with SmoothStep, whatever easing the move uses.
			tailCount += Time.deltaTime;
			float smoothValue = tailCount / tailTerm;
			switch (modeTail) {
			case MODE_TAIL_MOVE:
				tailPos = new Vector3(Mathf.SmoothStep(tailFr.x, tailTo.x, smoothValue), Mathf.SmoothStep(tailFr.y, tailTo.y, smoothValue), Mathf.SmoothStep(tailFr.z, tailTo.z, smoothValue));
				objTail.SetPosition(0, tailPos);
				if (tailTerm <= tailCount) {
					tailPos = tailTo;
					objTail.SetPosition(0, tailPos);
					modeTail = MODE_NOP;
				}
				break;
			case MODE_TAIL_BACK:
				// The target is re-read from the sign's position every frame, so a retracting tip
				// follows a sign that is still moving.
				tailPos = new Vector3(Mathf.SmoothStep(tailFr.x, transform.position.x, smoothValue), Mathf.SmoothStep(tailFr.y, transform.position.y, smoothValue), Mathf.SmoothStep(tailFr.z, transform.position.z, smoothValue));
				objTail.SetPosition(0, tailPos);
				if (tailTerm <= tailCount) {
					// The LineRenderer is removed once retraction ends. The next TailMove adds a
					// new one.
					Destroy(objTail);
					objTail = null;
					modeTail = MODE_NOP;
				}
				break;
			}
		}
		if (cmpTex == null) {
			Update_3D();
		} else {
			Update_GUI();
		}
	}
	
	/// <summary>
	/// The 3D path writes the "_TintColor" property of the renderer's material.
	/// </summary>
	private void Update_3D() {
		if (IsColor) {
			colorCount += Time.deltaTime;
			cmpRen.material.SetColor("_TintColor", Color.Lerp(colorFr, colorTo, colorCount / colorTerm));
			if (colorTerm <= colorCount) {
				cmpRen.material.SetColor("_TintColor", colorTo);
				IsColor = false;
			}
		}
		switch (mode) {
		case MODE_FADE_IN:
			// Alpha is computed before count grows, so it lags one frame. It rises from 0 to 0.5
			// while RGB stays at 0.5. For a 1 s term, at count 0.5 the alpha is 0.25.
			cmpRen.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, count / term / 2f));
			count += Time.deltaTime;
			if (term <= count) {
				cmpRen.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
				mode = MODE_NOP;
			}
			break;
		case MODE_FADE_OUT:
			// Mirrors the fade-in from alpha 0.5 down to 0, whatever the current alpha is. On
			// completion the renderer is switched off.
			cmpRen.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f - count / term / 2f));
			count += Time.deltaTime;
			if (term <= count) {
				cmpRen.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0f));
				mode = MODE_NOP;
				cmpRen.enabled = false;
			}
            break;
        // With no fade running, this counts down the display time set by FadeIn(trm, trmDisp).
        case MODE_NOP:
            if (remainTime != -1.0f) {
                remainTime -= Time.deltaTime;
                if (remainTime <= 0.0f) {
                    remainTime = -1.0f;
                    FadeOut(1.0f);
                }
            }
            break;
		}
	}
	
	/// <summary>
	/// Same sequence as Update_3D, but it writes GUITexture.color instead of the material tint.
	/// </summary>
	private void Update_GUI() {
		if (IsColor) {
			colorCount += Time.deltaTime;
			cmpTex.color = Color.Lerp(colorFr, colorTo, colorCount / colorTerm);
			if (colorTerm <= colorCount) {
				cmpTex.color = colorTo;
				IsColor = false;
			}
		}
		switch (mode) {
		case MODE_FADE_IN:
			cmpTex.color = new Color(0.5f, 0.5f, 0.5f, count / term / 2f);
			count += Time.deltaTime;
			if (term <= count) {
				cmpTex.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				mode = MODE_NOP;
			}
			break;
		case MODE_FADE_OUT:
			cmpTex.color = new Color(0.5f, 0.5f, 0.5f, 0.5f - count / term / 2f);
			count += Time.deltaTime;
			if (term <= count) {
				cmpTex.color = new Color(0.5f, 0.5f, 0.5f, 0f);
				mode = MODE_NOP;
				cmpTex.enabled = false;
			}
            break;
        case MODE_NOP:
            if (remainTime != -1.0f) {
                remainTime -= Time.deltaTime;
                if (remainTime <= 0.0f) {
                    remainTime = -1.0f;
                    FadeOut(1.0f);
                }
            }
            break;
		}
	}

	/// <summary>
	/// Projects the viewport corners (0,0) and (1,1) at a depth equal to the camera's z coordinate
	/// (XY plane) or y coordinate (XZ plane). Width and height are the absolute differences. In XZ
	/// mode the height comes from the z difference.
	/// </summary>
	private void InitScreen () {
		Vector3 minLocal = Vector3.zero;
		Vector3 maxLocal = Vector3.zero;
		switch (MUI.planeMode) {
		case MUI.PLANE.XY:
			minLocal = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, Camera.main.transform.position.z));
            maxLocal = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, Camera.main.transform.position.z));
			worldRect = new Rect(minLocal.x, minLocal.y, Mathf.Abs(maxLocal.x - minLocal.x), Mathf.Abs(maxLocal.y - minLocal.y));
			break;
		case MUI.PLANE.XZ:
            minLocal = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, Camera.main.transform.position.y));
            maxLocal = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, Camera.main.transform.position.y));
			worldRect = new Rect(minLocal.x, minLocal.y, Mathf.Abs(maxLocal.x - minLocal.x), Mathf.Abs(maxLocal.z - minLocal.z));
			break;
		}
	}

	// リセット(使用していない状態にする)
	public void Disable() {
		Init();
		gameObject.SetActive(false);
		enabled = false;
	}
	
	// 初期化
	public void Init() {
		Init(new Vector3(0.0f, 0.0f, -1.0f), 1, 1);
	}
	public void Init(Vector3 pos) {
		Init(pos, 1, 1);
	}
	public void Init(int sourceW, int sourceH) {
		Init(new Vector3(0.0f, 0.0f, -1.0f), sourceW, sourceH);
	}
	/// <summary>
	/// Sets the base aspect from the texture and the source size. With a 200x100 texture and a
	/// 400x100 source, (200/100)*(100/400) = 0.5. If there is no texture, the previous aspectRatio
	/// is kept. The 3D path treats pos as viewport coordinates, and the GUI path uses pos as given.
	/// Both leave the component hidden until a fade-in.
	/// </summary>
	public void Init(Vector3 pos, int sourceW, int sourceH) {
		if (cmpTex == null) {
			Texture tx = cmpRen.material.mainTexture;
			if (tx != null) {
				aspectRatio = (tx.width / (float)tx.height) * (sourceH / (float)sourceW);
			}
			transform.position = Camera.main.ViewportToWorldPoint(pos);
			cmpRen.enabled = false;
		} else {
			if (texture != null) {
				aspectRatio = (texture.width / (float)texture.height) * (sourceH / (float)sourceW);
			}
			transform.position = pos;
			cmpTex.enabled = false;
		}
		// The scale, actualScale and defaultScale all start from the same aspect scale.
		transform.localScale = actualScale = defaultScale = new Vector3(aspectRatio, 1.0f, 1.0f);
		transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
	
		InitScreen();

		// Clears all queued entries and tweens and destroys any tail before the object is
		// activated again.
		BattiReset();
		gameObject.SetActive(true);
		enabled = true;
	}
	
	// 巻き戻し
	public void Rewind(float count) {
		battiCount = count;
	}
	
	// 再利用
	public void Cont() {
		BattiReset();
		gameObject.SetActive(true);
		enabled = true;
	}

	// マテリアルの設定(文字列指定)
	public void SetMaterial(string materialName) {
		if (material != null) { Destroy(material); }
		material = new Material(Resources.Load("Material/Signboard/" + materialName) as Material);
		cmpRen.material = material;
	}
	// マテリアルの設定(Material指定)
	public void SetMaterial(Material mat) {
		if (material != null) { Destroy(material); }
		material = new Material(mat);
		cmpRen.material = material;
	}	
	
	// テクスチャの設定(文字列指定)
	public void SetTexture(string textureName) {
		if (cmpTex == null) {
			material.mainTexture = Resources.Load("Texture/Signboard/" + textureName) as Texture;
		} else {
			texture = Resources.Load("Texture/Signboard/" + textureName) as Texture;
			cmpTex.texture = texture;
		}
	}
	// テクスチャの設定(Texture2D指定)
	public void SetTexture(Texture2D tex) {
		if (cmpTex == null) {
			material.mainTexture = tex;
		} else {
			texture = tex;
			cmpTex.texture = texture;
		}
	}	
	
	// スケールの設定
	public void SetScaleFitX(float rate) {
		if (cmpTex == null) {
			SetScaleFitX_3D(rate);
		} else {
			SetScaleFitX_GUI(rate);
		}
	}
	
	public void SetScaleFitY(float rate) {
		if (cmpTex == null) {
			SetScaleFitY_3D(rate);
		} else {
			SetScaleFitY_GUI(rate);
		}
	}
	
	/// <summary>
	/// For example, a world width of 10, rate 0.5 and actualScale (2,1,1) in XY mode give x = 5 and
	/// y = 1 * 5 / 2 = 2.5.
	/// </summary>
	private void SetScaleFitX_3D(float rate) {
		float rateX = worldRect.width * rate;
		float rateY = 0;
		float rateZ = 0;
		switch (MUI.planeMode) {
		case MUI.PLANE.XY:
			rateY = actualScale.y * rateX / actualScale.x;
			rateZ = 1;
			break;
		case MUI.PLANE.XZ:
			rateY = 1;
			rateZ = actualScale.z * rateX / actualScale.x;
			break;
		}
		transform.localScale = defaultScale = new Vector3(rateX, rateY, rateZ);
	}
	
	/// <summary>
	/// In XZ mode the on-screen height is the z axis, so the fitted height goes to z and y is set
	/// to 1.
	/// </summary>
	private void SetScaleFitY_3D(float rate) {
		float rateY = worldRect.height * rate;
		float rateX = 0;
		float rateZ = 0;
		switch (MUI.planeMode) {
		case MUI.PLANE.XY:
			rateZ = 1;
			rateX = actualScale.x * rateY / actualScale.y;
			break;
		case MUI.PLANE.XZ:
			rateX = actualScale.x * rateY / actualScale.y;
			rateZ = rateY;
			rateY = 1;
			break;
		}
		transform.localScale = defaultScale = new Vector3(rateX, rateY, rateZ);
	}
	
	/// <summary>
	/// GUI scale is in viewport fractions, so y is corrected by the screen's width-to-height ratio
	/// to keep the picture's shape. rate 0.5, actualScale (2,1,1) and a 16x9 view give y = 0.25 *
	/// 16 / 9 ≈ 0.44.
	/// </summary>
	private void SetScaleFitX_GUI(float rate) {
		float rateX = rate;
		float rateY = (actualScale.y * rateX / actualScale.x) * (worldRect.width / worldRect.height);
		float rateZ = 1;
		transform.localScale = defaultScale = new Vector3(rateX, rateY, rateZ);
	}
	
	private void SetScaleFitY_GUI(float rate) {
		float rateY = rate;
		float rateX = (actualScale.x * rateY / actualScale.y) * (worldRect.height / worldRect.width);
		float rateZ = 1;
		transform.localScale = defaultScale = new Vector3(rateX, rateY, rateZ);
	}
	
	/// <summary>
	/// Multiplies into defaultScale, so repeated calls compound. Zoom entries queued later are
	/// relative to the result.
	/// </summary>
	public void SetScale(Vector3 scl) {
		transform.localScale = defaultScale = Vector3.Scale(defaultScale, scl);
	}

    /// <summary>
    /// Shrinks the sign when it is at least as large as the view, leaving a margin fraction given
    /// by play and scaling the other axis by the same factor. With a width of 10, x 12 and play.x
    /// 0.1, x becomes 9 and the other axis is multiplied by 0.75.
    /// </summary>
    public void SetScaleAdjustInScreen(Vector2 play) {
        Vector3 rate = defaultScale;
        if (MUI.planeMode == MUI.PLANE.XY) {
            if (worldRect.width <= defaultScale.x) {
                rate.x = worldRect.width * (1.0f - play.x);
                float rateX = rate.x / defaultScale.x;
                rate.y = defaultScale.y * rateX;
            }
            if (worldRect.height <= defaultScale.y) {
                rate.y = worldRect.height * (1.0f - play.y);
                float rateY = rate.y / defaultScale.y;
                rate.x = defaultScale.x * rateY;
            }
        }
        // These checks treat z as the on-screen height and run in either plane mode. Their results
        // overwrite any values set above.
        if (worldRect.width <= defaultScale.x) {
            rate.x = worldRect.width * (1.0f - play.x);
            float rateX = rate.x / defaultScale.x;
            rate.z = defaultScale.z * rateX;
        }
        if (worldRect.height <= defaultScale.z) {
            rate.z = worldRect.height * (1.0f - play.y);
            float rateY = rate.z / defaultScale.z;
            rate.x = defaultScale.x * rateY;
        }
		transform.localScale = defaultScale = rate;
    }

	// 表示位置を絶対指定(GUI用)
	public void SetPixelInset(Rect rct) {
		cmpTex.pixelInset = rct;
	}

	// アンカーの設定
	public void SetAnchor(TextAnchor anc) {
		anchor = anc;
		Vector2 inset = InsetAdjustByAnchor();
		cmpTex.pixelInset = new Rect(-inset.x / 2.0f, -inset.y / 2.0f, 0.0f, 0.0f);
	}

	/// <summary>
	/// Returns the screen size times the transform scale, signed by anchor side. Any anchor not
	/// listed gives zero. For UpperLeft on an 800x600 screen with scale (0.5,0.25) the result is
	/// (-400,-150), so SetAnchor places the inset at (200,75).
	/// </summary>
	private Vector2 InsetAdjustByAnchor() {
		float resoX = 0.0f;
		float resoY = 0.0f;
		switch (anchor) {
		case TextAnchor.LowerCenter:
			resoX = 0;
			resoY = Screen.height * cmpTex.transform.localScale.y;
			break;
		case TextAnchor.LowerLeft:
			resoX = -(Screen.width * cmpTex.transform.localScale.x);
			resoY = Screen.height * cmpTex.transform.localScale.y;
			break;
		case TextAnchor.LowerRight:
			resoX = Screen.width * cmpTex.transform.localScale.x;
			resoY = Screen.height * cmpTex.transform.localScale.y;
			break;
		case TextAnchor.MiddleLeft:
			resoX = -(Screen.width * cmpTex.transform.localScale.x);
			resoY = 0;
			break;
		case TextAnchor.MiddleRight:
			resoX = Screen.width * cmpTex.transform.localScale.x;
			resoY = 0;
			break;
		case TextAnchor.UpperCenter:
			resoX = 0;
			resoY = -(Screen.height * cmpTex.transform.localScale.y);
			break;
		case TextAnchor.UpperLeft:
			resoX = -(Screen.width * cmpTex.transform.localScale.x);
			resoY = -(Screen.height * cmpTex.transform.localScale.y);
			break;
		case TextAnchor.UpperRight:
			resoX = Screen.width * cmpTex.transform.localScale.x;
			resoY = -(Screen.height * cmpTex.transform.localScale.y);
			break;
		}
		return new Vector2(resoX, resoY);
	}

	// 座標を移動
	private void MoveTarget(Vector3 pos, float term, SMOOTH_MODE mode) {
		if (term == 0.0f) {
			transform.position = pos;
			return;
		}
		moveFr = transform.position;
		moveTo = pos;
		moveCount = 0.0f;
		moveTerm = term;
		moveMode = mode;
		IsMove = true;
    }
	
	// 大きさを変更
	private void ZoomTarget(Vector3 scl, float term, SMOOTH_MODE mode) {
		if (term == 0.0f) {
			transform.localScale = scl;
			return;
		}
		zoomFr = transform.localScale;
		zoomTo = scl;
		zoomCount = 0.0f;
		zoomTerm = term;
		zoomMode = mode;
		IsZoom = true;
    }
	
	// 回転を変更
	private void RotateTarget(Vector3 ang, float term, SMOOTH_MODE mode) {
		if (term == 0.0f) {
			transform.localRotation = Quaternion.Euler(ang);
			return;
		}
		rotateFr = transform.localRotation.eulerAngles;
		rotateTo = ang;
		rotateCount = 0.0f;
		rotateTerm = term;
		rotateMode = mode;
		IsRotate = true;
    }
	
	// 色を変更
	private void ColorChange(Color col, float term) {
		if (cmpTex == null) {
			if (term == 0.0f) {
				cmpRen.material.SetColor("_TintColor", col);
				return;
			}
			colorFr = cmpRen.material.GetColor("_TintColor");
		} else {
			if (term == 0.0f) {
				cmpTex.color = col;
				return;
			}
			colorFr = cmpTex.color;
		}
		colorTo = col;
		colorCount = 0.0f;
		colorTerm = term;
		IsColor = true;
    }

    /// <summary>
    /// Fade in with no automatic hide afterwards.
    /// </summary>
    public void FadeIn(float trm) {
        FadeIn(trm, -1.0f);
    }
	
    /// <summary>
    /// trmDisp is how many seconds to stay shown after the fade completes before a 1 s FadeOut
    /// starts; -1 disables this. A zero trm shows the sign at once, and setting remainTime to -1
    /// there cancels any countdown, so trmDisp is ignored in that case.
    /// </summary>
    public void FadeIn(float trm, float trmDisp) {
		if (trm == 0.0f) {
			if (cmpTex == null) {
				cmpRen.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
				cmpRen.enabled = true;
			} else {
				cmpTex.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				cmpTex.enabled = true;
			}
            mode = MODE_NOP;
            remainTime = -1.0f;
			return;
		}
        count = 0.0f;
		mode = MODE_FADE_IN;
		term = trm;
		if (cmpTex == null) {
			cmpRen.material.SetColor("_TintColor", Color.clear);
			cmpRen.enabled = true;
		} else {
			cmpTex.color = Color.clear;
			cmpTex.enabled = true;
		}
        remainTime = trmDisp;
    }
	
	/// <summary>
	/// A zero trm hides the sign at once. Otherwise the component stays enabled until the fade
	/// ends. remainTime is not changed here.
	/// </summary>
	public void FadeOut(float trm) {
		if (trm == 0.0f) {
			if (cmpTex == null) {
				cmpRen.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.0f));
				cmpRen.enabled = false;
			} else {
				cmpTex.color = new Color(0.5f, 0.5f, 0.5f, 0.0f);
				cmpTex.enabled = false;
			}
			return;
		}
		count = 0.0f;
		mode = MODE_FADE_OUT;
		term = trm;
    }
	
	/// <summary>
	/// Reuses an existing LineRenderer. A newly added one gets the BalloonTail material, and its
	/// tip starts at the sign. Width is 0 at the tip and wid at the base. The base sits one unit
	/// off the sign, +z in XY mode or -y in XZ mode. posTail is used as a world position exactly as
	/// given.
	/// </summary>
	private void TailMove(Vector3 posTail, float term, float wid, Color colT, Color colB) {
		objTail = gameObject.GetComponent<LineRenderer>();
		if (objTail == null) {
			objTail = gameObject.AddComponent<LineRenderer>();
			objTail.material = new Material(Resources.Load("Material/BalloonTail") as Material);
			tailPos = transform.position;
		}
		objTail.SetWidth(0.0f, wid);
		objTail.SetColors(colT, colB);
		objTail.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		objTail.receiveShadows = false;
		switch (MUI.planeMode) {
		case MUI.PLANE.XY:
			objTail.SetPosition(1, transform.position + new Vector3(0.0f, 0.0f, 1.0f));
			break;
		case MUI.PLANE.XZ:
			objTail.SetPosition(1, transform.position + new Vector3(0.0f, -1.0f, 0.0f));
			break;
		}
		// A zero term places the tip at once, without updating tailPos.
		if (term == 0.0f) {
			objTail.SetPosition(0, posTail);
			return;
		}
		tailFr = tailPos;
		tailTo = posTail;
		objTail.SetPosition(0, tailFr);
		tailCount = 0.0f;
		tailTerm = term;
		modeTail = MODE_TAIL_MOVE;
	}
	
	/// <summary>
	/// Retracts the tip back onto the sign, then destroys the line. This needs an existing tail.
	/// </summary>
	private void TailBack(float term) {
		switch (MUI.planeMode) {
		case MUI.PLANE.XY:
			objTail.SetPosition(1, transform.position + new Vector3(0.0f, 0.0f, 1.0f));
			break;
		case MUI.PLANE.XZ:
			objTail.SetPosition(1, transform.position + new Vector3(0.0f, -1.0f, 0.0f));
			break;
		}
		if (term == 0.0f) {
			Destroy(objTail);
			objTail = null;
			return;
		}
		tailFr = tailPos;
		tailTo = transform.position;
		objTail.SetPosition(0, tailFr);
		tailCount = 0.0f;
		tailTerm = term;
		modeTail = MODE_TAIL_BACK;
	}
    
    /// <summary>
    /// Snapshots the current position and scale into the public base fields.
    /// </summary>
    public void SetStack() {
		basePosition = transform.position;
		baseSize = transform.localScale;
		print(baseSize);
    }
	
	// 移動バッチ追加（コピー指定）
	public void AddMove(float time, float term, Vector3 pos, SMOOTH_MODE mode) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.MOVE;
		if (cmpTex == null) {
			batPos[idx] = Camera.main.ViewportToWorldPoint(pos);
		} else {
			batPos[idx] = pos;
		}
		batTime[idx] = time;
		batTerm[idx] = term;
		batPara[idx] = (int)mode;
    }
	// 移動バッチ追加（デフォルト：SMOOTH_STEP）
	public void AddMove(float time, float term, Vector3 pos) {
		AddMove(time, term, pos, SMOOTH_MODE.SMOOTH_STEP);
    }

	// 拡大縮小バッチ追加（コピー指定）
	public void AddZoom(float time, float term, Vector3 scl, SMOOTH_MODE mode) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.ZOOM;
		// The target scale is fixed relative to defaultScale at queue time. Later fit calls do not
		// change queued targets.
		batPos[idx] = new Vector3(defaultScale.x * scl.x, defaultScale.y * scl.y, defaultScale.z * scl.z);
		batTime[idx] = time;
		batTerm[idx] = term;
		batPara[idx] = (int)mode;
    }
	// 拡大縮小バッチ追加（デフォルト：SMOOTH_STEP）
	public void AddZoom(float time, float term, Vector3 scl) {
		AddZoom(time, term, scl, SMOOTH_MODE.SMOOTH_STEP);
    }
	// 拡大縮小バッチ追加（コピー指定）
	public void AddZoom(float time, float term, float scl, SMOOTH_MODE mode) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.ZOOM;
		batPos[idx] = defaultScale * scl;
		batTime[idx] = time;
		batTerm[idx] = term;
		batPara[idx] = (int)mode;
    }
	// 拡大縮小バッチ追加（デフォルト：SMOOTH_STEP）
	public void AddZoom(float time, float term, float scl) {
		AddZoom(time, term, scl, SMOOTH_MODE.SMOOTH_STEP);
    }

	// 回転バッチ追加（コピー指定）
	public void AddRotate(float time, float term, Vector3 ang, SMOOTH_MODE mode) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.ROTATE;
		batPos[idx] = ang;
		batTime[idx] = time;
		batTerm[idx] = term;
		batPara[idx] = (int)mode;
    }
	// 回転バッチ追加（デフォルト：SMOOTH_STEP）
	public void AddRotate(float time, float term, Vector3 ang) {
		AddRotate(time, term, ang, SMOOTH_MODE.SMOOTH_STEP);
    }

	// 色変更バッチ追加（コピー指定）
	public void AddColor(float time, float term, Color col) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.COLOR;
		batCol[idx] = col;
		batTime[idx] = time;
		batTerm[idx] = term;
    }

	// フェードイン
	public void AddFadeIn(float time, float term) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.FADE_IN;
		batTime[idx] = time;
		batTerm[idx] = term;
    }

	// フェードアウト
	public void AddFadeOut(float time, float term) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.FADE_OUT;
		batTime[idx] = time;
		batTerm[idx] = term;
    }
	
	// 画面フェードイン
	public void AddScreenFadeIn(float time, float term, Color col) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.SCREEN_FADE_IN;
		batTime[idx] = time;
		batTerm[idx] = term;
		batCol[idx] = col;
	}

	// 画面フェードアウト
	public void AddScreenFadeOut(float time, float term, Color col) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.SCREEN_FADE_OUT;
		batTime[idx] = time;
		batTerm[idx] = term;
		batCol[idx] = col;
	}

	// 画面フラッシュ
	public void AddScreenFlash(float time, float term, Color col) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.SCREEN_FLASH;
		batTime[idx] = time;
		batTerm[idx] = term;
		batCol[idx] = col;
	}
	
	// 画面フラッシュ停止
	public void AddScreenFlash(float time) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.SCREEN_FLASH_STOP;
		batTime[idx] = time;
	}
	
	// 尻尾付加
	public void AddTailMove(float time, float term, Vector3 pos, float wid, Color colT, Color colB) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.TAIL_MOVE;
		batTime[idx] = time;
		batTerm[idx] = term;
		batPos[idx] = pos;
		batParf[idx] = wid;
		batCol[idx] = colT;
		batCol2[idx] = colB;
    }
	
	// 尻尾削除
	public void AddTailBack(float time, float term) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.TAIL_BACK;
		batTime[idx] = time;
		batTerm[idx] = term;
	}
	
	// スタック
	public void AddStack(float time) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.STACK;
		batTime[idx] = time;
    }
	
	// マテリアル変更バッチ追加
	public void AddMaterial(float time, string materialName) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.MATERIAL;
		batTime[idx] = time;
		batName[idx] = materialName;
    }
	
	// サウンド1回再生（Game用）
	public void AddSound(float time, Game.SE clp) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.SOUND;
		batTime[idx] = time;
		batPara[idx] = (int)clp;
	}

	// サウンド1回再生
	public void AddSound(float time, Sound.SE clp) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.SYSTEM_SOUND;
		batTime[idx] = time;
		batPara[idx] = (int)clp;
	}
	
	// 音楽再開（Game用）
	public void AddMusic(float time, Game.BGM clp) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.MUSIC;
		batTime[idx] = time;
		batPara[idx] = (int)clp;
	}

	// ピッチ指定付き音楽再開（Game用）
	public void AddMusicPitch(float time, Game.BGM clp, float pitch, float vol) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.MUSIC_PITCH;
		batTime[idx] = time;
		batPara[idx] = (int)clp;
		batTerm[idx] = pitch;
		batParf[idx] = vol;
	}

	// ピリオド
	public void AddPeriod(float time) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.PERIOD;
		batTime[idx] = time;
	}
	
	// エンド
	public void AddEnd(float time) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.END;
		batTime[idx] = time;
	}
	
	// ラベル
	public void AddLabel(float time, string label) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.LABEL;
		batTime[idx] = time;
		batName[idx] = label;
    }

	// ループ
	public void AddLoop(float time, string label) {
		AddLoop(time, label, -1);
	}
	// ループ
	public void AddLoop(float time, string label, int times) {
		int idx = GetEmptyIndex();
		if (idx < 0) { return; }
		batAct[idx] = ACTION.LOOP;
		batTime[idx] = time;
		batLast[idx] = times;
		for (int i = 0; i < MAX_BATTI; i++) {
			if (label == batName[i]) {
				batPara[idx] = i;
				return;
			}
		}
		print("No Label [ " + label + "] on Signboard");
    }
	
	// バッチリセット
	public void BattiReset() {
		IsPeriod = false;
		IsBattiEnd = false;
		IsMove = false;
		IsZoom = false;
		IsRotate = false;
		IsColor = false;
		mode = MODE_NOP;
		modeTail = MODE_NOP;
		battiCount = 0.0f;
		for (int i = 0; i < MAX_BATTI; i++) {
			batAct[i] = ACTION.NOP;
			batPos[i] = Vector3.zero;
            batCol[i] = Color.clear;
			batTime[i] = 0.0f;
			batTerm[i] = 0.0f;
			batName[i] = string.Empty;
			batPara[i] = 0;
			batLast[i] = 0;
			batFlag[i] = false;
        }
		Destroy(objTail);
		objTail = null;
	}
	
	// ループ開始
	public void BattiLoop(int idx) {
		if (batLast[idx] != -1 && batLast[idx]-- <= 0) {
            // 終了したらこのバッチは無効にする
            batFlag[idx] = true;
			return;
		}
		// Jumps the clock to the label's time and re-arms every non-label entry at or after it.
		// Entries before the label stay fired.
		battiCount = batTime[batPara[idx]];
		for (int i = 0; i < MAX_BATTI; i++) {
			if (batAct[i] == ACTION.NOP || batAct[i] == ACTION.LABEL) {
			   continue;
			}
			if (batTime[i] < battiCount) {
				continue;
			}
			batFlag[i] = false;
		}
    }
	
	// 空きインデックスを探す
	int GetEmptyIndex() {
		for (int i = 0; i < MAX_BATTI; i++) {
			if (batAct[i] == ACTION.NOP) {
				return i;
			}
		}
		return -1;
	}

	// ボタン押下判定
	public bool CheckMouseButtonUp(int btn) {
		if (Input.GetMouseButtonUp(btn)) {
			if (cmpTex.HitTest(Input.mousePosition, Camera.main)) {
				return true;
			}
		}
		return false;
	}
}
