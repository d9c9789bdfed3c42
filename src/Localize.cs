/*
 * Loads a tab-separated table from Resources, with language names in row 0 and keys in column 0,
 * and picks the column whose header equals the device language, else the English column. GetText
 * loads on demand and then looks the key up in that column.
 */
using UnityEngine;
using System;

//--------------------------------
//
//  Localize : 言語表 (Resources/Text/Language、タブ区切り)
//  1行目は言語名、1列目はキー
//
//--------------------------------
public class Localize
{
	public static SystemLanguage language = SystemLanguage.English;

	static string[][] table;
	static int column;
	static SystemLanguage loadedFor;

	//多言語画像の接尾辞 : "(Eng)" "(Ger)" …
	public static string footerMulti
	{
		get { return "(" + language.ToString().Substring(0, 3) + ")"; }
	}

	//端末の言語の列、無ければEnglish
	public static void LoadLanguageFile ()
	{
		// Reloads only when there is no table yet or the device language has changed since the
		// last load.
		if (table != null && loadedFor == Application.systemLanguage) { return; }
		loadedFor = Application.systemLanguage;

		string[] lines = (Resources.Load("Text/Language") as TextAsset).text.Split('\n');
		table = new string[lines.Length][];
		for (int i = 0; i < lines.Length; ++i) {
			table[i] = lines[i].TrimEnd('\r').Split('\t');
		}
		column = Array.IndexOf(table[0], loadedFor.ToString());
		// IndexOf gives -1 when the name is absent, and column 0 holds keys, so any result below 1
		// falls back to English.
		if (column < 1) { column = Array.IndexOf(table[0], "English"); }
		// Set from the chosen header, so footerMulti names the column in use, for example "(Eng)"
		// after the fallback.
		language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), table[0][column]);
	}

	//キーが無ければstring.Empty
	public static string GetText (string key)
	{
		LoadLanguageFile();
		for (int i = 1; i < table.Length; ++i) {
			// Rows too short to reach the column are skipped, as if the key were missing.
			if (table[i][0] == key && column < table[i].Length) { return table[i][column]; }
		}
		return string.Empty;
	}
}
