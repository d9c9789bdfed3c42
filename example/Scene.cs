using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

//--------------------------------
//
//  Scene : the host's part, not Unity's.
//  Builds in code what a scene file and the prefabs would hold: only what the scripts look up.
//
//--------------------------------
public static class Scene
{
	public static void Build ()
	{
		new GameObject("Main Camera", typeof(Camera)).transform.position = new Vector3(0f, 0f, -10f);
		new GameObject("EventSystem", typeof(EventSystem));

		//Dialog : MyCanvas > Panel > TextMessage, MainImage, PanelLine_00..06 > Button_00 > Text
		GameObject dlg = Prefab("Menu/Dialog", true, typeof(MyCanvas));
		GameObject pnl = Child(dlg, "Panel", typeof(CanvasGroup));
		Child(pnl, "TextMessage", typeof(Text));
		Child(pnl, "MainImage", typeof(RawImage), typeof(LayoutElement)).GetComponent<RawImage>().texture = new Texture2D(4, 3);
		for (int i = 0; i < 7; ++i) {
			GameObject line = Child(pnl, "PanelLine_" + i.ToString("00"), typeof(LayoutElement));
			Child(Child(line, "Button_00", typeof(Button), typeof(Image)), "Text", typeof(Text));
		}

		foreach (string nam in new[] { "Icon", "IconL", "IconR" }) {
			Prefab("Menu/ButtonIcon/" + nam, true, typeof(RawImage));
		}
		foreach (string nam in new[] { "XY", "XZ" }) {
			Prefab("PreFab/Signboard/Signboard_" + nam, false, typeof(MeshRenderer), typeof(Signboard));
		}

		new GameObject("System", typeof(MIO), typeof(MUI), typeof(Sound), typeof(Music));
	}

	//handed to Resources before its parts are added, so it never wakes; its copies do
	static GameObject Prefab (string path, bool ui, params Type[] comps)
	{
		string nam = path.Substring(path.LastIndexOf('/') + 1);
		GameObject obj = ui ? new GameObject(nam, typeof(RectTransform)) : new GameObject(nam);
		Host.SetAsset(path, obj);
		return Add(obj, comps);
	}

	static GameObject Child (GameObject parent, string nam, params Type[] comps)
	{
		GameObject obj = new GameObject(nam, typeof(RectTransform));
		obj.transform.parent = parent.transform;
		return Add(obj, comps);
	}

	static GameObject Add (GameObject obj, Type[] comps)
	{
		foreach (Type t in comps) { obj.AddComponent(t); }
		return obj;
	}
}
