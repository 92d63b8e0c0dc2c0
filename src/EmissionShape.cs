/// <summary>
/// Lists three emission shapes, numbered 0 to 2 in order.
/// </summary>
public enum EmissionShape
{
	
	Point,
	Line,
	Circle,
}
