// Stand-in for Unity (UnityEngine): the frame loop, Time, Screen and Input.
// Host is the host's part, not Unity's: what the engine and the device would do, driven by example/ and tests/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> doomed = new List<Object>();
		internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		// quits the running game (preferences saved) and starts from an empty scene
		public static void NewScene ()
		{
			PlayerPrefs.Quit();
			roots.Clear();
			doomed.Clear();
			routines.Clear();
			Resources.loaded.Clear();
			Input.Reset();
		}

		// hands Resources an asset under a path; a GameObject leaves the scene and never wakes
		public static void SetAsset (string path, Object asset)
		{
			var go = asset as GameObject;
			if (go != null && go.inScene) {
				roots.Remove(go);
				go.inScene = false;
			}
			Resources.loaded[path] = asset;
		}

		// one frame: Start, Update, the end of the frame, then the destroyed objects go
		public static void Step (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			var live = All<MonoBehaviour>().FindAll(m => m.enabled);
			foreach (var m in live) {
				if (m.started || !Live(m)) continue;
				m.started = true;
				Call(m, "Start");
			}
			foreach (var m in live) if (Live(m)) Call(m, "Update");
			foreach (var r in routines.ToArray()) {
				if (r.Key.destroyed || !r.Value.MoveNext()) routines.Remove(r);
			}
			var gone = doomed.ToArray();
			doomed.Clear();
			foreach (var o in gone) o.DestroyNow();
			Input.EndFrame();
		}

		// every component of type T on an active object of the scene
		internal static List<T> All<T> () where T : Component
		{
			var ret = new List<T>();
			foreach (var g in roots.ToArray()) Collect(g, ret);
			return ret;
		}
		static void Collect<T> (GameObject g, List<T> ret) where T : Component
		{
			if (!g.activeSelf) return;
			foreach (var c in g.comps) if (c is T) ret.Add((T)c);
			foreach (var k in g.kids) Collect(k, ret);
		}

		static bool Live (MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.activeInHierarchy; }

		// Awake for each behaviour not yet awake, once its object is active in the hierarchy
		internal static void Wake (GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (var c in g.comps.ToArray()) {
				var m = c as MonoBehaviour;
				if (m == null || m.awoken) continue;
				m.awoken = true;
				Call(m, "Awake");
			}
			foreach (var k in g.kids.ToArray()) Wake(k);
		}

		static void Call (MonoBehaviour m, string method)
		{
			for (var t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				var mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (mi == null) continue;
				mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, null, null);
				return;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	// the setters are the host's part
	public static class Screen
	{
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 960;
		public static float dpi { get; set; } = 160f;
	}

	public static class Input
	{
		static bool[] hold = new bool[3], down = new bool[3], up = new bool[3];
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static bool multiTouchEnabled { get; set; }

		public static bool GetMouseButton (int button) { return hold[button]; }
		public static bool GetMouseButtonDown (int button) { return down[button]; }
		public static bool GetMouseButtonUp (int button) { return up[button]; }
		public static bool GetKey (KeyCode key) { return keys.Contains(key); }

		// the host's part: Down and Up hold for the one frame after the change
		public static void SetMouseButton (int button, bool pressed)
		{
			if (hold[button] == pressed) return;
			hold[button] = pressed;
			down[button] = pressed;
			up[button] = !pressed;
		}
		public static void SetKey (KeyCode key, bool pressed) { if (pressed) keys.Add(key); else keys.Remove(key); }

		internal static void EndFrame ()
		{
			Array.Clear(down, 0, 3);
			Array.Clear(up, 0, 3);
		}
		internal static void Reset ()
		{
			EndFrame();
			Array.Clear(hold, 0, 3);
			keys.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
