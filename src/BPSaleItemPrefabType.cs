/// <summary>
/// Indicates what type of sale item prefab
/// is being worked with.
/// </summary>
public enum BPSaleItemPrefabType
{
    /// <summary>
    /// Invalid is 0 and is the default; None is a separate, deliberate choice.
    /// </summary>
    Invalid,
    None,
    Simple,
}
