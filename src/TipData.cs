/*
 * Holds a fixed list of loading-screen tips. Each tip has a sprite path, a label, a category and
 * two offsets. TipsInCategories returns the tips whose category appears in the list it is given.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TipData
{
	/// <summary>
	/// Full asset path of the tip picture, including the Assets/Resources prefix.
	/// </summary>
	public string spritePath;
	public string category = "Standard";
	public string label = string.Empty;
	/// <summary>
	/// Every entry in the list sets labelOffset to zero and leaves tipOffset at its zero default.
	/// </summary>
	public Vector2 labelOffset = Vector2.zero;
	public Vector2 tipOffset = Vector2.zero;
	
    /// <summary>
    /// Returns a new list in declaration order, matching categories with string equality.
    /// categories must not be null, and an empty list gives an empty result.
    /// </summary>
    public static List<TipData> TipsInCategories(List<string> categories)
    {
        List<TipData> categoryTips = new List<TipData>();
        foreach (TipData td in tips)
        {
            if (categories.Contains(td.category))
            {
                categoryTips.Add(td);
            }
        }
        return categoryTips;
    }
	
/// <summary>
/// Built once when the type is first used and read only by TipsInCategories. None of the twelve
/// entries sets category, so all of them are "Standard" and are returned only when "Standard" is
/// requested. A new tip is added here with a sprite path and a label.
/// </summary>
static List<TipData> tips = new List<TipData>   {
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_daubxptile.png",
															  label="Level up faster to unlock more bingo rooms - Daub Bonus XP Tiles for a BIG XP boost!",
															  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_coinsforpowerup.png",
															  label="Coins are used to buy Power-Ups - Daub as many Bonus Coin Tiles as you can!",
															  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_singledbldaubpower.png",
															  label="Single and Double Daub Power-Ups place free daubs on ALL Bingo Cards in play!",
															  labelOffset = new Vector2(0,0)},
												 new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_instantdaub.png",
															  label="Daub Instant Bingo Power-Up Tiles for an automatic Bingo!",
															  labelOffset = new Vector2(0,0)  },
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_multibingo.png",
															  label="Get up to FOUR Bingos on Each Card - Multi-Bingos pay out huge jackpots!",
															  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_drawpowerup.png",
															  label="Draw 3 Power-Up Cards before each Bingo Round-Draw again for a chance at better Power-Ups!",
															  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_instantpowerup.png",
																  label="An Instant Bingo Power-Up is the best way to win a 1st place Bingo - 1st, 2nd and 3rd place Bingos pay out big bonuses!",
																  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_puzzle.png",
																  label="Completing puzzles in each room increases free daily cherries!",
																  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_daubershop.png",
																  label="Collect special Daubers by participating in collection events - Some daubers are also sold in the Shop!",
																  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_maxbet.png",
																  label="Increase your bet size to earn more puzzle pieces and unlock Mega Bingos!",
																  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_rareepic.png",
																  label="Rare and Epic Power-Ups increase your chance of getting a bingo!",
																  labelOffset = new Vector2(0,0)},
												new TipData { spritePath="Assets/Resources/Sprites/LoadingScreen/Tips/tip_highroller.png",
																  label="Play High Roller rooms and win Progressive Jackpots! (Unlocks at level 5)",
																  labelOffset = new Vector2(0,0)},
		
                                                
				};
}
