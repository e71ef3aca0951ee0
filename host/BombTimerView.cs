// `screen` during a run: the bomb timers shown on the game screen (UiBombTimer) with their look (normal, highscore,
// gate), warning pulse, cross (disabled), defuse progress and the arrow that points at a bomb off screen.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class BombTimerView
{
	/// <summary>
	/// Writes one line per bomb timer that is active in the hierarchy, then one line for the gate
	/// timer when that timer's object is active.
	/// </summary>
	public static void Describe(StringBuilder sb)
	{
		var bombs = Singleton<BombManager>.Instance;
		var game = Singleton<UiManager>.Instance.screenGame;
		if (bombs == null || bombs.bombList == null)
			return;
		// Bomb i's position, timer text and progress bar all share index i. The loop stops at the
		// shorter of the bomb list and the timer list.
		for (int i = 0; i < bombs.bombList.Count && i < bombs.bombTimerTransformList.Count; i++)
			if (bombs.bombTimerTransformList[i].gameObject.activeInHierarchy)
			{
				Vector3 at = bombs.bombList[i].mTransform.position;
				// The progress fill is read as a percentage, so a fill of 0.42 adds "defused 42%".
				// A fill of 0 adds nothing.
				sb.AppendLine("  timer " + Timer(bombs.bombTimerTransformList[i], bombs.bombTimerTextList[i].text)
					+ " for the bomb at x " + RunView.X(at.x) + " z " + Mathf.RoundToInt(at.z)
					+ (bombs.bombProgress[i].fillAmount > 0f ? ", defused " + Mathf.RoundToInt(bombs.bombProgress[i].fillAmount * 100f) + "%" : ""));
			}
		// The gate's text is used only while its Text component is enabled; otherwise the quotes
		// are empty.
		if (game.gateTimerTransform.gameObject.activeInHierarchy)
			sb.AppendLine("  timer " + Timer(game.gateTimerTransform, game.gateTimerText.enabled ? game.gateTimerText.text : "") + " for the gate");
	}

	static string Timer(Transform t, string text)
	{
		var timer = t.GetComponent<UiBombTimer>();
		string look = "";
		// The look is the name of the last active type object, found by its index in
		// UiBombTimer.Type. With none active, the look stays empty.
		for (int i = 0; i < timer.typeObjects.Length; i++)
			if (timer.typeObjects[i].activeSelf)
				look = ((UiBombTimer.Type)i).ToString().ToLowerInvariant();
		// Brings the arrow's z angle into 0..359, so -90 becomes 270 and reads as left. An angle
		// of 0 adds no arrow text, and any angle other than 90, 180 or 270 is given in degrees.
		int arrow = (Mathf.RoundToInt(t.Find("Arrow").localRotation.eulerAngles.z) % 360 + 360) % 360;
		string points = arrow == 0 ? "" : ", arrow points " + (arrow == 180 ? "up" : arrow == 90 ? "right" : arrow == 270 ? "left" : arrow + "°");
		return "\"" + text + "\" " + look + (t.GetComponent<TweenScale>().isRunning ? ", warning" : "") + (timer.cross.activeSelf ? ", crossed" : "") + points;
	}
}
