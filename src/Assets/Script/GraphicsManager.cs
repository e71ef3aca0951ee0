/*
 * Counts frames over a requested duration and, if the average is 23 fps or lower, turns off the 60
 * fps option and reapplies quality settings.
 */
using UnityEngine;

public class GraphicsManager : Singleton< GraphicsManager > {
	int framesAccumulated = 0;

	float timer = 0.0f;
	float testDuration;

	void Update() {
		if (timer > 0) {
			timer -= Time.deltaTime;

			framesAccumulated++;

			if (timer <= 0) {
				OnEndOfTesting();
			}
		}
	}

	public void TakeFPS(float testDuration) {
		framesAccumulated = 0;
		// A duration of zero or less never starts the count.
		timer = testDuration;
		this.testDuration = testDuration;
	}

	void OnEndOfTesting() {
		// For example, 100 frames over 5 seconds gives 20 fps, which triggers the downgrade.
		float fps = framesAccumulated / testDuration;

		print("GraphicsManager - avg frames:" + fps);

		if (fps <= 23) {
			print("GraphicsManager - change graphics settings");

			Singleton<GameSettings>.Instance.data.options.fps60 = false;

			Singleton<GameSettings>.Instance.SetQualitySettings(Singleton<GameSettings>.Instance.data.options.fps60);
		}
	}
}
