/// <summary>
/// Global pause flag; SetDefault starts it paused.
/// </summary>
public static class GameStateManager {
	static bool mIsPaused;

	public static bool isPaused {
		get {
			return mIsPaused;
		}

		set {
			mIsPaused = value;
		}
	}

	public static void SetDefault() {
		isPaused = true;
	}
};
