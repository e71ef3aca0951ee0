// Stands in for UnityEngine.Time: the frame clock that Engine.Step advances.
namespace UnityEngine
{
	public static partial class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			// The stub applies no cap here, unlike Unity, which keeps deltaTime at or below
			// Time.maximumDeltaTime, so one long step passes its whole length into deltaTime and
			// time.
			deltaTime = dt * timeScale;
			unscaledTime += dt;
			time += deltaTime;
			frameCount++;
		}
	}
}
