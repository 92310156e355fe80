// Stand-in for UnityEngine: Time, simulated: every frame advances a fixed step (1/60 s).
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 60f;
		static double msTime;
		static double msRealTime;

		public static float time { get { return (float)msTime; } }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Same as deltaTime here; Unity's is a smoothed average over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return Step; } }
		public static float fixedDeltaTime { get; set; } = Step;
		public static float realtimeSinceStartup { get { return (float)msRealTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Step * timeScale;
			msTime += deltaTime;
			msRealTime += Step;
		}

		internal static void Reset()
		{
			msTime = 0.0;
			msRealTime = 0.0;
			deltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = Step;
		}
	}
}
