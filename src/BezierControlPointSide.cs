/// <summary>
/// Used to determine which control point is being used
/// </summary>
public enum BezierControlPointSide
{
    /// <summary>
    /// Default value of control points setup
    /// </summary>
    None = default(int),

    /// <summary>
    /// Denotes the left control point
    /// </summary>
    Left = 1,

    /// <summary>
    /// Denotes the right control point
    /// </summary>
    Right = 2
}
