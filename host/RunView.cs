// The run as text for `screen` while the Game screen is up: the player's state, then the rows from two behind the
// player to six ahead, each with its kind and the x of what stands on it (read from the scene's objects).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class RunView
{
	public static void Describe(StringBuilder sb)
	{
		var master = Singleton<GameMaster>.Instance;
		var ground = Singleton<GroundGeneration>.Instance;
		// Nothing is written unless the GameMaster, the GroundGeneration and the player all exist.
		if (master == null || ground == null || master.player == null)
			return;
		Vector3 p = master.player.playerPos.position;
		// Rows are keyed by the player's rounded z. The player's x stays a float and is printed by
		// X.
		int pz = Mathf.RoundToInt(p.z);
		sb.AppendLine("run: player x " + X(p.x) + " z " + pz + ", health " + master.health + "/" + Singleton<CharacterPreferences>.Instance.currentMaxHealth
			+ ", coins " + master.coins + ", defused " + master.defusedBombs + " (run " + master.totalDefusedBombs + "), level " + master.level
			+ (master.player.death ? ", dead" : "") + (master.player.immortal ? ", immune" : "") + (master.player.frozen ? ", frozen" : ""));

		// Creates nine rows up front, for z from pz-2 to pz+6. Anything whose rounded z falls
		// outside them is dropped by the ContainsKey checks below.
		var rows = new Dictionary<int, List<(float x, string what)>>();
		for (int z = pz - 2; z <= pz + 6; z++)
			rows[z] = new List<(float, string)>();
		rows[pz].Add((p.x, "PLAYER"));
		// Every collider in the scene goes through Thing; colliders for which it returns null are
		// left out.
		foreach (var col in Object.FindObjectsOfType<Collider>())
		{
			string what = Thing(col);
			int z = Mathf.RoundToInt(col.transform.position.z);
			if (what != null && rows.ContainsKey(z))
				rows[z].Add((col.transform.position.x, what));
		}
		foreach (var unit in Object.FindObjectsOfType<BaseUnit>())
		{
			// Units are named after their type name with "Unit" and "Pilot" removed, in lower
			// case.
			int z = Mathf.RoundToInt(unit.transform.position.z);
			if (rows.ContainsKey(z))
				rows[z].Add((unit.transform.position.x, unit.GetType().Name.Replace("Unit", "").Replace("Pilot", "").ToLowerInvariant()));
		}
		// Rows are printed from six ahead down to two behind.
		for (int z = pz + 6; z >= pz - 2; z--)
		{
			// The row's kind is the type of a sub-line whose rounded z equals the row's z. When
			// several match, the last one scanned wins; when none does, "-" stays.
			string kind = "-";
			foreach (var line in ground.levelLines)
				if (line != null && line.subLines != null)
					foreach (var sub in line.subLines)
						if (Mathf.RoundToInt(sub.position.z) == z)
							kind = sub.type.ToString().ToLowerInvariant();
			// Entries are sorted by x, left to right, before they are printed as what@x.
			rows[z].Sort((a, b) => a.x.CompareTo(b.x));
			sb.AppendLine("  z " + z.ToString().PadLeft(3) + " " + kind.PadRight(10) + " " + string.Join(" ", rows[z].Select(e => e.what + "@" + X(e.x))));
		}
	}

	// What a collider stands for, or null for what the view leaves out (ground, probes, the player's parts).
	static string Thing(Collider col)
	{
		var go = col.gameObject;
		var bomb = go.GetComponent<BaseBomb>();
		// A bomb shows as defused or exploded when it is. Otherwise it shows its timer rounded up
		// (4.2 becomes "5s"), with the minigame type in front for a BombBonus and ",emp" when an
		// EMP has disabled it.
		if (bomb != null)
			return bomb.wasDefused ? "bomb(defused)" : bomb.exploded ? "bomb(exploded)"
				: (bomb is BombBonus ? "minigame bomb " + ((BombBonus)bomb).miniGameType + "(" : "bomb(") + Mathf.CeilToInt(bomb.timer) + "s" + (bomb.isDisabledByEmp ? ",emp" : "") + ")";
		// An inactive collectable is left out. A letter shows its letter; any other collectable
		// shows its tag in lower case.
		var item = go.GetComponent<Collectable>();
		if (item != null)
			return !item.isActive ? null : item is CollectableLetter ? "letter'" + item.letter + "'" : go.tag.ToLowerInvariant();
		var gate = go.GetComponent<Checkpoint>();
		// A door lowered below local y -0.1 counts as open.
		if (gate != null)
			return gate.door.transform.localPosition.y < -0.1f ? "gate(open)" : "gate(shut)";
		// Other objects are named by their tag. Without a known tag, an ExplosionSquare reads as
		// blast and anything else is left out.
		switch (go.tag)
		{
			case "Obstacle": return "obstacle";
			case "Car": return "car";
			case "MovingBridge": return "barrel";
			case "Bridge": return "bridge";
		}
		return go.GetComponent<ExplosionSquare>() != null ? "blast" : null;
	}

	public static string X(float x)
	{
		// At most one decimal in the invariant culture: 0.5 gives "0.5" and 2.0 gives "2".
		return x.ToString("0.#", CultureInfo.InvariantCulture);
	}
}
