// Stands in for the Facebook SDK for Unity (Facebook.Unity): Init completes at once and calls back, nobody is
// ever logged in (a login answers cancelled, with no access token), app requests and shares answer an error,
// and app events and log-out do nothing.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public class AccessToken
	{
		/// <summary>
		/// Nothing in this stub assigns it, so it stays null; the real SDK sets it after a
		/// successful login.
		/// </summary>
		public static AccessToken CurrentAccessToken { get; private set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IShareResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	class Result : ILoginResult, IShareResult, IAppRequestResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public AccessToken AccessToken { get; private set; }
		public IEnumerable<string> To { get; private set; }

		public static Result Failed(string error)
		{
			return new Result { Error = error, RawResult = JsonConvert.SerializeObject(new Dictionary<string, object> { { "error", error } }) };
		}

		public static Result Cancel()
		{
			return new Result { Cancelled = true, RawResult = JsonConvert.SerializeObject(new Dictionary<string, object> { { "cancelled", true } }) };
		}
	}

	public static class FB
	{
		const string NoFacebook = "Facebook is not available";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		/// <summary>
		/// The permissions are ignored here, whereas the real SDK asks the user for them in its
		/// login flow.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
		{
			UnityEngine.Debug.Log("FB: no Facebook sign-in here; the login is cancelled");
			if (callback != null)
			{
				callback(Result.Cancel());
			}
		}

		public static void LogOut()
		{
		}

		public static void LogAppEvent(string logEvent)
		{
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, Action<IAppRequestResult> callback)
		{
			if (callback != null)
			{
				callback(Result.Failed(NoFacebook));
			}
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IShareResult> callback)
		{
			if (callback != null)
			{
				callback(Result.Failed(NoFacebook));
			}
		}
	}
}
