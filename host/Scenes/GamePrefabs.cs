// The Game scene's prefabs: blank-art objects kept under the inactive holder, copied by Instantiate and the pools.
using UnityEngine;
using UnityEngine.UI;

public class GamePrefabs
{
	// A character or skin model: the player's Animator lives on it.
	public GameObject Model(string name)
	{
		var model = SceneKit.Prefab(name);
		model.AddComponent<Animator>();
		SceneKit.Object("Mesh", model.transform).AddComponent<MeshRenderer>();
		return model;
	}

	public GameObject EmpAnimation()
	{
		var emp = SceneKit.Prefab("EmpBombAnimation");
		emp.AddComponent<MeshRenderer>();
		var scale = SceneKit.Tween<TweenScale>(emp);
		scale.from = Vector3.zero;
		scale.to = new Vector3(6f, 1f, 6f);
		scale.duration = 1f;
		SceneKit.Tween<TweenTextureOffset>(emp);
		return emp;
	}

	// A collectable: a trigger tagged as Player.OnTriggerEnter reads it, a spinning mesh, and its pick-up animation.
	public GameObject Collectable<T>(string name, string tag) where T : Collectable
	{
		var go = SceneKit.Prefab(name);
		go.tag = tag;
		GameScene.Trigger(go, new Vector3(0.6f, 1f, 0.6f), new Vector3(0f, 0.5f, 0f));
		var mesh = SceneKit.Object("Mesh", go.transform);
		mesh.AddComponent<MeshRenderer>();
		SceneKit.Tween<TweenRotation>(mesh);
		var c = go.AddComponent<T>();
		foreach (var f in typeof(T).GetFields())
		{
			if (f.FieldType == typeof(TweenPlayer))
			{
				var player = go.AddComponent<TweenPlayer>();
				player.target = mesh;
				f.SetValue(c, player);
			}
			else if (f.Name == "meshTransform")
				f.SetValue(c, mesh.transform);
			else if (f.FieldType == typeof(Animation))
				f.SetValue(c, go.GetComponent<Animation>() ?? go.AddComponent<Animation>());
		}
		var letter = c as CollectableLetter;
		if (letter != null)
		{
			letter.textmesh1 = mesh.AddComponent<TextMesh>();
			letter.textmesh2 = SceneKit.Object("Text2", mesh.transform).AddComponent<TextMesh>();
		}
		SceneKit.Blank(c);
		return go;
	}

	static void BombArt(BaseBomb bomb, GameObject go)
	{
		go.tag = "Bomb";
		GameScene.Trigger(go, new Vector3(0.6f, 1f, 0.6f), new Vector3(0f, 0.5f, 0f));
		bomb.tweenPlayer = go.AddComponent<TweenPlayer>();
		bomb.tweenPlayer.includeChildren = true;
		bomb.highscoreAura = SceneKit.Object("HighscoreAura", go.transform);
		bomb.highscoreAura.AddComponent<ParticleSystem>();
		bomb.highscoreFlag = SceneKit.Object("HighscoreFlag", go.transform);
		bomb.highscoreFlag.SetActive(false);
	}

	static TweenLightIntensity LightTween(Transform parent)
	{
		var light = SceneKit.Object("Light", parent);
		light.AddComponent<Light>();
		return SceneKit.Tween<TweenLightIntensity>(light);
	}

	public GameObject Bomb()
	{
		var go = SceneKit.Prefab("Bomb");
		var bomb = go.AddComponent<Bomb>();
		bomb.type = BaseBomb.Type.Normal;
		BombArt(bomb, go);
		var mesh = SceneKit.Object("Mesh", go.transform);
		bomb.meshTransform = mesh.transform;
		bomb.meshRenderer = new[] { mesh.AddComponent<MeshRenderer>() };
		bomb.tweenLight = LightTween(go.transform);
		bomb.audioBombTicking = go.AddComponent<AudioSource>();
		bomb.playSound = Sound(go.AddComponent<AudioSource>(), false);
		bomb.defusingTimer = 3f;
		SceneKit.Blank(bomb);
		return go;
	}

	public GameObject BombBonus(ObjectPoolManager pools)
	{
		var go = SceneKit.Prefab("BombMiniGame");
		var bomb = go.AddComponent<BombBonus>();
		bomb.type = BaseBomb.Type.MiniGame;
		BombArt(bomb, go);
		var mesh = SceneKit.Object("Mesh", go.transform);
		bomb.meshTransform = mesh.transform;
		bomb.meshRenderer = new[] { mesh.AddComponent<MeshRenderer>() };
		bomb.tweenLight = LightTween(go.transform);
		bomb.audioBombTicking = go.AddComponent<AudioSource>();
		bomb.playSound = Sound(go.AddComponent<AudioSource>(), false);
		var reward = go.AddComponent<Reward3DPlayer>();
		reward.coinPrefab = Reward("RewardCoin");
		reward.moneyPrefab = Reward("RewardMoney");
		reward.timePrefab = Reward("RewardTime");
		SceneKit.Blank(bomb);
		return go;
	}

	GameObject Reward(string name)
	{
		var go = SceneKit.Prefab(name);
		var reward = go.AddComponent<Reward3D>();
		reward.player = go.AddComponent<TweenPlayer>();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	// A PlaySound beside source, with one blank sound (PlayRandom picks among them).
	public static PlaySound Sound(AudioSource source, bool playOnEnable)
	{
		var sound = source.gameObject.AddComponent<PlaySound>();
		sound.audioSource = source;
		sound.playOnEnable = playOnEnable;
		sound.sounds = new[] { new AudioManager.Sound() };
		return sound;
	}

	public GameObject ExplosionSquare()
	{
		var go = SceneKit.Prefab("ExplosionSquare");
		GameScene.Trigger(go, new Vector3(0.9f, 1f, 0.9f), new Vector3(0f, 0.5f, 0f));
		var square = go.AddComponent<ExplosionSquare>();
		square.graphics = SceneKit.Object("Graphics", go.transform);
		square.tween = SceneKit.Tween<TweenScale>(square.graphics);
		var falling = SceneKit.Object("FallingBomb", go.transform);
		square.bombTween = SceneKit.Tween<TweenPosition>(falling);
		square.bombTween.from = new Vector3(0f, 10f, 0f);
		return go;
	}

	public GameObject SmallExplosion()
	{
		var go = SceneKit.Prefab("SmallBombExplosion");
		Sound(go.AddComponent<AudioSource>(), true);
		go.AddComponent<ParticleSystem>();
		SceneKit.Object("BurntGround", go.transform).AddComponent<MeshRenderer>();
		SceneKit.Object("Light", go.transform).AddComponent<Light>();
		return go;
	}

	public GameObject Sniper()
	{
		var go = SceneKit.Prefab("Sniper");
		var sniper = go.AddComponent<Sniper>();
		sniper.sniper = SceneKit.Object("Body", go.transform).transform;
		sniper.sniper.localRotation = Quaternion.Euler(0f, 90f, 0f);
		sniper.tweenRotation = SceneKit.Tween<TweenRotation>(sniper.sniper.gameObject);
		sniper.directions = new[] { 60f, 90f, 120f };
		// Its line of fire: a long trigger ahead of the body, under the unit's kinematic Rigidbody (Unit reads it).
		go.AddComponent<Rigidbody>();
		GameScene.Trigger(SceneKit.Object("Vision", sniper.sniper), new Vector3(0.8f, 1f, 12f), new Vector3(0f, 0.5f, 6.5f));
		sniper.ACBeforeFire = new AudioClip[1];
		sniper.ACRandom = new AudioClip[1];
		SceneKit.Blank(sniper);
		return go;
	}

	public GameObject Grenade()
	{
		var go = SceneKit.Prefab("Grenade");
		var grenade = go.AddComponent<Grenade>();
		grenade.position = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		grenade.positionY = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
		go.AddComponent<MeshRenderer>();
		return go;
	}

	public GameObject Grenadier(GameObject grenade)
	{
		var go = SceneKit.Prefab("Grenadier");
		var grenadier = go.AddComponent<Grenadier>();
		grenadier.grenadePrefab = grenade;
		grenadier.rotatingObject = SceneKit.Object("Body", go.transform);
		grenadier.grenadeInitPos = SceneKit.Object("GrenadeInit", grenadier.rotatingObject.transform).transform;
		grenadier.grenadeInitPos.localPosition = new Vector3(0f, 1.2f, 0.3f);
		grenadier.animator = grenadier.rotatingObject.AddComponent<Animator>();
		// The Shoot clip (looping while Shoot is on) and the Reload clip end in GrenadierEvent's handlers.
		grenadier.animator.AddEvent("Shoot", true, "ShootEvent", 1f, repeat: true);
		grenadier.animator.AddEvent("Reload", "ReloadCompleteEvent", 2f);
		grenadier.rotatingObject.AddComponent<GrenadierEvent>().g = grenadier;
		grenadier.ACBeforeFire = new AudioClip[1];
		grenadier.ACRandom = new AudioClip[1];
		SceneKit.Blank(grenadier);
		return go;
	}

	public GameObject Drone()
	{
		var go = SceneKit.Prefab("DroneUnit");
		var drone = go.AddComponent<DronePilot>();
		drone.droneGO = SceneKit.Object("Drone", go.transform);
		drone.droneTransform = drone.droneGO.transform;
		drone.droneMoveAnimator = drone.droneGO.AddComponent<Animator>();
		drone.explosionSquare = SceneKit.Object("ExplosionSquare", go.transform).transform;
		SceneKit.Blank(drone);
		return go;
	}

	public GameObject Taser()
	{
		var go = SceneKit.Prefab("TaserUnit");
		var taser = go.AddComponent<TaserUnit>();
		taser.crosses = SceneKit.Object("Crosses", go.transform);
		taser.crosses.AddComponent<TweenPlayer>();
		taser.weaponParticleTween = SceneKit.Tween<TweenScale>(SceneKit.Object("WeaponParticle", go.transform));
		taser.detectDistance = 3f;
		taser.reloadingTime = 3f;
		taser.playerStunDuration = 2f;
		SceneKit.Blank(taser);
		return go;
	}

	// A pooled car: ObjectGeneration moves child 0 (TweenPosition, TweenScale; tag "Car") along its road.
	public GameObject Car(string name)
	{
		var go = SceneKit.Prefab(name);
		var body = SceneKit.Object("Body", go.transform);
		body.tag = "Car";
		GameScene.Trigger(body, new Vector3(1.6f, 0.8f, 1f), Vector3.zero);   // the body lies turned -90 about x
		SceneKit.Tween<TweenPosition>(body);
		var scale = SceneKit.Tween<TweenScale>(body);
		scale.from = scale.to = new Vector3(0.8f, 0.8f, 0.8f);
		body.AddComponent<MeshRenderer>();
		return go;
	}

	// A floating barrel on water: a moving bridge the player can stand on.
	public GameObject Barrel(string name)
	{
		var go = SceneKit.Prefab(name);
		go.tag = "MovingBridge";
		GameScene.Trigger(go, new Vector3(0.9f, 0.4f, 0.9f), Vector3.zero);
		SceneKit.Tween<TweenPosition>(go);
		SceneKit.Object("Mesh", go.transform).AddComponent<MeshRenderer>();
		return go;
	}

	// A bomb timer on the game screen: BombManager reads its children Text, Arrow and DefuseProgress.
	public GameObject BombTimer(string name)
	{
		var go = SceneKit.Prefab(name, true);
		SceneKit.UI("Text", go.transform).AddComponent<Text>();
		SceneKit.UI("Arrow", go.transform);
		SceneKit.UI("DefuseProgress", go.transform).AddComponent<Image>();
		go.AddComponent<TweenPlayer>();
		var timer = go.AddComponent<UiBombTimer>();
		timer.typeObjects = new[] { SceneKit.UI("Normal", go.transform), SceneKit.UI("Highscore", go.transform), SceneKit.UI("Gate", go.transform) };
		SceneKit.Blank(timer);
		return go;
	}
}
