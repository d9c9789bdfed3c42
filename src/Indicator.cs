/*
 * Cycles a GUITexture through the texture array, showing each entry for termChange seconds and
 * wrapping after the last.
 */
using UnityEngine;

// 好きなテクスチャを循環表示させるコンポーネント

public class Indicator : MonoBehaviour
{
	public Texture2D[] 	texture;		// パターン配列
	public float		termChange;		// 切り替わりの時間
	/// <summary>
	/// Computed once in Awake; for example, 4 textures at 0.25 s give a 1 s cycle.
	/// </summary>
	float maxRepeat;					// 一周にかかる時間
	int nowPattern = -1;				// 今のパターン

	float count;

	private GUITexture cmpTex;              // GUITextureのコンポーネント

	void Awake ()
	{
		// コンポーネント
		cmpTex = GetComponent<GUITexture> ();
		// 計算用
		maxRepeat = texture.Length * termChange;
	}

	void Update ()
	{
		// 加算カウント方式。自力で loop サイクル検知
		count += Time.deltaTime;
		float q = Mathf.Repeat (count, maxRepeat);
		// With those numbers, count 1.6 wraps to 0.6 and selects texture[2].
		int now = (int)(q / termChange);	// intキャスト

		// パターン切り替え
		if (nowPattern != now) {
			cmpTex.texture = texture [now];
			nowPattern = now;
		}

		// 表示
		cmpTex.enabled = true;
	}

	/**
	 * @pos	座標
	 * @wid	横幅
	 */
	public void SetUp (Vector2 pos, float wid)
	{
		// 位置
		transform.position = pos;

		// サイズ調整
		float ww = wid;
		// Height is scaled by the aspect ratio so a square texture stays square on screen.
		float hh = wid * Screen.width / Screen.height;
		transform.localScale = new Vector3 (ww, hh, 1f);

		count = 0f;
		// SetUp leaves the indicator hidden and disabled until SetActive(true) is called.
		SetActive (false);
	}

	public void SetActive (bool flg)
	{
		if (flg) {
			gameObject.SetActive (true);
			enabled = true;
		} else {
			gameObject.SetActive (false);
			enabled = false;
		}
	}
}
