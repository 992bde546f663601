// Part of the Unity engine stand-in: Time (the clock of EngineLoop's fixed-step frames).
namespace UnityEngine
{
	public static class Time
	{
		private static float scale = 1f;

		public static float time { get { return (float)EngineLoop.time; } }
		public static float deltaTime { get { return EngineLoop.deltaTime; } }
		public static float unscaledTime { get { return (float)EngineLoop.unscaledTime; } }
		public static float unscaledDeltaTime { get { return EngineLoop.frameCount == 0 ? 0f : EngineLoop.StepSeconds; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get { return EngineLoop.StepSeconds; } set { } }
		public static float fixedTime { get { return time; } }
		public static float timeSinceLevelLoad { get { return time; } }
		// real time in the player's sense: the unscaled time of the frames run so far (frames are not paced)
		public static float realtimeSinceStartup { get { return (float)EngineLoop.unscaledTime; } }
		public static int frameCount { get { return EngineLoop.frameCount; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
	}
}
