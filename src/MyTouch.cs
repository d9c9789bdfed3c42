/*
 * Records pointer input each frame into static fields. When the mouse is held it raycasts up to
 * 100 units for the object under it. With useMultiTouch it also fills up to MAX slots keyed by
 * finger id, using the mouse as slot 0 when no touches exist. Pointers over an EventSystem UI
 * element are ignored. With useEffect and a ParticleSystem on the object, it follows the held
 * mouse and emits particles.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyTouch : MonoBehaviour
{
	// 指情報格納データ(個数はお好きに)
	public struct TouchStatus
	{
		public int fingerId;					// 使用中の指ID
		public Touch touch;						// タッチ情報
		public TouchPhase phase;				// 指の状態
		public Vector2 position;				// 指の２Ｄタッチ座標

		public GameObject selectedGameObject;   // 選択オブジェクト
		/// <summary>
		/// Set only on the frame a touch begins over a hit, and null on later frames.
		/// </summary>
		public GameObject selectedGameObjectDown;   // 選択オブジェクト
		public Vector3 selectedHit;	            // 選択したものから向かって3D空間上の着弾点
	}

	// 指情報格納配列
	public const int MAX = 5;				// 指個数
	/// <summary>
	/// Shared by every MyTouch instance; a fingerId of -1, set in Awake, marks a free slot.
	/// </summary>
	public static TouchStatus[] status = new TouchStatus[MAX];

	// マルチタッチ分岐
	public bool useMultiTouch;				// マルチタッチします(指情報格納配列分参照します)
	public bool useEffect;					// タッチエフェクト機能

	// Pc対応カーソル情報格納データ
	public static GameObject selectedGameObject;    // 選択オブジェクト
	/// <summary>
	/// Like selectedGameObject, but set only on the frame the button goes down.
	/// </summary>
	public static GameObject selectedGameObjectDown;    // 選択オブジェクト
	public static Vector3 selectedHit;      // 選択したものから向かって3D空間上の着弾点

	// 初期化
	void Awake ()
	{
		// 同じものが入っちゃわないようにIDは最悪な数+1
		for (int i = 0; i < MAX; i++) {
			MyTouch.status [i].fingerId = -1;
		}

		// エフェクト
		par = gameObject.GetComponent<ParticleSystem> ();

		// マルチタッチ有効
		if (useMultiTouch) {
			Input.multiTouchEnabled = true;
		}
	}

	// フレーム更新
	void Update ()
	{
		// Updateはどのプラットホームでも問題なく動くものにして下さい

		// まずはSingleTouch(PC対応) (オブジェクト選択情報)
		Update_TouchObject ();

		// マルチtouchモードなら
		if (useMultiTouch) {
			// マルチタッチ仕様の指状態格納する
			Update_MultiTouch ();
		}

		// スライダとタッチ位置を連動させる処理
		if (useEffect) {
			// par comes from Awake and is null when the object has no ParticleSystem.
			if (par != null) {
				Update_Effect ();
			}
		}
	}

	void Update_TouchObject ()
	{
		// With the button up only the down object is cleared; selectedGameObject and selectedHit
		// keep their last values.
		if (!Input.GetMouseButton (0)) {
			selectedGameObjectDown = null;
			return;
		}

		// GUI(Canvas) と重なっている場合は無視する
		if (EventSystem.current.IsPointerOverGameObject ()) {
			selectedGameObject = null;
			selectedGameObjectDown = null;
			selectedHit = Vector3.zero;
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;

		if (Physics.Raycast (ray, out hit, 100)) {
			// 待ち受け先を変更
			selectedGameObject = hit.collider.gameObject;
			if (Input.GetMouseButtonDown (0)) {
				selectedGameObjectDown = hit.collider.gameObject;
			} else {
				selectedGameObjectDown = null;
			}
			selectedHit = hit.point;
		} else {
			selectedGameObject = null;
			selectedGameObjectDown = null;
			selectedHit = Vector3.zero;
		}
	}

	// マルチタッチ仕様の指状態格納する
	void Update_MultiTouch ()
	{
		// この更新に関与したかを覚えておく用
		bool[] isFound = new bool[MyTouch.MAX];
		isFound [0] = false;

		// たっち情報取得
		if (Input.touches.Length <= 0) {		// タッチは見つからない

			// 【PC用デバッグ】マウスのタッチが描かれている項目を参照する
			if (EventSystem.current.IsPointerOverGameObject ()) {
				// Over UI, slot 0 is freed and its objects cleared, but its selectedHit is kept.
				MyTouch.status [0].fingerId = -1;
				MyTouch.status [0].selectedGameObject =
				MyTouch.status [0].selectedGameObjectDown = null;
				return;
			}
			// Mouse down, up and held map to Began, Ended and Moved; a frame with none of these
			// frees slot 0.
			if (Input.GetMouseButtonDown (0)) {
				MyTouch.status [0].phase = TouchPhase.Began;
			} else if (Input.GetMouseButtonUp (0)) {
				MyTouch.status [0].phase = TouchPhase.Ended;
			} else if (Input.GetMouseButton (0)) {
				MyTouch.status [0].phase = TouchPhase.Moved;
			} else {
				// どれでもない
				MyTouch.status [0].fingerId = -1;
				MyTouch.status [0].selectedGameObject = null;
				MyTouch.status [0].selectedGameObjectDown = null;
				MyTouch.status [0].selectedHit = Vector3.zero;
				return;
			}

			MyTouch.status [0].position = Input.mousePosition;
			MyTouch.status [0].fingerId = 0;			// 指IDはイラネ
			Ray ray = Camera.main.ScreenPointToRay (MyTouch.status [0].position);	//位置情報設定
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, 100)) {
				MyTouch.status [0].selectedGameObject = hit.collider.gameObject;
				MyTouch.status [0].selectedGameObjectDown = (MyTouch.status [0].phase == TouchPhase.Began)
					? hit.collider.gameObject : null;
				MyTouch.status [0].selectedHit = hit.point;
			} else {
				MyTouch.status [0].selectedGameObject = null;
				MyTouch.status [0].selectedGameObjectDown = null;
				MyTouch.status [0].selectedHit = Vector3.zero;
			}

		} else {							// タッチが見つかったからループ
			// Each touch goes to the slot already holding its finger id, or else to the first free
			// slot, and is dropped when all slots are taken. Touches over UI are skipped, so the
			// cleanup loop below frees their slot.
			foreach (var oneTouch in Input.touches) {

				// GUI(Canvas) と重なっている場合は無視する
				if (EventSystem.current.IsPointerOverGameObject (oneTouch.fingerId)) {
					continue;
				}

				// 指情報を抜き出しご登録です！
				bool isFind = false;
				for (int i = 0; i < MyTouch.MAX; i++) {
					if (oneTouch.fingerId == MyTouch.status [i].fingerId) {
						MyTouch.status [i].touch = oneTouch;
						MyTouch.status [i].phase = oneTouch.phase;
						MyTouch.status [i].position = oneTouch.position;
						isFound [i] = true;
						isFind = true;
						break;
					}
				}
				// ぬ　見つからなかったから効く指入りまーﾂ
				if (!isFind) {
					for (int j = 0; j < MyTouch.MAX; j++) {
						// 指なし
						if (MyTouch.status [j].fingerId == -1) {
							// 設定開始！やべぇ！指ID?!
							MyTouch.status [j].touch = oneTouch;
							MyTouch.status [j].fingerId = oneTouch.fingerId;
							MyTouch.status [j].phase = oneTouch.phase;
							MyTouch.status [j].position = oneTouch.position;
							isFound [j] = true;
							break;
						}
					}
				}

			}

			// 今回タッチ消費しなかった子らを "ガチ無効処理"
			for (int j = 0; j < MyTouch.MAX; j++) {

				// 見つかったら
				if (isFound [j]) {
					// Slots matched this frame raycast from their touch position, and the down
					// object is kept only in the Began phase.
					Ray ray = Camera.main.ScreenPointToRay (MyTouch.status [j].touch.position);
					RaycastHit hit;

					if (Physics.Raycast (ray, out hit, 100)) {
						// こっちだから反応して
						MyTouch.status [j].selectedGameObject = hit.collider.gameObject;
						MyTouch.status [j].selectedGameObjectDown = (MyTouch.status [j].phase == TouchPhase.Began)
							? hit.collider.gameObject : null;
						MyTouch.status [j].selectedHit = hit.point;
					} else {
						// 見つからねーな！
						MyTouch.status [j].selectedGameObject =
							MyTouch.status [j].selectedGameObjectDown = null;
						MyTouch.status [j].selectedHit = Vector3.zero;
					}
				} else {
					// 見つからなかったから初期化
					MyTouch.status [j].fingerId = -1;
					// An unmatched slot is freed, so a finger that returns later may land in a
					// different slot.
					MyTouch.status [j].selectedGameObject =
						MyTouch.status [j].selectedGameObjectDown = null;
					MyTouch.status [j].selectedHit = Vector3.zero;
				}

			}
		}

	}

	//===================================================================
	//  スライダとタッチ位置を連動させて煽りエフェクトをだす処理
	//===================================================================

	// 変数
	ParticleSystem par;				// パーティクルを掴む用

	/// <summary>
	/// The value for the pinned axis: y when MUI.planeMode is XZ, otherwise z.
	/// </summary>
	public float fixedPosition = 5f;		// 二次元空間で動かしたい位置を決める二次元固定用左右軸に対する値

	void Update_Effect ()
	{
		// マウスがクリック中なら
		if (Input.GetMouseButton (0)) {
			// マウス座標を取得
			Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			// 上から下視点の２Ｄに照準を合わせる
			if (MUI.planeMode == MUI.PLANE.XZ) {
				transform.position = new Vector3 (mousePos.x, fixedPosition, mousePos.z);
			} else {
				transform.position = new Vector3 (mousePos.x, mousePos.y, fixedPosition);
			}

			if (Input.GetMouseButtonDown (0)) {
				// Emits 20 particles on the press frame, then one particle on each held frame with
				// a 20 in 100 chance, since the int Range excludes 100.
				par.Emit (20);
			} else if (Random.Range (0, 100) < 20) {
				par.Emit (1);
			}
		}
	}
}
