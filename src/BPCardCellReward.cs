/*
 * Models one reward placed on a bingo card cell. It wraps the reward in a RewardGroup and carries
 * the display names and icon paths used for the cell and the game summary. Constructors either
 * take names and icons directly, copy them from a template reward, or derive them from the reward
 * type through SetDetailedSummaryNames and GetSummaryIcon. Visibility, priority and quantity/name
 * display decisions switch on RewardType cast to EBPRewardType. For stage and powerup tiles they
 * also look at the first reward's ItemName.
 */
using Velrilix.Framework.Casual;

public class BPCardCellReward : Velrilix.Framework.Casual.Bingo.CardCellReward
{
    /// <summary>
    /// Builds a cell from a new reward but takes the icon, names, particle image, summary icon and
    /// type from an existing reward used as a template. The template's int RewardType is cast back
    /// to EBPRewardType, and the main constructor reapplies its summary-icon fallback.
    /// </summary>
    public BPCardCellReward(Reward rewardData, BPCardCellReward metaData) : this(rewardData, metaData.m_IconPath, metaData.m_summaryName, metaData.m_summaryNamePlural, metaData.m_summaryParticleImage, metaData.m_summaryIconPath, (EBPRewardType)metaData.RewardType) { }
    public float m_specialObjectStarValue = -1;
    public bool hideOnCard = false;
    public string m_summaryParticleImage = string.Empty;
    public string m_summaryIconPath = string.Empty;

    public bool animateToCell = false;

    /// <summary>
    /// The single reward is wrapped in a fresh RewardGroup so GetReward can later read it back as
    /// element 0.
    /// </summary>
    public BPCardCellReward(Reward rewardData, string iconPath, string name, string namePlural, string ParticleImage, string summaryIconPath, EBPRewardType type) : base((int)type)
    {
        m_rewards = new RewardGroup();
        m_rewards.AddReward(rewardData); 
        m_IconPath = iconPath;
        m_summaryName = name;
        m_summaryNamePlural = namePlural;
        m_summaryParticleImage = ParticleImage;

        // A null or empty summary icon falls back to the card icon, so the summary view reuses the
        // cell's sprite when config leaves it blank.
        if (!string.IsNullOrEmpty(summaryIconPath))
        {
            m_summaryIconPath = summaryIconPath;
        }
        else
        {
            m_summaryIconPath = m_IconPath;
        }
    }

    /// <summary>
    /// Clone goes through here. The reward group comes from RewardGroup.Clone, and names and icon
    /// paths are copied. hideOnCard, animateToCell and m_specialObjectStarValue are not assigned,
    /// so the copy gets their field initializer values.
    /// </summary>
    public BPCardCellReward(BPCardCellReward other) : base(other.RewardType)
    {
        m_rewards = other.m_rewards.Clone();
        m_summaryName = other.m_summaryName;
        m_summaryNamePlural = other.m_summaryNamePlural;
        m_IconPath = other.m_IconPath;
        m_summaryParticleImage = other.m_summaryParticleImage;
        m_summaryIconPath = other.m_summaryIconPath;
    }

    /// <summary>
    /// Derives names and icons from the type alone. m_rewards must be filled first because both
    /// calls below may read the reward's ItemName. isFarmBuck is not passed, so a CollectionTile is
    /// named Point/Points. The returned path is written to both icon fields.
    /// </summary>
    public BPCardCellReward(Reward rewardData, EBPRewardType type) : base((int)type)
    {
        m_rewards = new RewardGroup();
        m_rewards.AddReward(rewardData);
       
        SetDetailedSummaryNames();
        m_summaryIconPath = m_IconPath = GetSummaryIcon();
    }

    /// <summary>
    /// Determines if the reward icon should be visible at the start of the round.
    /// </summary>
    /// <returns><c>true</c>, if visible was ised, <c>false</c> otherwise.</returns>
    public bool IsVisibleOnCard()
    {
        // hideOnCard is checked only here, not in IsVisibleAtDaub or
        // IsVisibleOnDetailedGameSummary, so a hidden reward of a visible type still shows once
        // daubed and in the summary.
        if (hideOnCard)
            return false;

        return RewardType != (int)EBPRewardType.MapTile && // Never show an Map Reward, this is just a special node to granularly modify the cross
                RewardType != (int)EBPRewardType.PuzzleTile && // Never show a Puzzle Reward on the card
                RewardType != (int)EBPRewardType.UnknownReward && // Never show an unknown reward
                RewardType != (int)EBPRewardType.StageTile && // Never show a stage tile to the player
                !(RewardType == (int)EBPRewardType.PowerupTile); // Never show a powerup tile to the player
    }

    /// <summary>
    /// Determines if the Reward Icon should be visible on the Card after its been daubed / revealed
    /// </summary>
    /// <returns><c>true</c>, if at daub was ised, <c>false</c> otherwise.</returns>
    public bool IsVisibleAtDaub()
    {
        // Same five excluded types as IsVisibleOnCard, but without the hideOnCard check.
        return RewardType != (int)EBPRewardType.MapTile &&
                RewardType != (int)EBPRewardType.PuzzleTile &&
                RewardType != (int)EBPRewardType.UnknownReward &&
                RewardType != (int)EBPRewardType.StageTile &&
                !(RewardType == (int)EBPRewardType.PowerupTile);
    }

    /// <summary>
    /// Determines if it should be visible on the detailed game summary popup.
    /// </summary>
    /// <returns><c>true</c>, if visible was ised, <c>false</c> otherwise.</returns>
    public bool IsVisibleOnDetailedGameSummary()
    {
        // MapTile and PuzzleTile are excluded on the card and at daub but allowed here, so map and
        // puzzle rewards appear only in the detailed summary.
        return RewardType != (int)EBPRewardType.UnknownReward &&
                RewardType != (int)EBPRewardType.StageTile &&
                !(RewardType == (int)EBPRewardType.PowerupTile);
    }

    /// <summary>
    /// Sets the detailed summary names.
    /// </summary>
    public void SetDetailedSummaryNames(bool isFarmBuck = false)
    {
        // Sets both singular and plural names from the type. DaubTile and the bonus tile fallback
        // are looked up through LM.Text with BP# keys, while the other cases use fixed English
        // text.
        switch ((EBPRewardType)RewardType)
        {
            case EBPRewardType.SingleBingo:
                m_summaryName = "Single Bingo";
                m_summaryNamePlural = "Single Bingos";
                break;
            case EBPRewardType.DoubleBingo:
                m_summaryName = "Double Bingo";
                m_summaryNamePlural = "Double Bingos";
                break;
            case EBPRewardType.TripleBingo:
                m_summaryName = "Triple Bingo";
                m_summaryNamePlural = "Triple Bingos";
                break;
            case EBPRewardType.MegaBingo:
                m_summaryName = "Mega Bingo";
                m_summaryNamePlural = "Mega Bingos";
                break;
            case EBPRewardType.PuzzleTile:
                m_summaryName = "Puzzle Piece";
                m_summaryNamePlural = "Puzzle Pieces";
                break;
            case EBPRewardType.DaubTile:
                m_summaryName = LM.Text("BP#Daub");
                m_summaryNamePlural = LM.Text("BP#Daubs");
                break;
            case EBPRewardType.BingoMedal1:
                // Medals use one string for both singular and plural.
                m_summaryNamePlural = m_summaryName = "1st Place";
                break;
            case EBPRewardType.BingoMedal2:
                m_summaryNamePlural = m_summaryName = "2nd Place";
                break;
            case EBPRewardType.BingoMedal3:
                m_summaryNamePlural = m_summaryName = "3rd Place";
                break;
            case EBPRewardType.StageTile:
            case EBPRewardType.PowerupTile:
                // Stage and powerup tiles share naming chosen by the first reward's ItemName. Any
                // ItemName outside the five listed gets the localized bonus tile text.
                Reward reward = GetReward();
                if(reward.ItemName == "xp")
                {
                    m_summaryName = "XP Tile";
                    m_summaryNamePlural = "XP Tiles";
                }
                else if(reward.ItemName == "cash")
                {
                    m_summaryName = "Coin Tile";
                    m_summaryNamePlural = "Coin Tiles";
                }
                else if(reward.ItemName == "tokens")
                {
                    m_summaryName = "Cherry Tile";
                    m_summaryNamePlural = "Cherry Tiles";
                }
                else if ( reward.ItemName == "pet_snacks" )
                {
                    m_summaryName = "Snack";
                    m_summaryNamePlural = "Snacks";
                }
                else if (reward.ItemName == "gacha_tickets")
                {
                    m_summaryName = "Ticket";
                    m_summaryNamePlural = "Tickets";
                }
                else
                {
                    m_summaryName = LM.Text("BP#Bonus Tile");
                    m_summaryNamePlural = LM.Text("BP#Bonus Tiles");
                }

                break;
            case EBPRewardType.Jackpot:
                m_summaryName = "Jackpot";
                m_summaryNamePlural = "Jackpots";
                break;
                
            case EBPRewardType.GlobalBingo:
                m_summaryName = "Card Bingo'ed";
                m_summaryNamePlural = "Cards Bingo'ed";
                break;
            case EBPRewardType.QuickDaub:
                m_summaryName = m_summaryNamePlural = "Quick Daubs";
                break;
            case EBPRewardType.CollectionTile:
                // isFarmBuck only affects CollectionTile; every other type ignores it.
                if(isFarmBuck)
                {
                    m_summaryName = "Farm Buck";
                    m_summaryNamePlural = "Farm Bucks";
                }
                else
                {
                    m_summaryName = "Point";
                    m_summaryNamePlural = "Points";
                }
                break;
            default:
                // Types with no case here, such as SpecialTile or MapTile, keep names already
                // supplied from config, but only when both the singular and plural are non-empty.
                if(!string.IsNullOrEmpty(m_summaryName) && !string.IsNullOrEmpty(m_summaryNamePlural))
                {
                    //We have set the summary names in the config, so it's ok
                    break;
                }

                // Otherwise it logs the item name and falls back to the enum name plus "s". For
                // example, SpecialTile gives SpecialTile and SpecialTiles, overwriting a name that
                // was only partly configured.
                UnityEngine.Debug.Log("Unsupported RewardType - Can't generically represent this: " + GetReward().ItemName);
                m_summaryName = ((EBPRewardType)RewardType).ToString();
                m_summaryNamePlural = ((EBPRewardType)RewardType).ToString() + "s";
                break;
        }
    }

    /// <summary>
    /// Gets the summary icon for the specific reward.
    /// </summary>
    /// <returns>The summary icon.</returns>
    public string GetSummaryIcon()
    {
        // Maps the reward type to a sprite path. Stage and powerup tiles branch on the first
        // reward's ItemName exactly as the naming switch does.
        switch ((EBPRewardType)RewardType)
        {
            case EBPRewardType.GlobalBingo: //Global Bingo Icons
                return "Assets/Resources/Sprites/Icons/iconGlobalBingo.png";
            case EBPRewardType.SingleBingo:
                return "Assets/Resources/Sprites/Icons/iconSingleBingo.png";
            case EBPRewardType.DoubleBingo:
                return "Assets/Resources/Sprites/Icons/iconDoubleBingo.png";
            case EBPRewardType.TripleBingo:
                return "Assets/Resources/Sprites/Icons/iconTripleBingo.png";
            case EBPRewardType.MegaBingo:
                return "Assets/Resources/Sprites/Icons/iconMegaBingo.png";
            case EBPRewardType.PuzzleTile:
                return "Assets/Resources/Sprites/Icons/iconPostcardGold.png";
            case EBPRewardType.DaubTile:
                return "Assets/Resources/Sprites/Icons/iconDaubs.png"; 
            case EBPRewardType.BingoMedal1:
                return "Assets/Resources/Sprites/Icons/medaltop_bingo_1.png";
            case EBPRewardType.BingoMedal2:
                return "Assets/Resources/Sprites/Icons/medaltop_bingo_2.png";
            case EBPRewardType.BingoMedal3:
                return "Assets/Resources/Sprites/Icons/medaltop_bingo_3.png";
            case EBPRewardType.StageTile:
            case EBPRewardType.PowerupTile:
            {
                Reward reward = GetReward();
                if ( reward.ItemName == "xp" )
                {
                    return "Assets/Bundles/Auto/Sprites/Global/Powerups/iconPowerUpTileXP.png";
                }
                else if ( reward.ItemName == "cash" )
                {
                    return "Assets/Bundles/Auto/Sprites/Global/Powerups/iconPowerUpTileCash.png";
                }
                else if ( reward.ItemName == "tokens" )
                {
                    return "Assets/Bundles/Auto/Sprites/Global/Powerups/iconPowerUpTileToken.png";
                }
                else if ( reward.ItemName == "pet_snacks" )
                {
                    return "Assets/Bundles/Auto/Sprites/Pets/Snack.png";
                }
                else if (reward.ItemName == "gacha_tickets")
                {
                    return "Assets/Bundles/Auto/Sprites/Global/Currency/GachaTicket.png" ;
                }
                else
                {                    
                    return "Assets/Resources/Sprites/Icons/iconSpecialTiles.png" ;
                }                    
            }
            case EBPRewardType.Jackpot:
                return "Assets/Resources/Sprites/Icons/jackpotsummaryicon.png";
            case EBPRewardType.QuickDaub:
                return "Assets/Bundles/Auto/Sprites/Global/Powerups/iconPowerUpTileXP.png";            
            default: 
                // Unlisted types return the summary icon already stored on this object, so icons
                // given to the constructors that take paths are kept.
                return m_summaryIconPath;
        }
    }
    #region BingoPop LRM As Was
    /// <summary>
    /// Returns a rank grouped in tens. Jackpot is 0, medals 10–12, and bingos 20–23 with Mega
    /// lowest. GlobalBingo is 30, daubs 40/45, map 50 and special 60. Stage and powerup tiles are
    /// 70 for tokens, 71 for cash and 73 otherwise. Puzzle is 80, collection 90, and any other type
    /// 100.
    /// </summary>
    public override int GetDisplayPriority()
    {
        switch ((EBPRewardType)RewardType)
        {
            case EBPRewardType.Jackpot:
                return 0;
			case EBPRewardType.BingoMedal1:
				return 10;
			case EBPRewardType.BingoMedal2:
				return 11;
			case EBPRewardType.BingoMedal3:
				return 12;
            case EBPRewardType.MegaBingo:
                return 20;
            case EBPRewardType.TripleBingo:
                return 21;
            case EBPRewardType.DoubleBingo:
                return 22;
            case EBPRewardType.SingleBingo:
                return 23;
            case EBPRewardType.GlobalBingo:
                return 30;
            case EBPRewardType.DaubTile:
                return 40;
            case EBPRewardType.QuickDaub:
                return 45;
            case EBPRewardType.MapTile:
                return 50;
            case EBPRewardType.SpecialTile:
                return 60;
            case EBPRewardType.StageTile:
            case EBPRewardType.PowerupTile:
                {
                    Reward reward = GetReward();
                    if (reward.ItemName == "tokens")
                    {
                        return 70;
                    }
                    else if (reward.ItemName == "cash")
                    {
                        return 71;
                    }
                    else if (reward.ItemName == "tokens")
                    {
                        return 72;
                    }
                    else
                    {
                        return 73;
                    }
                }
            case EBPRewardType.PuzzleTile:
                return 80;
            case EBPRewardType.CollectionTile:
                return 90;
            default:
                return 100;
        }
    }
    
    /// <summary>
    /// Quantity is shown for daub, bingo, powerup, special and map tiles. A StageTile shows it only
    /// when its first reward is cash, tokens or xp. Every other type returns false.
    /// </summary>
    public bool ShouldDisplayQuantity()
    {
        switch ((EBPRewardType)RewardType)
        {
            case EBPRewardType.DaubTile:
                return true;
            case EBPRewardType.GlobalBingo:
            case EBPRewardType.SingleBingo:
            case EBPRewardType.DoubleBingo:
            case EBPRewardType.TripleBingo:
            case EBPRewardType.MegaBingo:
                return true;
            case EBPRewardType.PowerupTile:
                return true;
            case EBPRewardType.StageTile:
                {
                    Reward reward = GetReward();
                    return reward.ItemName == "cash" || reward.ItemName == "tokens" || reward.ItemName == "xp";
                }
            case EBPRewardType.SpecialTile:
                return true;
            case EBPRewardType.MapTile:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Medals and jackpots hide the item name; every other type shows it.
    /// </summary>
    public bool ShouldDisplayItemName()
    {
        switch ((EBPRewardType)RewardType)
        {
            case EBPRewardType.BingoMedal1:
            case EBPRewardType.BingoMedal2:
            case EBPRewardType.BingoMedal3:
            case EBPRewardType.Jackpot:
                return false;
            default:
                return true;
        }
    }
    #endregion

    public BPCardCellReward Clone()
    {
        // Uses the copy constructor, so the reward group comes from RewardGroup.Clone and only
        // names and icon paths carry over.
        return new BPCardCellReward(this);
    }

    public Reward GetReward()
    {
        // Only the first reward in the group is considered; every ItemName check in this class
        // reads it through here.
        return m_rewards.Rewards[0];
    }
}
