// Stand-in for UnityEngine.Time: game time advanced by Host.Step in fixed steps.

namespace UnityEngine
{
	/// <summary>
	/// Frame timing; each Host.Step advances it by one fixed frame.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float realtimeSinceStartup { get; private set; }

		public static int frameCount { get; private set; }

		public static float timeScale { get; set; } = 1f;

		public static int captureFramerate { get; set; }

		internal static void Advance(float frameTime)
		{
			frameCount++;
			deltaTime = frameTime * timeScale;
			time += deltaTime;
			realtimeSinceStartup += frameTime;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			captureFramerate = 0;
		}
	}
}
