/*
 * Builds store, review, catalogue and tweet URLs that differ by platform, store and language, and
 * manages a screenshot from capture to on-screen display to PNG file to share. Capture starts by
 * adding a MyCapture component to the "System" object; EndOfTakeScreenShot reports completion once
 * that component is gone. A review prompt counter is persisted in PlayerPrefs and counted down per
 * call, and dialog button names drive the Everyplay face camera and recording settings. All state
 * sits in static fields, so Awake must run before any capture, save or review call, since it sets
 * objSys, captureFileName and the counter. File, download, float-byte and PlayerPrefs
 * serialization helpers complete the class.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using System.IO;
using System.Linq;

public class MIO : MonoBehaviour {
	/// <summary>
	/// Starting value of the review countdown, restored after each prompt and after a "later"
	/// answer.
	/// </summary>
	public	const	int			MAX_COUNT_TO_REVIEW			= 20;
	/// <summary>
	/// Positive means calls left before the prompt, 0 triggers it, and -1 stops prompting for good,
	/// because DispReviewDialog only decrements values of 0 or more.
	/// </summary>
	public	static	int			countForReview				= MAX_COUNT_TO_REVIEW;

	/// <summary>
	/// Set once in Awake; SaveCaptureImage writes this path and DestroyCaptureImage deletes it.
	/// </summary>
	public	static	string		captureFileName				= string.Empty;

	private	static	GameObject	objSys;
	/// <summary>
	/// Texture put on the DispScreenShot signboard material; released by DestroyCaptureImage
	/// together with captureTexture.
	/// </summary>
	public	static	Texture2D	pictureTexture;
	/// <summary>
	/// Texture encoded to PNG by SaveCaptureImage; while it is null no screenshot file is written.
	/// </summary>
	public	static	Texture2D	captureTexture;
	public	static	Signboard	scrSignboard;

	/// <summary>
	/// Stored by ShareReady so the parameterless Share and ShareImage overloads can send the same
	/// texts later.
	/// </summary>
	private	static	string		shareHead					= string.Empty;
	private	static	string		shareBody					= string.Empty;
	/// <summary>
	/// When empty, GetDefaultTweet falls back to GetShortUrl.
	/// </summary>
	public	static	string		tweetText					= string.Empty;

	public	static	Texture2D	waterMark;

	/// <summary>
	/// VideoInSwitch casts btcFaceCamera.index straight to this enum, so the button cycle's item
	/// order must match these values.
	/// </summary>
	public	enum FACECAM
	{
		NOT_USE				= 0,
		USE_WITHOUT_PREVIEW	= 1,
		USE_WITH_PREVIEW	= 2,
		USE_AUDIO_ONLY		= 3
	}
	public	static		FACECAM		useFaceCamera;
	public	static		bool		recordPlayVideo			= false;
	public	static		bool		haveVideo				= false;
	public	static		Button		btnFaceCamera;
	public	static		MyButtonCycle		btcFaceCamera;
	public	static		Toggle		tglRecordPlayVideo;
	/// <summary>
	/// Used as the preview position only when USE_WITH_PREVIEW is selected.
	/// </summary>
	public	static		SpriteAlignment		faceCameraAlignment 	= SpriteAlignment.TopRight;

	private void Awake ()
	{
		objSys								= GameObject.Find("System");
		captureFileName						= Application.persistentDataPath + "/screenshot.png";
		// Instantiate gives this class its own copy of the loaded texture.
		waterMark							= Instantiate(Resources.Load("Texture/WaterMark/WaterMark")) as Texture2D;
		LoadCountForReview();
	}

	/// <summary>
	/// EscapeURL keeps spaces, '&amp;' and non-ASCII text in the message from breaking the query
	/// string.
	/// </summary>
	public	static	string		GetUrlTwitter (string mes)
	{
	return	"https://twitter.com/intent/tweet?text=" + WWW.EscapeURL(mes);
	}
	/// <summary>
	/// iOS and the macOS editor get the App Store review page, non-Amazon builds the Play store
	/// page, and Amazon builds a regional domain chosen by language. Example: German, ASIN set,
	/// flgTop false gives an amazon.de review form.
	/// </summary>
	public	static	string		GetUrlReview (bool flgTop)
	{
	if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor) {
	return	"http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + Game.appleId + "&mt=8&type=Purple+Software";
	} else if (Game.publishSite != "AMAZON") {
	return	"https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
	}

		string		cd	= string.Empty;
	switch (Localize.language) {
	case	SystemLanguage.Japanese:	cd	= "co.jp";		break;
	case	SystemLanguage.German:		cd	= "de";			break;
	case	SystemLanguage.French:		cd	= "fr";			break;
	case	SystemLanguage.Spanish:		cd	= "es";			break;
	case	SystemLanguage.Italian:		cd	= "it";			break;
	case	SystemLanguage.Portuguese:	cd	= "com.br";		break;
	default:							cd	= "com";		break;
	}

	// flgTop, or no ASIN, yields the app page instead of the review form; GetShortUrl relies on
	// this with true.
	if (flgTop || Game.ASIN == string.Empty) {
	return	"http://www.amazon." + cd + "/gp/mas/dl/android?p=" + Application.bundleIdentifier;
	}
	return	"http://www.amazon." + cd + "/review/create-review/ref=dp_top_cm_cr_acr_wr_link?ie=UTF8&asin=" + Game.ASIN + "&channel=detail-glance&nodeID=";
	}

	/// <summary>
	/// Same platform and language branching as GetUrlReview; the Amazon branch appends showAll=1 to
	/// the app-page URL.
	/// </summary>
	public	static	string		GetUrlGameCatalog ()
	{
		var			ret				= string.Empty;
	if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor) {
		switch (Localize.language) {
		case	SystemLanguage.Japanese:	ret	= "https://itunes.apple.com/jp/artist/quametor-bralero/id570173509&mt=8";	break;
		default:							ret	= "https://itunes.apple.com/artist/quametor-bralero/id570173509&mt=8";		break;
		}
		return	ret;
	} else if (Game.publishSite != "AMAZON") {
	return	"https://play.google.com/store/apps/developer?id=Torvirio%20Games";
	}
		string		cd				= string.Empty;
	switch (Localize.language) {
	case	SystemLanguage.Japanese:	cd	= "co.jp";		break;
	case	SystemLanguage.German:		cd	= "de";			break;
	case	SystemLanguage.French:		cd	= "fr";			break;
	case	SystemLanguage.Spanish:		cd	= "es";			break;
	case	SystemLanguage.Italian:		cd	= "it";			break;
	case	SystemLanguage.Portuguese:	cd	= "com.br";		break;
	default:							cd	= "com";		break;
	}
	ret = "http://www.amazon." + cd + "/gp/mas/dl/android?p=" + Application.bundleIdentifier + "&showAll=1";
	return	ret;
	}

	/// <summary>
	/// Fixed short links exist for iOS (Japanese or other) and Play builds; Amazon builds fall back
	/// to the full app-page URL.
	/// </summary>
	public	static	string		GetShortUrl ()
	{
	if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor) {
		if (Localize.language == SystemLanguage.Japanese) {
	return	@"http://bit.ly/ZkBZ6a";
		} else {
	return	@"http://bit.ly/14iQUlG";
		}
	} else if (Game.publishSite != "AMAZON") {
	return	"http://bit.ly/10pSKjF";
	}
	
	return	GetUrlReview(true);
	}

	public	static	string		GetDefaultTweet ()
	{
	if (tweetText == string.Empty) {
	return	GetShortUrl();
	} 
	return	tweetText;
	}

	/// <summary>
	/// Clears the previous textures and file first so an old image cannot be shown or shared;
	/// adding MyCapture starts the capture.
	/// </summary>
	public	static	MyCapture	TakeScreenShot ()
	{
		DestroyCaptureImage();
		MyCapture		ret			= objSys.AddComponent<MyCapture>();
	return	ret;
	}
	public	static	MyCapture	TakeScreenShotWithShare (string hed, string bod)
	{
		DestroyCaptureImage();
		MyCapture		ret			= objSys.AddComponent<MyCapture>();
		// Marks this capture for sharing; the texts come from ShareReady below.
		ret.withShare	= true;
		ShareReady(hed, bod);
	return	ret;
	}
	/// <summary>
	/// Callers poll this; true once the MyCapture component has left objSys.
	/// </summary>
	public	static	bool		EndOfTakeScreenShot ()
	{
	if (objSys.GetComponent<MyCapture>() == null) return	true;
	return	false;
	}
	/// <summary>
	/// Plane mode picks the prefab and the rotation axis, Z for XY and Y for XZ. A size of 0 or
	/// less skips fitting on that axis.
	/// </summary>
	public	static	void		DispScreenShot (Vector3 posA, Vector3 posB, float sx, float sy, bool flgAnm)
	{
		// Only one signboard exists at a time; any previous one is destroyed first.
		DestroyScreenShot();
	if (MUI.planeMode == MUI.PLANE.XY) {
		scrSignboard = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XY")) as GameObject).GetComponent<Signboard>();
	} else {
		scrSignboard = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent<Signboard>();
	}
		scrSignboard.name	= "DispCapture";

		// The instantiated material copy takes pictureTexture without altering the shared asset.
		Material	mat		= Instantiate(Resources.Load("PreFab/Signboard/DispCapture")) as Material;
		mat.mainTexture		= pictureTexture;
		scrSignboard.SetMaterial(mat);
		scrSignboard.Init(posA);

	if (0 < sx) scrSignboard.SetScaleFitX(sx);
	if (0 < sy) scrSignboard.SetScaleFitY(sy);

		scrSignboard.AddFadeIn(0, 0.5f);
		scrSignboard.AddMove(0, 1.0f, posB);
	if (MUI.planeMode == MUI.PLANE.XY) {
		// The start angle is random between 180 and 540 degrees and the settle target between 350
		// and 370, so each display lands slightly tilted.
		scrSignboard.AddRotate(0    , 0   , new Vector3(0, 0, 360 + UnityEngine.Random.Range(-180, 180)));
		scrSignboard.AddRotate(0.1f , 0.9f, new Vector3(0, 0, 360 + UnityEngine.Random.Range(-10,   10)));
	} else {
		scrSignboard.AddRotate(0    , 0   , new Vector3(0, 360 + UnityEngine.Random.Range(-180, 180), 0));
		scrSignboard.AddRotate(0.1f , 0.9f, new Vector3(0, 360 + UnityEngine.Random.Range(-10,   10), 0));
	}
		scrSignboard.AddSound(0.5f, Sound.SE.DISP_CAPTURE);
		scrSignboard.AddPeriod(0.99f);

	// Adds a looping zoom pulse up to 1.025 and back, labelled "Loop".
	if (flgAnm) {
		scrSignboard.AddLabel(1, "Loop");
		scrSignboard.AddZoom(1, 1f, 1.025f);
		scrSignboard.AddZoom(2, 1, 1);
		scrSignboard.AddLoop(3, "Loop", -1);
	}
	}

	/// <summary>
	/// With no captured texture it only logs and returns, leaving no file for ShareImage to find.
	/// </summary>
	public	static	void		SaveCaptureImage ()
	{
	if (captureTexture == null) {
		print("Not Screen Captured!" );
	return;
	}
		byte[]		lbuf		= captureTexture.EncodeToPNG();
		File.WriteAllBytes(captureFileName, lbuf);
		print("Make screenshot file to : " + captureFileName);
	}

	public	static	void		DestroyCaptureImage ()
	{
		Destroy(pictureTexture);
		Destroy(captureTexture);
		pictureTexture	= null;
		captureTexture	= null;

		// File.Delete raises no error when the file does not exist.
		File.Delete(captureFileName);
	}
	public	static	void		DestroyScreenShot ()
	{
	// Clears the field even when the object is already gone.
	if (scrSignboard != null) Destroy(scrSignboard.gameObject);
		scrSignboard	= null;
	}

	public	static	void		ShareReady (string hed, string bod)
	{
		shareHead		= hed;
		shareBody		= bod;
	}

	public	static	void		Share ()
	{
		MIO.Share(shareHead, shareBody);
	}

	/// <summary>
	/// Re-enables the "Share" button after handing the texts to SocialConnector.
	/// </summary>
	public	static	void		Share (string hed, string bod)
	{
		SocialConnector.Share(hed, bod);

		EnableShareButton();
	}

	public	static	void		ShareImage ()
	{
		MIO.ShareImage(shareHead, shareBody);
	}
	/// <summary>
	/// Saves first, then shares the image if the file exists, otherwise falls back to a text-only
	/// share. The path matches captureFileName as set in Awake.
	/// </summary>
	public	static	void		ShareImage (string hed, string bod)
	{
		SaveCaptureImage();

	if (File.Exists(Application.persistentDataPath + "/screenshot.png")) {
		SocialConnector.Share(hed, bod, Application.persistentDataPath + "/screenshot.png");
	} else {
		Share(hed, bod);
	}
		EnableShareButton();
	}

	/// <summary>
	/// Returns quietly when no "Share" object or Button is found.
	/// </summary>
	private	static	void		EnableShareButton ()
	{
		GameObject	objShare	= GameObject.Find("Share");
	if (objShare == null) return;
		Button		btn			= objShare.GetComponent<Button>();
	if (btn == null) return;
		btn.interactable	= true;
	}

	/// <summary>
	/// Example: starting at 20, the twentieth call reaches 0, opens the dialog and resets to 20. At
	/// -1 nothing changes, so the prompt never returns.
	/// </summary>
	public	static	void		DispReviewDialog ()
	{
	if (0 <= countForReview) SaveCountForReview(countForReview - 1);
	if (countForReview != 0) return;
		MUI.DialogSetupReview(true);
		SaveCountForReview(MAX_COUNT_TO_REVIEW);
	}
	/// <summary>
	/// Dialog results: "0" restarts the countdown, "1" stops prompting and opens the review page,
	/// "2" stops prompting. Any other value changes nothing.
	/// </summary>
	public	static	void		ReviewInSwitch ()
	{
		switch (MUI.DialogUpdate()) {
		case "0":
			SaveCountForReview(MAX_COUNT_TO_REVIEW);
			Sound.Play(Sound.SE.CANCEL);
			break;
		case "1":
			SaveCountForReview(-1);
			Review();
			break;
		case "2":
			SaveCountForReview(-1);
			Sound.Play(Sound.SE.CANCEL);
			break;
		}
	}
	public	static	void		LoadCountForReview ()
	{
		// Defaults to MAX_COUNT_TO_REVIEW when no value was saved yet.
		countForReview		= PlayerPrefs.GetInt("CountForReview", MAX_COUNT_TO_REVIEW);
		Dbg.AddLog("REVIEW", countForReview.ToString());
		print("REVIEW = " + countForReview.ToString());
	}
	public	static	void		SaveCountForReview (int cnt)
	{
		countForReview		= cnt;
		PlayerPrefs.SetInt("CountForReview", countForReview);
		// Saved to disk right away, so the count persists even if the app is closed abruptly.
		PlayerPrefs.Save();
		Dbg.AddLog("REVIEW", countForReview.ToString());
	}

	public	static	void		Review ()
	{
		Application.OpenURL(GetUrlReview(false));
	}

	/// <summary>
	/// Handles the button pressed in the video dialog by name.
	/// </summary>
	public	static	void		VideoInSwitch ()
	{
	switch (MUI.scrDialog.GetPushButton()) {
	case	"EveryplayBack":
		Sound.Play(Sound.SE.CANCEL);
		MUI.DialogClose();
		break;
	case	"EveryplayVideo":
		Everyplay.Show();
		break;

	case	"EveryplayFaceCamera":
		// Advances the cycle button, then reads the mode from its index.
		btcFaceCamera.SelectNext();
		useFaceCamera	= (FACECAM)btcFaceCamera.index;
		switch (useFaceCamera) {
		case	FACECAM.NOT_USE:
			if (btcFaceCamera != null && btnFaceCamera != null) {
				btcFaceCamera.SelectItem(0);
				btnFaceCamera.interactable	= false;
			}
			useFaceCamera = FACECAM.NOT_USE;
			Everyplay.FaceCamStopSession();
			break;
		case	FACECAM.USE_WITHOUT_PREVIEW:
			// Recording permission is requested before the session starts.
			if (!Everyplay.FaceCamIsRecordingPermissionGranted()) Everyplay.FaceCamRequestRecordingPermission();
			Everyplay.FaceCamSetAudioOnly(false);
			Everyplay.FaceCamSetPreviewVisible(false);
			if (!Everyplay.FaceCamIsSessionRunning()) Everyplay.FaceCamStartSession();
			break;
		case	FACECAM.USE_WITH_PREVIEW:
			// Stops the running session so the new preview origin and visibility take effect on
			// restart.
			Everyplay.FaceCamStopSession();
			VideoSetFaceCamPreviewOrigin(faceCameraAlignment);
			Everyplay.FaceCamSetPreviewVisible(true);
			if (!Everyplay.FaceCamIsSessionRunning()) Everyplay.FaceCamStartSession();
			break;
		case	FACECAM.USE_AUDIO_ONLY:
			Everyplay.FaceCamStopSession();
			Everyplay.FaceCamSetAudioOnly(true);
			Everyplay.FaceCamSetPreviewVisible(false);
			if (!Everyplay.FaceCamIsSessionRunning()) Everyplay.FaceCamStartSession();
			break;
		}
		Sound.Play(Sound.SE.CLICK);
		break;

	case	"EveryplayRec":
		// Copies the toggle; turning recording off also forces the face camera back to NOT_USE.
		recordPlayVideo = tglRecordPlayVideo.isOn;
		Sound.Play(Sound.SE.CLICK);
		if (recordPlayVideo) {
			if (!Everyplay.FaceCamIsRecordingPermissionGranted()) Everyplay.FaceCamRequestRecordingPermission();
		} else {
			if (btcFaceCamera != null && btnFaceCamera != null) {
				btcFaceCamera.SelectItem(0);
				btnFaceCamera.interactable	= false;
				Everyplay.FaceCamStopSession();
			}
			useFaceCamera	= FACECAM.NOT_USE;
		}
		break;
		}

		if (!btnFaceCamera.interactable && recordPlayVideo) {
		if (Everyplay.FaceCamIsRecordingPermissionGranted()) btnFaceCamera.interactable = true;
			btnFaceCamera.interactable = true;
		}
	}

	/// <summary>
	/// haveVideo is cleared first so an earlier recording is not reported. Nothing is recorded
	/// unless recordPlayVideo is set; the preview shows only in USE_WITH_PREVIEW mode.
	/// </summary>
	public	static	void		VideoRecordStart ()
	{
		haveVideo	= false;
	if (!recordPlayVideo) return;
	if (useFaceCamera != FACECAM.NOT_USE) {
		Everyplay.FaceCamSetPreviewVisible(useFaceCamera == FACECAM.USE_WITH_PREVIEW);
	if (!Everyplay.FaceCamIsSessionRunning()) Everyplay.FaceCamStartSession();
	}
		Everyplay.StartRecording();
	}
	/// <summary>
	/// Does nothing unless recording is in progress; after stopping, haveVideo marks a clip as
	/// available.
	/// </summary>
	public	static	void		VideoRecordEnd ()
	{
	if (!Everyplay.IsRecording()) return;
		Everyplay.FaceCamStopSession();
		Everyplay.StopRecording();
		haveVideo	= true;
	}

	/// <summary>
	/// Acts only on iPhone. Centred positions use half the screen size, e.g. a width of 1136 gives
	/// X 568.
	/// </summary>
	public		static	void	VideoSetFaceCamPreviewOrigin (SpriteAlignment alg)
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer) return;
	switch (alg) {
	case	SpriteAlignment.TopLeft:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
		break;
	case	SpriteAlignment.TopCenter:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
		Everyplay.FaceCamSetPreviewPositionX(Screen.width / 2);
		break;
	case	SpriteAlignment.TopRight:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);
		break;
	case	SpriteAlignment.LeftCenter:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
		Everyplay.FaceCamSetPreviewPositionY(Screen.height / 2);
		break;
	case	SpriteAlignment.Center:
		Everyplay.FaceCamSetPreviewPositionX(Screen.width  / 2);
		Everyplay.FaceCamSetPreviewPositionY(Screen.height / 2);
		break;
	case	SpriteAlignment.RightCenter:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);
		Everyplay.FaceCamSetPreviewPositionY(Screen.height / 2);
		break;
	case	SpriteAlignment.BottomLeft:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomLeft);
		break;
	case	SpriteAlignment.BottomCenter:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomLeft);
		Everyplay.FaceCamSetPreviewPositionX(Screen.width / 2);
		break;
	case	SpriteAlignment.BottomRight:
		Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomRight);
		break;
	}
		// Reached after every alignment case, including values the switch does not list.
		Everyplay.FaceCamSetPreviewScaleRetina(false);
	}

	public		static	void	VideoSetDefaultMetadata ()
	{
		Everyplay.SetMetadata("gamename", Localize.GetText("AppTitle"));
	}

	public	static	void		GameCatalog ()
	{
		Application.OpenURL(GetUrlGameCatalog());
	}
	
	/// <summary>
	/// Loops until progress reaches 1.0, so it returns only after the request finishes, blocking
	/// the calling thread.
	/// </summary>
	public	static	WWW			Download (string url)
	{
		var		www		= new WWW(url);
	while (true) {
	if (1.0f <= www.progress) break;
	}
	return	www;
	}
	public	static	WWW			DownloadSave (string url, string fileName)
	{
		var		www		= Download(url);
		// Writes the file only when the request reports no error.
		if (string.IsNullOrEmpty(www.error)) FileSaveBinary(fileName, www.bytes);
		return		www;
	}
	public	static	WWW			DownloadToTexture (string url, out Texture2D tex)
	{
		// 256×256 is only a starting size; LoadImageIntoTexture replaces it with the downloaded
		// image's contents.
		tex				= new Texture2D(256, 256);
		var		www		= Download(url);
		www.LoadImageIntoTexture(tex);
		return		www;
	}
	/// <summary>
	/// Reads the whole file into one array sized by the stream length.
	/// </summary>
	public	static	Byte[]		FileLoadBinary (string fileName)
	{
		var		fs		= new FileStream(fileName, FileMode.Open, FileAccess.Read);
		var		br		= new BinaryReader(fs);
		fs.Seek(0, SeekOrigin.Begin);
		var		ret		= br.ReadBytes((int)fs.Length);
		br.Close();
		fs.Close();
		return		ret;
	}
	public	static	void		FileSaveBinary (string fileName, Byte[] dat)
	{
		// FileMode.Create overwrites any existing file.
		var		fs		= new FileStream(fileName, FileMode.Create, FileAccess.Write);
		var		bw		= new BinaryWriter(fs);
		bw.Write(dat);
		bw.Close();
		fs.Close();
	}
	public	static	string		FileLoadText (string fileName)
	{
		var		fs		= new FileStream(fileName, FileMode.Open, FileAccess.Read);
		var		sr		= new StreamReader(fs);
		var		ret		= sr.ReadToEnd();
		sr.Close();
		return		ret;
	}
	public	static	void		FileSaveText (string fileName, string txt)
	{
		// false selects overwrite rather than append.
		var		ws		= new StreamWriter(fileName, false);
		ws.Write(txt);
		ws.Close();
	}
	public	static	string[]	OpenReadToken (string FileName, int Ofst, bool FlgWcm, bool FlgWbl)
	{
		string[]	Tkn;
		char[]		Sbs		= {'\r', '\n'};

		string		Ipt		= FileLoadText(FileName);
		// Splits on CR and LF separately, so "a\r\nb" gives "a", "", "b".
		Tkn	= Ipt.Split(Sbs);
		
		return	Tkn;
	}
	public	static	float[]		ConvertBytesToFloats (byte[] bt)
	{
		// Four bytes per float; leftover bytes are ignored, so 10 bytes give 2 floats. Byte order
		// follows BitConverter on this machine.
		float[]		fl		= new float[bt.Length / 4];
	for (int cnt = 0; cnt < fl.Length; cnt++) {
		fl[cnt]				= System.BitConverter.ToSingle(bt, cnt * 4);
	}
		return	fl;
	}
	public	static	byte[]		ConvertFloatsToBytes (float[] fl)
	{
		// Inverse of ConvertBytesToFloats: 3 floats become 12 bytes, each in BitConverter order.
		byte[]		bt		= new byte[fl.Length * 4];
	for (int cnt = 0; cnt < fl.Length; cnt++) {
		var			ba		= System.BitConverter.GetBytes(fl[cnt]);
		bt[cnt * 4]			= ba[0];
		bt[cnt * 4 + 1]		= ba[1];
		bt[cnt * 4 + 2]		= ba[2];
		bt[cnt * 4 + 3]		= ba[3];
	}
		return	bt;
	}

    /// <summary>
    /// Stores objects in PlayerPrefs as Base64 text of BinaryFormatter output.
    /// </summary>
    public static  class Serialize
    {
		public static void Save<T>(string prefKey, T serializableObject)
		{
			var mem		= new System.IO.MemoryStream();
			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Serialize(mem, serializableObject);
			var data	= System.Convert.ToBase64String(mem.ToArray());
			// Sets the key without calling PlayerPrefs.Save.
			UnityEngine.PlayerPrefs.SetString(prefKey, data);
		}
		public static T Load<T>(string prefKey)
		{
			// A missing key returns default(T), e.g. null for classes and 0 for int.
			if (!UnityEngine.PlayerPrefs.HasKey(prefKey))
			{
				return default(T);
			}
			var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			var data	= UnityEngine.PlayerPrefs.GetString(prefKey);
			var mem		= new System.IO.MemoryStream(System.Convert.FromBase64String(data));
			T serializableObject = (T)formatter.Deserialize(mem);
			return serializableObject;
		}
    }
}
