// Stand-in for Unity (UnityEngine): Resources, text and audio assets, AudioSource.
// Not Unity's code: written from what src/ calls. Nothing sounds.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		// what was handed in or loaded: the same path gives the same object
		internal static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// a file under Resources/ beside the program, else what the host handed in; null if neither
		public static Object Load (string path)
		{
			Object ret;
			if (loaded.TryGetValue(path, out ret)) return ret;
			string f = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(f + ".png")) {
				var tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(f + ".png"));
				ret = tex;
			} else if (File.Exists(f + ".wav")) {
				ret = new AudioClip();
			} else if (File.Exists(f + ".txt")) {
				ret = new TextAsset(File.ReadAllText(f + ".txt"));
			} else if (File.Exists(f + ".mat")) {
				ret = new Material();
			} else {
				return null;
			}
			ret.name = Path.GetFileName(path);
			loaded[path] = ret;
			return ret;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		internal TextAsset (string text) { this.text = text; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		// the host's part: each clip it was told to play, in order
		public List<AudioClip> played = new List<AudioClip>();

		public void Play ()
		{
			isPlaying = true;
			played.Add(clip);
		}
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip) { played.Add(clip); }
	}
}
