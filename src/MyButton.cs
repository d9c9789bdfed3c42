/*
 * Shows, hides and enables a menu button's UI Button, and for a pulldown opens and closes the
 * child buttons.
 */
using UnityEngine;
using UnityEngine.UI;

//--------------------------------
//
//  MyButton : メニューのボタン
//
//--------------------------------
public class MyButton : MonoBehaviour
{
	public enum EFFECT { NOP };
	public enum TYPE { NORMAL, PULLDOWN };

	public TYPE type;
	public bool isOn;                           //プルダウンが開いているか

	//表示して押せる状態へ
	public void Show ()
	{
		gameObject.SetActive(true);
		SetInteractable(true);
	}

	public void Hide ()
	{
		gameObject.SetActive(false);
	}

	//キャンバスのフェード中は押せない
	public void FadeOut ()
	{
		SetInteractable(false);
	}

	void SetInteractable (bool flg)
	{
		Button btn = GetComponent<Button>();
		// An object without a Button is only shown or hidden.
		if (btn != null) { btn.interactable = flg; }
	}

	//"MyPulldown" : 下のボタンを開閉
	public void OnCLick (string mes)
	{
		// Only a PULLDOWN button reacts, and only to the "MyPulldown" message.
		if (mes != "MyPulldown" || type != TYPE.PULLDOWN) { return; }
		isOn = !isOn;
		for (int i = 0; i < transform.childCount; ++i) {
			GameObject item = transform.GetChild(i).gameObject;
			// Only direct children that carry a MyButton are toggled; labels and other children
			// stay as they are.
			if (item.GetComponent<MyButton>() != null) { item.SetActive(isOn); }
		}
	}
}
