/// <summary>
/// Float comparison for progress bars and fills, which reach their target through repeated steps.
/// 0.001 is how close counts as equal, as in AdventurePathVisualizer.
/// </summary>
public static class VelrilixMath
{
	public static bool AlmostEqual(float a, float b)
	{
		return System.Math.Abs(a - b) < 0.001f;
	}
}
