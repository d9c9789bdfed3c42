/*
 * Holds per-game settings as static fields: store identifiers, a touch-lock time, and effect and
 * music enums whose value names Sound and Music use as clip names under Resources.
 */
using UnityEngine;

//--------------------------------
//
//  Game : ゲームごとの設定
//
//--------------------------------
public class Game
{
	public enum SE { START };               //ゲームの効果音
	public enum BGM { TITLE };              //ゲームの音楽

	public static string appleId = string.Empty;       //App StoreのID
	public static string publishSite = "GOOGLE";        //"AMAZON"ならAmazon
	public static string ASIN = string.Empty;          //AmazonのASIN
	public static float touchLock;                      //タッチを受け付けない時間
}
