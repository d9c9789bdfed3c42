// Stand-in for Unity (UnityEngine): objects, components, the hierarchy and Instantiate/Destroy.
// Not Unity's code: written from what src/ calls, so the scripts run on .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		// as Unity's: a destroyed object equals null
		public static bool operator == (Object a, Object b)
		{
			bool na = (object)a == null || a.destroyed;
			bool nb = (object)b == null || b.destroyed;
			if (na || nb) return na && nb;
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }

		internal virtual Object Copy () { return (Object)MemberwiseClone(); }
		internal virtual void DestroyNow () { destroyed = true; }

		public static Object Instantiate (Object original)
		{
			var go = original as GameObject;
			// A component given here gets a bare field copy that is bound to the same object but
			// not added to it, whereas Unity copies the whole GameObject and returns the copy's
			// component.
			Object ret = go != null ? go.CopyTree() : original.Copy();
			ret.name = original.name + "(Clone)";
			if (go != null) ((GameObject)ret).SetParent(null);
			return ret;
		}
		public static T Instantiate<T> (T original) where T : Object { return (T)Instantiate((Object)original); }

		// takes effect at the end of the frame
		public static void Destroy (Object obj) { if ((object)obj != null) Host.doomed.Add(obj); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal List<GameObject> kids = new List<GameObject>();
		internal GameObject up;
		internal bool inScene;
		bool active = true;

		public Transform transform { get; private set; }

		// a new object stands in the scene; a RectTransform among the types makes it a UI object
		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			Bind(Array.IndexOf(components, typeof(RectTransform)) < 0 ? new Transform() : new RectTransform());
			SetParent(null);
			foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
		}
		GameObject (Transform tra) { Bind(tra); }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (up != null ? up.activeInHierarchy : inScene); } }

		public void SetActive (bool value)
		{
			active = value;
			Host.Wake(this);
		}

		public static GameObject Find (string name)
		{
			// This stub compares whole names; Unity's Find also reads a '/' in the name as a path.
			foreach (var t in Host.All<Transform>()) if (t.name == name) return t.gameObject;
			return null;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Bind(c);
			Host.Wake(this);
			return c;
		}
		public T GetComponent<T> () where T : Component
		{
			foreach (var c in comps) if (c is T) return (T)c;
			return null;
		}
		public T[] GetComponents<T> () where T : Component
		{
			return comps.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();
		}

		void Bind (Component c)
		{
			c.go = this;
			comps.Add(c);
			if (c is Transform) transform = (Transform)c;
		}

		// null makes it a root of the scene
		internal void SetParent (GameObject p)
		{
			if (up != null) up.kids.Remove(this); else Host.roots.Remove(this);
			up = p;
			inScene = p == null;
			if (p != null) p.kids.Add(this); else Host.roots.Add(this);
			Host.Wake(this);
		}

		// a copy out of the scene: each component a copy bound to the new objects
		internal GameObject CopyTree ()
		{
			var map = new Dictionary<Object, Object>();
			var ret = CopyTree(map);
			foreach (var c in map.Values) if (c is Component) ((Component)c).Remap(map);
			return ret;
		}
		GameObject CopyTree (Dictionary<Object, Object> map)
		{
			var ret = new GameObject((Transform)transform.CopyComponent()) { name = name, active = active };
			map[this] = ret;
			map[transform] = ret.transform;
			foreach (var c in comps) {
				if (c is Transform) continue;
				map[c] = c.CopyComponent();
				ret.Bind((Component)map[c]);
			}
			foreach (var k in kids) {
				var kid = k.CopyTree(map);
				kid.up = ret;
				ret.kids.Add(kid);
			}
			return ret;
		}

		internal override void DestroyNow ()
		{
			if (up != null) up.kids.Remove(this); else Host.roots.Remove(this);
			Mark();
		}
		void Mark ()
		{
			destroyed = true;
			foreach (var c in comps) c.destroyed = true;
			foreach (var k in kids) k.Mark();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T> () where T : Component { return go.GetComponent<T>(); }

		internal Component CopyComponent ()
		{
			// This stub copies every field, private ones included; Unity's copy carries only
			// serialized fields.
			var c = (Component)MemberwiseClone();
			var mb = c as MonoBehaviour;
			if (mb != null) mb.awoken = mb.started = false;
			return c;
		}

		// in a copied tree: arrays are the copy's own, what pointed into the tree points at the copies,
		// runtime listeners are not copied
		internal void Remap (Dictionary<Object, Object> map)
		{
			for (var t = GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(this);
					var arr = v as Array;
					if (arr != null) {
						arr = (Array)arr.Clone();
						for (int i = 0; i < arr.Length; i++) arr.SetValue(Copied(map, arr.GetValue(i)), i);
						f.SetValue(this, arr);
					} else if (v is Events.UnityEvent) {
						// This stub gives every event a new empty one, which drops persistent
						// listeners as well; Unity's copy keeps those.
						f.SetValue(this, new Events.UnityEvent());
					} else if (v is Object) {
						f.SetValue(this, Copied(map, v));
					}
				}
			}
		}
		static object Copied (Dictionary<Object, Object> map, object v)
		{
			Object o;
			return v is Object && map.TryGetValue((Object)v, out o) ? o : v;
		}
		internal override void DestroyNow ()
		{
			// This stub keeps a Transform silently; Unity refuses as well but logs an error.
			if (this is Transform) return;
			go.comps.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print (object message) { Console.WriteLine(message); }

		// runs to its first yield, then on at the end of each frame
		public void StartCoroutine (IEnumerator routine)
		{
			// Whatever is yielded, this stub resumes the routine after the Updates of each Step;
			// Unity waits as the yielded value says.
			if (routine.MoveNext()) Host.routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}
	}

	public class WaitForEndOfFrame { }

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		// world = parent's world position + local position
		public Vector3 position {
			// This stub adds only the parent's position; Unity also applies the parent's rotation
			// and scale.
			get { return go.up == null ? localPosition : go.up.transform.position + localPosition; }
			set { localPosition = go.up == null ? value : value - go.up.transform.position; }
		}
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		// keeps the world position, as Unity's does
		public Transform parent {
			get { return go.up == null ? null : go.up.transform; }
			set {
				var w = position;
				go.SetParent(value == null ? null : value.go);
				position = w;
			}
		}
		public int childCount { get { return go.kids.Count; } }
		public Transform GetChild (int index) { return go.kids[index].transform; }
		public Transform FindChild (string name)
		{
			// This stub checks direct children by whole name; Unity's lookup also takes a '/'
			// path.
			foreach (var k in go.kids) if (k.name == name) return k.transform;
			return null;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);
	}
}
