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
		// c-d wholly on one side of a-b; a touch at an end counts; collinear does not
		Assert.False(Mathm.CheckCrossingOver(a, b, new Vector2(0, 1), new Vector2(-1, 3)));
		// 2,2 lies on a-b, so touching at an end of c-d counts.
		Assert.True(Mathm.CheckCrossingOver(a, b, new Vector2(2, 2), c));
		// These are collinear and overlapping, yet they do not cross.
		Assert.False(Mathm.CheckCrossingOver(a, b, new Vector2(1, 1), new Vector2(6, 6)));
	}

	[Fact]
	public void LevelTablesStepRestAndClamp ()
	{
		// +2 every 3rd level, x0.5 every 5th; int floors, float keeps the fraction
		Assert.Equal(new[] { 1, 1, 1, 3, 3, 1, 3, 3, 3, 5, 2, 2 }, Mathm.MakeLevelTable(12, 1, 10, 2, 3, 5, 0.5f));
		Assert.Equal(new[] { 1f, 1, 1, 3, 3, 1.5f, 3.5f, 3.5f, 3.5f, 5.5f, 2.75f, 2.75f }, Mathm.MakeLevelTable(12, 1f, 10f, 2f, 3, 5, 0.5f));
		// +2 each level, x0 every 3rd (after the add): held within 1..4
		Assert.Equal(new[] { 1, 3, 4, 1, 3 }, Mathm.MakeLevelTable(5, 1, 4, 2, 1, 3, 0f));
		Assert.Equal(new[] { 1f, 3, 4, 1, 3 }, Mathm.MakeLevelTable(5, 1f, 4f, 2f, 1, 3, 0f));
	}
}
