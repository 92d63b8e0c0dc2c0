/*
 * Builds Stage objects from stage and mode reference documents and answers lobby, unlock and HUD
 * queries about them. Most lookups scan the stage documents in store order and pair each one with
 * its mode by modeKey. Unlock checks read the player's level or postcard stars from the network
 * inventory, with stars derived from completed-puzzle item counts. The two migration methods copy
 * progress from older inventory items onto catalog special-object items, only raising quantities
 * or star values.
 */
using System;
using System.Collections.Generic;
using Velrilix.Library.ReferenceData;
using UnityEngine;

namespace Bingo.ReferenceData
{
	public class Stages : DepotController<BPDataStoreController>
	{
		public Stages(BPDataStoreController controller) : base(controller) { }

		public int GetPostcardStarCountForLobbyKey(RDStage.LobbyKey lobbyKey)
		{
			int stars = 0;
			foreach(RDStage stageData in m_dataStoreController.Data.Stages.GetDocuments())
			{
				if(stageData.lobbyKey == lobbyKey)
				{
					// Completions beyond the stage's puzzle count are ignored: 7 completions on a
					// 5-puzzle stage add 5 stars.
					int puzzleCompleteCount = BingoPop.Get().networkDataController.Inventory.QuantityOfItem(ItemConstants.Puzzle.Complete(stageData.stageRef));
					stars += Mathf.Min(puzzleCompleteCount, stageData.m_totalPuzzleCount);
				}
			}
			return stars;
		}

		public List<RDStage.LobbyKey> GetAllLobbyKeys(RDStage.LobbyKey excludedLobbyKey)
		{
			List<RDStage.LobbyKey> lobbyKeys = new List<RDStage.LobbyKey>();
			foreach(RDStage stageData in m_dataStoreController.Data.Stages.GetDocuments())
			{
				// The result is distinct and in first-seen order; Scratcher and BottomIcon entries
				// are never included.
				if(stageData.lobbyKey != excludedLobbyKey && stageData.lobbyKey != RDStage.LobbyKey.Scratcher && stageData.lobbyKey != RDStage.LobbyKey.BottomIcon && !lobbyKeys.Contains(stageData.lobbyKey))
				{
					lobbyKeys.Add(stageData.lobbyKey);
				}
			}
			return lobbyKeys;
		}

		public Stage GetUnlockStageForLobbyKey(RDStage.LobbyKey lobbyKey)
		{
			foreach(RDStage stageData in m_dataStoreController.Data.Stages.GetDocuments())
			{
				// The first stage in document order flagged as the lobby's unlocker wins; null if
				// there is none.
				if(stageData.lobbyKey == lobbyKey && stageData.unlocksLobby)
				{
					RDMode modeData = m_dataStoreController.Data.Modes.Get(stageData.modeKey);
					Stage stage = new Stage(modeData, stageData);
					return stage;
				}
			}
			return null;
		}

        public Stage GetStageByStageRef(string stageRef)
        {
            // Null when the reference is empty, the stage is unknown or its mode is missing.
            if (string.IsNullOrEmpty(stageRef))
            {
                return null;
            }

            RDStage stageData = m_dataStoreController.Data.Stages.Get(stageRef);
            if (stageData == null)
            {
                return null;
            }

            RDMode modeData = m_dataStoreController.Data.Modes.Get(stageData.modeKey);
            if (modeData == null)
            {
                return null;
            }

			return new Stage(modeData, stageData);
        }

		public List<Stage> AllStages(RDStage.LobbyKey lobbyKey)
		{
			List<Stage> stages = new List<Stage>();
			foreach (RDStage stageData in m_dataStoreController.Data.Stages.GetDocuments())
			{
				// A lobby key whose numeric value is 0 acts as a wildcard and returns every stage.
				if (stageData.lobbyKey == lobbyKey || (int)lobbyKey == 0)
				{
					RDMode modeData = m_dataStoreController.Data.Modes.Get(stageData.modeKey);
					stages.Add(new Stage(modeData, stageData));
				}
			}
			return stages;
		}

		public bool IsStageUnlocked(RDStage stageData)
		{
			// Level unlocks compare the player's level; star unlocks compare the postcard stars
			// collected in the stage's own lobby.
			if (stageData.unlockType == RDStage.UnlockType.Level)
			{
				return BingoPop.Get().networkDataController.Inventory.Level >= stageData.m_unlockValue;
			}
			else if (stageData.unlockType == RDStage.UnlockType.PostcardStarCount)
			{
				int postcardStarCount = BingoPop.Get().stages.GetPostcardStarCountForLobbyKey(stageData.lobbyKey);
				return postcardStarCount >= stageData.m_unlockValue;
			}
			else
			{
				// Any other unlock type is logged and treated as locked.
				Debug.LogWarning("Warning: invalid unlockType of " + stageData.unlockType + " on " + stageData.stageRef);
			}
			return false;
		}

		public List<Stage> GetSortedActiveEventHudStages()
		{
			// The list holds at most one stage.
			List<Stage> stages = new List<Stage>();
			RDStage highestStageData = null;
			foreach(RDStage stageData in m_dataStoreController.Data.Stages.GetDocuments())
			{
				// A stage qualifies if unlocked or flagged to show while locked; only the first
				// qualifying stage in document order is kept.
				if(stageData.showInEventHud && highestStageData == null)
				{
					if(IsStageUnlocked(stageData) || stageData.showInEventHudWhenLocked)
					{
						highestStageData = stageData;
					}
				}
			}
			if(highestStageData != null)
			{
				RDMode modeData = m_dataStoreController.Data.Modes.Get(highestStageData.modeKey);
				stages.Add(new Stage(modeData, highestStageData));
			}
			return stages;
		}

		public Stage GetHighestPlayableStage(int level)
		{
			Stage highestStage = null;

			List<Stage> stages = AllStages(RDStage.LobbyKey.CommonLobby);
			// Sorted ascending so the loop can stop at the first stage above level: unlock values
			// 1, 5 and 10 with level 7 give the stage needing 5, and a level below all of them
			// gives null.
			stages.Sort((x, y) => x.m_unlockValue.CompareTo(y.m_unlockValue));
			
			foreach(Stage stage in stages)
			{
				if (stage.m_unlockValue <= level)
				{
					highestStage = stage;
				}
				else
				{
					break;
				}
			}
			return highestStage;
		}

		public IHudable GetHudData(string stageRef)
		{
			if(string.IsNullOrEmpty(stageRef))
			{
				return null;
			}
			
			// Same checks as GetStageByStageRef, with the result returned through IHudable.
			RDStage stageData = m_dataStoreController.Data.Stages.Get(stageRef);
			if(stageData == null)
			{
				return null;
			}
			
			RDMode modeData = m_dataStoreController.Data.Modes.Get(stageData.modeKey);
			if(modeData == null)
			{
				return null;
			}
			
			return new Stage(modeData, stageData);
		}
		
		public void HandleStageAchievement(Stage data)
		{
			// Reports full completion only outside Amazon builds, for a signed-in social user and
			// a stage with an achievement ID; the callback is null, so the outcome is not
			// observed.
			if (!VelrilixSettings.BuildPlatformAmazon && UnityEngine.Social.localUser.authenticated && !string.IsNullOrEmpty(data.achievementID))
			{
				UnityEngine.Social.ReportProgress(data.achievementID, 100f, null);
			}
		}
		
		public void MigratePirateSpecialObjectsToNewSystem()
		{
			// Old items are named by the catalog reference minus this prefix, so a catalog item
			// "pirates_x" migrates from "x".
			List<string> references = new List<string>() {"pirates_"};
			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;
			List<RDSpecialObjectItem> specialObjects = BingoPop.Get().Catalogs.GetAllSpecialObjectItems();
			
			for (int i = 0; i < specialObjects.Count; i++)
			{
				Item oldItem = null;
				
				//look for existing old item to migrate from
				for (int j = 0; j < references.Count; j++)
				{
					// Catalog items without the prefix are skipped.
					if (!specialObjects[i].reference.StartsWith(references[j]))
					{
						continue;
					}					
					
					string itemRef = specialObjects[i].reference.Substring(references[j].Length);
					oldItem = inventory.GetItem(itemRef);
					if (oldItem != null)
					{
						break;
					}
				}
				
				// Nothing to migrate when no old item exists or it holds none.
				if (oldItem == null || oldItem.Quantity == 0)
				{
					continue;
				}
				
				CollectibleInfo oldCollectible = oldItem as CollectibleInfo;				
				SpecialObjectItem newSpecialObject = inventory.GetItem(specialObjects[i].reference) as SpecialObjectItem;
				int oldSpecialObjectQuantity = oldCollectible.Quantity;
				
				//add special object item if player doesn't have it already
				if (newSpecialObject == null)
				{
					// Grants the old quantity, after which the top-up below normally finds no gap.
					inventory.Transaction(specialObjects[i].reference, oldSpecialObjectQuantity, "special_object_migration", "migration_on_login");
					newSpecialObject = inventory.GetItem(specialObjects[i].reference) as SpecialObjectItem;
					Debug.Log("SpecialObject Migration: adding " + specialObjects[i].reference);
				}
				
				//update star value of special object if old item value is larger
				if (oldSpecialObjectQuantity > newSpecialObject.Quantity)
				{
					Debug.Log("SpecialObject Migration: updating " + specialObjects[i].reference + " from " + newSpecialObject.Quantity + " to " + oldSpecialObjectQuantity);
					// Passes only the difference, so the count is raised to the old quantity and
					// never lowered.
					inventory.Transaction(specialObjects[i].reference, oldSpecialObjectQuantity - newSpecialObject.Quantity, "special_object_migration", "migration_on_login");
				}
			}
		}
		
		public void MigrateSpecialObjectsToNewSystem()
		{
			// Old items are the catalog reference plus one of these suffixes, tried in order; the
			// first one present is used.
			List<string> references = new List<string>() {"_in_weight", "_in_wingspan", "_in_carats"};
			InventoryController inventory = BingoPop.Get().networkDataController.Inventory;
			List<RDSpecialObjectItem> specialObjects = BingoPop.Get().Catalogs.GetAllSpecialObjectItems();
			
			for (int i = 0; i < specialObjects.Count; i++)
			{
				Item oldItem = null;

				//look for existing old item to migrate from
				for (int j = 0; j < references.Count; j++)
				{
					string itemRef = specialObjects[i].reference + references[j];
					oldItem = inventory.GetItem(itemRef);
					if (oldItem != null)
					{
						break;
					}
				}

				if (oldItem == null || oldItem.Quantity == 0)
				{
					continue;
				}

				CollectibleInfo oldCollectible = oldItem as CollectibleInfo;				
				SpecialObjectItem newSpecialObject = inventory.GetItem(specialObjects[i].reference) as SpecialObjectItem;
				// Old quantities map to star values at 1/1000, so 2500 becomes 2.5.
				float oldSpecialObjectStarValue = 0.001f * oldCollectible.Quantity;
				
				//add special object item if player doesn't have it already
				if (newSpecialObject == null)
				{
					// A missing item is granted as a single unit; its star value is set below.
					inventory.Transaction(specialObjects[i].reference, 1, "special_object_migration", "migration_on_login");
                    newSpecialObject = inventory.GetItem(specialObjects[i].reference) as SpecialObjectItem;
                    Debug.Log("SpecialObject Migration: adding " + specialObjects[i].reference);
				}

				//update star value of special object if old item value is larger
				if (oldSpecialObjectStarValue > newSpecialObject.m_starValue)
				{
					Debug.Log("SpecialObject Migration: updating " + specialObjects[i].reference + " from " + newSpecialObject.m_starValue + " to " + oldSpecialObjectStarValue);
					newSpecialObject.SetStarValue(oldSpecialObjectStarValue, inventory);
				}
			}
		}
	}
}
