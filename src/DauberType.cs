/// <summary>
/// The types of dauber.
/// </summary>
public enum DauberType
{
    /// <summary>
    /// Standard is explicitly 0, so an unset dauber falls back to it.
    /// </summary>
    Standard = default(int),
    TresureTemple,
}
