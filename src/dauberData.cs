/*
 * Plain record of a dauber store product: catalog ids, display text and image, price and currency,
 * unlock level, feature and inventory names, and a minimum iOS app version.
 */
using Velrilix.Core.Extensions;
using Bingo.ReferenceData;
using Velrilix.Core;

public class DauberData
{
    public string section;
    public string vendorProductId;
    public string productId;
    public bool active;
    public string name;
    public string description;
    public string imageName;
    public string currency;
    public float cost;
    public int unlockLevel;
    public string featureName;
    public string minAppVersioniOS;
    public string inventoryName;
    public string bannerText;
       
    public DauberData()
    {
    
    }
}
