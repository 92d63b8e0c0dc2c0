/*
 * Gates Debug, Warning and Error against one shared static minimum level and prefixes passing
 * messages with "Analog: ".
 */
using Velrilix.Core;
using UnityEngine;

namespace Velrilix.Library.Analog
{
	public class Logger
	{
		private static VelrilixLogger.LogLevel MinimumLevel;

		public Logger()
		{
		}

		public static void SetLogLevel(VelrilixLogger.LogLevel logLevel){
			MinimumLevel = logLevel;
		}

		public	static void Debug(string message){
			if (MinimumLevel > VelrilixLogger.LogLevel.Verbose)
				return;

			// Debug goes through VelrilixLogger at Info level, while Warning and Error go straight
			// to Unity's console.
			VelrilixLogger.Log (prefixMessage(message), VelrilixLogger.LogLevel.Info);
		}

		public	static void Warning(string message){
			if (MinimumLevel > VelrilixLogger.LogLevel.Info)
				return;

			UnityEngine.Debug.LogWarning (prefixMessage(message));
		}

		public	static void Error(string message){
			// Setting the minimum exactly to Warn still lets errors through; only higher levels
			// silence them.
			if (MinimumLevel > VelrilixLogger.LogLevel.Warn)
				return;

			UnityEngine.Debug.LogError (prefixMessage(message));
		}

		private static string prefixMessage(string message){
			return "Analog: " + message;
		}
	}
}
