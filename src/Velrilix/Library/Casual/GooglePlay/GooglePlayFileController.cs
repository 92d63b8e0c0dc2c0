using Newtonsoft.Json;
using UnityEngine;

namespace Velrilix.Library.Casual.GooglePlay
{
	/// <summary>
	/// The age gate's GooglePlayDataStore (tries, time of the first try, over-18 flag), kept in PlayerPrefs as JSON.
	/// </summary>
	public class GooglePlayFileController
	{
		private const string DataStoreKey = "GooglePlayDataStore";

		public double GetTimeFirstSeen()
		{
			return Load().timeSeen;
		}

		public bool HasSeenAgeGateOnce()
		{
			return Load().triedSetAgeOnce;
		}

		public bool HasSeenAgeGateTwice()
		{
			return Load().triedSetAgeTwice;
		}

		public void ResetTriedSetAgeStates()
		{
			GooglePlayDataStore dataStore = Load();
			dataStore.triedSetAgeOnce = dataStore.triedSetAgeTwice = false;
			dataStore.timeSeen = 0;
			Save(dataStore);
		}

		public void SetIsOver18()
		{
			GooglePlayDataStore dataStore = Load();
			dataStore.confirmedOver18 = true;
			Save(dataStore);
		}

		/// <summary>
		/// Counts a submitted age: the first try records its time, the second marks the gate as tried twice.
		/// </summary>
		public void IncrementTriedSetAge()
		{
			GooglePlayDataStore dataStore = Load();
			if (!dataStore.triedSetAgeOnce)
			{
				dataStore.triedSetAgeOnce = true;
				dataStore.timeSeen = BingoPop.Get().m_time.UnixSecondsSinceEpoch();
			}
			else
			{
				dataStore.triedSetAgeTwice = true;
			}
			Save(dataStore);
		}

		private GooglePlayDataStore Load()
		{
			return JsonConvert.DeserializeObject<GooglePlayDataStore>(PlayerPrefs.GetString(DataStoreKey, "{}"));
		}

		private void Save(GooglePlayDataStore dataStore)
		{
			PlayerPrefs.SetString(DataStoreKey, JsonConvert.SerializeObject(dataStore));
			PlayerPrefs.Save();
		}
	}
}
