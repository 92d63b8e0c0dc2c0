/*
 * Gathers string keys for inventory items, metadata entries, powerups, item types, categories and
 * item traits. It also holds small builders that compose per-stage puzzle, treasure map and
 * collection item names. Some constants are aliases with the same value: Cherries and Tokens are
 * both "tokens", and Coins and Cash are both "cash", so code matching on either name matches the
 * same item. The nested classes only group related keys and hold no state.
 */
using System;

[Obsolete("If you need to define random strings at least put them in the class that uses them")]
public class ItemConstants {
	public const string Cherries = "tokens";
	public const string Tokens = "tokens";
	public const string Coins = "cash";
	public const string Cash = "cash";
	public const string Xp = "xp";
	public const string PetXP = "pet_xp";
	public const string Snacks = "pet_snacks";
	public const string Tickets = "gacha_tickets";
	public const string Postcards = "postcards";
	public const string SlotTokens = "slot_tokens";
	public const string CompletedGame = "played_game";
	public const string DauberClassic = "dauber_classic";
	public const string DiamondFinder = "diamond_finder";
	public const string BingoScratcherFree = "bingo_scratcher_free";
	public const string BingoScratcher = "bingo_scratcher";
	public const string DailyBonusBowl = "dailybonus";
	public const string DailyBonusMetadata = "daily_bonus";
	public const string DailySpinnerMetadata = "daily_spinner_metadata";
	public const string PurchaseCredit = "purchase_credit";
	public const string PurchaseCreditMax = "purchase_credit_max";
	public const string PurchaseMetaData = "purchase_meta_data";
	public const string ThreeMoreCallsMetaData = "three_more_calls";
	public const string VideoAdRewardsMetaData = "video_add_rewards_counter";
	public const string ScoreboardResultMetaData = "scoreboard_results";
	public const string TutorialStates = "tutorial_states";
	public const string ClaimedPurchases = "claimed_purchases";
	public const string AddPendingCreditReturn = "add_pending_credit_return";
	public const string RemovePendingCreditReturn = "remove_pending_credit_return";
	public const string InventoryMigration = "inventory_migration";
	public const string DailyGamePlayedMetadata = "daily_game_played";
	public const string LifetimeWinningsMetadata = "lifetime_winnings";

	public static readonly double DateUnset = -1d;

	public class General {
		/// <summary>
		/// Holds the same value as the outer InventoryMigration, so both names refer to one key.
		/// </summary>
		public const string InventoryMigration = ItemConstants.InventoryMigration;
	}

	public class PowerUp {
		public const string XpTile = "bonus_xp_tile";
		public const string CoinTile = "bonus_coin_tile";
		public const string CherryTile = "bonus_cherry_tile";
		public const string ExtraDaub = "extra_daub";
		public const string InstantBingo = "instant_bingo";
		public const string DoubleDaub = "double_daub";
		public const string TripleDaub = "triple_daub";
		public const string QuadrupleDaub = "quadruple_daub";
	}

	public class Types {
		public const string Powerup = "Powerup";
		public const string CollectibleInfo = "CollectibleInfo";
		public const string CollectionItem = "CollectionItem";
		public const string InventoryItem = "InventoryItem";
		public const string DailyBonusItem = "DailyBonusItem";
	}

	public class Category {
		public const string Ink = "ink";
		public const string Powerup = "powerup";
	}

	public class Puzzle {
		/// <summary>
		/// Contains matches substrings anywhere in the name, and both must appear, so only unmerged
		/// pieces qualify. For example, "puzzle_farm_unmerged" is true while "puzzle_farm_merged"
		/// and "puzzle_farm_complete" are false.
		/// </summary>
		public static bool IsPuzzlePiece(string itemName) {
			return itemName.Contains("puzzle_") && itemName.Contains("_unmerged");
		}

		// The same item names as Stage's UnmergedPuzzleName, MergedPuzzleName and CompletedPuzzleName.
		public static string Unmerged(string stageKey) {
			// The stage key sits between a fixed "puzzle_" prefix and a state suffix, so stageKey
			// "farm" gives puzzle_farm_unmerged here, and puzzle_farm_merged and
			// puzzle_farm_complete from the next two builders.
			return "puzzle_" + stageKey + "_unmerged";
		}

		public static string Merged(string stageKey) {
			return "puzzle_" + stageKey + "_merged";
		}

		public static string Complete(string stageKey) {
			return "puzzle_" + stageKey + "_complete";
		}
	}

	public class Gacha {
		public const string riggedPulls = "gacha_rigged_pulls";
	}

	public class TreasureMap {
		/// <summary>
		/// Only the unmerged name carries the "pirates_" prefix: stageKey "s1" gives
		/// "pirates_s1_map_unmerged" here, but "s1_map_merged" and "s1_map_complete" from the other
		/// two builders.
		/// </summary>
		public static string Unmerged(string stageKey) {
			return "pirates_" + stageKey + "_map_unmerged";
		}

		public static string Merged(string stageKey) {
			return stageKey + "_map_merged";
		}

		public static string Complete(string stageKey) {
			return stageKey + "_map_complete";
		}
	}

	public class Collection {
		/// <summary>
		/// Appends "_mountain" to the group, so "spring" gives "spring_mountain".
		/// </summary>
		public static string Mountain(string group) {
			return group + "_mountain";
		}
	}

	public class Traits {
		public const string ActivatedAt = "activated_at";
		public const string ExpiresAt = "expires_at";
		public const string GoalRedeemed = "goal_redeemed";
		public const string GoalExpiry = "goal_expiry";
		public const string GoalStartAmount = "goal_start_amount";
		public const string LastClaimed = "last_claimed";
	}
}
