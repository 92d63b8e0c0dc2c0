/*
 * Sends Warn messages to Unity's warning log and sends Verbose and Info messages alike to the
 * plain log.
 */
using UnityEngine;

namespace Velrilix.Core
{
	public static class VelrilixLogger
	{
		public enum LogLevel
		{
			Verbose,
			Info,
			Warn
		}

		public static void Log(string message, LogLevel level)
		{
			if (level == LogLevel.Warn)
			{
				Debug.LogWarning(message);
			}
			else
			{
				Debug.Log(message);
			}
		}
	}
}
