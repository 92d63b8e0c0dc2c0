/*
 * Feeds analytics context from live game state instead of the values handed to the base
 * constructor. The user id comes from the user controller; level, XP and currencies from the
 * inventory; online status from the network status centre; device identifiers from a Device
 * instance. Each getter falls back to an empty string, zero or false when its source is null, and
 * inventory values fall back to zero until the inventory reports ready. Setters are empty, so
 * every read reflects current state.
 */
using System;
using System.Collections.Generic;
using Velrilix.Core;
using Velrilix.Library.Analog;

/// <summary>
/// A wrapper for a device context which determines the velrilixDevice info
/// </summary>
public class BPAnalogContext : RuntimeContext
{
	/// <summary>
	/// Returned by abTests; nothing in this class fills it.
	/// </summary>
	private Dictionary<string, string> abOverride = new Dictionary<string, string>();
	private Dictionary<string, object> contextOverride = new Dictionary<string, object>();
	private UserController bingoUser;
	private BPInventoryController bingoInventory;
	private Velrilix.Framework.Casual.NetworkStatusCentre bingoNetworkStatusCentre;
	private Device velrilixDevice = new Device();

	public BPAnalogContext(UserController userController, BPInventoryController inventory, Velrilix.Framework.Casual.NetworkStatusCentre networkStatusCentre, Velrilix.Library.Analog.Events.Base.App.GameName game, Velrilix.Library.Analog.Events.Base.App.EnvironmentName environment, string user_id, string app_version, int level, long xp, long soft_currency, long hard_currency, string user_agent, string locale_identifier, string adid, string idfa, string ifv, string androidID) : base(game, environment, user_id, app_version, level, xp, soft_currency, hard_currency, user_agent, locale_identifier, adid, idfa, ifv, androidID, new Dictionary<string, string>())
	{
		velrilixDevice = new Device();
		bingoInventory = inventory;
		bingoUser = userController;
		bingoNetworkStatusCentre = networkStatusCentre;
	}

	public override Dictionary<string, object> context 
	{
		get
		{
			return contextOverride;
		}

		// Assignments are discarded, so context always returns contextOverride.
		protected set {}
	}

	/// <summary>
	/// Returns the identifier stored under id, or null when the key is absent or its value is null.
	/// Any exception, such as one from a null dictionary, is logged and also yields null.
	/// </summary>
	private string getDeviceIdendifier(Dictionary<string, string> ids, string id)
	{
		string identifier = null;
		try
		{
			if (ids.ContainsKey(id) && ids[id] != null)
			{
				identifier = ids[id];
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log(e);
		}

		return identifier;
	}

	public override string adid
	{
		get
		{
			return getDeviceIdendifier(velrilixDevice.Identifiers, "adid");
		}
	}

	public override string idfa
	{
		get
		{
			return getDeviceIdendifier(velrilixDevice.Identifiers, "idfa");
		}
	}

	public override string ifv
	{
		get
		{
			return getDeviceIdendifier(velrilixDevice.Identifiers, "ifv");
		}
	}

	public override string android_id
	{
		get
		{
			return getDeviceIdendifier(velrilixDevice.Identifiers, "android_id");
		}
	}

	public override string userId {
		get {
			if(bingoUser == null)
			{
				return string.Empty;
			}
			else
			{
				return bingoUser.UserID;
			}
		}
		set {}
	}

	public override int level {
		get
		{
			// Events logged before the inventory is ready report level 0.
			if(bingoInventory == null || !bingoInventory.IsReadyForUse())
			{
				return 0;
			}
			return bingoInventory.Level;
		}
		set {}
	}
	public override long xp
	{
		get
		{
			if(bingoInventory == null || !bingoInventory.IsReadyForUse())
			{
				return 0;
			}
			return bingoInventory.Xp;
		}
		set {}
	}
	public override long softCurrency
	{
		get
		{
			if(bingoInventory == null || !bingoInventory.IsReadyForUse())
			{
				return 0;
			}
			return bingoInventory.Coins;
		}
		set {}
	}
	public override long hardCurrency
	{
		get
		{
			if(bingoInventory == null || !bingoInventory.IsReadyForUse())
			{
				return 0; 
			}
			return bingoInventory.Tokens;
		}
		set {}
	}
	public override bool isOnline
	{
		get
		{
			// Reports offline when no network status centre was supplied.
			if(bingoNetworkStatusCentre == null)
			{
				return false;
			}
			return bingoNetworkStatusCentre.IsNetworkAvailable();
		}
		set {}
	}

	public override Dictionary<string, string> abTests
	{
		get
		{
			return abOverride;
		}
		set{}
	}
}
