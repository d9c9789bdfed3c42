/*
 * Returns the text inside the last parentheses: "a(b)c(d)" gives "d", and a ')' that comes before
 * the last '(' gives empty.
 */
using UnityEngine;

//--------------------------------
//
//  Textm : 文字列処理
//
//--------------------------------
public class Textm
{
	//最後の"(…)"の中身、無ければstring.Empty
	public static string GetInParenthesis (string str)
	{
		int st = str.LastIndexOf('(');
		int ed = str.LastIndexOf(')');
		if (st < 0 || ed < st) { return string.Empty; }
		return str.Substring(st + 1, ed - st - 1);
	}
}
