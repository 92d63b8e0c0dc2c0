/*
 * Holds the game, environment, build and player values that go out with analytics events, and
 * flattens them into one dictionary in ToDictionary. Both constructors set every value once; the
 * shorter one passes null for the four device ids and an empty A/B test map. The device ids and
 * player values are virtual so a subclass can supply live readings. ToDictionary prefers those
 * readings and falls back to the ids given at construction.
 */
using System.Collections.Generic;
using Velrilix.Library.Analog.Events.Base.App;

namespace Velrilix.Library.Analog
{
	/// <summary>
	/// What every analytics event of the running game carries about the player and the device.
	/// The game's context reads the live values by overriding these properties.
	/// </summary>
	public class RuntimeContext
	{
		public GameName game { get; private set; }
		public EnvironmentName environment { get; private set; }
		public string appVersion { get; private set; }
		public string userAgent { get; private set; }
		public string localeIdentifier { get; private set; }

		/// <summary>
		/// Extra key/value pairs for events. ToDictionary copies them first, so any fixed key
		/// written after it, such as "level", replaces an entry of the same name.
		/// </summary>
		public virtual Dictionary<string, object> context { get; protected set; }
		/// <summary>
		/// These getters have no body and are never assigned here, so in this class they return
		/// null and ToDictionary sends the matching m_ field instead. An override that returns a
		/// non-null value takes precedence.
		/// </summary>
		public virtual string adid { get; }
		public virtual string idfa { get; }
		public virtual string ifv { get; }
		public virtual string android_id { get; }
		public virtual string userId { get; set; }
		public virtual int level { get; set; }
		public virtual long xp { get; set; }
		public virtual long softCurrency { get; set; }
		public virtual long hardCurrency { get; set; }
		public virtual bool isOnline { get; set; }
		public virtual Dictionary<string, string> abTests { get; set; }

		private readonly string m_adid;
		private readonly string m_idfa;
		private readonly string m_ifv;
		private readonly string m_androidID;

		public RuntimeContext(GameName game, EnvironmentName environment, string userId, string appVersion, int level, long xp, long softCurrency, long hardCurrency, string userAgent, string localeIdentifier)
			: this(game, environment, userId, appVersion, level, xp, softCurrency, hardCurrency, userAgent, localeIdentifier, null, null, null, null, new Dictionary<string, string>())
		{
		}

		public RuntimeContext(GameName game, EnvironmentName environment, string userId, string appVersion, int level, long xp, long softCurrency, long hardCurrency, string userAgent, string localeIdentifier, string adid, string idfa, string ifv, string androidID, Dictionary<string, string> abTests)
		{
			this.game = game;
			this.environment = environment;
			this.appVersion = appVersion;
			this.userAgent = userAgent;
			this.localeIdentifier = localeIdentifier;
			this.userId = userId;
			this.level = level;
			this.xp = xp;
			this.softCurrency = softCurrency;
			this.hardCurrency = hardCurrency;
			this.abTests = abTests;
			m_adid = adid;
			m_idfa = idfa;
			m_ifv = ifv;
			m_androidID = androidID;
			context = new Dictionary<string, object>();
		}

		/// <summary>
		/// The values as sent with an event.
		/// </summary>
		public Dictionary<string, object> ToDictionary()
		{
			// A null context, which a subclass can set, gives an empty start. Copying into a new
			// dictionary keeps the writes below from changing the context map itself.
			Dictionary<string, object> values = new Dictionary<string, object>(context != null ? context : new Dictionary<string, object>());
			values["game"] = game.ToString();
			values["environment"] = environment.ToString();
			values["app_version"] = appVersion;
			values["user_agent"] = userAgent;
			values["locale"] = localeIdentifier;
			values["user_id"] = userId;
			values["level"] = level;
			values["xp"] = xp;
			values["soft_currency"] = softCurrency;
			values["hard_currency"] = hardCurrency;
			values["is_online"] = isOnline;
			// For example, an override of adid that returns null sends the adid passed to the
			// constructor; one that returns a value sends that value.
			values["adid"] = adid != null ? adid : m_adid;
			values["idfa"] = idfa != null ? idfa : m_idfa;
			values["ifv"] = ifv != null ? ifv : m_ifv;
			values["android_id"] = android_id != null ? android_id : m_androidID;
			values["ab_tests"] = abTests;
			return values;
		}
	}
}
