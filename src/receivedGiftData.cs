/*
 * Describes one received gift: its sender, its currency or powerup, the amount, display text and
 * an image. Helpers derive the inventory key, display name, analytics source sink and icon path
 * from the currency, and PopulateFakeData fills in sample gifts.
 */
using UnityEngine;
using System;

public class ReceivedGiftData
{
    public int giftId;
    public string senderFacebookId;
    public string senderName;
    public string currency;
    public int amount;
    public string powerup;
    public string description;
    public string descriptionLocalized;
    public string descriptionLocalizedPluralized;
    public string imageName;

    //This is only neccessary for the awful hack we need to set leaderboard source sinks.
    //Please get rid of this as soon as possible
    public string awfulLeaderboardHackSourceSink;

    /// <summary>
    /// A gift counts as a velrilix gift only when the sender id is exactly velrilix.
    /// </summary>
    public bool IsVelrilixGift
    {
        get
        {
            return senderFacebookId == "velrilix";
        }
    }

    /// <summary>
    /// Powerup gifts are stored under the powerup name; every other gift is stored under its
    /// currency.
    /// </summary>
    public string InventoryKey()
    {
        return this.currency == "powerup" ? this.powerup : this.currency;
    }

    public void PopulateFakeData()
    {
        // The integer range is 0 to 99, so each branch is taken half the time.
        int randomNumber = UnityEngine.Random.Range(0, 100);
        if (randomNumber < 50)
        {
            currency = "tokens";
            amount = 10;
            powerup = null;
            description = "BP#Cherry";
            descriptionLocalized = "BP#{0} Cherries";
            imageName = "iconTokens";
            senderName = "Bingo Cherrystone";
        }
        else
        {
            currency = "cash";
            amount = 5000;
            powerup = null;
            description = "BP#Coin";
            descriptionLocalized = "BP#{0} Coins";
            imageName = "iconSlots200Coins";
            senderName = "Bingo Coinsmith";
        }
        senderFacebookId = "velrilix";
    }

    /// <summary>
    /// Uses the inventory name when one exists, formatted as the amount followed by the name; e.g.
    /// 10 and name N give "10 N". Otherwise it falls back to the description.
    /// </summary>
    public string GetGiftName()
    {
        string result = description;

        if (!string.IsNullOrEmpty(currency))
        {
            string inventoryName = InventoryHelper.GetInventoryItemName(currency, amount);
            if (!string.IsNullOrEmpty(inventoryName))
            {
                result = string.Format("{0} {1}", amount, inventoryName);
            }
        }

        return result;
    }

    public string GetEventName()
    {
        return "gift";
    }

    //This is an awful hack to set leaderboard points correctly.
    //Please get rid of this as soon as possible
    public string GetSourceSink()
    {
        if (awfulLeaderboardHackSourceSink != null)
        {
            return awfulLeaderboardHackSourceSink;
        }

        string result = "friend_gift";
        // A velrilix gift is tagged "velrilix_gift"; any other gift counts as a friend gift,
        // whatever its sender name.
        if (IsVelrilixGift)
        {
            result = "velrilix_gift";
        }
        return result;
    }

    public string ImagePath()
    {
        string result = "Sprites/Icons/";

        // tokens, cash and powerup get resource paths under Sprites/Icons, gacha_tickets gets a
        // fixed bundle asset path, and any other currency gets the inventory helper's sprite path.
        switch (this.currency)
        {
            case "tokens":
                result += "iconGiantCherry";
                break;
            case "cash":
                result += "iconGiantCash";
                break;
            case "powerup":
                result += "iconGiantPowerUp";
                break;
            case "gacha_tickets":
                return "Assets/Bundles/Auto/Sprites/Global/Currency/GachaTicket.png";
            default:
                return InventoryHelper.GetInventoryItemSpritePath(currency);
        }
        return result;
    }

    /// <summary>
    /// Every field is an int or a string, and neither can change in place, so the shallow copy is
    /// fully independent.
    /// </summary>
    public ReceivedGiftData Clone()
    {
        return (ReceivedGiftData)MemberwiseClone();
    }
}
