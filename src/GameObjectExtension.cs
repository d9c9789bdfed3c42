/*
 * Searches the whole subtree below an object through the transform's child list, depth first and
 * in child order, finishing each child's descendants before its next sibling; the object itself is
 * never tested.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------
//
//  GameObjectExtension : 子孫の検索 (非アクティブも含む)
//
//--------------------------------
public static class GameObjectExtension
{
	//最初に見つかった名前の一致する子孫、無ければnull
	public static GameObject GetChildFromAll (this GameObject obj, string name)
	{
		for (int i = 0; i < obj.transform.childCount; ++i) {
			GameObject child = obj.transform.GetChild(i).gameObject;
			if (child.name == name) { return child; }
			// A match inside an earlier child wins over a later direct child: for children P and
			// X, where P also has a child X, P's X is returned.
			GameObject ret = child.GetChildFromAll(name);
			if (ret != null) { return ret; }
		}
		return null;
	}

	//名前にpartを含む子孫すべて
	public static GameObject[] GetChildsFromAllContain (this GameObject obj, string part)
	{
		List<GameObject> ret = new List<GameObject>();
		for (int i = 0; i < obj.transform.childCount; ++i) {
			GameObject child = obj.transform.GetChild(i).gameObject;
			if (child.name.Contains(part)) { ret.Add(child); }
			// Each matching child comes before its own matches, so the array is in depth-first
			// order.
			ret.AddRange(child.GetChildsFromAllContain(part));
		}
		return ret.ToArray();
	}
}
