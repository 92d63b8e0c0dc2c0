/*
 * Crash recovery event passing crash time and last scene view to its base.
 */
using System;
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPAppCrashRecovery : AppCrashRecovery
	{
		public BPAppCrashRecovery (DateTime crashDateTime, string lastSceneView) : base (crashDateTime, lastSceneView)
		{
		}
	}
}
