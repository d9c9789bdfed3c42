/*
 * Plays looping background music on one AudioSource, added in Awake and kept static, so that Awake
 * must run before Cont. Cont restarts only when nothing is playing or the requested enum name
 * differs from the current clip's name.
 */
using UnityEngine;

//--------------------------------
//
//  Music : 音楽 (Resources/Sound/BGM)、ループ再生
//
//--------------------------------
public class Music : MonoBehaviour
{
	static AudioSource cmpAud;

	void Awake ()
	{
		cmpAud = gameObject.AddComponent<AudioSource>();
		cmpAud.loop = true;
	}

	//再生中の曲ならそのまま続ける
	public static void Cont (Game.BGM bgm)
	{
		if (cmpAud.isPlaying && cmpAud.clip != null && cmpAud.clip.name == bgm.ToString()) { return; }
		cmpAud.clip = Resources.Load("Sound/BGM/" + bgm.ToString()) as AudioClip;
		cmpAud.Play();
	}

	public static void Cont (Game.BGM bgm, float pitch, float vol)
	{
		// Pitch and volume apply even when the same track just continues.
		cmpAud.pitch = pitch;
		cmpAud.volume = vol;
		Cont(bgm);
	}
}
