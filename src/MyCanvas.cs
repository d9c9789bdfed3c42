/*
 * Runs a UI menu panel through a fade-in, input and fade-out cycle and reports which button was
 * pressed. Awake finds the Panel and its CanvasGroup, collects the MyButton scripts named in
 * buttonName and swaps textures for localization; Start caches the fade overlay and main image.
 * Setup parses a string spec into buttons cloned into PanelLine_NN rows, wires their clicks to
 * OnCLick with the button's index, and starts FADE_IN. Update steps the mode machine (STANDBY,
 * FADE_IN, INPUT, FADE_OUT) with zoom or popup animation, then layers swing, bubble or swell
 * effects on defaultScale. Callers poll MenuUpdate or GetPushButton each frame; presses are
 * recorded only in INPUT.
 */
using UnityEngine;
using UnityEngine.UI;

//--------------------------------
//
//  Canvas
//
//--------------------------------
public class MyCanvas : MonoBehaviour
{
    /// <summary>
    /// Values are bit flags, so SWING_BUBBLE is 3 and SWING_SWELL is 5; Update tests each bit on
    /// its own, so several effects can run in the same frame.
    /// </summary>
    public enum EFFECT { NOP = 0, SWING = 1, BUBBLE = 2, SWELL = 4,
        SWING_BUBBLE = SWING | BUBBLE,
        SWING_SWELL = SWING | SWELL,
    };
    public enum FADE_EFFECT { NOP, ZOOM, POPUP, };
    /// <summary>
    /// LEFT_RIGHT is 3, the same bits as LEFT|RIGHT, but the icon placement code compares it
    /// explicitly rather than by bit test.
    /// </summary>
    private enum ICON { NON = 0, LEFT = 1, RIGHT = 2, CENTER = 4, LEFT_RIGHT = 3, };
    /// <summary>
    /// Update animates only in FADE_IN and FADE_OUT; OnCLick and OnValueChanged accept input only
    /// in INPUT.
    /// </summary>
    public enum MODE { STANDBY, FADE_IN, INPUT, FADE_OUT, };

    //------------------------------
    // Param
    //------------------------------
    public bool dialogMode;                     //ダイアログ化するか
    /// <summary>
    /// When true, both Start and Setup run LocalizeTextComponent over every descendant Text.
    /// </summary>
    public bool doLocalize = true;              //ローカライズを行なう
    /// <summary>
    /// In Setup, hides TextMessage and MainImage when the message is empty and destroys PanelLine
    /// rows that received no entries.
    /// </summary>
    public bool removeNeedless = true;          //不要なパーツの削除を行なう
    /// <summary>
    /// Seconds, measured by adding Time.deltaTime to count; Fade with a zero term jumps count
    /// straight to the end.
    /// </summary>
    public float termFadeIn = 0.5f;             // FadeIn期間
    public float termFadeOut = 0.5f;            // FadeOut期間
    public FADE_EFFECT fadeEffect = FADE_EFFECT.ZOOM;   //フェードの際の効果
	/// <summary>
	/// Parallel to localizeFolder: image i's replacement is loaded from localizeFolder[i], so that
	/// array needs at least as many entries.
	/// </summary>
	public RawImage[] localizeImage = new RawImage[0];				//多言語化する際の画像
	public string[] localizeFolder = new string[0];					//多言語化する際のフォルダ
    /// <summary>
    /// The zoom fade runs the panel scale between ScaleFadeOut and ScaleFadeIn: 1.2 down to 1 on
    /// fade-in and back up on fade-out.
    /// </summary>
    public float ScaleFadeIn = 1f;              //ズーム時の表示中スケール
    public float ScaleFadeOut = 1.2f;           //ズーム時の非表示側スケール
    public EFFECT effect;                       //メニュー特有のエフェクト
    public MyButton.EFFECT buttonEffect;        //ボタンの特有のエフェクト
    public GameObject[] changeShareIcon;        //Shareアイコンを入れ替えるなら

    /// <summary>
    /// Awake looks each name up and stores its MyButton at the same index in scrButton; names not
    /// found leave null slots, which the Button*All loops skip.
    /// </summary>
    [SerializeField]
    private string[] buttonName = new string[] {"LeaderBoard", "Achievements", "GooglePlus", "MyAdBanner",
        "MuteSound", "MuteMusic", "Help", "Share", "ShareUnder", "Review", "Video", "Setting", "Cancel",
        "MuteNotification", "Pulldown" };    //シーンに設置してボタンに適用されているボタン名

    //------------------------------
    // Variable
    //------------------------------
    public MODE mode;                       //状態
    /// <summary>
    /// Holds the index string ("0", "1", …) sent by Setup's click listeners, not the button label;
    /// GetPushButton clears it after reading, so each press is reported once.
    /// </summary>
    public string lastPushButton = string.Empty;//最後に押したボタン
    /// <summary>
    /// Written only while in INPUT mode.
    /// </summary>
    public float lastValue;                     //最後に押したスライドバー
    /// <summary>
    /// Set at the end of the first Setup; later Setup calls only restart the fade-in and do not
    /// rebuild the buttons.
    /// </summary>
    bool isReady;
    /// <summary>
    /// Seconds elapsed in the current fade; reset to 0 when a fade starts and clamped to the term
    /// on the last step.
    /// </summary>
    float count;

    public bool withDestroy;                //メニュー不要時にDestroyするか
    //UnityEngine.UI
	GameObject objPanel;
    RectTransform cmpTraPnl;
    GameObject objImage;
    RectTransform cmpTraImg;
    LayoutElement cmpLayElm;
    /// <summary>
    /// Pixel size of MainImage's texture, read once in Start for the aspect-ratio height in Update.
    /// </summary>
    float sizeTextureW, sizeTextureH;
    /// <summary>
    /// fadeColor keeps FadePanel's original color so fades change only alpha, which peaks at half
    /// (a * 0.5).
    /// </summary>
    Image imgFade;
    Color fadeColor;
    /// <summary>
    /// Base panel scale written by the fade steps; Update copies it to the panel each frame before
    /// the effects scale it. It is Vector3.zero until the first fade step writes it.
    /// </summary>
    Vector3 defaultScale;
	CanvasGroup canGrp;
    MyButton[] scrButton;
    /// <summary>
    /// Effect clock in seconds; it is never reset, so the swing and pulse phases continue across
    /// fades.
    /// </summary>
    float cntEff;

    //------------------------------
    // Awake
    //------------------------------
    void Awake()
    {
        //Panel
        objPanel = transform.FindChild("Panel").gameObject;
        // Requires a direct child named Panel with a CanvasGroup; alpha 0 keeps the panel
        // invisible until a fade-in raises it.
        cmpTraPnl = objPanel.GetComponent<RectTransform>();
        canGrp = objPanel.GetComponent<CanvasGroup>();
        canGrp.alpha = 0;

        //Initialize
        scrButton = new MyButton[buttonName.Length];

        for (int i = 0; i < buttonName.Length; ++i)
        {
			// Returns null when no object has the name, which leaves the slot null.
			GameObject objBtn = gameObject.GetChildFromAll(buttonName[i]);
			if (objBtn != null) { scrButton[i] = objBtn.GetComponent<MyButton>(); }
        }

		//Localize
		Localize.LoadLanguageFile();

		// Japanese keeps the scene textures. For other languages each image's texture name plus
		// Localize.footerMulti is loaded from its folder, and if that is missing, the name plus
		// "(Eng)".
		if (Localize.language != SystemLanguage.Japanese) {
			for (int i = 0; i < localizeImage.Length; ++i) {
				// Read before the texture is replaced, because the fallback name is built from the
				// same base name.
				string baseName = localizeImage[i].texture.name;
				string name = baseName + Localize.footerMulti;
				localizeImage[i].texture = Resources.Load(localizeFolder[i] + "/" + name) as Texture;
				// If the (Eng) variant is also missing, the texture stays null.
				if (localizeImage[i].texture == null) {
					name = baseName + "(Eng)";
					localizeImage[i].texture = Resources.Load(localizeFolder[i] + "/" + name) as Texture;
				}
			}
		}

	}

	//------------------------------
	// Start
	//------------------------------
	void Start()
    {
		//ImageFade
        Transform trnFd = transform.FindChild("FadePanel");
        // FadePanel is optional; every fade step checks imgFade for null.
        if (trnFd != null)
        {
            imgFade = trnFd.gameObject.GetComponent<Image>();
            fadeColor = imgFade.color;
            // Starts fully transparent while fadeColor keeps the original RGB and alpha.
            imgFade.color = new Color(imgFade.color.r, imgFade.color.g, imgFade.color.b, 0);
        }

        //Image
        objImage = gameObject.GetChildFromAll("MainImage");
        if (objImage != null)
        {
            cmpTraImg = objImage.GetComponent<RectTransform>();
            cmpLayElm = objImage.GetComponent<LayoutElement>();
            // Precondition: MainImage must carry a RawImage with a texture assigned by the time
            // Start runs.
            sizeTextureW = objImage.GetComponent<RawImage>().texture.width;
            sizeTextureH = objImage.GetComponent<RawImage>().texture.height;
        }

        //LocalizeText
        if (doLocalize == true)
        {
            LocalizeTextComponent(gameObject);
        }
    }

    //------------------------------
    // Update
    //------------------------------
    void Update()
    {
        //状態ごとの更新
        switch (mode)
        {
            // STANDBY and INPUT drive no animation; the effects and the aspect-ratio layout below
            // still run each frame.
            case MODE.STANDBY: break;
            case MODE.FADE_IN:
                switch(fadeEffect)
                {
                    // NOP presets count to the full term, so the zoom step finishes in one frame
                    // with alpha 1, scale ScaleFadeIn and mode INPUT.
                    case FADE_EFFECT.NOP: count = termFadeIn; Update_FadeInZoom(); break;
                    case FADE_EFFECT.ZOOM: Update_FadeInZoom(); break;
                    case FADE_EFFECT.POPUP: Update_FadeInPopup(); break;
                }
                break;
            case MODE.FADE_OUT:
                switch(fadeEffect)
                {
                    // Likewise finishes the fade-out in one frame, deactivating or destroying the
                    // object.
                    case FADE_EFFECT.NOP: count = termFadeOut; Update_FadeOutZoom(); break;
                    case FADE_EFFECT.ZOOM: Update_FadeOutZoom(); break;
                    case FADE_EFFECT.POPUP: Update_FadeOutPopup(); break;
                }
                break;
            case MODE.INPUT: break;
        }

        //ScaleでFadeするのでキャンセル
        cmpTraPnl.transform.localScale = defaultScale;

        //エフェクト
        if ((effect & EFFECT.SWING) != 0)   
        {
            Update_Swing();
        }
        if ((effect & EFFECT.BUBBLE) != 0)
        {
            Update_Bubble();
        }
        // Swell runs after Bubble, so if both bits were set, Swell's scale would replace Bubble's.
        if ((effect & EFFECT.SWELL) != 0)
        {
            Update_Swell();
        }
        cntEff += Time.deltaTime;

        //Textureのアスペクト比に即した大きさの算出
        if (objImage != null && objImage.activeSelf)
        {
            // Keeps the image height in the texture's aspect ratio: a 400-wide image with a
            // 512x256 texture gets 400 * 256 / 512 = 200.
            cmpLayElm.minHeight = cmpTraImg.sizeDelta.x * sizeTextureH / sizeTextureW;
        }
    }

    //------------------------------
    // Update_Swing
    //------------------------------
    void Update_Swing()
    {
        //揺れ
        float z = Mathf.Sin(cntEff * 4.0f);
        // Euler angles are in degrees, so the panel rocks between -1 and +1 degree with a period
        // of 2π/4 ≈ 1.57 s.
        objPanel.transform.eulerAngles = new Vector3(0, 0, z);
    }

    //------------------------------
    // Update_Bubble
    //------------------------------
    void Update_Bubble()
    {
        //ブルブル
        float px = 1.0f + Mathf.Sin(cntEff * 3.0f) * 0.01f;
        // Sin on x and Cos on y put the two axes a quarter period apart, each varying ±1% over
        // 2π/3 ≈ 2.09 s.
        float py = 1.0f + Mathf.Cos(cntEff * 3.0f) * 0.01f;
        cmpTraPnl.localScale = new Vector3(defaultScale.x * px, defaultScale.y * py, 1.0f);
    }

    //------------------------------
    // Update_Swell
    //------------------------------
    void Update_Swell()
    {
        //ふくらみ
        float px = 1.0f + Mathf.Sin(cntEff * 3.0f) * 0.01f;
        // Both axes use Sin, so the panel pulses uniformly by ±1%.
        float py = 1.0f + Mathf.Sin(cntEff * 3.0f) * 0.01f;
        cmpTraPnl.localScale = new Vector3(defaultScale.x * px, defaultScale.y * py, 1.0f);
    }

    //------------------------------
    // Update_FadeInPopup
    //------------------------------
    void Update_FadeInPopup()
    {
        count += Time.deltaTime;
        float a;

        // Final step: a is forced to 1 and mode becomes INPUT, so this method is not called again
        // for this fade.
        if (termFadeIn <= count)
        {
            count = termFadeIn;
            mode = MODE.INPUT;

            a = 1.0f;
        }
        else
        {
            a = count / termFadeIn;
        }

        if (imgFade != null) 
        {
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, a * 0.5f); 
        }
        // SmoothStep eases the alpha in and out rather than raising it linearly.
        canGrp.alpha = Mathf.SmoothStep(0.0f, 1.0f, a);
        // scale = 1 - sin110° + sin(40° + 70°·a). At a = 0 this is 1 - 0.940 + 0.643 ≈ 0.70. Near
        // a ≈ 0.71 the angle is 90°, giving ≈ 1.06 as an overshoot, and at a = 1 the sin110° terms
        // cancel to exactly 1.
        float scale = Mathf.Sin(Mathf.PI / 2.0f) - Mathf.Sin(110.0f * Mathf.Deg2Rad) + Mathf.Sin((40.0f + 70.0f * a) * Mathf.Deg2Rad);
        // Only defaultScale is set here; Update applies it to the panel after this returns.
        defaultScale = new Vector3(scale, scale, 0.0f);
    }

    //------------------------------
    // Update_FadeOutPopup
    //------------------------------
    void Update_FadeOutPopup()
    {
        count += Time.deltaTime;

        // Final step: the object is deactivated, then destroyed if withDestroy is set, otherwise
        // left with alpha 0 so the next fade-in starts hidden.
        if (termFadeOut <= count)
        {
            count = termFadeOut;
            mode = MODE.STANDBY;
            gameObject.SetActive(false);

            if (withDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                mode = MODE.STANDBY;
                canGrp.alpha = 0.0f;
                gameObject.SetActive(false);
            }
            // Returning skips the alpha and scale writes below on the final frame.
            return;
        }

        // a runs from 1 to 0, so the popup curve plays backward: it swells to about 1.06 before
        // shrinking to about 0.70, while alpha falls linearly.
        float a = 1.0f - count / termFadeOut;
        if (imgFade != null)
        {
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, a * 0.5f);
        }
        canGrp.alpha = a;
        float scale = Mathf.Sin(Mathf.PI / 2.0f) - Mathf.Sin(110.0f * Mathf.Deg2Rad) + Mathf.Sin((40.0f + 70.0f * a) * Mathf.Deg2Rad);
        defaultScale = new Vector3(scale, scale, 0.0f);
    }

    //------------------------------
    // Update_FadeInZoom
    //------------------------------
    void Update_FadeInZoom()
    {
        count += Time.deltaTime;

        // The clamp comes before a is computed, so the final frame gives a = 1 and mode INPUT.
        if (termFadeIn <= count)
        {
            count = termFadeIn;
            mode = MODE.INPUT;
        }
        float a = count / termFadeIn;
        if (imgFade != null) 
        { 
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, a * 0.5f); 
        }

        canGrp.alpha = Mathf.Lerp(0.0f, 1.0f, a);
        // Eases between the two scales; with the defaults, a = 0.5 gives 1.1.
        float scale = Mathf.SmoothStep(ScaleFadeOut, ScaleFadeIn, a);
        // Sets localScale and defaultScale together; Update then reapplies defaultScale to the
        // panel.
        cmpTraPnl.localScale = defaultScale = new Vector3(scale, scale, 1.0f);
    }

    //------------------------------
    // Update_FadeOutZoom
    //------------------------------
    void Update_FadeOutZoom()
    {
        count += Time.deltaTime;

        if( termFadeOut <= count )
        {
            // Same ending as the popup fade-out: deactivate, then destroy or reset alpha depending
            // on withDestroy.
            count = termFadeOut;
            mode = MODE.STANDBY;
            gameObject.SetActive(false);

            if( withDestroy )
            {
                Destroy(gameObject);
            }
            else
            {
                mode = MODE.STANDBY;
                canGrp.alpha = 0.0f;
				gameObject.SetActive(false);
			}
            return;
        }
        float a = count / termFadeOut;
        if( imgFade != null ) 
        {
            // The overlay fades from half alpha to 0 as a goes from 0 to 1.
            imgFade.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, (1.0f - a) * 0.5f);
        }
        canGrp.alpha = Mathf.Lerp(1.0f, 0.0f, a);
        float scale = Mathf.SmoothStep(ScaleFadeIn, ScaleFadeOut, a);
        cmpTraPnl.localScale = defaultScale = new Vector3(scale, scale, 1.0f);
    }

    //------------------------------
    // Setup
    //------------------------------
    public void Setup(string mes, params string[] btn)
    {
        //Duplicateしている時は再設置は呼ばれない
        if (isReady == true)
        {
            // Repeat calls ignore mes and btn and only restart the fade-in from 0; the buttons
            // built by the first call remain.
            mode = MODE.FADE_IN;
            count = 0.0f;
            gameObject.SetActive(true);
            return;
        }

        //Panelは変更不可のため、Prefabの状態で取得しておく(GetChildFromAllだとDuplicateした子が先に見つかる可能性がある)
        objPanel = transform.FindChild("Panel").gameObject;

        //LocalizeText
        if (doLocalize == true)
        {
            LocalizeTextComponent(gameObject);
        }

        //Param
        ICON[] icon = new ICON[btn.Length];
        bool[] isLine = new bool[btn.Length];
        bool[] isFadeButton = new bool[btn.Length];
        string[] translateBtn = new string[btn.Length];

        // Counts entries per row; only 7 rows fit, so an entry reached after seven row breaks
        // would index past these arrays.
        int[] maxDuplicate = new int[7]; //DuplicateButton用、7行固定
        int[] plusHeight = new int[7]; //高さ調整用
        int currentLine = 0;

        // Entry grammar: "-" is a separator; a trailing '|' ends the row, with an optional "(N)"
        // before it setting the row height; a leading '{', '@', '}' or '#' picks the icon; a
        // trailing '_' marks the entry. "{Yes_(60)|" becomes "Yes" with height 60, a left icon and
        // isFadeButton set. btn entries are rewritten in place, which means the caller's array if
        // one was passed.
        for (int i = 0; i < btn.Length; ++i)
        {
            // Counted before the row-end checks, so the entry that ends a row belongs to that row.
            maxDuplicate[currentLine]++;

            //「-」なら区切り線
            if (btn[i] == "-")
            {
                //必ず横に規定値ぶんピッタリでするので、ブチ切る
                isLine[i] = true;
                currentLine++;
            }

            //「|」で終わるなら改行
            if (btn[i][btn[i].Length - 1] == '|')
            {
                // An entry consisting only of "|" becomes empty here, and the first-character
                // check below would then throw.
                isLine[i] = true;
                btn[i] = btn[i].Substring(0, btn[i].Length - 1);
                print("Line Feed " + btn[i]);
                string inStr = Textm.GetInParenthesis(btn[i]);
                if (inStr != string.Empty)
                {
                    // int.Parse throws if the bracketed text is not an integer.
                    plusHeight[currentLine] = int.Parse(inStr);
                    int index = btn[i].LastIndexOf("(");
                    btn[i] = btn[i].Substring(0, index);
                }
                currentLine++;
            }

            //{}でアイコンを表示。#で両側
            switch (btn[i][0])
            {
                case '{': icon[i] = ICON.LEFT; btn[i] = btn[i].Substring(1, btn[i].Length - 1); break;
                case '@': icon[i] = ICON.CENTER; btn[i] = btn[i].Substring(1, btn[i].Length - 1); break;
                case '}': icon[i] = ICON.RIGHT; btn[i] = btn[i].Substring(1, btn[i].Length - 1); break;
                case '#': icon[i] = ICON.LEFT_RIGHT; btn[i] = btn[i].Substring(1, btn[i].Length - 1); break;
            }

            //「_」でFade対象から外す
            if (btn[i][btn[i].Length - 1] == '_')
            {
                // Such buttons are later made non-interactable and lose their Image, leaving a
                // label only.
                isFadeButton[i] = true;
                btn[i] = btn[i].Substring(0, btn[i].Length - 1);
            }

            // CENTER entries are not translated because their Text is destroyed later; an empty
            // translation falls back to the raw key.
            if (icon[i] != ICON.CENTER)
            {
                translateBtn[i] = Localize.GetText(btn[i]);
                if (translateBtn[i] == string.Empty) { translateBtn[i] = btn[i]; }
            }
        }

        //Image
        GameObject objText = gameObject.GetChildFromAll("TextMessage");
        GameObject objMImg = gameObject.GetChildFromAll("MainImage");
        // An empty message leaves neither text nor image, so both are hidden when removeNeedless
        // is set.
        if (mes == string.Empty)
        {
            if (objText != null && removeNeedless) { objText.SetActive(false); }
            if (objMImg != null && removeNeedless) { objMImg.SetActive(false); }
        }
        else if (mes.StartsWith("Texture:", System.StringComparison.Ordinal))
        {
            //Texture
            string path = "Texture/" + mes.Substring(8, mes.Length - 8);
            // "Texture:Logo" loads "Texture/Logo"; this branch requires a MainImage object.
            Texture2D tex = Resources.Load(path) as Texture2D;
            objMImg.GetComponent<RawImage>().texture = tex;

            if (objText != null) { objText.SetActive(false); }
        }
        else
        {
            //Textmessage
            objText.GetComponent<Text>().text = mes;

            if (objMImg != null) { objMImg.SetActive(false); }
        }

        //Initialize
        currentLine = 0;
        // Position within the current row; 0 marks the row's first entry, where cloning happens.
        int nowDuplicate = 0;
        // Running index across rows; it names Button_NN and becomes the click id.
        int numButton = 0;

        for (int i = 0; i < btn.Length; ++i)
        {
            print("-------- " + i);
            GameObject objOneLine = gameObject.GetChildFromAll("PanelLine_" + currentLine.ToString("00"));
            // A missing row skips the entry without advancing currentLine or numButton, so later
            // entries target the same row.
            if (objOneLine == null) { continue; }

            //Duplicate
            GameObject objButtonSrc = objOneLine.transform.GetChild(0).gameObject;
            if (nowDuplicate == 0)
            {
                //plusHeight
                if (0 < plusHeight[currentLine])
                {
                    LayoutElement cmpLay = objOneLine.GetComponent<LayoutElement>();
                    cmpLay.preferredHeight = plusHeight[currentLine];
                }

                //maxDuplicate
                for (int j = 1; j < maxDuplicate[currentLine]; ++j)
                {
                    GameObject objAdd = Instantiate(objButtonSrc);
                    objAdd.name = "Button_" + (numButton + j).ToString("00");
                    objAdd.transform.parent = objOneLine.transform;
                    objAdd.transform.localScale = Vector3.one;
                    print("Duplicate!" + nowDuplicate);
                }
                objButtonSrc.name = "Button_" + numButton.ToString("00");
            }
            GameObject objButton = objOneLine.transform.FindChild("Button_" + numButton.ToString("00")).gameObject;


            //Button取得
            Button bttn = objButton.GetComponent<Button>();
            // Only indices 0 to 19 get a listener; a click sends the index string, not the label.
            switch (numButton)
            {
                case 0: bttn.onClick.AddListener(() => { OnCLick("0"); }); break;
                case 1: bttn.onClick.AddListener(() => { OnCLick("1"); }); break;
                case 2: bttn.onClick.AddListener(() => { OnCLick("2"); }); break;
                case 3: bttn.onClick.AddListener(() => { OnCLick("3"); }); break;
                case 4: bttn.onClick.AddListener(() => { OnCLick("4"); }); break;
                case 5: bttn.onClick.AddListener(() => { OnCLick("5"); }); break;
                case 6: bttn.onClick.AddListener(() => { OnCLick("6"); }); break;
                case 7: bttn.onClick.AddListener(() => { OnCLick("7"); }); break;
                case 8: bttn.onClick.AddListener(() => { OnCLick("8"); }); break;
                case 9: bttn.onClick.AddListener(() => { OnCLick("9"); }); break;
                case 10: bttn.onClick.AddListener(() => { OnCLick("10"); }); break;
                case 11: bttn.onClick.AddListener(() => { OnCLick("11"); }); break;
                case 12: bttn.onClick.AddListener(() => { OnCLick("12"); }); break;
                case 13: bttn.onClick.AddListener(() => { OnCLick("13"); }); break;
                case 14: bttn.onClick.AddListener(() => { OnCLick("14"); }); break;
                case 15: bttn.onClick.AddListener(() => { OnCLick("15"); }); break;
                case 16: bttn.onClick.AddListener(() => { OnCLick("16"); }); break;
                case 17: bttn.onClick.AddListener(() => { OnCLick("17"); }); break;
                case 18: bttn.onClick.AddListener(() => { OnCLick("18"); }); break;
                case 19: bttn.onClick.AddListener(() => { OnCLick("19"); }); break;
            }
            if(isFadeButton[i])
            {
                bttn.interactable = false;
                Destroy(objButton.GetComponent<Image>());
            }

            //Text
            Transform trnText = objButton.transform.FindChild("Text");
            // Without a Text child the entry advances neither the row nor numButton, so the next
            // entry maps to the same button.
            if (trnText == null) { continue; }

            // A separator destroys the row's template button (at end of frame, as Destroy does in
            // Unity) and shrinks the row to 10 high.
            if (btn[i] == "-")
            {
                Destroy(objOneLine.transform.GetChild(0).gameObject);
                LayoutElement cmpLay = objOneLine.GetComponent<LayoutElement>();
                cmpLay.preferredHeight = 10;

                nowDuplicate = 0;
                currentLine++;
            }
            else
            {
                GameObject objChild = trnText.gameObject;
                Text cmpText = objChild.GetComponent<Text>();
                if (icon[i] == ICON.CENTER)
                {
                    Destroy(cmpText.gameObject);
                }
                else
                {
                    cmpText.text = translateBtn[i];
                }

                //Icon
                if (icon[i] != ICON.NON)
                {
                    Texture tex = null;
                    string butStr = btn[i];
                    string file = string.Empty;
                    // Maps the untranslated key to an icon file under Resources/Texture/Button;
                    // unlisted keys use the key itself.
                    switch(butStr)
                    {
                        case "HowToPlay": file = "Help"; break;
                        case "TorvirioReview": file = "Review"; break;
                        case "TorvirioCatalog": file = "Torvirio"; break;
                        case "Yes": file = "Yes"; break;
                        case "No": file = "No"; break;
                        case "Cancel":
                        case "Close": file = "Back"; break;
                        case "Replay":
                        case "Forward": file = "Forward"; break;
                        case "Reset": file = "Reset"; break;
						case "Share": file = "Share(Android)"; break;
                        default: file = butStr; break;
					}
                    print(file);
                    if (file != string.Empty)
                    {
                        tex = Resources.Load("Texture/Button/" + file) as Texture;
                    }
                    // A null texture leaves the icon prefab's own image.
                    if (icon[i] == ICON.CENTER) { AddIconCenter(objButton, tex); }
                    if (icon[i] == ICON.LEFT || icon[i] == ICON.LEFT_RIGHT) { AddIconLeft(objButton, tex); }
                    if (icon[i] == ICON.RIGHT || icon[i] == ICON.LEFT_RIGHT) { AddIconRight(objButton, tex); }
                }

                // Only '|' entries arrive here with isLine set, since separators were handled
                // above; the row advances and cloning restarts on the next row.
                if (isLine[i])
                {
                    currentLine++;
                    nowDuplicate = 0;
                }
                else
                {
                    nowDuplicate++;
                }
                numButton++;
            }
        }

        //Delete extra line
        if(removeNeedless)
        {
            // Row indices come from the last two characters of the name, so names must end in two
            // digits below 07; rows that received no entry are removed.
            GameObject[] needlessLine = gameObject.GetChildsFromAllContain("PanelLine_");
            foreach (GameObject n in needlessLine)
            {
                int index = int.Parse(n.name.Substring(n.name.Length - 2, 2));
                if (1 <= maxDuplicate[index]) { continue; }
                n.SetActive(false);
                Destroy(n);
            }
        }

        //ready
        mode = MODE.FADE_IN;
        count = 0;
        isReady = true;
    }

    //------------------------------
    // AddIconCenter
    //------------------------------
    void AddIconCenter(GameObject objBtn, Texture tex)
    {
        // Loads the icon prefab from Resources, parents it to the button and centers it.
        GameObject copy = (GameObject)Instantiate(Resources.Load("Menu/ButtonIcon/Icon"));
        copy.transform.parent = objBtn.transform;
        copy.name = "Icon";
        RectTransform tra = copy.GetComponent<RectTransform>();
        tra.localPosition = Vector3.zero;
        tra.localScale = Vector3.one;
        if (tex != null) { tra.GetComponent<RawImage>().texture = tex; }
    }

    //------------------------------
    // AddIconLeft
    //------------------------------
    void AddIconLeft(GameObject objBtn, Texture tex)
    {
        GameObject copy = (GameObject)Instantiate(Resources.Load("Menu/ButtonIcon/IconL"));
        copy.transform.parent = objBtn.transform;
        copy.name = "IconL";
        RectTransform tra = copy.GetComponent<RectTransform>();
        // The left icon sits +27.5 local units on x; the right icon uses -27.5.
        tra.localPosition = new Vector3(27.5f, 0, 0);
        tra.localScale = Vector3.one;
        if (tex != null) { tra.GetComponent<RawImage>().texture = tex; }
    }

    //------------------------------
    // AddIconRight
    //------------------------------
    void AddIconRight(GameObject objBtn, Texture tex)
    {
        GameObject copy = (GameObject)Instantiate(Resources.Load("Menu/ButtonIcon/IconR"));
        copy.transform.parent = objBtn.transform;
        copy.name = "IconR";
        RectTransform tra = copy.GetComponent<RectTransform>();
        tra.localPosition = new Vector3(-27.5f, 0, 0);
        tra.localScale = Vector3.one;
        if (tex != null) { tra.GetComponent<RawImage>().texture = tex; }
    }

    //------------------------------
    // LocalizeTextComponent
    //------------------------------
    void LocalizeTextComponent(GameObject obj)
    {
        // Walks all descendants depth first; any Text whose content is a localization key gets the
        // translation, and an empty result leaves the text unchanged.
        if (obj.transform.childCount <= 0) { return; }

        for (int i = 0; i < obj.transform.childCount; ++i)
        {
            GameObject objChild = obj.transform.GetChild(i).gameObject;

            Text cmpText = objChild.GetComponent<Text>();
            if (cmpText != null)
            {
                //Newlineコードに注意。ローカライズキーでタグをつけてもダメ
                string temp = Localize.GetText(cmpText.text);
                if (temp != string.Empty) { cmpText.text = temp; }
            }

            LocalizeTextComponent(objChild);
        }
    }

    //------------------------------
    // SetupPosition
    //------------------------------
    public void SetupPosition(Vector2 pos)
    {
        //Positionの再設定をしたいなら
        RectTransform cmpTra = objPanel.GetComponent<RectTransform>();
        // The Vector2 converts to a Vector3 with z = 0.
        cmpTra.localPosition = pos;
    }

    //------------------------------
    // FadeIn
    //------------------------------
    public void FadeIn()
    {
        // termFadeIn is passed only for the zero test in Fade; alpha is reset, then every
        // collected MyButton gets Show.
        Fade(MODE.FADE_IN, termFadeIn);
        canGrp.alpha = 0.0f;
        ButtonShowAll();
    }

    //------------------------------
    // FadeOut
    //------------------------------
    public void FadeOut()
    {
        // Nothing to do when already idle and hidden.
        if (mode == MODE.STANDBY && gameObject.activeSelf == false) { return; }

        // Open pulldowns are closed before the mode switches to FADE_OUT and the buttons fade.
        ButtonPullupAll();
        Fade(MODE.FADE_OUT, termFadeOut);
        ButtonFadeOutAll();

        if (dialogMode) { Game.touchLock = termFadeOut; }
    }

    //------------------------------
    // Disable
    //------------------------------
    public void Disable()
    {
        // Idle menus are simply hidden. Otherwise a zero term puts count at the end, so the next
        // Update finishes the fade-out at once.
        if (mode == MODE.STANDBY)
        {
            gameObject.SetActive(false);
            return;
        }

        ButtonPullupAll();
        Fade(MODE.FADE_OUT, 0.0f);
        ButtonHideAll();
    }

    //------------------------------
    // Fade
    //------------------------------
    void Fade(MODE fadeMode, float trm)
    {
        mode = fadeMode;
        // Only whether trm is zero matters; the duration itself comes from termFadeIn or
        // termFadeOut.
        if (trm == 0.0f)
        {
            count = (mode == MODE.FADE_IN) ? termFadeIn : termFadeOut;
        }
        else
        {
            count = 0;
        }
        // Activation is needed so Update runs and plays the fade.
        gameObject.SetActive(true);
    }

    //------------------------------
    // ButtonShowAll
    //------------------------------
    void ButtonShowAll()
    {
        for (int i = 0; i < scrButton.Length; ++i)
        {
            if (scrButton[i] != null) { scrButton[i].Show(); }
        }
    }

    //------------------------------
    // ButtonHideAll
    //------------------------------
    void ButtonHideAll()
    {
        for (int i = 0; i < scrButton.Length; ++i)
        {
            if (scrButton[i] != null) { scrButton[i].Hide(); }
        }
    }

    //------------------------------
    // ButtonFadeOutAll
    //------------------------------
    void ButtonFadeOutAll()
    {
        for (int i = 0; i < scrButton.Length; ++i)
        {
            if (scrButton[i] != null) { scrButton[i].FadeOut(); }
        }
    }

    //------------------------------
    // ButtonPullupAll
    //------------------------------
    void ButtonPullupAll()
    {
        for (int i = 0; i < scrButton.Length; ++i)
        {
            if (scrButton[i] == null) { continue; }
            // Sends an open pulldown its own click so it closes.
            if (scrButton[i].type == MyButton.TYPE.PULLDOWN && scrButton[i].isOn == true)
            {
                scrButton[i].OnCLick("MyPulldown");
                print("PULL UP!");
            }
        }
    }

    //------------------------------
    // MenuUpdate
    //------------------------------
    public string MenuUpdate()
    {
        return MenuUpdate(string.Empty, null, false);
    }
    public string MenuUpdate(CornerButton crnBtn, bool flgSelCan)
    {
        return MenuUpdate(string.Empty, crnBtn, flgSelCan);
    }
    public string MenuUpdate(string pushButton, CornerButton crnBtn, bool flgSelCan)
    {
        // Priority: this menu's click, then the pushButton argument, then "Cancel" when crnBtn
        // reports a cancel. Reading consumes the click and, in dialogMode, starts FadeOut.
        string str;
        str = GetPushButton();
        if (str == string.Empty && pushButton != string.Empty) { str = pushButton; }

        if (str == string.Empty && crnBtn != null && crnBtn.CallEveryCancelFrame(true) == true) { str = "Cancel"; }
        // Release runs only when something was selected and flgSelCan is true.
        if (crnBtn != null && str != string.Empty && flgSelCan == true) { crnBtn.Release(); }

        return str;
    }

    //------------------------------
    // GetPushButton
    //------------------------------
    public string GetPushButton()
    {
        string tgt = lastPushButton;
        lastPushButton = string.Empty;
        // In dialogMode any press closes the menu.
        if (dialogMode && tgt != string.Empty) { FadeOut(); }
        return tgt;
    }

    //------------------------------
    // OnCLick
    //------------------------------
    public void OnCLick(string mes)
    {
        // Clicks during fades or while idle are dropped.
        if (mode != MODE.INPUT) { return; }
        print("PUSH!" + mes);
        lastPushButton = mes;
    }

    //------------------------------
    // OnValueChanged
    //------------------------------
    public void OnValueChanged(float val)
    {
        if (mode != MODE.INPUT) { return; }
        print("VALUE CHANGED!" + val);
        lastValue = val;
    }
}
