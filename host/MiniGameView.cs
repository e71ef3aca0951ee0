// `screen` on the MiniGames screen: what the player sees of the minigame being played (timer, wires in their stacking,
// the screwdriver over the chips, fuse and socket colours, the meters' pointers and green zones and their buttons).
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class MiniGameView
{
	public static void Describe(StringBuilder sb)
	{
		// Nothing is listed when there is no MiniGameManager, no current minigame, or the
		// minigame's object is inactive.
		var game = Singleton<MiniGameManager>.IsNull ? null : Singleton<MiniGameManager>.Instance.currentMiniGame;
		if (game == null || !game.gameObject.activeInHierarchy)
			return;
		// Time left is the progress bar's fill times timeMax: a fill of 0.5 with a timeMax of 10
		// gives "5.0 s". It is shown only while the game is active.
		sb.AppendLine("  minigame " + game.minigameType + (game.isActive ? ", time left " + F(game.progressBar.fillAmount * game.timeMax) + " s" : ""));
		if (game is UiMiniGameCutWire wire)
		{
			// Takes the active wires in child order and reverses them, so the last child comes
			// first. A wire whose CanvasGroup is not interactable is reported as cut.
			var wires = wire.wireContainer.Cast<Transform>().Where(w => w.gameObject.activeSelf).Reverse();
			sb.AppendLine("  wires, top first: " + string.Join(", ", wires.Select(w => w.name + " " + ColourOf(w.GetChild(0).GetComponent<Image>().color)
				+ (w.GetComponent<CanvasGroup>().interactable ? "" : " (cut)"))));
		}
		else if (game is UiMiniGameDestroyChip chip)
		{
			// The screwdriver's tip and every chip are converted into mainSpace's local space, so
			// their x values can be compared directly.
			Vector3 tip = chip.mainSpace.InverseTransformPoint(chip.sdTransform.position);
			sb.AppendLine("  screwdriver at x " + F(tip.x) + (chip.sdAxisX.isRunning ? " moving" : " stopped"));
			sb.AppendLine("  chips at x: " + string.Join(", ", chip.gridTransform.GetComponentsInChildren<UiSwitch>().Select(c =>
				F(chip.mainSpace.InverseTransformPoint(c.transform.position).x) + " " + (c.switchImage.sprite == null ? "unlit" : c.switchImage.sprite.name))));
		}
		else if (game is UiMiniGameFuses fuses)
		{
			sb.AppendLine("  fuses: " + string.Join(", ", fuses.fuses.Where(f => f.gameObject.activeInHierarchy)
				.Select(f => f.name + " " + ColourOf(f.bodyImage.color) + " " + f.letterText.text)));
			sb.AppendLine("  sockets: " + string.Join(", ", fuses.sockets.Where(s => s.gameObject.activeInHierarchy)
				.Select(s => s.name + " " + ColourOf(s.bodyImage.color) + " " + s.letterText.text + (s.fuse.activeSelf ? " (fuse in)" : ""))));
		}
		else if (game is UiMiniGameVoltageStabilization voltage)
		{
			sb.AppendLine("  stability " + Percent(voltage.voltageBarPositive.fillAmount));
			foreach (var meter in voltage.container.GetComponentsInChildren<UiVoltageMeter>())
			{
				// Both turn clockwise (negative z); 270 degrees are the whole scale, the zone's fill 360 degrees.
				float pointer = Clockwise(meter.pointer) / 270f;
				// For example, a greenBar at local z 350 is 10 degrees clockwise. With a fill of
				// 0.25 (90 degrees), the zone runs from 10/270 to 100/270, which prints as 4%-37%.
				float zoneFrom = Clockwise(meter.greenBar) / 270f;
				float zoneTo = zoneFrom + meter.greenBar.GetComponent<Image>().fillAmount * 360f / 270f;
				sb.AppendLine("  meter " + meter.text1.text + ": pointer " + Percent(pointer) + ", green " + Percent(zoneFrom) + "-" + Percent(zoneTo)
					+ "  (hold/release " + Host.PathOf(meter.transform.Find("Button")) + ")");
			}
		}
	}

	static float Clockwise(Transform t)
	{
		// Turns a local z angle into a clockwise angle in 0..360: z 0 stays 0, and z 300 becomes
		// 60.
		return (360f - t.localRotation.eulerAngles.z) % 360f;
	}

	/// <summary>
	/// One decimal in the invariant culture, so the separator is a dot on any machine culture.
	/// </summary>
	static string F(float v) { return v.ToString("0.0", CultureInfo.InvariantCulture); }

	/// <summary>
	/// Rounds to a whole percent: 0.371 gives "37%".
	/// </summary>
	static string Percent(float v) { return Mathf.RoundToInt(v * 100f) + "%"; }

	static string ColourOf(Color c)
	{
		// A colour matches a named minigame colour when the summed r, g and b differences are
		// under 0.01; alpha is ignored. The first match wins, and an unmatched colour is written
		// with Color's own ToString.
		foreach (var (name, colour) in MenuScene.MiniGameColours)
			if (Mathf.Abs(colour.r - c.r) + Mathf.Abs(colour.g - c.g) + Mathf.Abs(colour.b - c.b) < 0.01f)
				return name;
		return c.ToString();
	}
}
