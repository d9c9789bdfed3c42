using UnityEngine;
using Xunit;

public class MathmTests
{
	[Fact]
	public void SegmentsCrossAtTheirCrossingPoint ()
	{
		Vector2 a = new Vector2(0, 0), b = new Vector2(4, 4), c = new Vector2(0, 4), d = new Vector2(4, 0);
		Assert.True(Mathm.CheckCrossingOver(a, b, c, d));
		Vector2 p = Mathm.GetCrossPoint(a, b, c, d);
		Assert.Equal(2f, p.x, 4);
		Assert.Equal(2f, p.y, 4);
		Assert.False(Mathm.CheckCrossingOver(a, new Vector2(1, 1), c, d));
	}
}
