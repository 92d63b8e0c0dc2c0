/*
 * Holds jackpot events grouped by stage id, answers lookups, pays out wins and decides when to
 * query the server again. GetWinRewardAndReportJackpot reads the pot value, stamps the winner's
 * name and time on the event, logs analytics, posts the win and returns a token Reward.
 * TryToMakeJackpotEventQuery does nothing until OnQueryComplete has run once, and after that it
 * checks at most once per QueryCheckInterval seconds of real time. OnQueryComplete marks every
 * event stale when the query failed.
 */
using System.Collections.Generic;
using System;
using Bingo.ReferenceData;
using Velrilix.Library.Analytics;
using Velrilix.Library.NetworkData;
using Velrilix.Framework.Casual;

[System.Obsolete]
public class NDJackpotEventStore : NetworkDataStore {
	/// <summary>
	/// Seconds between query checks, measured on realtimeSinceStartup.
	/// </summary>
	public static float QueryCheckInterval = 60.0f;
	/// <summary>
	/// Starts at 0, so the first check after the initial query passes at once.
	/// </summary>
	private float nextQueryTime;
	public Dictionary<string, List<Bingo.Deprecated.JackpotEventData>> jackpotEvents = new Dictionary<string,List<Bingo.Deprecated.JackpotEventData>>();
	public bool hasCompletedInitialQuery = false;

	public NDJackpotEventStore () {
	}
	
	/// <summary>
	/// Scans every stage; the first event with a matching reference is returned.
	/// </summary>
	public Bingo.Deprecated.JackpotEventData GetJackpotEventDataByReference (string reference) {
		foreach (var jackpotEventsByStage in jackpotEvents.Values)
		{
			foreach (var jackpotEvent in jackpotEventsByStage)
			{
				if (jackpotEvent.reference == reference)
					return jackpotEvent;
			}
		}

		return null;
	}

	public List<Bingo.Deprecated.JackpotEventData> GetJackpotEventsDataByStageKey (string stage) {
		List<Bingo.Deprecated.JackpotEventData> result;
		// Returns null both for an unknown stage and for an empty list, so callers need only one
		// null check.
		if (jackpotEvents.TryGetValue (stage, out result) && result.Count > 0) {
			return result;
		}
		return null;
	}

	/// <summary>
	/// Picks the event with the highest megaBingosRequired that does not exceed the count won.
	/// Events needing 2, 4 and 6 with 5 won give the 4 event; zero wins, or no event qualifying,
	/// give null. On ties the first one seen is kept.
	/// </summary>
	public Bingo.Deprecated.JackpotEventData GetJackpotDataForNumberOfJackpotsWon(IEnumerable<Bingo.Deprecated.JackpotEventData> availableJackpots, int jackpotsMegaBingoed) 
	{
		if (jackpotsMegaBingoed == 0)
		{
			return null;
		}

		Bingo.Deprecated.JackpotEventData result = null;

		foreach(Bingo.Deprecated.JackpotEventData data in availableJackpots)
		{
			if (jackpotsMegaBingoed >= data.megaBingosRequired)
			{
				if (result == null || data.megaBingosRequired > result.megaBingosRequired)
				{
					result = data;
				}
			}
		}
		return result;
	}

	public Reward GetWinRewardAndReportJackpot(Bingo.Deprecated.JackpotEventData jackpot) {
		// The pot value is read before the winner's time and name are written to the event.
		int winAmount = jackpot.GetCurrentJackpotValueAndUpdateJackpotBotWinner ();
		DateTime winTime = BingoPop.Get().m_time.UtcNow();
		jackpot.lastWinTime = winTime;
		double unixWinTime = BingoPop.Get().m_time.UnixSecondsSinceEpoch(winTime);
		
		// The guest name is the default. With Facebook connected, first name "Ann" and last name
		// "smith" give "Ann S.".
		string winnersName = "Guest " + BingoPop.Get().userController.UserID;
		if (BingoPop.Get().authenticator.IsFacebookConnected()) {
			FacebookUserData userFbInfo = BingoPop.Get().userController.facebookUserData;
			if (!string.IsNullOrEmpty(userFbInfo.firstName)) {
				winnersName = userFbInfo.firstName;
			}
			if (!string.IsNullOrEmpty(userFbInfo.lastName)) {
				winnersName += " " + char.ToUpper(userFbInfo.lastName[0]) + ".";
			}
		}

		jackpot.lastWinName = winnersName;
		
		// A single reward of winAmount tokens.
		Reward rewards = new Reward("tokens");
		rewards.SetQuantity(winAmount);
		rewards.SetNumRewards(1);
		
		AnalyticsEventLog log = BPAnalyticsLogger.Get ().Create("jackpot", "won_jackpot");
		log.EventData("stage", jackpot.stageId);
		log.EventData("current_pot", winAmount);
		log.EventData("pot_type", jackpot.winType);
		log.Send();

		// The server report uses the same win time as the event, in Unix seconds.
		ReportJackpot (jackpot, unixWinTime);
		
		return rewards;
	}
	
	public void ReportJackpot (Bingo.Deprecated.JackpotEventData jackpotEventData, double winTime) {
		var request = new Dictionary<string, object>();
		request["reference"] = jackpotEventData.reference;
		request["win_time"] = winTime;
		// facebook_id is sent only when the user has one.
		if (!string.IsNullOrEmpty(BingoPop.Get().userController.facebookId)) {
			request["facebook_id"] = BingoPop.Get().userController.facebookId;
		}
		Velrilix.Core.Web.VelrilixWebController.Get().Send(BingoPop.Get().userController.Endpoints.ReportJackpotWin, Velrilix.Core.VelrilixRequestType.POST, request);
	}

	public void TryToMakeJackpotEventQuery() {
		if (!hasCompletedInitialQuery)
		{
			return;
		}

		if (!ShouldQueryJackpotEvents())
			return;

		// The interval is reset before the scan, so even if no event is due, the next check waits
		// a full interval.
		nextQueryTime = UnityEngine.Time.realtimeSinceStartup + QueryCheckInterval;
		DateTime now = BingoPop.Get().m_time.UtcNow();
		// Loop through the data and see if we need to query
		foreach (var jackpotEventsByStage in jackpotEvents.Values)
		{
			foreach (var jackpotEvent in jackpotEventsByStage)
			{
				// The first event past its own query time triggers one query of the whole jackpot
				// source, then scanning stops.
				if (now > jackpotEvent.nextQueryTime)
				{
					NDJackpotEvents jackpotEventsSource = BingoPop.Get().networkDataController.GetDataSource(NetworkDataObjectReference.JackpotEvents) as NDJackpotEvents;
					jackpotEventsSource.QueryServer(null);
					return;
				}
			}
		}
	}

	public bool ShouldQueryJackpotEvents()
	{
		return UnityEngine.Time.realtimeSinceStartup >= nextQueryTime;
	}

	public void LoadContent()
	{
	}

	/// <summary>
	/// Enables TryToMakeJackpotEventQuery. A failed query marks all current events stale, and a
	/// successful one clears the flag.
	/// </summary>
	public void OnQueryComplete(bool success) {
		hasCompletedInitialQuery = true;
		SetJackpotStale(!success);
	}

	private void SetJackpotStale(bool isStale) {
		foreach (var jackpotEventsByStage in jackpotEvents.Values)
		{
			foreach (var jackpotEvent in jackpotEventsByStage)
			{
				jackpotEvent.isStale = isStale;
			}
		}
	}
}
