/*
 * Match start event passing the match id to its base.
 */
using System;
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPMatchStart : MatchStart
	{
		public BPMatchStart (Guid matchID) : base (matchID)
		{
		}
	}
}
