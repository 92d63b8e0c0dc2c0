/*
 * Purchase multipliers that apply to a range of player levels, with a badge image and alignment.
 */
using UnityEngine;

public class PurchaseScaleData
{
    public int minLevel;
    public int maxLevel;
    public float coinMultiplier;
    public float cherryMultiplier;
    public string imagePath;
    public string badgeAlignment;

    /// <summary>
    /// tokens maps to the cherry multiplier and cash to the coin multiplier; any other type is
    /// logged and gets a neutral 1.
    /// </summary>
    public float GetMultiplier(string currencyType)
    {
        if(currencyType == "tokens")
        {
            return cherryMultiplier;
        }
        else if(currencyType == "cash")
        {
            return coinMultiplier;
        }
        else
        {
            Debug.Log("PurchaseScaleData - GetMultiplier invalid currency type: " + currencyType);
        }

        return 1;
    }
}
