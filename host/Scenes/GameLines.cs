// The Game scene's line prefabs: rows of grass, road, water and checkpoint that GroundGeneration lays one after another.
using System.Collections.Generic;
using UnityEngine;

public class GameLines
{
	readonly ObjectPoolManager pools;
	readonly GameObject barrel;

	public GameLines(ObjectPoolManager pools, GameObject barrel)
	{
		this.pools = pools;
		this.barrel = barrel;
	}

	// Regular lines (GroundGeneration.lines). The tutorial's first level uses line 52 (the bomb trigger's row, then
	// grass with spawns) once, then line 25; both are plain grass. Line 52 is the tutorial's own: its minLevel keeps it
	// out of the random choice. Later lines bring roads, then water (and a bridge over it).
	public GameObject Regular(int i)
	{
		if (i == 52) return Line("Line_Tutorial", "Line", int.MaxValue, "Tg", i);
		if (i == 25) return Line("Line_Grass", "Line", 0, "gG", i);
		string[] kinds = { "g", "R", "gR", "RR", "W", "gW", "RgR", "WW", "gB" };
		int[] minLevels = { 0, 0, 0, 1, 1, 2, 2, 3, 1 };
		int k = i % kinds.Length;
		return Line("Line_" + kinds[k] + "_" + i, "Line", minLevels[k], kinds[k], i);
	}

	public GameObject Init(int i)
	{
		return Line("Line_Init" + i, "Line_FIRST", 0, "GGgg", i);
	}

	public GameObject Space(int i)
	{
		return Line("Line_Space" + i, "Line", 0, i == 0 ? "G" : "GG", i);
	}

	// The row before the gate alerts the bombs still ticking (BombAlertTrigger).
	public GameObject Checkpoint(int i)
	{
		var line = Line("Line_CP" + i, "Line_CP", 0, "gCG", i);
		var alert = SceneKit.Object("BombAlertTrigger", line.transform.Find("Grass_0"));
		GameScene.Trigger(alert, new Vector3(2f * 8f, 1f, 0.5f), new Vector3(0f, 0.5f, 0f));
		alert.AddComponent<BombAlertTrigger>();
		return line;
	}

	// rows: G grass, g grass with trees at the sides, T grass with the tutorial's bomb trigger (no spawns), R road,
	// W water, B water with a bridge across it, C checkpoint gate. Row r lies at local z = r.
	GameObject Line(string name, string tag, int minLevel, string rows, int seed)
	{
		var go = SceneKit.Prefab(name);
		go.tag = tag;
		var line = go.AddComponent<Line>();
		line.height = rows.Length;
		line.minLevel = minLevel;
		line.currentGameObject = go;
		line.currentTransform = go.transform;
		line.spawns = new List<GameObject>();
		line.sniperSpawns = new List<GameObject>();
		line.mainMaterialList = new List<MaterialManager>();
		line.planarMaterialList = new List<MaterialManager>();
		line.waterMaterialList = new List<MaterialManager>();
		for (int r = 0; r < rows.Length; r++)
		{
			char kind = rows[r];
			bool water = kind == 'W' || kind == 'B';
			string rowName = water ? "Acid_0" + r : kind == 'R' ? "Road_" + r : kind == 'C' ? "checkpoint" : "Grass_" + r;
			var row = SceneKit.Object(rowName, go.transform);
			row.transform.localPosition = new Vector3(0f, 0f, r);
			GameScene.Trigger(row, new Vector3(2f * 8f, 1f, 0.9f), new Vector3(0f, -0.5f, 0f));
			var material = row.AddComponent<MaterialManager>();
			material.mat = row.AddComponent<MeshRenderer>();
			(water ? line.waterMaterialList : line.mainMaterialList).Add(material);
			switch (kind)
			{
				case 'g':
					Obstacle(row, -7.5f);
					Obstacle(row, 6.5f + (seed % 2));
					goto case 'G';
				case 'G':
					Spawn(line.spawns, row, -3.5f + (seed + r) % 3);
					Spawn(line.spawns, row, 1.5f + (seed + r) % 2);
					Spawn(line.sniperSpawns, row, -6.5f);   // units stand at the left edge, facing across the line
					break;
				case 'R':
					Spawn(line.spawns, row, 0.5f - (seed + r) % 3);
					Generation(row, ObjectGenerationType.Car, pools.carPrefabs, (seed + r) % 2 == 1, 4f, 8f);
					break;
				case 'W':
					row.tag = "Water";
					Generation(row, ObjectGenerationType.Barrel, new[] { barrel }, (seed + r) % 2 == 1, 6f, 10f);
					break;
				case 'B':
					row.tag = "Water";
					var bridge = SceneKit.Object("Bridge", row.transform);
					bridge.tag = "Bridge";
					bridge.transform.localPosition = new Vector3(2.5f - seed % 5, 0f, 0f);
					GameScene.Trigger(bridge, new Vector3(0.9f, 1f, 0.9f), new Vector3(0f, -0.5f, 0f));
					bridge.AddComponent<MeshRenderer>();
					break;
				case 'C':
					row.tag = "Checkpoint";
					Gate(row);
					break;
				case 'T':
					var trigger = SceneKit.Object("TutorialTrigger", row.transform);
					GameScene.Trigger(trigger, new Vector3(2f * 8f, 1f, 0.5f), new Vector3(0f, 0.5f, 0f));
					trigger.AddComponent<TutorialTrigger>().action = TutorialTrigger.TriggerAction.TUTORIAL_BOMB;
					break;
			}
		}
		line.GenerateSubLines();
		line.PopulateObjectGeneration();
		return go;
	}

	static void Obstacle(GameObject row, float x)
	{
		var tree = SceneKit.Object("Tree", row.transform);
		tree.tag = "Obstacle";
		tree.transform.localPosition = new Vector3(x, 0f, 0f);
		GameScene.Trigger(tree, new Vector3(0.8f, 1f, 0.8f), new Vector3(0f, 0.5f, 0f));
		tree.AddComponent<MeshRenderer>();
	}

	static void Spawn(List<GameObject> list, GameObject row, float x)
	{
		var spawn = SceneKit.Object("Spawn", row.transform);
		spawn.transform.localPosition = new Vector3(x, 0f, 0f);
		list.Add(spawn);
	}

	// Cars on a road or barrels on water, crossing from one side to the other (ObjectGeneration moves them).
	static void Generation(GameObject row, ObjectGenerationType type, GameObject[] prefabs, bool switchDirection, float minDuration, float maxDuration)
	{
		// ObjectGeneration's Start takes its Line from its parent: it sits directly under the line, at the row.
		var go = SceneKit.Object("ObjectGeneration", row.transform.parent);
		go.transform.localPosition = row.transform.localPosition;
		var generation = go.AddComponent<ObjectGeneration>();
		generation.type = type;
		generation.prefab = new List<GameObject>(prefabs);
		generation.switchDirection = switchDirection;
		generation.randomMinDuration = minDuration;
		generation.randomMaxDuration = maxDuration;
		generation.randomMinPlayOnStartDelay = 1.5f;
		generation.randomMaxPlayOnStartDelay = 3f;
		generation.from = new Vector3(-12f, 0f, 0f);
		generation.to = new Vector3(12f, 0f, 0f);
		generation.style = Tween.Style.Loop;
		generation.maxCount = 4;
	}

	// The gate: Checkpoint sits two levels under the line (line/checkpoint/Gate); its door opens once all bombs are defused.
	static void Gate(GameObject row)
	{
		var gate = SceneKit.Object("Gate", row.transform);
		GameScene.Trigger(gate, new Vector3(2f * 8f, 1f, 0.5f), new Vector3(0f, 0.5f, 0f));
		var checkpoint = gate.AddComponent<Checkpoint>();
		checkpoint.door = SceneKit.Object("Door", gate.transform);
		checkpoint.door.AddComponent<MeshRenderer>();
		var open = SceneKit.Tween<TweenPosition>(checkpoint.door);
		open.to = new Vector3(0f, -1.5f, 0f);
		open.duration = 0.5f;
	}
}
