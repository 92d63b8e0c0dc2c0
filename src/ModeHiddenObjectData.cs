/// <summary>
/// Plain data holder for a hidden object's name, type, rarity, image, display name, cell
/// exclusivity and per-card chances with and without its finder item.
/// </summary>
public class ModeHiddenObjectData
{
    public string name;
    public string type;
    public float rarity;
    public string imageName;
    public bool cellExclusive;
    public string displayName;
    public float chancePerCard;
    public float chancePerCardWithFinder;
    public string finderItem;

    public ModeHiddenObjectData()
    {
    }

    public GameRewardData GetRewardData()
    {
        return null;
    }
}
