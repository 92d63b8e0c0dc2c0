using Velrilix.Framework.Casual.Sales;

/// <summary>
/// Product with a game-specific prefab type. Invalid for the prefab or image source types marks
/// them as unset and is rejected.
/// </summary>
public class BPRDProduct : RDBaseProduct
{
    public BPProductPrefabType bingoPrefabType;

    public BPRDProduct(){}

    public override int PrefabType()
    {
        return (int)bingoPrefabType;
    }

    public override bool IsValid()
    {
        if(string.IsNullOrEmpty(itemName)){return false;}
        if(quantity <= 0){return false;}
        if(bingoPrefabType == BPProductPrefabType.Invalid){return false;}
        if(string.IsNullOrEmpty(displayNameSingular)){return false;}
        if(string.IsNullOrEmpty(displayNamePlural)){return false;}
        if(backgroundImageSourceType == ImageSourceType.Invalid){return false;}
        // An image path is needed unless the source type is None.
        if(backgroundImageSourceType != ImageSourceType.None && string.IsNullOrEmpty(backgroundImageSourcePath)){return false;}
        if(itemImageSourceType == ImageSourceType.Invalid){return false;}
        if(itemImageSourceType != ImageSourceType.None && string.IsNullOrEmpty(itemImageSourcePath)){return false;}

        return true;
    }
}
