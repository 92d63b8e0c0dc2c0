/*
 * Match end event passing the match id to its base.
 */
using System;
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPMatchEnd : MatchEnd
	{
		public BPMatchEnd (Guid matchId) : base (matchId)
		{
		}
	}
}
