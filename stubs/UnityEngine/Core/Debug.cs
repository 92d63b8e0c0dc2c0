// Stands in for the Unity engine: Debug (log to the console), its logger, and the log types.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		bool IsLogTypeAllowed(LogType logType);
		void Log(LogType logType, object message);
		void Log(object message);
		void Log(string tag, object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
		void LogException(Exception exception);
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler)
		{
			this.logHandler = logHandler;
			logEnabled = true;
			filterLogType = LogType.Log;
		}

		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; }
		public LogType filterLogType { get; set; }

		// As Unity: an exception always passes; other types up to the filter (Error < Assert < Warning < Log).
		public bool IsLogTypeAllowed(LogType logType)
		{
			return logEnabled && (logType == LogType.Exception || (filterLogType != LogType.Exception && logType <= filterLogType));
		}

		public void Log(LogType logType, object message)
		{
			if (IsLogTypeAllowed(logType))
			{
				logHandler.LogFormat(logType, null, "{0}", Debug.Text(message));
			}
		}

		public void Log(object message)
		{
			Log(LogType.Log, message);
		}

		public void Log(string tag, object message)
		{
			Log(LogType.Log, tag + ": " + Debug.Text(message));
		}

		public void LogWarning(string tag, object message)
		{
			Log(LogType.Warning, tag + ": " + Debug.Text(message));
		}

		public void LogError(string tag, object message)
		{
			Log(LogType.Error, tag + ": " + Debug.Text(message));
		}

		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			if (IsLogTypeAllowed(logType))
			{
				logHandler.LogFormat(logType, context, format, args);
			}
		}

		public void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		public void LogException(Exception exception, Object context)
		{
			if (logEnabled)
			{
				logHandler.LogException(exception, context);
			}
		}
	}

	// Writes log lines to the console and hands them to Application.logMessageReceived.
	internal class ConsoleLogHandler : ILogHandler
	{
		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			string message = args == null || args.Length == 0 ? format : string.Format(format, args);
			Write(logType, message, "");
		}

		public void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static void Write(LogType logType, string message, string stackTrace)
		{
			string prefix = logType == LogType.Log ? "" : "[" + logType + "] ";
			Console.WriteLine(prefix + message + (stackTrace.Length > 0 ? Environment.NewLine + stackTrace : ""));
			Application.RaiseLogMessage(message, stackTrace, logType);
		}
	}

	public static class Debug
	{
		static readonly ILogger s_logger = new Logger(new ConsoleLogHandler());

		public static ILogger unityLogger
		{
			get { return s_logger; }
		}

		public static ILogger logger
		{
			get { return s_logger; }
		}

		// A release player: not a development build.
		public static bool isDebugBuild
		{
			// Fixed at false in every case, even where Unity, as in the editor, gives true.
			get { return false; }
		}

		internal static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			s_logger.Log(LogType.Log, message);
		}

		public static void Log(object message, Object context)
		{
			// The context argument is dropped here, so the message reaches the logger with none;
			// Unity passes it on to the logger as the entry's context.
			s_logger.Log(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			s_logger.Log(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			// As above, the context is dropped, where Unity passes it to the logger.
			s_logger.Log(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			s_logger.Log(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			s_logger.LogException(exception, null);
		}
	}
}
