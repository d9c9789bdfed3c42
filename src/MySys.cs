/*
 * Static PlayerPrefs helpers that store a bool as 1 or 0 and a DateTime as its default string
 * form.
 */
using UnityEngine;
using System.Collections.Generic;	//Listのため

public class MySys : MonoBehaviour
{
	/*  データセーブ  */

	public static void Prefs_SetBool (string nam, bool val)
	{
		PlayerPrefs.SetInt (nam, val ? 1 : 0);
	}

	public static bool Prefs_GetBool (string nam, bool def)
	{
		// Any nonzero stored int reads back as true.
		return System.Convert.ToBoolean (PlayerPrefs.GetInt (nam, def ? 1 : 0));
	}

	public static void Prefs_SetTime (string nam, System.DateTime val)
	{
		PlayerPrefs.SetString (nam, "" + val);
	}

	public static System.DateTime Prefs_GetTime (string nam, System.DateTime def)
	{
		// The default also passes through a string, so it comes back only as precise as that
		// string. Text that fails to parse returns def.
		string tim = PlayerPrefs.GetString (nam, "" + def);
		print ("UserData Loaded... : " + nam + " = " + tim);

		System.DateTime date;
		if (System.DateTime.TryParse (tim, out date)) {
			return date;
		}
		return def;
	}




}
