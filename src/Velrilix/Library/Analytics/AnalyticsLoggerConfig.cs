/*
 * Supplies a remote logging address and reports whether it is non-empty.
 */
using UnityEngine;

namespace Velrilix.Library.Analytics
{
		public abstract class AnalyticsLoggerConfig
		{
			protected AnalyticsLoggerConfig() { }
			public bool isValid()
			{
				return RemoteUrl != string.Empty;
			}
			public abstract string RemoteUrl {get;}
		}
}
