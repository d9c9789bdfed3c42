/*
 * Tests MIO's store and share addresses, sharing, review dialog and video switches against the
 * stubs. Results are read back from SocialConnector's last share, Application.openedURL,
 * Everyplay's statics and the AudioSource on the System object. xUnit makes a new instance for
 * each test and calls Dispose afterwards, and Dispose puts back the statics the tests change,
 * because they outlive scenes. Restart stands for a new process: Host.NewScene writes PlayerPrefs
 * to its file, and the next use reads it back from the same folder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Xunit;
using Origin = Everyplay.FaceCamPreviewOrigin;

public class MIOTests : System.IDisposable
{
	// the statics changed here, back to their defaults
	public void Dispose ()
	{
		Game.publishSite = "GOOGLE";
		Game.ASIN = Game.appleId = MIO.tweetText = string.Empty;
		Game.touchLock = 0f;
		MIO.btcFaceCamera = null; MIO.btnFaceCamera = null; MIO.tglRecordPlayVideo = null;
		MIO.recordPlayVideo = MIO.haveVideo = false;
		MIO.useFaceCamera = MIO.FACECAM.NOT_USE;
		MUI.scrDialog = null;
		Application.platform = RuntimePlatform.Android;
		Application.systemLanguage = SystemLanguage.English;
		// Localize's file is reloaded only after systemLanguage is back to English, so later tests
		// start from it.
		Localize.LoadLanguageFile();
		Localize.language = SystemLanguage.English;
	}

	static string Sound ()
	{
		var l = GameObject.Find("System").GetComponent<AudioSource>().played;
		// The result is the count of clips played, then the last clip's name. For example, one
		// clip named CANCEL gives "1CANCEL". An empty list throws.
		return l.Count + l[l.Count - 1].name;
	}

	[Fact]
	public void AddressesFollowStoreAndLanguage ()
	{
		Frame.Fresh();
		// amz and art are the tails that the expected addresses below share.
		string id = Application.bundleIdentifier, amz = "/gp/mas/dl/android?p=" + id, art = "artist/quametor-bralero/id570173509&mt=8";
		// Google Play, default tweet
		Assert.Equal("https://play.google.com/store/apps/details?id=" + id, MIO.GetUrlReview(false));
		Assert.Equal("https://play.google.com/store/apps/developer?id=Torvirio%20Games", MIO.GetUrlGameCatalog());
		Assert.Equal("http://bit.ly/10pSKjF", MIO.GetDefaultTweet());
		MIO.tweetText = "Hi & you";
		// The expected text is WebUtility.UrlEncode's form: a space becomes + and & becomes %26.
		Assert.Equal("https://twitter.com/intent/tweet?text=Hi+%26+you", MIO.GetUrlTwitter(MIO.GetDefaultTweet()));
		// iOS: Amazon is ignored
		Application.platform = RuntimePlatform.IPhonePlayer;
		Game.publishSite = "AMAZON";
		Game.appleId = "123";
		Assert.Equal("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=123&mt=8&type=Purple+Software", MIO.GetUrlReview(false));
		Assert.Equal("https://itunes.apple.com/" + art, MIO.GetUrlGameCatalog());
		Assert.Equal("http://bit.ly/14iQUlG", MIO.GetShortUrl());
		Localize.language = SystemLanguage.Japanese;
		Assert.Equal("https://itunes.apple.com/jp/" + art, MIO.GetUrlGameCatalog());
		Assert.Equal("http://bit.ly/ZkBZ6a", MIO.GetShortUrl());
		// Amazon: the shop of the language; the review page only with an ASIN
		Application.platform = RuntimePlatform.Android;
		// publishSite is still AMAZON and the language is still Japanese from the lines above, so
		// the Japanese shop is used.
		Assert.Equal("http://www.amazon.co.jp" + amz, MIO.GetUrlReview(false));
		Assert.Equal("http://www.amazon.co.jp" + amz + "&showAll=1", MIO.GetUrlGameCatalog());
		Game.ASIN = "B00X";
		Localize.language = SystemLanguage.German;
		Assert.Equal("http://www.amazon.de/review/create-review/ref=dp_top_cm_cr_acr_wr_link?ie=UTF8&asin=B00X&channel=detail-glance&nodeID=", MIO.GetUrlReview(false));
		Localize.language = SystemLanguage.English;
		MIO.tweetText = string.Empty;
		// With tweetText empty, the default tweet falls back to the store address: the English
		// shop, since publishSite is still AMAZON.
		Assert.Equal("http://www.amazon.com" + amz, MIO.GetDefaultTweet());
	}

	/// <summary>
	/// A null image path joins as empty, hence the "a u " expected with its trailing space.
	/// </summary>
	static string Shared () { return SocialConnector.lastText + " " + SocialConnector.lastUrl + " " + SocialConnector.lastImagePath; }

	[Fact]
	public void ShareReachesTheSheet ()
	{
		Frame.Fresh();
		var btn = new GameObject("Share", typeof(Button)).GetComponent<Button>();
		btn.interactable = false;
		MIO.Share("a", "u");
		// The test expects MIO to make the Share button interactable again after sharing.
		Assert.True(btn.interactable);
		Assert.Equal("a u ", Shared());
		// the capture is shared at the end of the frame, with its file
		btn.interactable = false;
		MIO.TakeScreenShotWithShare("c", "w");
		// Nothing is shared yet; the last share is still the one from above.
		Assert.Equal("a", SocialConnector.lastText);
		// Run(0.02) is one frame, which ends the capture.
		Frame.Run(0.02f);
		Assert.True(btn.interactable && MIO.EndOfTakeScreenShot() && File.Exists(MIO.captureFileName));
		Assert.Equal("c w " + MIO.captureFileName, Shared());
		// no file: the same text without the image
		btn.interactable = false;
		MIO.DestroyCaptureImage();
		MIO.ShareImage();
		Assert.True(btn.interactable);
		// With the file destroyed, ShareImage shares the same text with no image path.
		Assert.Equal("c w ", Shared());
	}

	// a new process on the same device
	static void Restart ()
	{
		Host.NewScene();
		// countForReview is static, so it is overwritten here; whatever it holds afterwards is
		// what MIO gets back after the restart.
		MIO.countForReview = MIO.MAX_COUNT_TO_REVIEW;
		// The static still points at the dialog of the old scene.
		MUI.scrDialog = null;
		Scene.Build();
		Frame.Run(0.02f);
	}

	static void Answer (string btn)
	{
		// GetChildFromAll finds the button anywhere under the dialog. The press comes first, then
		// ReviewInSwitch acts on it.
		MUI.scrDialog.gameObject.GetChildFromAll(btn).GetComponent<Button>().onClick.Invoke();
		MIO.ReviewInSwitch();
	}

	[Fact]
	public void ReviewDialogOpensAtZeroAndReviewEndsIt ()
	{
		Frame.Fresh();
		for (int i = 0; i < 5; ++i) MIO.DispReviewDialog();
		Restart();
		// The five countdowns from before the restart still count.
		Assert.Equal(15, MIO.countForReview);
		for (int i = 0; i < 14; ++i) MIO.DispReviewDialog();
		// Fourteen more calls leave the count at 1 and no dialog opens; the next call reaches zero
		// and opens it.
		Assert.Null(MUI.scrDialog);
		MIO.DispReviewDialog();
		// The 0.6 s (30 frames) lets the dialog fade in before it is answered.
		Frame.Run(0.6f);
		Answer("Button_01");
		Assert.Equal(-1, MIO.countForReview);
		Assert.Equal(MIO.GetUrlReview(false), Application.openedURL);
		Restart();
		for (int i = 0; i < 25; ++i) MIO.DispReviewDialog();
		Assert.Null(MUI.scrDialog);
		// -1 survives the restart and stops the countdown for good.
		Assert.Equal(-1, MIO.countForReview);
		MIO.GameCatalog();
		Assert.Equal(MIO.GetUrlGameCatalog(), Application.openedURL);
	}

	[Fact]
	public void ReviewLaterAndNever ()
	{
		Frame.Fresh();
		string url = Application.openedURL;
		MIO.SaveCountForReview(1);
		MIO.DispReviewDialog();
		Frame.Run(0.6f);
		MIO.DispReviewDialog();
		// nothing pressed: nothing done
		MIO.ReviewInSwitch();
		Assert.Equal(19, MIO.countForReview);
		// later: the count starts again, the dialog goes
		Answer("Button_00");
		Assert.Equal(20, MIO.countForReview);
		// One clip has played, named CANCEL.
		Assert.Equal("1CANCEL", Sound());
		Frame.Run(0.6f);
		// The dialog is gone once it has faded out.
		Assert.True(MUI.scrDialog == null);
		// never, pressed while it fades in: not taken
		MIO.SaveCountForReview(1);
		MIO.DispReviewDialog();
		Answer("Button_02");
		// A press while the dialog fades in leaves the count at 20.
		Assert.Equal(20, MIO.countForReview);
		Frame.Run(0.6f);
		Answer("Button_02");
		Assert.Equal(-1, MIO.countForReview);
		Assert.Equal("2CANCEL", Sound());
		// Neither "later" nor "never" opens a page.
		Assert.Equal(url, Application.openedURL);
	}

	static void Press (string btn)
	{
		// The button is pressed by name, then VideoInSwitch acts on it.
		MUI.scrDialog.OnCLick(btn);
		MIO.VideoInSwitch();
	}

	static void Cam (MIO.FACECAM fc, bool session, bool preview, bool audio)
	{
		Press("EveryplayFaceCamera");
		Assert.Equal(fc, MIO.useFaceCamera);
		// Each mode's index picks one of the four children made for the cycle; that child should
		// be active.
		Assert.True(MIO.btcFaceCamera.transform.GetChild((int)fc).gameObject.activeSelf);
		Assert.Equal(session + " " + preview + " " + audio, Everyplay.sessionRunning + " " + Everyplay.previewVisible + " " + Everyplay.audioOnly);
	}

	[Fact]
	public void VideoSwitchActsOnEachButton ()
	{
		// The stub keeps these statics across tests, so they are cleared before the scene is
		// built.
		Everyplay.recording = Everyplay.sessionRunning = Everyplay.permissionGranted = Everyplay.shown = false;
		Frame.Fresh();
		MUI.scrDialog = (Object.Instantiate(Resources.Load("Menu/Dialog")) as GameObject).GetComponent<MyCanvas>();
		MUI.scrDialog.Setup("", "Back|");
		Frame.Run(0.6f);
		var cyc = new GameObject("FaceCam", typeof(MyButtonCycle));
		// Four children are made, one per face-camera mode.
		for (int i = 0; i < 4; ++i) new GameObject("State").transform.parent = cyc.transform;
		MIO.btcFaceCamera = cyc.GetComponent<MyButtonCycle>();
		MIO.btnFaceCamera = new GameObject("Cam", typeof(Button)).GetComponent<Button>();
		MIO.btnFaceCamera.interactable = false;
		MIO.tglRecordPlayVideo = new GameObject("Rec", typeof(Toggle)).GetComponent<Toggle>();
		MIO.tglRecordPlayVideo.isOn = true;
		Press("EveryplayRec");
		// Recording on grants the permission through the stub and enables the face-camera button.
		Assert.True(MIO.recordPlayVideo && Everyplay.permissionGranted && MIO.btnFaceCamera.interactable);
		Assert.Equal("1CLICK", Sound());
		Cam(MIO.FACECAM.USE_WITHOUT_PREVIEW, true, false, false);
		Cam(MIO.FACECAM.USE_WITH_PREVIEW, true, true, false);
		MIO.VideoRecordStart();
		Assert.True(Everyplay.recording && !MIO.haveVideo);
		MIO.VideoRecordEnd();
		Assert.True(!Everyplay.recording && !Everyplay.sessionRunning && MIO.haveVideo);
		Cam(MIO.FACECAM.USE_AUDIO_ONLY, true, false, true);
		// NOT_USE stops the session but leaves audioOnly true.
		Cam(MIO.FACECAM.NOT_USE, false, false, true);
		Press("EveryplayVideo");
		Assert.True(Everyplay.shown);
		// recording off: the face camera off too
		Cam(MIO.FACECAM.USE_WITHOUT_PREVIEW, true, false, false);
		MIO.tglRecordPlayVideo.isOn = false;
		Press("EveryplayRec");
		Assert.True(!MIO.recordPlayVideo && !MIO.btnFaceCamera.interactable && !Everyplay.sessionRunning);
		Assert.Equal(MIO.FACECAM.NOT_USE, MIO.useFaceCamera);
		// Child 0 is the one shown for NOT_USE.
		Assert.True(cyc.transform.GetChild(0).gameObject.activeSelf);
		MIO.VideoRecordStart();
		// With recording off, VideoRecordStart starts nothing.
		Assert.True(!Everyplay.recording && !MIO.haveVideo);
		Press("EveryplayBack");
		// Eight clips have played by now, the last named CANCEL.
		Assert.Equal("8CANCEL", Sound());
		Frame.Run(0.6f);
		// Back hides the dialog rather than destroying it.
		Assert.False(MUI.scrDialog.gameObject.activeSelf);
	}

	[Fact]
	public void FaceCamOriginOnIPhoneAndGameName ()
	{
		// These stub statics are set before the scene is built, because earlier tests may have
		// changed them.
		Everyplay.previewOrigin = Origin.TopLeft;
		Everyplay.retina = true;
		Everyplay.previewX = 0;
		Frame.Fresh();
		MIO.VideoSetFaceCamPreviewOrigin(SpriteAlignment.BottomCenter);
		// On Android, nothing is changed.
		Assert.True(Everyplay.previewOrigin == Origin.TopLeft && Everyplay.retina && Everyplay.previewX == 0);
		Application.platform = RuntimePlatform.IPhonePlayer;
		MIO.VideoSetFaceCamPreviewOrigin(SpriteAlignment.BottomCenter);
		Assert.True(Everyplay.previewOrigin == Origin.BottomLeft && !Everyplay.retina);
		// BottomCenter on iPhone gives a bottom-left origin with X at half the screen width: 640 /
		// 2 = 320.
		Assert.Equal(Screen.width / 2, Everyplay.previewX);
		MIO.VideoSetDefaultMetadata();
		Assert.Equal("Program", Everyplay.metadata["gamename"]);
		Application.systemLanguage = SystemLanguage.German;
		MIO.VideoSetDefaultMetadata();
		// The game name follows Application.systemLanguage.
		Assert.Equal("Programm", Everyplay.metadata["gamename"]);
	}
}
