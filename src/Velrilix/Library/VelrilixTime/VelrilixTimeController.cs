using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.Web;

namespace Velrilix.Library.VelrilixTime
{
	/// <summary>
	/// The game's clock: UTC now, corrected by the server's time once a login or a time ping has told
	/// it, plus conversions to and from Unix time and the display formats of time spans.
	/// </summary>
	public class VelrilixTimeController : VelrilixController
	{
		public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public DateTime lastPauseDate = DateTime.UtcNow;
		/// <summary>Seconds of pause after which the server time is asked again.</summary>
		public double minPauseTimeToQuery = 60;

		private TimeSpan m_serverOffset = TimeSpan.Zero;
		private bool m_bTimeAccurate;

		/// <summary>
		/// Sets the clock from a server time (Unix seconds) that came back between sentTime and
		/// receivedTime (seconds since startup); the server is taken to have answered halfway.
		/// </summary>
		public void Configure(float sentTime, float receivedTime, int serverTime)
		{
			DateTime serverNow = Epoch.AddSeconds(serverTime + (receivedTime - sentTime) / 2.0);
			m_serverOffset = serverNow - DateTime.UtcNow;
			m_bTimeAccurate = true;
		}

		public bool IsTimeAccurate()
		{
			return m_bTimeAccurate;
		}

		/// <summary>
		/// Asks the server for its time (reply {"time": unix seconds}) and sets the clock from it.
		/// </summary>
		public void PingServerForTime(string path)
		{
			float sentTime = Time.realtimeSinceStartup;
			VelrilixWebController.Get().Send(path, VelrilixRequestType.GET, new Dictionary<string, object>(), (bool success, VelrilixRequest request) =>
			{
				Dictionary<string, object> reply = request.json as Dictionary<string, object>;
				if (success && reply != null && reply.ContainsKey("time"))
				{
					Configure(sentTime, Time.realtimeSinceStartup, Convert.ToInt32(reply["time"]));
				}
				else
				{
					UnityEngine.Debug.Log("VelrilixTimeController: server time request failed " + request.Error);
				}
			}, null, true);
		}

		public DateTime UtcNow()
		{
			return DateTime.UtcNow + m_serverOffset;
		}

		public double UnixSecondsSinceEpoch()
		{
			return UnixSecondsSinceEpoch(UtcNow());
		}

		public double UnixSecondsSinceEpoch(DateTime time)
		{
			return (time.ToUniversalTime() - Epoch).TotalSeconds;
		}

		public long UnixMillisecondsSinceEpoch()
		{
			return UnixMillisecondsSinceEpoch(UtcNow());
		}

		public long UnixMillisecondsSinceEpoch(DateTime time)
		{
			return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
		}

		public DateTime UnixSecondsSinceEpochToDateTime(double seconds)
		{
			return Epoch.AddSeconds(seconds);
		}

		public TimeSpan SecondsToTimeSpan(double seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}

		/// <summary>
		/// Reads a time given as Unix seconds or as a date string (taken as UTC); defaultValue when it is
		/// neither.
		/// </summary>
		public DateTime StringToDateTime(string value, DateTime defaultValue)
		{
			double seconds;
			if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				return UnixSecondsSinceEpochToDateTime(seconds);
			}
			DateTime result;
			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
			{
				return result;
			}
			return defaultValue;
		}

		public virtual string TimeSpanToDaysHoursString(TimeSpan span)
		{
			return string.Format("{0:00}d {1:00}h", (int)span.TotalDays, span.Hours);
		}

		public virtual string TimeSpanToHoursMinutesSecondsString(TimeSpan span)
		{
			return string.Format("{0:00}h {1:00}m {2:00}s", (int)span.TotalHours, span.Minutes, span.Seconds);
		}

		public virtual string TimeSpanToMinutesSecondsString(TimeSpan span)
		{
			return string.Format("{0:00}m {1:00}s", (int)span.TotalMinutes, span.Seconds);
		}

		public virtual string TimeSpanToHoursMinutesString(TimeSpan span)
		{
			return string.Format("{0:00}h {1:00}m", (int)span.TotalHours, span.Minutes);
		}
	}
}
