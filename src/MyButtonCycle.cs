/*
 * Keeps exactly one child active and steps through the children in a cycle.
 */
using UnityEngine;

//--------------------------------
//
//  MyButtonCycle : 子の状態を順に切り替えるボタン
//
//--------------------------------
public class MyButtonCycle : MonoBehaviour
{
	public int index;

	//index番目の子だけ表示
	public void SelectItem (int idx)
	{
		index = idx;
		for (int i = 0; i < transform.childCount; ++i) {
			transform.GetChild(i).gameObject.SetActive(i == idx);
		}
	}

	//次へ、最後なら最初へ
	public void SelectNext ()
	{
		// With 3 children, index 2 goes to 0.
		SelectItem((index + 1) % transform.childCount);
	}
}
