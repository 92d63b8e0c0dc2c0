/*
 * Network data source for jackpot events. It requires "data" in the response and parses each node
 * into JackpotEventData, filling in defaults for missing fields. Events are grouped by stage id in
 * an NDJackpotEventStore, each group sorted by cardsRequired ascending. LoadContent and
 * OnQueryComplete both pass through to the active store, which is what unlocks the store's
 * periodic re-queries and stale flags.
 */
using System;
using System.Collections.Generic;
using Bingo.ReferenceData;
using Velrilix.Core.Web;
using Velrilix.Library.NetworkData;
using Velrilix.Library.VelrilixTime;
using UnityEngine;
using Bingo.Deprecated;


[Obsolete]
public class NDJackpotEvents : BPNetworkData {
	public NDJackpotEvents () {
	}
	
	public override string GetDataName () {
		return "nd_jackpot_events";
	}

	public override void LoadContent ()
	{
		base.LoadContent ();
		// The as-cast yields null if the active store is of another type.
		NDJackpotEventStore store = GetActiveData() as NDJackpotEventStore;
		store.LoadContent();
	}
	
	protected override bool ValidateResponse (ref object response) {
		Dictionary<string, object> dict = response as Dictionary<string, object>;
		if (dict == null)
			return false;

		return dict.ContainsKey("data");
	}

	protected override bool ProcessJSON (ref object response, out NetworkDataStore newDataStore) {
		NDJackpotEventStore newJackpotEvents;
		newDataStore = newJackpotEvents = new NDJackpotEventStore ();

		// Direct casts: a non-dictionary element throws instead of being skipped.
		foreach(Dictionary<string, object> node in (List<object>)((Dictionary<string, object>)response)["data"]) {
			Bingo.Deprecated.JackpotEventData jackpotData = ParseJackpotData(node);

			if (jackpotData != null) {
				// Events are grouped by stage; nodes without a stage id were already dropped in
				// parsing.
				if(!newJackpotEvents.jackpotEvents.ContainsKey(jackpotData.stageId)) {
					newJackpotEvents.jackpotEvents.Add(jackpotData.stageId, new List<Bingo.Deprecated.JackpotEventData>());
				}

				newJackpotEvents.jackpotEvents[jackpotData.stageId].Add(jackpotData);
			}
		}

		// Sort jackpotEvents by the number of cards required
		foreach(string key in newJackpotEvents.jackpotEvents.Keys) {
			// Ascending by cardsRequired; a missing value defaults to 99, so those events sort
			// toward the end. List.Sort is not stable, so events with equal counts may be
			// reordered.
			newJackpotEvents.jackpotEvents[key].Sort (delegate (Bingo.Deprecated.JackpotEventData x, Bingo.Deprecated.JackpotEventData y) {
				return x.cardsRequired.CompareTo(y.cardsRequired);
			});
		}
			
		newDataStore = newJackpotEvents;

		return true;
	}

	private Bingo.Deprecated.JackpotEventData ParseJackpotData(Dictionary<string,object> node) {
		Bingo.Deprecated.JackpotEventData JackpotEventData = ParseJackpotEventData(node);
		return JackpotEventData;
	}

	private Bingo.Deprecated.JackpotEventData ParseJackpotEventData(Dictionary<string, object> node) {
		Bingo.Deprecated.JackpotEventData data = DefaultJackpotEventData();
		VelrilixTimeController timeController = BingoPop.Get().m_time;
		data.stageId = node.AsString("stage_id", string.Empty);
		// A stage id is the only required field; without one the node is skipped.
		if (string.IsNullOrEmpty (data.stageId)) {
			return null;
		}

		data.maxTimeUntilJackpot = node.AsFloat ("max_time_until_jackpot", 0);
		data.payoutMultiplier = node.AsFloat ("payout_multiplier", 0);
		// Each time field gets its default twice: as the string default when the key is absent,
		// and as the second argument to StringToDateTime. The defaults are local now for the last
		// win, an hour ahead for the next bot win, and 100 days ahead for start and end.
		data.lastWinTime = timeController.StringToDateTime(node.AsString("last_win_time", DateTime.Now.ToString()), DateTime.Now);
		data.lastWinName = node.AsString ("last_win_name", string.Empty);
		data.NextBotWinTime = timeController.StringToDateTime(node.AsString ("next_bot_win_time", DateTime.Now.AddHours(1).ToString()), DateTime.Now.AddHours(1));
		data.nextBotWinName = node.AsString ("next_bot_win_name", string.Empty);

		data.eventStartTime = timeController.StringToDateTime(node.AsString ("start_at", DateTime.Now.AddDays (100).ToString()), DateTime.Now.AddDays (100));
		data.eventEndTime = timeController.StringToDateTime(node.AsString ("end_at", DateTime.Now.AddDays (100).ToString()), DateTime.Now.AddDays (100));

		// When absent, the bot win intervals default to 0 and 36000.
		data.maxBotWinInterval = node.AsFloat ("max_bot_win_interval", 36000f);
		data.minBotWinInterval = node.AsFloat ("min_bot_win_interval", 0f);
		data.winType = node.AsString ("win_type", string.Empty);
		data.reference = node.AsString ("ref", string.Empty);

		// When absent, 4 mega bingos and 99 cards are required.
		data.megaBingosRequired = node.AsInt("mega_bingos_required", 4);
		data.name = node.AsString("name", string.Empty);
		data.basePayoutMultiplier = node.AsFloat("base_payout_multiplier", 0);
		data.cardsRequired = node.AsInt("cards_required", 99);
		data.jackpotCardsUnlocked = node.AsInt("jackpot_cards_unlocked", 0);
		data.jackpotSizeOutOfBounds = false;
		return data;
	}

	protected override NetworkDataStore GenerateEmptyData () {
		return new NDJackpotEventStore ();
	}

	private Bingo.Deprecated.JackpotEventData DefaultJackpotEventData() {
		return new Bingo.Deprecated.JackpotEventData();
	}
		
	protected override bool OnQueryComplete (VelrilixRequest request, bool success, Action<NetworkDataObject, bool> onQueryCompleted) {
		// The store is fetched after the base call, so it is whatever the base handling left
		// active.
		bool success_called_in_base = base.OnQueryComplete (request, success, onQueryCompleted);

		NDJackpotEventStore data = GetActiveData () as NDJackpotEventStore;
		data.OnQueryComplete (success);

		return success_called_in_base;
	}
}
