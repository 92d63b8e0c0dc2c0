/*
 * Keeps server-defined game entries keyed by game number and returns the one for the game the
 * player is about to play. ProcessJSON parses each entry of the "data" list with
 * ParseRiggedGameData and stores it under its gameNumber. CheckForRiggedGame counts the player's
 * "played_game" items and looks up that count plus one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velrilix.Core.Extensions;
using Velrilix.Library.NetworkData;

namespace Bingo.Deprecated
{
	[Obsolete]
	public class NDRiggedGamesStore : NetworkDataStore
	{
		public Dictionary<int, RiggedGameData> riggedGames = new Dictionary<int, RiggedGameData>();
	}

	[Obsolete]
	public class NDRiggedGames : BPNetworkData
	{
	    // Public Constructor
		public NDRiggedGames() 
		{
		}

		public override string GetDataName()
		{
			return "nd_rigged_games";
		}
		
		protected override NetworkDataStore GenerateEmptyData()
		{
			return new NDRiggedGamesStore();
		}
		
		// Check for a rigged game to be returned
		public RiggedGameData CheckForRiggedGame()
		{
			int gamesPlayed = BingoPop.Get().Inventory.QuantityOfItem("played_game");

			NDRiggedGamesStore store = GetActiveData() as NDRiggedGamesStore;
			// Example: with 2 games played, the entry for game number 3 is returned. If there is
			// no such entry, null is returned.
			if(store.riggedGames.ContainsKey(gamesPlayed + 1))
			{
				return store.riggedGames[gamesPlayed + 1];
			}
			return null;
		}

		protected override bool ValidateResponse(ref object response)
		{
			var dict = response as Dictionary<string, object>;
			if(dict == null)
			{
				return false;
			}
			
			if (!dict.ContainsKey("data"))
			{
				return false;
			}

			return true;
		}
		
		protected override bool ProcessJSON(ref object response, out NetworkDataStore newDataStore)
		{
			newDataStore = new NDRiggedGamesStore();
			NDRiggedGamesStore store = newDataStore as NDRiggedGamesStore;
			
			// Iterate over data
			var convertedResponse = response as Dictionary<string, object>;
			List<object> list = (List<object>)convertedResponse["data"];
			foreach (Dictionary<string, object> dataObj in list)
			{
				// Get data
				var data = ParseRiggedGameData(dataObj);

				// Two entries with the same game_number make Dictionary.Add throw
				// ArgumentException, which ends the parse.
				store.riggedGames.Add(data.gameNumber, data);
			}
			
			return true;
		}
		
		private RiggedGameData ParseRiggedGameData(Dictionary<string, object> node)
		{
			// Every field below is optional. A missing or null value leaves the RiggedGameData
			// default in place.
			var data = new RiggedGameData();

			// Data struct:
			// {
			//    "game_number": 0, <- gameNumber
			//    "number_of_bingos": 1, <- amount of bingos we should have
			//    "probability": 0.0 <- the probability of this bingo
			// }
			
			if(node.ContainsKeyAndValueNotNull("game_number"))
				data.gameNumber = Convert.ToInt32(node["game_number"]);
			if(node.ContainsKeyAndValueNotNull("number_of_bingos"))
				data.numberOfBingos = Convert.ToInt32(node["number_of_bingos"]);
			if(node.ContainsKeyAndValueNotNull("probability"))
				data.probability = Convert.ToSingle(node["probability"]);

			return data;
		}
	}
}
