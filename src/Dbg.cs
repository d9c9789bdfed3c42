/*
 * Keeps the latest value logged under each key in a shared static dictionary and prints each entry
 * as "[key] value".
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------
//
//  Dbg : デバッグ表示 (キーごとに最新の値)
//
//--------------------------------
public class Dbg : MonoBehaviour
{
	public static Dictionary<string, string> log = new Dictionary<string, string>();

	public static void AddLog (string key, string val)
	{
		log[key] = val;
		print("[" + key + "] " + val);
	}
}
