/*
 * Static 2D helpers for testing whether segments cross and finding where their lines meet. It also
 * builds level tables whose values grow by fixed steps and shrink by a rate.
 */
using UnityEngine;

public class Mathm : MonoBehaviour
{

	/* 線分の交差判定 */
	public static bool CheckCrossingOver (Vector2 p1, Vector2 v1, Vector2 p2, Vector2 v2)
	{
		// Segments p1-v1 and p2-v2 cross when each one's endpoints get different side results
		// against the other's line. Because 0 differs from ±1, an endpoint lying on the other line
		// counts, while collinear segments give all zeros and return false.
		if (CheckPointLine (p1, v1, p2) != CheckPointLine (p1, v1, v2) &&
			CheckPointLine (p2, v2, p1) != CheckPointLine (p2, v2, v1)) {
			return true;
		}
		return false;
	}
    
	public static int CheckPointLine (Vector2 a, Vector2 b, Vector2 c)
	{
		Vector2 AB;
		Vector2 AC;

		AB = new Vector2 (b.x - a.x, b.y - a.y);
		AC = new Vector2 (c.x - a.x, c.y - a.y);

		if (AB.x * AC.y - AB.y * AC.x > 0) {	//b-a と c-a のベクトルの外積＞０
			return 1;				//Cが左側にあると判定
		}
		if (AB.x * AC.y - AB.y * AC.x < 0) {	//b-a と c-a のベクトルの外積＜０
			return -1;				//Cが右側にあると判定
		}
		return 0;
	}

    
	/*線分の交点*/
	public static Vector2 GetCrossPoint (Vector2 a, Vector2 b, Vector2 c, Vector2 d)
	{
		// t is the fraction along a-b where line c-d meets it, with the points treated as infinite
		// lines. For a(0,0), b(2,0), c(1,-1), d(1,1), t = 2/4 = 0.5, giving (1,0). Parallel lines
		// make the denominator zero.
		float t = ((d.y - c.y) * (c.x - a.x) - (d.x - c.x) * (c.y - a.y))
						/ ((b.x - a.x) * (d.y - c.y) - (b.y - a.y) * (d.x - c.x));

		Vector2 p = new Vector2 {
			x = a.x + t * (b.x - a.x),
			y = a.y + t * (b.y - a.y)
		};
		return p;
	}

	/* タイプ違いでオーバーロード */

	public static int[] MakeLevelTable (int size,
	                                    int min, int max, int addPts, int trmStep, int trmRest, float rateRest)
	{
		// Entries are floored from a running value that starts at 1. After every trmStep-th entry
		// addPts is added, after every trmRest-th it is multiplied by rateRest, and then it is
		// clamped. Size 5, add 2, step 2, rest 4, rate 0.5 and range 1..10 give 1,1,3,3,2. The
		// first entry is always 1, and a step or rest of 0 throws on the modulo.
		int[] table = new int[size];

		float mathPoint = 1f;
		for (int i = 0; i < size; i++) {
			table [i] = (int)Mathf.Floor (mathPoint);
                
			if ((i + 1) % trmStep == 0) {
				mathPoint += addPts;   //レベル更新ごとに加算
			}
			if ((i + 1) % trmRest == 0) {
				mathPoint *= rateRest;  //レベル更新ごとに喪失
			}

			mathPoint = Mathf.Clamp (mathPoint, min, max);
		}

		return table;
	}

	public static float[] MakeLevelTable (int size,
	                                      float min, float max, float addPts,
	                                      int trmStep, int trmRest, float rateRest)
	{
		// Same sequence as the int version, without flooring.
		float[] table = new float[size];

		float mathPoint = 1f;
		for (int i = 0; i < size; i++) {
			table [i] = mathPoint;
                
			if ((i + 1) % trmStep == 0) {
				mathPoint += addPts;   //レベル更新ごとに加算
			}
			if ((i + 1) % trmRest == 0) {
				mathPoint *= rateRest;  //レベル更新ごとに喪失
			}
            
			mathPoint = Mathf.Clamp (mathPoint, min, max);
		}
        
		return table;
	}



}
