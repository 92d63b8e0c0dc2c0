using System;
using System.Collections.Generic;
using UnityEngine;
using Velrilix.Core;
using Velrilix.Library.VelrilixTime;
using Velrilix.Library.Web;

namespace Velrilix.Framework.Casual
{
	/// <summary>
	/// Knows whether the game is online: the device's reachability, and whether the last status ping or
	/// request reached the server. While offline it pings again every few seconds, and tells
	/// statusObservers when the status changes.
	/// </summary>
	public class NetworkStatusCentre : VelrilixController
	{
		public Action<bool> statusObservers;

		private VelrilixTimeController m_time;
		private bool m_bServerReachable = true;
		private bool m_bPinging;
		private float m_secondsSinceCheck;

		public NetworkStatusCentre(VelrilixTimeController time)
		{
			m_time = time;
		}

		public bool GetNetworkReachability()
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}

		public bool IsNetworkAvailable()
		{
			return m_bServerReachable && GetNetworkReachability();
		}

		public bool IsOnlineAndTimeValid()
		{
			return IsNetworkAvailable() && m_time.IsTimeAccurate();
		}

		/// <summary>
		/// Pings the network status URL; onComplete gets whether it answered.
		/// </summary>
		public void VerifyConnectionWithStatusPing(Action<bool> onComplete)
		{
			m_bPinging = true;
			ResetTimer();
			VelrilixWebController.Get().Send(VelrilixWebController.Get().Config.NetworkStatusUrl, VelrilixRequestType.GET, null, (bool success, VelrilixRequest request) =>
			{
				m_bPinging = false;
				SetServerReachable(success);
				if (onComplete != null)
				{
					onComplete(success);
				}
			});
		}

		public void ReportSuccessfulRequest()
		{
			SetServerReachable(true);
			ResetTimer();
		}

		public void ResetTimer()
		{
			m_secondsSinceCheck = 0;
		}

		public override void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if (!GetNetworkReachability())
			{
				SetServerReachable(false);
				return;
			}

			m_secondsSinceCheck += deltaTime;
			if (!m_bServerReachable && !m_bPinging && m_secondsSinceCheck >= VelrilixWebController.Get().Config.SecondsBetweenAttempts)
			{
				VerifyConnectionWithStatusPing(null);
			}
		}

		private void SetServerReachable(bool reachable)
		{
			if (reachable == m_bServerReachable)
			{
				return;
			}
			m_bServerReachable = reachable;
			if (statusObservers != null)
			{
				statusObservers(IsNetworkAvailable());
			}
		}
	}
}
