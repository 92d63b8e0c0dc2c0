/*
 * Crash signal event passing crash time and stack trace to its base.
 */
using System;
using Velrilix.Library.Analog.Events;

namespace Bingo.Analytics.Restricted
{
	public class BPAppCrashSignal : AppCrashSignal
	{
		public BPAppCrashSignal (DateTime crashDateTime, string stackTrace) : base (crashDateTime, stackTrace)
		{
		}
	}
}
