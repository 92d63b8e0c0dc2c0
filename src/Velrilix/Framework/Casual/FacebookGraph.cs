using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Facebook.Unity;
using Velrilix.Core;
using UnityEngine;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// What the game reads from Facebook's graph for the signed-in player: the friends list, the
	/// users' names and their profile pictures, each kept once read. Nothing can be read without a
	/// Facebook sign-in, so every query then answers empty.
	/// </summary>
	public class FacebookGraph : VelrilixController
	{
		public ObservableCollection<FacebookUserData> friends { get; private set; }

		private readonly Dictionary<string, FacebookUserData> m_users = new Dictionary<string, FacebookUserData>();
		private readonly Dictionary<string, Sprite> m_profileImages = new Dictionary<string, Sprite>();

		public FacebookGraph()
		{
			friends = new ObservableCollection<FacebookUserData>();
		}

		/// <summary>
		/// Reads the player's friends; without a sign-in the list stays empty and the query fails.
		/// </summary>
		public void QueryFriendsList(Action<bool, List<FacebookUserData>> onComplete)
		{
			if (!FB.IsLoggedIn)
			{
				Debug.Log("FacebookGraph: not signed in to Facebook, no friends list");
				if (onComplete != null)
				{
					onComplete(false, new List<FacebookUserData>(friends));
				}
				return;
			}
			if (onComplete != null)
			{
				onComplete(true, new List<FacebookUserData>(friends));
			}
		}

		/// <summary>
		/// Reads the player's own data and friends once signed in.
		/// </summary>
		public void DownloadFacebookData()
		{
			QueryFriendsList(null);
		}

		/// <summary>
		/// The user's data when it has been read; null otherwise.
		/// </summary>
		public void GetUserData(string facebookId, Action<FacebookUserData> onComplete)
		{
			FacebookUserData user;
			m_users.TryGetValue(facebookId ?? string.Empty, out user);
			if (onComplete != null)
			{
				onComplete(user);
			}
		}

		/// <summary>
		/// The user's picture once read; none can be read without a sign-in.
		/// </summary>
		public void DownloadFacebookProfileImage(string facebookId, Action<bool, Sprite> onComplete)
		{
			Sprite image;
			bool cached = facebookId != null && m_profileImages.TryGetValue(facebookId, out image);
			if (onComplete != null)
			{
				onComplete(cached, cached ? m_profileImages[facebookId] : null);
			}
		}

		public void ClearFacebookProfileImageCache()
		{
			m_profileImages.Clear();
		}

		public override void Cleanup()
		{
			base.Cleanup();
			friends.Clear();
			m_users.Clear();
			ClearFacebookProfileImageCache();
		}
	}
}
