using System;
using UnityEngine;
using Velrilix.Framework.Casual;

/// <summary>
/// A wrapper for BP's time to integrate into analogs analytics system
/// </summary>
public class BPAnalogTime : Velrilix.Library.Analog.AnalogTime
{
	public BPAnalogTime()
	{
	}

	/// <summary>
	/// Uses system UTC until the BingoPop instance exists, then the game's own clock.
	/// </summary>
	public override DateTime GetDateTime()
	{
		if (BingoPop.Get() == null)
		{
			return System.DateTime.UtcNow;
		}
		else
		{
			return BingoPop.Get().m_time.UtcNow();
		}
	}
}
