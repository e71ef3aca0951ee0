// Scene "Game" (added to Menu by UiManager): the run — GameMaster, player, ground lines, pools, bombs, cameras.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
	const float HalfWidth = 8f;   // the ground spans x -8..8; the player stands on half-integer x, integer z

	/// <summary>
	/// Builds the run in this order: cameras, player, managers, pools, UI timer pools, effects,
	/// then the ground. The UiManager instance is read for the game screen's containers, so it has
	/// to exist before Build runs.
	/// </summary>
	public static void Build()
	{
		var ui = Singleton<UiManager>.Instance;

		// Cameras: the rig follows the player; the game camera (MainCamera: bombs and timers use Camera.main) zooms and shakes.
		var rig = SceneKit.Add<CameraFollow>("CameraRig");
		var camera = SceneKit.Add<Camera>("GameCamera", rig.transform);
		camera.tag = "MainCamera";
		camera.orthographic = true;
		// The orthographic size and CameraZoom's zoom both start at 3.5.
		camera.orthographicSize = 3.5f;
		camera.transform.localRotation = Quaternion.Euler(41f, 26f, 0f);
		var zoom = camera.gameObject.AddComponent<CameraZoom>();
		zoom.speed = 2f;
		zoom.zoom = 3.5f;
		var shake = camera.gameObject.AddComponent<CameraShake>();
		// OverscanCamera is handed the camera it sits on.
		camera.gameObject.AddComponent<OverscanCamera>().SetCamera(camera);
		camera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
		var postProcess = camera.gameObject.AddComponent<PostProcessManager>();
		rig.camera = camera;
		var visible = SceneKit.Object("CameraVisible", camera.transform);
		// CameraVisible lies 10 units along the camera's forward axis and is handed to FxPreloader
		// below.
		visible.transform.localPosition = new Vector3(0f, 0f, 10f);

		var prefabs = new GamePrefabs();

		// The player: Bounce moves the root; PlayerObject carries the body (collider, model, animations).
		var bounce = SceneKit.Add<Bounce>("Player");
		// This TweenPosition on the player root becomes player.playerPosTo.
		var tweenPos = SceneKit.Tween<TweenPosition>(bounce.gameObject);
		var body = SceneKit.Object("PlayerObject", bounce.transform);
		body.tag = "Player";
		// A trigger 0.6 wide and deep and one unit tall, lifted by 0.5 so it spans y 0..1 above
		// the body's origin.
		Trigger(body, new Vector3(0.6f, 1f, 0.6f), new Vector3(0f, 0.5f, 0f));
		body.AddComponent<Rigidbody>();
		body.AddComponent<Animation>();
		var animation = body.AddComponent<AnimationController>();
		SceneKit.Tween<TweenRotation>(body);
		animation.playerObject = body;
		var player = body.AddComponent<Player>();
		player.animationController = animation;
		player.playerPos = bounce.transform;
		player.playerPosTo = tweenPos;
		// The splash particle is a scene-root object of its own; Blank gives its unset art and UI
		// references blank children.
		player.splashParticle = SceneKit.Blank(SceneKit.Add<ParticleWaterSplash>("SplashParticle"));
		player.splashParticleObject = player.splashParticle.gameObject;
		player.empBombAnimationPrefab = prefabs.EmpAnimation();
		// Ten character models, named Character0 to Character9, one per index.
		player.playerModel = new GameObject[10];
		for (int i = 0; i < player.playerModel.Length; i++)
			player.playerModel[i] = prefabs.Model("Character" + i);
		var skinTypes = (SkinPreferences.SkinType[])Enum.GetValues(typeof(SkinPreferences.SkinType));
		player.playerSkinModel = new Player.SkinStruct[skinTypes.Length];
		// Each skin's slot is the skin type's integer value, in an array as long as the enum's
		// list of values.
		foreach (var type in skinTypes)
			player.playerSkinModel[(int)type] = new Player.SkinStruct { skinType = type, model = prefabs.Model("Skin" + type) };
		player.blinkingMaterial = new Material { shader = Shader.Find("Mobile/Diffuse") };
		player.blinkingShader = Shader.Find("Blinking");
		player.basicShader = Shader.Find("Mobile/Diffuse");
		// Blank runs after the explicit assignments, so only fields that are still null get blank
		// children under PlayerObject.
		SceneKit.Blank(player);
		// Player's model holder keeps only models: its art lives beside it, not under it.
		foreach (var art in new Component[] { player.magnetParticle, player.dropRewardParticle, player.hitParticle })
			art.transform.SetParent(bounce.transform, false);
		// The stars object moves to the player root as well.
		player.stars.transform.SetParent(bounce.transform, false);
		// One UpDirection object is shared: the animation controller holds the object and Bounce
		// holds its transform.
		animation.upDirection = SceneKit.Object("UpDirection", bounce.transform);
		bounce.upDirection = animation.upDirection.transform;
		bounce.player = player;
		bounce.characterAnimation = animation;
		// Nine probes: one on the player's own square and one on each of the eight neighbours, one
		// unit away in x, z or both.
		bounce.obstacleUp = Probe(bounce, "ObstacleUp", 0, 1);
		bounce.obstacleDown = Probe(bounce, "ObstacleDown", 0, -1);
		bounce.obstacleLeft = Probe(bounce, "ObstacleLeft", -1, 0);
		bounce.obstacleRight = Probe(bounce, "ObstacleRight", 1, 0);
		bounce.obstacleCenter = Probe(bounce, "ObstacleCenter", 0, 0);
		bounce.obstacleUpLeft = Probe(bounce, "ObstacleUpLeft", -1, 1);
		bounce.obstacleUpRight = Probe(bounce, "ObstacleUpRight", 1, 1);
		bounce.obstacleDownLeft = Probe(bounce, "ObstacleDownLeft", -1, -1);
		bounce.obstacleDownRight = Probe(bounce, "ObstacleDownRight", 1, -1);
		// The borders are scene-root objects rather than children of the player, so they stay at x
		// -8 and 8.
		bounce.leftBorder = SceneKit.Object("LeftBorder").transform;
		bounce.leftBorder.position = new Vector3(-HalfWidth, 0f, 0f);
		bounce.rightBorder = SceneKit.Object("RightBorder").transform;
		bounce.rightBorder.position = new Vector3(HalfWidth, 0f, 0f);
		// The player starts at x 0.5, z 0.
		bounce.transform.position = new Vector3(0.5f, 0f, 0f);
		rig.player = bounce.gameObject;

		// Managers of the run.
		var master = SceneKit.Add<GameMaster>("GameMaster");
		master.player = player;
		master.gameCamera = camera;
		master.cameraShake = shake;
		master.cameraFollow = rig;
		master.postProcessManager = postProcess;
		// The run's managers become children of GameMaster.
		Transform m = master.transform;
		SceneKit.Add<ExplosionManager>("ExplosionManager", m);
		SceneKit.Add<GraphicsManager>("GraphicsManager", m);
		SceneKit.Add<MiniGameManager>("MiniGameManager", m);
		SceneKit.Add<MiniGamePreferences>("MiniGamePreferences", m);
		MiniGameSettings.Build(m);

		var pools = Pools(prefabs);
		var bombs = SceneKit.Add<BombManager>("BombManager");
		// TestArrow and the timer containers are UI objects under the game screen.
		bombs.testArrow = SceneKit.UI("TestArrow", ui.screenGame.transform).GetComponent<RectTransform>();
		var uiPools = SceneKit.Add<UiObjectPoolManager>("UiObjectPoolManager");
		uiPools.bombTimerContainer = SceneKit.UI("BombTimers", ui.screenGame.transform).transform;
		uiPools.bombTimerPrefab = prefabs.BombTimer("BombTimer");
		// Bonus bomb timers get a container and a prefab of their own.
		uiPools.bonusBombTimerContainer = SceneKit.UI("BonusBombTimers", ui.screenGame.transform).transform;
		uiPools.bonusBombTimerPrefab = prefabs.BombTimer("BonusBombTimer");

		var fx = SceneKit.Add<FxPreloader>("FxPreloader");
		fx.cameraVisibleTransform = visible.transform;
		fx.splashParticle = SceneKit.Object("SplashPreload", fx.transform).transform;
		// The splash preload object starts inactive.
		fx.splashParticle.gameObject.SetActive(false);

		// The ground: created last, so that its Start (which lays the first lines) comes after the player's.
		var ground = SceneKit.Add<GroundGeneration>("Ground");
		master.levelObject = ground.gameObject;
		ground.playerPosition = bounce.transform;
		// The curve falls from 1 at time 0 to 0 at time 1.
		ground.ac = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));   // bomb time: most of the 18 s bonus for the nearest bombs
		ground.levels = Levels();
		var lines = new GameLines(pools, prefabs.Barrel("Barrel"));
		ground.initLines = new List<GameObject> { lines.Init(0), lines.Init(1) };
		ground.lines = new List<GameObject>();
		for (int i = 0; i < 56; i++)
			ground.lines.Add(lines.Regular(i));
		ground.CPLines = new List<GameObject>();
		for (int i = 0; i < 5; i++)
			ground.CPLines.Add(lines.Checkpoint(i));
		ground.SpaceLines = new List<GameObject> { lines.Space(0), lines.Space(1) };
	}

	// Bombs, coins and the like per level: `height` lines, then the checkpoint line.
	static List<GroundGeneration.LevelSettings> Levels()
	{
		var levels = new List<GroundGeneration.LevelSettings>();
		// Integer division steps the values. Level 0 has height 6, 4 coins, 1 time, 3 bombs and no
		// magnet or sniper. Level 7 has height 9, 7 coins, 2 times, 1 magnet, 5 bombs and 2
		// snipers.
		for (int i = 0; i < 15; i++)
			levels.Add(new GroundGeneration.LevelSettings
			{
				height = 6 + i / 2, coins = 4 + i / 2, times = 1 + i / 4, magnets = i >= 2 ? 1 : 0,
				bombs = 3 + i / 3, snipers = i >= 2 ? 1 + i / 4 : 0,
			});
		return levels;
	}

	/// <summary>
	/// A 0.4 trigger cube at (x, 0, z) relative to the player root, with its own Rigidbody. Blank
	/// then fills the probe's unset references.
	/// </summary>
	static DirectionAvailability Probe(Bounce bounce, string name, int x, int z)
	{
		var probe = SceneKit.Add<DirectionAvailability>(name, bounce.transform);
		probe.transform.localPosition = new Vector3(x, 0f, z);
		Trigger(probe.gameObject, new Vector3(0.4f, 0.4f, 0.4f), Vector3.zero);
		probe.gameObject.AddComponent<Rigidbody>();
		return SceneKit.Blank(probe);
	}

	/// <summary>
	/// The box is always a trigger, and center offsets it from the object's origin.
	/// </summary>
	public static void Trigger(GameObject go, Vector3 size, Vector3 center)
	{
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		box.center = center;
	}

	/// <summary>
	/// Fills the pool manager's prefabs and containers. Plain and bonus minigame bombs share one
	/// prefab and one container.
	/// </summary>
	static ObjectPoolManager Pools(GamePrefabs prefabs)
	{
		var pools = SceneKit.Add<ObjectPoolManager>("ObjectPoolManager");
		Transform t = pools.transform;
		pools.coinPrefab = prefabs.Collectable<CollectableCoin>("Coin", "Coin");
		pools.timePrefab = prefabs.Collectable<CollectableTime>("Time", "Time");
		pools.magnetPrefab = prefabs.Collectable<CollectableMagnet>("Magnet", "Magnet");
		pools.fbBoxPrefab = prefabs.Collectable<CollectableFBBox>("FBBox", "FBBox");
		pools.letterPrefab = prefabs.Collectable<CollectableLetter>("Letter", "Letter");
		pools.empPrefab = prefabs.Collectable<CollectableEMP>("Emp", "Emp");
		pools.flashPrefab = prefabs.Collectable<CollectableFlash>("Flash", "Flash");
		pools.bombPrefab = prefabs.Bomb();
		pools.bombContainer = SceneKit.Object("Bombs", t).transform;
		pools.bombMiniGameBonusPrefab = prefabs.BombBonus(pools);
		pools.bombMiniGamePrefab = pools.bombMiniGameBonusPrefab;
		pools.bombMiniGameContainer = SceneKit.Object("MiniGameBombs", t).transform;
		pools.bombMiniGameBonusContainer = pools.bombMiniGameContainer;
		pools.explosionSquarePrefab = prefabs.ExplosionSquare();
		pools.smallBombExplosionPrefab = prefabs.SmallExplosion();
		pools.sniperPrefab = prefabs.Sniper();
		pools.grenadePrefab = prefabs.Grenade();
		// The grenade prefab is built first because the grenadier prefab is given it.
		pools.grenadierPrefab = prefabs.Grenadier(pools.grenadePrefab);
		pools.droneUnitPrefab = prefabs.Drone();
		pools.taserUnitPrefab = prefabs.Taser();
		var caravan = prefabs.Car("Car_Caravan");
		// The Caravan component goes on the car's first child, not on its root.
		caravan.transform.GetChild(0).gameObject.AddComponent<Caravan>();   // drops pickups on its line as it drives
		// Four car prefabs. GameLines gives this array to each road row's ObjectGeneration.
		pools.carPrefabs = new[] { prefabs.Car("Car_Red"), prefabs.Car("Car_Blue"), prefabs.Car("Car_Truck"), caravan };
		return pools;
	}
}
