/*
 * Holds the rules and timing of one bingo game mode, and answers column, naming and rules-screen
 * questions from them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeData
{
  public enum PatternType
  {
    Default,
    Blackout,
  };
  
  public float callInterval = 5f;
  public float autodaub_callInterval = 2f;
  public int columnStartBallOffset = 15; // distance between column starts
  public float roundStartCountdown = 5f;
  public int id;
  public string key;
  public float badBingoDuration;
  public float powerUpCooldownDuration;
  public float gameSummaryAnimationDelay;
  public int numberOfRows;
  public int numberOfColumns;
  public int totalBalls;
  public int roundOverCountdown;
  public bool freeCenterDaub;
  public bool showDaubs;
  public Bingo.ReferenceData.RDMode.GameMode ruleSet;
  public List<string> rulesText;
  public List<string> rulesIcons;
  public string rulesPrefabPath;
  public string cardPrefabFormatString;
  public PatternType patternType = PatternType.Default;
  public bool hideWinnersPanel;
  public List<string> tipCategories;
  public int hiddenObjectsRequired;
  public int hiddenObjectsPerCard;
  public List<ModeHiddenObjectData> hiddenObjects;
  public int thievesPerCard;
  public bool skipPostcardScreen;

  /// <summary>
  /// The column argument is not used; 75 balls over 5 columns gives 15 for each.
  /// </summary>
  public int NumberOfBallsForColumn( int column )
  {
    return totalBalls / numberOfColumns;
  }

  /// <summary>
  /// Counts how many whole column widths lie below the number. With width 15, numbers 1 to 15 give
  /// 0, 16 to 30 give 1, and 75 gives 4.
  /// </summary>
  public int ColumnForNumber( int number )
  {
    int count = 0;
    int buff = columnStartBallOffset;
    while(buff < number)
    {
      count++;
      buff += columnStartBallOffset;
      // I know this is a nasty way to do it, but it will be called infrequently so it should be fine
      if(columnStartBallOffset == 0)
      {
        Debug.LogWarning("ERROR: ModeData->ColumnForNumber infinite loop");
      }
    }
    return count;
  }

  public string TitleForColumn( int column )
  {
    // Valid columns are 0 to 4; any other index throws.
    string[] titles = new string[] { "B", "I", "N", "G", "O" };
    return titles[column];
  }

  /// <summary>
  /// Every key except "no_powerups" allows powerups.
  /// </summary>
  public bool HasPowerups()
  {
    return key != "no_powerups";
  }

  public bool IsDynamicStage()
  {
    if( key == "dynamic_pattern" )
      return true;

    return false;
  }

  /// <summary>
  /// Returns localized text: a no-powerups name, a classic name for the four standard keys, and a
  /// generic rules label otherwise.
  /// </summary>
  public string ReadableName()
  {
    if( key == "no_powerups" )
      return LM.Text( "BP#No Powerups" );

    if (key == "standard" || key == "slower_bots" || key == "first_game" || key == "classic_1")
      return LM.Text( "BP#Classic Bingo");

    return LM.Text( "BP#Rules" );
  }

  public GameObject RulesScreenPrefab()
  {
    // Falls back to a default rules prefab when no path is set.
    if( !string.IsNullOrEmpty(rulesPrefabPath) )
      return Resources.Load<GameObject>( rulesPrefabPath );
    else
      return Resources.Load<GameObject>( "Prefabs/LobbyView/Rules/GameRulesState" );
  }

  /// <summary>
  /// True when a hidden object of the given type names a finder item that the player holds and that
  /// has not expired.
  /// </summary>
  public bool HasFinderForHiddenObject( string item )
  {
    foreach( ModeHiddenObjectData hiddenObject in hiddenObjects )
    {
      if( hiddenObject.type == item
        && !string.IsNullOrEmpty(hiddenObject.finderItem)
        && BingoPop.Get().Inventory.HasItem( hiddenObject.finderItem ) )
      {
        UserInventoryItem finderItem = BingoPop.Get().Inventory.GetItem( hiddenObject.finderItem ) as UserInventoryItem;
        if( finderItem.ExpiresIn() > 0 )
          return true;
      }
    }
    return false;
  }

  public override string ToString()
  {
    return "Mode: id " + id + ", key " + key;
  }
}
