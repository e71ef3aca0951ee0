/*
 * Test helpers that step the engine through a span of time and make named UI objects.
 */
using UnityEngine;

static class Frames
{
	public static void Run(float seconds, float step = 0.1f)
	{
		// Rounds to whole steps, so 0.25 s at a 0.1 step runs 2 steps.
		int n = Mathf.RoundToInt(seconds / step);
		for (int i = 0; i < n; i++) Engine.Step(step);
	}

	public static RectTransform Rect(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return (RectTransform)go.transform;
	}
}
