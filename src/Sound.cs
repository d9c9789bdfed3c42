/*
 * Plays one-shot effects on one static AudioSource, added in Awake, loading each clip from
 * Resources by the enum value's name for both its own and Game's effect lists.
 */
using UnityEngine;

//--------------------------------
//
//  Sound : 効果音 (Resources/Sound/SE)
//
//--------------------------------
public class Sound : MonoBehaviour
{
	public enum SE { CLICK, CANCEL, DISP_CAPTURE };

	static AudioSource cmpAud;

	void Awake ()
	{
		cmpAud = gameObject.AddComponent<AudioSource>();
	}

	public static void Play (SE se)
	{
		Play(se.ToString());
	}

	public static void Play (Game.SE se)
	{
		Play(se.ToString());
	}

	static void Play (string nam)
	{
		cmpAud.PlayOneShot(Resources.Load("Sound/SE/" + nam) as AudioClip);
	}
}
