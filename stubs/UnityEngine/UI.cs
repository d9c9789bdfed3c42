// Stand-in for Unity (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the UI parts that src/ uses.
// Not Unity's code: written from its callers. Nothing is drawn; a press is onClick.Invoke().
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public class Image : Graphic { }
	public class RawImage : Graphic
	{
		public Texture texture;
	}
	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
	public class Toggle : Behaviour
	{
		public bool isOn;
	}
	public class LayoutElement : Behaviour
	{
		public float minHeight = -1f;
		public float preferredHeight = -1f;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener (UnityAction call) { calls.Add(call); }
		public void Invoke () { foreach (var c in calls.ToArray()) c(); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		// the one in the scene
		public static EventSystem current { get { return Host.All<EventSystem>().Find(e => e.enabled); } }

		// the mouse, or the touch of that finger, lies on an active Graphic:
		// its RectTransform position as centre and sizeDelta as size, in screen pixels
		public bool IsPointerOverGameObject () { return Over(Input.mousePosition); }
		public bool IsPointerOverGameObject (int pointerId)
		{
			foreach (var t in Input.touches) if (t.fingerId == pointerId) return Over(t.position);
			return false;
		}

		static bool Over (Vector2 p)
		{
			foreach (var g in Host.All<UI.Graphic>()) {
				var rt = g.transform as RectTransform;
				if (!g.enabled || rt == null) continue;
				Vector2 c = rt.position;
				if (Math.Abs(p.x - c.x) <= rt.sizeDelta.x / 2f && Math.Abs(p.y - c.y) <= rt.sizeDelta.y / 2f) return true;
			}
			return false;
		}
	}
}
