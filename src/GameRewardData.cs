/*
 * Describes one reward as the game presents it: the underlying reward plus its type, summary
 * names, icons, summary value and whether the summary shows a count. A constructor can copy the
 * presentation data from another instance, take it as explicit arguments, or derive the names and
 * icon from the reward type. The query methods then use the type to decide where the reward is
 * visible and in what order it is listed, and Clone goes through the copy constructor.
 */
using Bingo.ReferenceData;
using UnityEngine;
using Velrilix.Framework.Casual;
using RDRewardGroup = Bingo.ReferenceData.RDRewardGroup;

public class GameRewardData
{
    public Reward m_rewardData;
    public RDRewardGroup.eRewardType m_type;

    public int m_summaryValue; //value that may be different from the reward quantity used in summary display
    /// <summary>
    /// Every constructor here leaves this at -1, including the copy constructor.
    /// </summary>
    public float m_specialObjectStarValue = -1;
    public string m_summaryName = string.Empty;
    public string m_summaryNamePlural = string.Empty;
    public string m_IconPath = string.Empty;
    public string m_summaryParticleImage = string.Empty;
    public string m_summaryIconPath = string.Empty;
    public string m_summaryCardBackground = string.Empty;
    /// <summary>
    /// Cleared when an explicit summary value is given.
    /// </summary>
    public bool m_summaryUseCount = true;

    /// <summary>
    /// Takes the reward from the first argument and the presentation fields from metaData. Because
    /// metaData's int summary value is always passed, the count flag ends up false and the summary
    /// value is metaData's rather than the reward's quantity.
    /// </summary>
    public GameRewardData(Reward rewardData, GameRewardData metaData) :
        this(rewardData, metaData.m_IconPath, metaData.m_summaryName, metaData.m_summaryNamePlural, metaData.m_summaryParticleImage, metaData.m_summaryIconPath, metaData.m_summaryCardBackground, metaData.m_type, metaData.m_summaryValue)
    {

    }

    /// <summary>
    /// A null or empty summary icon falls back to the card icon. With no summary value, the
    /// reward's quantity is used and the count flag stays true; any value that is given, including
    /// 0, replaces the quantity and clears the flag.
    /// </summary>
    public GameRewardData(Reward rewardData, string iconPath, string name, string namePlural, string ParticleImage, string summaryIconPath, string summaryCardPath, RDRewardGroup.eRewardType type, int? summaryValue = null)
    {
        m_rewardData = rewardData;
        m_IconPath = iconPath;
        m_summaryName = name;
        m_summaryNamePlural = namePlural;
        m_summaryParticleImage = ParticleImage;
        m_summaryCardBackground = summaryCardPath;

        if (!string.IsNullOrEmpty(summaryIconPath))
        {
            m_summaryIconPath = summaryIconPath;
        }
        else
        {
            m_summaryIconPath = m_IconPath;
        }

        m_type = type;
        if (summaryValue == null)
        {
            m_summaryValue = rewardData.GetQuantity();
        }
        else
        {
            m_summaryValue = summaryValue.Value;
            m_summaryUseCount = false;
        }
    }

    /// <summary>
    /// The inner reward goes through Reward.Clone while the presentation fields are copied over;
    /// the special-object star value keeps its default.
    /// </summary>
    public GameRewardData(GameRewardData other)
    {
        m_rewardData = other.m_rewardData.Clone();
        m_type = other.m_type;
        m_summaryName = other.m_summaryName;
        m_summaryValue = other.m_summaryValue;
        m_summaryNamePlural = other.m_summaryNamePlural;
        m_IconPath = other.m_IconPath;
        m_summaryParticleImage = other.m_summaryParticleImage;
        m_summaryIconPath = other.m_summaryIconPath;
        m_summaryCardBackground = other.m_summaryCardBackground;
        m_summaryUseCount = other.m_summaryUseCount;
    }

    /// <summary>
    /// The reward's quantity becomes the summary value, and the names come from the type: some
    /// through localisation keys, others as fixed English text. Unlisted types log a warning and
    /// use the type name, with "s" added for the plural.
    /// </summary>
    public GameRewardData(Reward rewardData, RDRewardGroup.eRewardType type)
    {
        m_rewardData = rewardData;
        m_type = type;
        m_summaryValue = rewardData.GetQuantity();

        switch (m_type)
        {
            case RDRewardGroup.eRewardType.SingleBingo:
                m_summaryName = LM.Text("BP#Bingo");
                m_summaryNamePlural = LM.Text("BP#Bingos");
                break;
            case RDRewardGroup.eRewardType.DoubleBingo:
                m_summaryName = "Double Bingo";
                m_summaryNamePlural = "Double Bingos";
                break;
            case RDRewardGroup.eRewardType.TripleBingo:
                m_summaryName = "Triple Bingo";
                m_summaryNamePlural = "Triple Bingos";
                break;
            case RDRewardGroup.eRewardType.MegaBingo:
                m_summaryName = "Mega Bingo";
                m_summaryNamePlural = "Mega Bingos";
                break;
            case RDRewardGroup.eRewardType.PuzzleTile:
                m_summaryName = "Puzzle Piece";
                m_summaryNamePlural = "Puzzle Pieces";
                break;
            case RDRewardGroup.eRewardType.DaubTile:
                m_summaryName = LM.Text("BP#Daub");
                m_summaryNamePlural = LM.Text("BP#Daubs");
                break;
            case RDRewardGroup.eRewardType.BingoMedal1:
                m_summaryNamePlural = m_summaryName = "1st Place";
                break;
            case RDRewardGroup.eRewardType.BingoMedal2:
                m_summaryNamePlural = m_summaryName = "2nd Place";
                break;
            case RDRewardGroup.eRewardType.BingoMedal3:
                m_summaryNamePlural = m_summaryName = "3rd Place";
                break;
            case RDRewardGroup.eRewardType.StageTile:
            case RDRewardGroup.eRewardType.PowerupTile:
                m_summaryName = LM.Text("BP#Bonus Tile");
                m_summaryNamePlural = LM.Text("BP#Bonus Tiles");
                break;
            case RDRewardGroup.eRewardType.Jackpot:
                m_summaryName = "Jackpot";
                m_summaryNamePlural = "Jackpots";
                break;
            default:
                Debug.LogWarning("Unsupported RewardType - Can't generically represent this: " + rewardData.ItemName);
                m_summaryName = type.ToString();
                m_summaryNamePlural = type.ToString() + "s";
                break;
        }

        // Both icon fields get the same path. For unlisted types, GetSummaryIcon returns the
        // current summary icon, which at this point still has its initial value.
        m_summaryIconPath = m_IconPath = GetSummaryIcon();
    }

    /// <summary>
    /// Daub tiles and global bingos are hidden on cards.
    /// </summary>
    public bool IsVisibleOnCard()
    {
        return (m_type != RDRewardGroup.eRewardType.DaubTile && m_type != RDRewardGroup.eRewardType.GlobalBingo);
    }

    /// <summary>
    /// Same as the card check, except that map tiles are also left off the summary.
    /// </summary>
    public bool IsVisibleOnGameSummary()
    {
        return (m_type != RDRewardGroup.eRewardType.DaubTile && m_type != RDRewardGroup.eRewardType.GlobalBingo && m_type != RDRewardGroup.eRewardType.MapTile);
    }

    /// <summary>
    /// Unlisted types fall back to whatever summary icon is already stored.
    /// </summary>
    public string GetSummaryIcon()
    {
        switch (m_type)
        {
            case RDRewardGroup.eRewardType.SingleBingo:
                return "Assets/Resources/Sprites/Icons/iconBingo.png";
            case RDRewardGroup.eRewardType.DoubleBingo:
                return "Assets/Resources/Sprites/Icons/iconDoubleBingo.png";
            case RDRewardGroup.eRewardType.TripleBingo:
                return "Assets/Resources/Sprites/Icons/iconTripleBingo.png";
            case RDRewardGroup.eRewardType.MegaBingo:
                return "Assets/Resources/Sprites/Icons/iconMegaBingo.png";
            case RDRewardGroup.eRewardType.PuzzleTile:
                return "Assets/Resources/Sprites/Icons/iconPostcardGold.png";
            case RDRewardGroup.eRewardType.DaubTile:
                return "Assets/Resources/Sprites/Icons/iconDaubs.png";
            case RDRewardGroup.eRewardType.BingoMedal1:
                return "Assets/Resources/Sprites/Icons/medaltop_bingo_1.png";
            case RDRewardGroup.eRewardType.BingoMedal2:
                return "Assets/Resources/Sprites/Icons/medaltop_bingo_2.png";
            case RDRewardGroup.eRewardType.BingoMedal3:
                return "Assets/Resources/Sprites/Icons/medaltop_bingo_3.png";
            case RDRewardGroup.eRewardType.StageTile:
            case RDRewardGroup.eRewardType.PowerupTile:
                return "Assets/Resources/Sprites/Icons/iconSpecialTiles.png";
            case RDRewardGroup.eRewardType.Jackpot:
                return "Assets/Resources/Sprites/Icons/jackpotsummaryicon.png";
            default:
                return m_summaryIconPath;
        }
    }

    /// <summary>
    /// Bingo tiers take 0 to 3, ahead of puzzle tiles at 30, daub tiles at 40, medals at 50 and
    /// stage tiles at 60; every other type, including powerup tiles and jackpots, gets 100.
    /// </summary>
    public int GetDisplayOrder()
    {
        switch (m_type)
        {
            case RDRewardGroup.eRewardType.SingleBingo:
                return 0;
            case RDRewardGroup.eRewardType.DoubleBingo:
                return 1;
            case RDRewardGroup.eRewardType.TripleBingo:
                return 2;
            case RDRewardGroup.eRewardType.MegaBingo:
                return 3;
            case RDRewardGroup.eRewardType.PuzzleTile:
                return 30;
            case RDRewardGroup.eRewardType.DaubTile:
                return 40;
            case RDRewardGroup.eRewardType.BingoMedal1:
            case RDRewardGroup.eRewardType.BingoMedal2:
            case RDRewardGroup.eRewardType.BingoMedal3:
                return 50;
            case RDRewardGroup.eRewardType.StageTile:
                return 60;
            default:
                return 100;
        }
    }

    /// <summary>
    /// Goes through the copy constructor, so Reward.Clone is also called on the inner reward.
    /// </summary>
    public GameRewardData Clone()
    {
        return new GameRewardData(this);
    }
}
