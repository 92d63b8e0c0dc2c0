/*
 * Times named sections in debug builds only: Start creates and starts a stopwatch for a name, and
 * Stop logs the elapsed milliseconds and discards that stopwatch. A second Start for a name that
 * is already running is ignored, which keeps the first start time. A Stop without a matching Start
 * does nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class BPProfiler
{
	private static Dictionary<string, Stopwatch> functionTimers = new Dictionary<string, Stopwatch>();

	public static void Start(string functionName)
	{
		if (Debug.isDebugBuild && !functionTimers.ContainsKey(functionName))
		{
			Stopwatch stopwatch = new Stopwatch();
			functionTimers.Add(functionName, stopwatch);
			stopwatch.Start();
		}
	}

	public static void Stop(string functionName)
	{
		if (Debug.isDebugBuild && functionTimers.ContainsKey(functionName))
		{
			Stopwatch stopwatch = functionTimers[functionName];
			stopwatch.Stop();
			Debug.Log("PROFILER: " + functionName + "\t" + stopwatch.ElapsedMilliseconds + "ms");
			functionTimers.Remove(functionName);
		}
	}
}
