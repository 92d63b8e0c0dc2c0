using UnityEngine;

namespace Velrilix.Library.Profiling
{
	/// <summary>
	/// Marks the end of a profiled stage in the log, with the time since the game started.
	/// </summary>
	public class VelrilixProfiler
	{
		public static void Stop(string stage)
		{
			Debug.Log("VelrilixProfiler: " + stage + " done at " + Time.realtimeSinceStartup.ToString("F3") + " s");
		}
	}
}
