/*
 * Takes one screenshot: Awake starts a coroutine that waits for the end of the frame, reads the
 * screen into MIO.pictureTexture, blends MIO.waterMark into the bottom-right corner of
 * MIO.captureTexture, shares if asked to, and then removes itself.
 */
using UnityEngine;
using System.Collections;

//--------------------------------
//
//  MyCapture : 追加されたフレームの終わりに画面を読み、右下に透かしを載せる
//  終われば自分を削除 (MIO.EndOfTakeScreenShot)
//
//--------------------------------
public class MyCapture : MonoBehaviour
{
	public bool withShare;                      //撮ったらシェア

	void Awake ()
	{
		StartCoroutine(Capture());
	}

	IEnumerator Capture ()
	{
		yield return new WaitForEndOfFrame();

		int w = Screen.width;
		int h = Screen.height;
		MIO.pictureTexture = new Texture2D(w, h);
		MIO.pictureTexture.ReadPixels(new Rect(0, 0, w, h), 0, 0);
		MIO.pictureTexture.Apply();

		//透かし
		Color[] pix = MIO.pictureTexture.GetPixels();
		Color[] wmk = MIO.waterMark.GetPixels();
		int ww = MIO.waterMark.width;
		for (int y = 0; y < MIO.waterMark.height && y < h; ++y) {
			for (int x = 1; x <= ww && x <= w; ++x) {
				// x counts from the right edge, so both images line up on the right: with w 640
				// and ww 100, watermark column 99 lands on screen column 639.
				Color c = wmk[y * ww + ww - x];
				pix[y * w + w - x] = Color.Lerp(pix[y * w + w - x], c, c.a);
			}
		}
		MIO.captureTexture = new Texture2D(w, h);
		MIO.captureTexture.SetPixels(pix);
		MIO.captureTexture.Apply();

		if (withShare) { MIO.ShareImage(); }
		Destroy(this);
	}
}
