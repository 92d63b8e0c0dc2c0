// Stands in for the Unity engine: Time, driven by EngineLoop's fixed frame step.
namespace UnityEngine
{
	public static class Time
	{
		static float s_time;
		static float s_unscaledTime;
		static float s_deltaTime;
		static float s_levelLoadTime;
		static int s_frameCount;

		public static float timeScale = 1f;

		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		/// <summary>
		/// Advances only by the frame step in Advance, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
		public static float fixedTime { get { return s_time; } }
		public static int frameCount { get { return s_frameCount; } }

		// The frame step: EngineLoop.FixedDeltaTime.
		public static float fixedDeltaTime
		{
			get { return EngineLoop.FixedDeltaTime; }
			set { EngineLoop.FixedDeltaTime = value; }
		}

		internal static void Advance(float step)
		{
			s_frameCount++;
			s_unscaledTime += step;
			s_deltaTime = step * timeScale;
			s_time += s_deltaTime;
		}

		internal static void LevelLoaded()
		{
			s_levelLoadTime = s_time;
		}

		internal static void ResetTime()
		{
			s_time = 0f;
			s_unscaledTime = 0f;
			s_deltaTime = 0f;
			s_levelLoadTime = 0f;
			s_frameCount = 0;
			timeScale = 1f;
		}
	}
}
