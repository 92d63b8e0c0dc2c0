using System;
using System.Collections;
using UnityEngine;

namespace Velrilix.Core
{
	/// <summary>
	/// Calls an action once after a delay in seconds of game time.
	/// </summary>
	public static class VelrilixTimer
	{
		public static void SetTimeout(float seconds, Action action)
		{
			VelrilixSubroutineController.StartCoroutine(RunAfter(seconds, action));
		}

		private static IEnumerator RunAfter(float seconds, Action action)
		{
			yield return new WaitForSeconds(seconds);
			action();
		}
	}
}
