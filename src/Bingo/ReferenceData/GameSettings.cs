/*
 * Reads string settings from the data store's game settings depot and parses them into ints or
 * floats. It falls back to the caller's default when the depot is not loaded yet, the setting is
 * missing, or the text does not parse.
 */
using System;
using System.Globalization;
using UnityEngine;
using Velrilix.Library.ReferenceData;

namespace Bingo.ReferenceData
{
	public class GameSettings : DepotController
	{
		public GameSettings(BPDataStoreController controller) : base(controller)
		{}

		DepotEntity<RDGameSetting> m_GameSettings {get{return ((BPDataStoreController)m_dataStoreController).Data.M25_GameSettings;}}

		//getters
		public string GetString(string reference)
		{
			if(m_GameSettings == null)
			{
				UnityEngine.Debug.Log("GameSetting: " + reference + " Accessed too early!");
				return null;
			}

			var gameSetting = m_GameSettings.Get(reference);
			if(gameSetting != null)
				return gameSetting.value;
			return null;
		}
		
		public int GetInt(string reference, int defaultValue)
		{
			var value = 0;
			if(Int32.TryParse(GetString(reference), out value))
				return value;
			return defaultValue;
		}
		
		public float GetFloat(string reference, float defaultValue)
		{
			var value = 0f;
			// Invariant culture makes "1.5" parse the same under any device locale.
			if(Single.TryParse(GetString(reference), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
				return value;
			return defaultValue;
		}
	}
}
