/// <summary>
/// Invalid is 0, so it is this enum's default value.
/// </summary>
public enum BPProductPrefabType
{
    Invalid,
    None,
}
