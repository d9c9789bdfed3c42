/*
 * Moves a hand cursor texture to the mouse each frame. It shows texture[1] while the left button
 * is held and texture[0] otherwise, and fades it out while Left Shift is held. Start sets the
 * scale and pivot once, and Update then positions it and writes the alpha from count.
 */
using UnityEngine;

// 掴む処理付きカーソル機能を提供します

public class Hand : MonoBehaviour
{
	public float sizePerViewPort;
	public Texture2D[] texture;

	/// <summary>
	/// Negated offset from the texture's middle to pixel (142, 179), in viewport units. For a
	/// 256-pixel-wide texture at scale 0.1, x is -(0.1*142/256 - 0.05), about -0.0055.
	/// </summary>
	Vector3 pivot;
	float count;

	void Start ()
	{
		// スケール設定
		transform.localScale = new Vector3 (sizePerViewPort, sizePerViewPort * Screen.width / Screen.height, 1f);

		// 指である事を加味し掴む場所に合わせる
		//　手のひら先端座標
		Vector2 pivot_hand = new Vector2 (142f, 179f);
		//　テクスチャ幅高さ
		Texture t = this.GetComponent<GUITexture> ().texture;
		//　三角関数的なそれ
		pivot = new Vector3 (
			-(transform.localScale.x * pivot_hand.x / t.width - transform.localScale.x / 2),  // x
			-(transform.localScale.y * pivot_hand.y / t.height - transform.localScale.y / 2),  // y
			0f
		);
	}

	/**
	 * フレーム更新
	 */
	void Update ()
	{
		// マウス座標を取得
		Vector3 pos = Camera.main.ScreenToViewportPoint (Input.mousePosition);
		// スライダの位置座標とマウス位置座標との距離を移動座標設定
		gameObject.transform.position = pos + new Vector3 (0f, 0f, 30f) + pivot;

		// マウスがクリック中なら閉じたテクスチャに
		if (Input.GetMouseButton (0)) {
			this.gameObject.GetComponent<GUITexture> ().texture = texture [1];	// 閉じた掌
		} else {
			this.gameObject.GetComponent<GUITexture> ().texture = texture [0];	// 開いた掌
		}

		// だんだん見えなくしといてや
		if (Input.GetKey (KeyCode.LeftShift)) {
			// count is the alpha: it falls to 0 while Left Shift is held and rises back to at most
			// 0.5, each taking half a second.
			count = Mathf.Max (count - Time.deltaTime, 0f);
		}
		if (!Input.GetKey (KeyCode.LeftShift)) {
			count = Mathf.Min (count + Time.deltaTime, .5f);
		}

		this.GetComponent<GUITexture> ().color = new Color (
			this.GetComponent<GUITexture> ().color.r,
			this.GetComponent<GUITexture> ().color.g,
			this.GetComponent<GUITexture> ().color.b,
			count
		);
	}
}
