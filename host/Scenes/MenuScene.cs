// Builds scene "Menu": UiManager on its canvas with cameras, faders, bars, the 22 screens, the tutorial, pop-ups and an EventSystem.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MenuScene
{
	// Parent that makes a part a prefab (SceneKit.Prefab): an asset outside the scene that the code instantiates.
	static readonly Transform AsPrefab = null;

	public static void Build()
	{
		// Every Button, Toggle and EventTrigger below needs this EventSystem to receive input.
		SceneKit.Add<EventSystem>("EventSystem");

		// Cameras: screen (orthographic UI), perspective (3D cards), overscan.
		var screenCamera = SceneKit.Add<Camera>("ScreenCamera");
		// The screen and perspective cameras adjust for overscan. The overscan camera itself gets
		// no OverscanCamera.
		screenCamera.gameObject.AddComponent<OverscanCamera>().SetCamera(screenCamera);
		var perspectiveCamera = SceneKit.Add<Camera>("PerspectiveCamera");
		perspectiveCamera.gameObject.AddComponent<OverscanCamera>().SetCamera(perspectiveCamera);
		// The perspective camera starts off.
		perspectiveCamera.enabled = false;
		var overscanCamera = SceneKit.Add<Camera>("OverscanCamera");

		// Canvas with its scaler and raycaster. UiManager goes on it last, so that its Awake runs after the parts it reads.
		var canvasGO = new GameObject("Canvas");
		var c = canvasGO.AddComponent<RectTransform>();
		// The canvas size matches the scaler's 1920 by 1080 reference, so the coordinates below
		// are in that space. For example, x ±860 lies near the left or right edge.
		c.sizeDelta = new Vector2(1920, 1080);
		var canvas = canvasGO.AddComponent<Canvas>();
		canvas.worldCamera = screenCamera;
		var scaler = canvasGO.AddComponent<CanvasScaler>();
		scaler.referenceResolution = new Vector2(1920, 1080);
		canvasGO.AddComponent<GraphicRaycaster>();
		canvasGO.AddComponent<OverscanCanvas>().SetCanvasScaler(scaler);

		// Children are created in sibling order, and later siblings draw on top. The faders and
		// notification come first, then the screens, then the bars, and the tutorial and pop-ups
		// come last, on top of everything.
		var backgroundTest = SceneKit.UI("BackgroundTest", c);
		var fader = Fader("Fader", c);
		var faderLogo = Fader("FaderLogo", c);
		faderLogo.gameObject.SetActive(false);
		var notification = SceneKit.UI("ScreenNotification", c);
		notification.AddComponent<TweenPlayer>();
		var notificationText = SceneKit.Add<Text>("Text", notification.transform);
		var mainMenu = MainMenu(c);
		var game = Game(c);
		var hq = HQ(c);
		var aftermatch = Aftermatch(c);
		var pause = Pause(c);
		var miniGames = MiniGames(c);
		var characters = Characters(c);
		var promotion = Promotion(c);
		var debug = DebugScreen(c);
		var storage = Storage(c);
		var store = Store(c);
		var quests = Quests(c);
		var options = Options(c);
		var powerUps = PowerUps(c);
		var quit = Quit(c);
		var leaderboards = Leaderboards(c);
		var profile = Profile(c);
		var themeLetters = ThemeLetters(c);
		var skins = Skins(c);
		var revive = Revive(c);
		var dailyBonus = DailyBonus(c);
		var menuBar = MenuBar(c);
		var gameBar = GameBar(c);
		var tutorial = Tutorial(c);
		PopUps(c);
		// The purchaser and effects manager are scene objects outside the canvas.
		Purchaser();
		SceneKit.Add<EffectsManager>("EffectsManager");

		// Every object UiManager reads has been built above, so none of these fields stays empty
		// when it starts.
		var ui = canvasGO.AddComponent<UiManager>();
		ui.screenCamera = screenCamera;
		ui.perspectiveCamera = perspectiveCamera;
		ui.overscanCamera = overscanCamera;
		ui.mainCanvas = canvas;
		ui.backgroundTest = backgroundTest;
		ui.fader = fader;
		ui.faderLogo = faderLogo;
		ui.screenNotificationObject = notification;
		ui.screenNotificationText = notificationText;
		ui.menuBar = menuBar;
		ui.gameBar = gameBar;
		ui.screenMainMenu = mainMenu;
		ui.screenHQ = hq;
		ui.screenGame = game;
		ui.screenAftermatch = aftermatch;
		ui.screenPause = pause;
		ui.screenMiniGames = miniGames;
		ui.screenCharacters = characters;
		ui.screenPromotion = promotion;
		ui.screenDebug = debug;
		ui.screenStorage = storage;
		ui.screenStore = store;
		ui.screenQuests = quests;
		ui.screenOptions = options;
		ui.screenPowerUps = powerUps;
		ui.screenQuit = quit;
		ui.screenLeaderboards = leaderboards;
		ui.screenProfile = profile;
		ui.screenThemeLetters = themeLetters;
		ui.screenSkins = skins;
		ui.screenRevive = revive;
		ui.screenDailyBonus = dailyBonus;
		ui.tutorial = tutorial;
	}

	// ---------- helpers ----------

	static T Make<T>(string name, Transform parent) where T : Component
	{
		return parent == AsPrefab ? SceneKit.Prefab(name, true).AddComponent<T>() : SceneKit.Add<T>(name, parent);
	}

	static T Need<T>(GameObject go) where T : Component
	{
		// An explicit != null instead of ??, because Unity's == also treats a missing or destroyed
		// component as null.
		var t = go.GetComponent<T>();
		return t != null ? t : go.AddComponent<T>();
	}

	/// <summary>
	/// arg, when given, is stored with the listener and passed to method, as with ExecuteEmp's -1
	/// and 1.
	/// </summary>
	static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, object arg = null)
	{
		var b = SceneKit.Add<Button>(name, parent);
		b.onClick.AddPersistent(target, method, arg);
		return b;
	}

	// Gives an existing object a Button wired to target.method.
	static Button Wire(GameObject go, UnityEngine.Object target, string method)
	{
		var b = Need<Button>(go);
		b.onClick.AddPersistent(target, method);
		return b;
	}

	static Toggle Tgl(string name, Transform parent, UnityEngine.Object target, string method)
	{
		var t = SceneKit.Add<Toggle>(name, parent);
		t.onValueChanged.AddPersistent(target, method);
		return t;
	}

	// A tab: a Toggle showing the choice, and a click wired to the handler (the handlers set isOn themselves).
	static Toggle Tab(string name, Transform parent, UnityEngine.Object target, string method)
	{
		var t = SceneKit.Add<Toggle>(name, parent);
		t.group = Need<ToggleGroup>(parent.gameObject);   // the tabs of one bar: one is on
		Wire(t.gameObject, target, method);
		return t;
	}

	/// <summary>
	/// Every screen gets an Animator on unscaled time, so showing and hiding still animate while
	/// the game is paused at time scale 0.
	/// </summary>
	static T Screen<T>(string name, Transform canvas) where T : UiScreen
	{
		var s = SceneKit.Add<T>(name, canvas);
		var a = s.gameObject.AddComponent<Animator>();
		a.updateMode = AnimatorUpdateMode.UnscaledTime;
		a.AddEvent("Visible", false, "AnimationDeactivated", 0.3f);
		return s;
	}

	// Fills the rest of a screen with blanks and keeps it hidden until UiManager activates it.
	static T Done<T>(T s) where T : UiScreen
	{
		// Blank runs before the screen is deactivated, while every field set by the builder is
		// already in place.
		SceneKit.Blank(s);
		s.gameObject.SetActive(false);
		return s;
	}

	static UiCanvasGroupFader Fader(string name, Transform parent)
	{
		var f = SceneKit.Add<UiCanvasGroupFader>(name, parent);
		// The fader works through a CanvasGroup, so one is added if missing.
		Need<CanvasGroup>(f.gameObject);
		return f;
	}

	static T Card<T>(string name, Transform parent) where T : UiCard
	{
		var card = Make<T>(name, parent);
		// Each card's tAlpha fades it from 0 to 1.
		card.tAlpha = FadeIn(card.gameObject);
		return card;
	}

	static UiPlaceholderGrid Grid(Transform parent)
	{
		return SceneKit.Add<UiPlaceholderGrid>("Grid", parent);
	}

	// A grid laid out as the scene's placeholders place it: for each item count given, that many places in one row
	// at height y, 320 apart (keyboard and gamepad moves go by position).
	static UiPlaceholderGrid Grid(Transform parent, float y, params int[] counts)
	{
		var grid = Grid(parent);
		foreach (int n in counts)
		{
			var places = new RectTransform[n];
			for (int i = 0; i < n; i++)
			{
				places[i] = (RectTransform)SceneKit.UI("Place" + n + "_" + i, grid.transform).transform;
				// x = (i - (n - 1) / 2) * 320 keeps the row centred on 0. For n = 5 that is -640,
				// -320, 0, 320, 640; for n = 4 it is -480, -160, 160, 480.
				places[i].anchoredPosition = new Vector2((i - (n - 1) / 2f) * 320f, y);
			}
			// The places go into the field named for the count, so placeholdersInWidth5p for 5. A
			// count with no such field makes GetField return null and SetValue throw. A repeated
			// count overwrites the field but keeps both rows.
			typeof(UiPlaceholderGrid).GetField("placeholdersInWidth" + n + "p").SetValue(grid, places);
		}
		return grid;
	}

	// Places a UI object at x, y (its anchored position).
	static T At<T>(T c, float x, float y) where T : Component
	{
		((RectTransform)c.transform).anchoredPosition = new Vector2(x, y);
		return c;
	}

	static TweenAlpha Alpha(GameObject go)
	{
		var t = SceneKit.Tween<TweenAlpha>(go);
		// UI fades ignore the time scale, so they still run while paused.
		t.ignoreTimeScale = true;
		return t;
	}

	// An Alpha tween on go's CanvasGroup (added where there is none).
	static TweenAlpha GroupAlpha(GameObject go)
	{
		// The tween fades the whole group, children included, rather than a single graphic.
		var group = Need<CanvasGroup>(go);
		var t = Alpha(go);
		// Need first, so the same CanvasGroup is shared with anything else on go.
		t.currentCanvasGroup = group;
		return t;
	}

	// A GroupAlpha that fades in from 0 to 1.
	static TweenAlpha FadeIn(GameObject go)
	{
		var t = GroupAlpha(go);
		t.from = 0f;
		t.to = 1f;
		return t;
	}

	// A buy button holding its "Price" text.
	static GameObject PriceButton(string name, Transform parent, UnityEngine.Object target, string method)
	{
		var b = Btn(name, parent, target, method);
		SceneKit.Add<Text>("Price", b.transform);
		// The alpha tween gives the button a CanvasGroup, which the faders and code can fade.
		GroupAlpha(b.gameObject);
		return b.gameObject;
	}

	// A UiSub's main button and its buy buttons, all wired to ExecuteBuyButton; the code turns on the buy button a
	// card's currency needs.
	static void BuyButtons(UiSub sub)
	{
		var t = sub.transform;
		sub.button = Btn("Button", t, sub, "ExecuteBuyButton");
		sub.buyButtonCoins = PriceButton("ButtonCoins", t, sub, "ExecuteBuyButton");
		sub.buyButtonMoney = PriceButton("ButtonMoney", t, sub, "ExecuteBuyButton");
		sub.buyButtonFree = PriceButton("ButtonFree", t, sub, "ExecuteBuyButton");
		sub.buyButtonVideo = PriceButton("ButtonVideo", t, sub, "ExecuteBuyButton");
		// All buy buttons start hidden. Only the main button shows until the code picks one.
		foreach (var b in new[] { sub.buyButtonCoins, sub.buyButtonMoney, sub.buyButtonFree, sub.buyButtonVideo })
			b.SetActive(false);
	}

	// Stretches a UI object over its parent.
	static GameObject Stretch(GameObject go)
	{
		var rt = (RectTransform)go.transform;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		// With anchors at the corners and a zero size delta, it is exactly the parent's size.
		rt.sizeDelta = Vector2.zero;
		return go;
	}

	// An overlay's full-screen background: the first child of parent, it takes the pointer from what lies under it.
	static GameObject Backdrop(Transform parent)
	{
		var go = Stretch(SceneKit.Add<Image>("Background", parent).gameObject);
		// As the first sibling it draws under the overlay's other children and catches clicks that
		// miss them.
		go.transform.SetAsFirstSibling();
		return go;
	}

	// A store button: moved between by the move keys, its moves disabled while it is not interactable.
	static Button StoreNavigation(Button b)
	{
		b.gameObject.AddComponent<UiMoveHandler>();
		// The disabler needs the button whose interactable state it checks.
		b.gameObject.AddComponent<UiMoveDisabler>().button = b;
		return b;
	}

	/// <summary>
	/// n empty slots. Their count is what the screens go by.
	/// </summary>
	static Sprite[] Sprites(int n) { return new Sprite[n]; }

	// ---------- screens ----------

	static UiScreenMainMenu MainMenu(Transform c)
	{
		var s = Screen<UiScreenMainMenu>("ScreenMainMenu", c);
		var t = s.transform;
		var play = At(Btn("ButtonPlay", t, s, "ExecuteButtonPlay"), 0, 250);
		s.firstFocused = play.gameObject;
		var cards = new List<UiCard>();
		// Cards are collected in creation order: HighScore, Characters, Barracks, Store, Quests.
		RectTransform Tile(string name, string method)
		{
			var card = Card<UiCard>(name, t);
			Btn("Button", card.transform, s, method);
			cards.Add(card);
			return (RectTransform)card.transform;
		}
		s.buttonHighScore = Tile("ButtonHighScore", "ExecuteButtonLeaderboard");
		s.buttonCharacters = Tile("ButtonCharacters", "ExecuteButtonCharacters");
		s.buttonBarracks = Tile("ButtonBarracks", "ExecuteButtonBarracks");
		s.buttonStore = Tile("ButtonStore", "ExecuteButtonStore");
		s.buttonQuests = Tile("ButtonQuests", "ExecuteButtonQuests");
		s.cards = cards.ToArray();
		At(Btn("ButtonOptions", t, s, "ExecuteOptions"), -860, 450);
		Btn("ButtonProfile", SceneKit.UI("Profile", t).transform, s, "ExecuteProfile");
		s.themeLettersButton = At(Btn("ButtonThemeLetters", t, s, "ExecuteButtonThemeLetters"), 860, 250).gameObject;
		s.themeLettersPercents = SceneKit.Add<Text>("Percents", s.themeLettersButton.transform);
		s.googleSocial = Btn("ButtonGoogleSocial", t, s, "ExecuteButtonGoogleSocial").gameObject;
		s.googleSocialText = SceneKit.Add<Text>("Text", s.googleSocial.transform);
		s.debugObject = SceneKit.UI("Debug", t);
		At(Btn("ButtonDebug", s.debugObject.transform, s, "ExecuteButtonDebug"), -860, 250);
		// One row of five places at y -150, one for each tile above.
		s.placeholderGrid = Grid(t, -150, 5);
		s.characterNotif = SceneKit.UI("CharacterNotif", s.buttonCharacters);
		s.barracksNotif = SceneKit.UI("BarracksNotif", s.buttonBarracks);
		var questNotif = SceneKit.UI("QuestNotif", s.buttonQuests);
		// Only the quest notice has no field of its own. It is reachable only through this array.
		s.tweenForReset = new Tween[]
		{
			SceneKit.Tween<TweenScale>(s.characterNotif), SceneKit.Tween<TweenScale>(questNotif), SceneKit.Tween<TweenScale>(s.barracksNotif)
		};
		return Done(s);
	}

	static UiScreenGame Game(Transform c)
	{
		var s = Screen<UiScreenGame>("ScreenGame", c);
		var t = s.transform;
		var main = SceneKit.UI("MainContainer", t);
		s.mainContainerTween = GroupAlpha(main);
		Btn("ButtonPause", main.transform, s, "ExecuteButtonPause");
		s.flashButton = Btn("ButtonFlash", main.transform, s, "ExecuteButtonFlash");
		s.empButton = Btn("ButtonEmp", main.transform, s, "ExecuteButtonEmp");
		s.flashWarning = SceneKit.Tween<TweenScale>(SceneKit.UI("FlashWarning", s.flashButton.transform));
		s.empWarning = SceneKit.Tween<TweenScale>(SceneKit.UI("EmpWarning", s.empButton.transform));
		s.flashCount = SceneKit.Add<Text>("Count", s.flashButton.transform);
		s.empCount = SceneKit.Add<Text>("Count", s.empButton.transform);
		s.flashCooldown = SceneKit.Add<Image>("Cooldown", s.flashButton.transform);
		s.empCooldown = SceneKit.Add<Image>("Cooldown", s.empButton.transform);
		s.flashScreen = Alpha(SceneKit.UI("FlashScreen", t));
		// The flash overlay starts hidden.
		s.flashScreen.gameObject.SetActive(false);
		s.fader = Fader("Fader", t);

		// Pop-up numbers over the world: three of each kind, as the screen's arrays hold.
		for (int i = 0; i < 3; i++)
		{
			var coin = SceneKit.Add<Text>("Coin" + i, t);
			s.uiCoinTransforms.Add((RectTransform)coin.transform);
			s.uiCoinTweens.Add(Alpha(coin.gameObject));
			var time = SceneKit.Add<Text>("Time" + i, t);
			s.uiTimeTransforms.Add((RectTransform)time.transform);
			s.uiTimeTweens.Add(Alpha(time.gameObject));
			var armor = SceneKit.UI("Armor" + i, t);
			s.uiArmorTransforms.Add((RectTransform)armor.transform);
			s.uiArmorTweens.Add(Alpha(armor));
			s.uiArmorTexts.Add(SceneKit.Add<Text>("Value", armor.transform));
			var money = SceneKit.UI("Money" + i, t);
			SceneKit.Add<Text>("Value", money.transform);
			s.uiMoneyTransforms.Add((RectTransform)money.transform);
			s.uiMoneyTweens.Add(Alpha(money));
			// All pop-up numbers start hidden until used.
			coin.gameObject.SetActive(false); time.gameObject.SetActive(false); armor.SetActive(false); money.SetActive(false);
		}

		// Movement controls: two d-pads and a joystick, their arrows wired to the moves.
		GameObject Dpad(string name)
		{
			var pad = SceneKit.UI(name, main.transform);
			// An arrow moves while held: pointer down sets the direction, pointer up clears it (EventTrigger).
			foreach (var arrow in new[] { "Up", "Down", "Left", "Right" })
			{
				// Each arrow calls "Execute" plus its own name (ExecuteUp and so on), so renaming
				// an arrow renames the method it needs.
				var trigger = SceneKit.Add<Button>(arrow, pad.transform).gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
				var down = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown };
				down.callback.AddPersistent(s, "Execute" + arrow);
				var up = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp };
				up.callback.AddPersistent(s, "ExecuteNone");
				trigger.triggers.Add(down);
				trigger.triggers.Add(up);
			}
			return pad;
		}
		s.dpadLeft = Dpad("DpadLeft");
		s.dpadRight = Dpad("DpadRight");
		s.joystick = SceneKit.UI("Joystick", main.transform);

		var notification = SceneKit.Add<UiGameNotification>("GameNotification", t);
		notification.fader = Fader("Fader", notification.transform);
		notification.notifText = SceneKit.Add<Text>("Text", notification.fader.transform);   // fades out with the card
		notification.weaknessTweenPlayer = SceneKit.Add<TweenPlayer>("Weakness", notification.transform);
		// One sprite slot for each notification type. Adding a value to the enum grows the array.
		notification.sprites = Sprites(Enum.GetValues(typeof(GameNotificationManager.Type)).Length);
		notification.themeSprites = Sprites(Enum.GetValues(typeof(ThemeType)).Length);
		SceneKit.Blank(notification);
		s.uiGameNotification = notification;

		s.gateTimerTransform = SceneKit.UI("GateTimer", t).transform;
		var gateTimer = s.gateTimerTransform.gameObject.AddComponent<UiBombTimer>();
		// The gate timer is built in place with the same parts as a BombTimer prefab, and in the
		// same order.
		gateTimer.typeObjects = new[] { SceneKit.UI("Normal", s.gateTimerTransform), SceneKit.UI("Highscore", s.gateTimerTransform), SceneKit.UI("Gate", s.gateTimerTransform) };
		SceneKit.Blank(gateTimer);
		GamePrefabs.WarningPulse(s.gateTimerTransform.gameObject);
		s.gateTimerTransform.gameObject.AddComponent<TweenPlayer>();
		s.gateTimerRT = (RectTransform)s.gateTimerTransform;
		s.gateTimerArrow = SceneKit.UI("Arrow", s.gateTimerTransform).transform;
		s.gateTimerText = SceneKit.Add<Text>("Text", s.gateTimerTransform);
		// The gate timer and the friend arrow start hidden.
		s.gateTimerTransform.gameObject.SetActive(false);
		s.friendArrowTransform = SceneKit.UI("FriendArrow", t).transform;
		s.friendArrowRT = (RectTransform)s.friendArrowTransform;
		s.friendArrowArrow = SceneKit.UI("Arrow", s.friendArrowTransform).transform;
		s.friendArrowProfilePicture = SceneKit.Add<Image>("Picture", s.friendArrowTransform);
		s.friendArrowTransform.gameObject.SetActive(false);
		s.tutorialHandPrefab = SceneKit.Prefab("TutorialHand", true);
		return Done(s);
	}

	/// <summary>
	/// A hidden HQ card whose buy buttons call the sub. Blank runs before deactivation, as in Done.
	/// </summary>
	static UiSub Sub<T>(string name, Transform parent, UiScreenHQ hq) where T : UiSub
	{
		var sub = Card<T>(name, parent);
		sub.screenHQ = hq;
		BuyButtons(sub);
		SceneKit.Blank(sub);
		sub.gameObject.SetActive(false);
		return sub;
	}

	static UiCharacterItem CharacterItem(string name, Transform parent)
	{
		var item = Card<UiCharacterItem>(name, parent);
		var t = item.transform;
		item.mainButton = Btn("Button", t, item, "ExecuteButtonBuy");
		item.mainButton.gameObject.AddComponent<UiMoveHandler>();
		item.buttonBuyCoins = PriceButton("ButtonBuyCoins", t, item, "ExecuteButtonBuy");
		item.buttonBuyMoney = PriceButton("ButtonBuyMoney", t, item, "ExecuteButtonBuy");
		item.buttonBuyFree = PriceButton("ButtonBuyFree", t, item, "ExecuteButtonBuy");
		foreach (var b in new[] { item.buttonBuyCoins, item.buttonBuyMoney, item.buttonBuyFree })
			b.AddComponent<UiCanvasGroupFader>();
		// Equip also goes to ExecuteButtonBuy, the same handler as the price buttons.
		item.buttonEquip = Btn("ButtonEquip", t, item, "ExecuteButtonBuy").gameObject;
		item.buttonTry = Btn("ButtonTry", t, item, "ExecuteButtonTry").gameObject;
		return SceneKit.Blank(item);
	}

	static UiScreenHQ HQ(Transform c)
	{
		var s = Screen<UiScreenHQ>("ScreenHQ", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.subDoubleCoins = Sub<UiSubDoubleCoins>("SubDoubleCoins", t, s);
		s.subEmpBomb = Sub<UiSubEmpBomb>("SubEmpBomb", t, s);
		s.subHeal = Sub<UiSubHeal>("SubHeal", t, s);
		s.subFreeMoney = Sub<UiFreeMoney>("SubFreeMoney", t, s);
		s.subFlash = Sub<UiSubFlash>("SubFlash", t, s);
		s.subCharacter = CharacterItem("SubCharacter", t);
		// Hidden like the subs, which Sub deactivates itself.
		s.subCharacter.gameObject.SetActive(false);
		s.scoreCard = Card<UiCard>("ScoreCard", t).gameObject;
		s.continueButtonFader = Fader("Continue", t);
		s.firstFocused = Btn("ButtonContinue", s.continueButtonFader.transform, s, "ExecuteButtonContinue").gameObject;
		s.replayKitGO = Btn("ButtonReplayKit", t, s, "ExecuteButtonReplayKit").gameObject;
		return Done(s);
	}

	static UiLeaderboardLine Line(string name, Transform parent)
	{
		return SceneKit.Blank(Make<UiLeaderboardLine>(name, parent));
	}

	static UiScreenAftermatch Aftermatch(Transform c)
	{
		var s = Screen<UiScreenAftermatch>("ScreenAftermatch", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.firstFocused = Btn("ButtonContinue", t, s, "ExecuteButtonContinue").gameObject;
		s.cards = new List<RectTransform>();
		RectTransform Tile(string name) { return (RectTransform)Card<UiCard>(name, t).transform; }
		s.cards.Add(Tile("Score"));
		// The Value texts are fetched by index, so the cards must be added in the order Score,
		// Coins, Money, ButtonScore.
		s.defusedBombsText = SceneKit.Add<Text>("Value", s.cards[0]);
		s.cards.Add(Tile("Coins"));
		s.coinsText = SceneKit.Add<Text>("Value", s.cards[1]);
		s.cards.Add(Tile("Money"));
		s.moneyText = SceneKit.Add<Text>("Value", s.cards[2]);
		s.cards.Add(Tile("ButtonScore"));
		// The score tile doubles as a continue button.
		Wire(s.cards[3].gameObject, s, "ExecuteButtonContinue");
		Btn("ButtonStore", t, s, "ExecuteButtonStore");
		s.replayKitGO = Btn("ButtonReplayKit", t, s, "ExecuteButtonReplayKit").gameObject;
		s.highscoreTween = SceneKit.Tween<TweenScale>(SceneKit.UI("Highscore", t));
		var board = Card<UiCard>("Leaderboard", t);
		Btn("Button", board.transform, s, "ExecuteButtonLeaderboard");
		s.leaderboard = board.gameObject;
		s.leaderboardLines = new[] { Line("Line1", board.transform), Line("Line2", board.transform), Line("Line3", board.transform) };
		return Done(s);
	}

	static UiScreenPause Pause(Transform c)
	{
		var s = Screen<UiScreenPause>("ScreenPause", c);
		var t = s.transform;
		// Two rows at y -100: four places (x -480 to 480) and five places (x -640 to 640).
		s.grid = Grid(t, -100, 4, 5);
		s.firstFocused = At(Btn("ButtonResume", t, s, "ExecuteButtonResumeGame"), 0, 250).gameObject;
		s.homeButton = At(Btn("ButtonHome", t, s, "ExecuteButtonHome"), -860, 450);
		s.soundCard = Card<UiCard>("SoundCard", t);
		s.toggleSound = Tgl("ToggleSound", s.soundCard.transform, s, "ExecuteButtonSound");
		s.musicCard = Card<UiCard>("MusicCard", t);
		s.toggleMusic = Tgl("ToggleMusic", s.musicCard.transform, s, "ExecuteButtonMusic");
		s.questCard = Card<UiCard>("QuestCard", t);
		s.controlsCard = Card<UiCard>("ControlsCard", t);
		// The button itself steps to the next choice, like the right arrow.
		s.controlsButton = Btn("ButtonControls", s.controlsCard.transform, s, "ExecuteButtonControlsRight");
		s.controlsArrow1 = At(Btn("ArrowLeft", s.controlsCard.transform, s, "ExecuteButtonControlsLeft"), -130, 0).gameObject;
		s.controlsArrow2 = At(Btn("ArrowRight", s.controlsCard.transform, s, "ExecuteButtonControlsRight"), 130, 0).gameObject;
		s.dpadGO = SceneKit.UI("Dpad", s.controlsCard.transform);   // the d-pad's side shows with the d-pad only
		s.dpadLabel = SceneKit.Add<Text>("Side", s.dpadGO.transform);
		s.languageCard = Card<UiCard>("LanguageCard", t);
		s.languageButton = Btn("ButtonLanguage", s.languageCard.transform, s, "ExecuteButtonLanguageRight");
		s.languageArrow1 = At(Btn("ArrowLeft", s.languageCard.transform, s, "ExecuteButtonLanguageLeft"), -130, 0).gameObject;
		s.languageArrow2 = At(Btn("ArrowRight", s.languageCard.transform, s, "ExecuteButtonLanguageRight"), 130, 0).gameObject;
		// Two language sprite slots.
		s.languageSprites = Sprites(2);
		return Done(s);
	}

	// A minigame panel: its type, the TweenAlpha the screen resets, its timer bar and parts (MenuScene.MiniGames.cs), blanks for the rest.
	static T MiniGame<T>(string name, Transform parent, MiniGameType type, Action<T> parts) where T : MiniGame
	{
		var m = SceneKit.Add<T>(name, parent);
		m.minigameType = type;
		GroupAlpha(m.gameObject);
		TimerBar(m);
		parts(m);
		return SceneKit.Blank(m);
	}

	static UiScreenMiniGames MiniGames(Transform c)
	{
		var s = Screen<UiScreenMiniGames>("ScreenMiniGames", c);
		var t = s.transform;
		// Need returns a CanvasGroup already on the screen, if it has one.
		s.canvasGroup = Need<CanvasGroup>(s.gameObject);
		s.mainBackground = SceneKit.UI("Background", t);
		// Only the fuses game gets the canvas, fetched from the canvas transform c.
		s.miniGameFuses = MiniGame<UiMiniGameFuses>("Fuses", t, MiniGameType.Fuses, m => FusesParts(m, c.GetComponent<Canvas>()));
		s.miniGameCodeLock = MiniGame<UiMiniGameCodeLock>("CodeLock", t, MiniGameType.CodeLock, CodeLockParts);
		s.miniGameDestroyChip = MiniGame<UiMiniGameDestroyChip>("DestroyChip", t, MiniGameType.DestroyChip, DestroyChipParts);
		s.miniGameVoltageStabilization = MiniGame<UiMiniGameVoltageStabilization>("VoltageStabilization", t, MiniGameType.VoltageStabilization, VoltageParts);
		s.miniGameCutWire = MiniGame<UiMiniGameCutWire>("CutWire", t, MiniGameType.CutWire, CutWireParts);
		s.placeholderGrid = Grid(t);
		s.containerHint = SceneKit.UI("Hint", t);
		s.descriptionFader = GroupAlpha(SceneKit.UI("Description", s.containerHint.transform));
		s.hintCodeLock = Hint("HintCodeLock", s.descriptionFader.transform, "Enter the code");
		s.hintCodeLockText = SceneKit.Add<Text>("Code", s.hintCodeLock.transform);
		s.hintFuses = Hint("HintFuses", s.descriptionFader.transform, "Plug each fuse into the socket of its colour and letter");
		s.hintDestroyChip = Hint("HintDestroyChip", s.descriptionFader.transform, "Touch when the screwdriver is over a lit chip");
		s.hintCutWire = Hint("HintCutWire", s.descriptionFader.transform, "Cut the wires from the top");
		s.hintVoltageStabilization = Hint("HintVoltageStabilization", s.descriptionFader.transform, "Hold each meter's button to keep its pointer in the green");
		// Six digit slots, Digit1 to Digit6, each with a Text.
		s.hintCodeLockButtonText = new GameObject[6];
		for (int i = 0; i < s.hintCodeLockButtonText.Length; i++)
		{
			s.hintCodeLockButtonText[i] = SceneKit.UI("Digit" + (i + 1), s.hintCodeLock.transform);
			SceneKit.Add<Text>("Text", s.hintCodeLockButtonText[i].transform);
		}
		s.rewardFader = Alpha(SceneKit.UI("Reward", t));
		s.containerReward = s.rewardFader.gameObject;
		s.rewardClaimButtonGO = Btn("ButtonCollect", s.containerReward.transform, s, "ExecuteButtonCollect").gameObject;
		s.rewards = new UiReward[3];
		for (int i = 0; i < s.rewards.Length; i++)
			s.rewards[i] = SceneKit.Blank(SceneKit.Add<UiReward>("Reward" + (i + 1), s.containerReward.transform));
		return Done(s);
	}

	static UiScreenCharacters Characters(Transform c)
	{
		var s = Screen<UiScreenCharacters>("ScreenCharacters", c);
		var t = s.transform;
		s.firstFocused = Btn("ButtonHome", t, s, "ExecuteButtonHome").gameObject;
		s.arrowLeft = Btn("ArrowLeft", t, s, "ExecuteButtonArrowLeft").gameObject;
		s.arrowRight = Btn("ArrowRight", t, s, "ExecuteButtonArrowRight").gameObject;
		// Ten character sprite slots.
		s.characterSprites = Sprites(10);
		s.container = SceneKit.UI("Container", t).transform;
		s.tween = SceneKit.Tween<TweenPosition>(s.container.gameObject);
		s.grid = Grid(t);
		// Characters are instantiated from this prefab, not placed in the scene.
		s.characterPrefab = CharacterItem("Character", AsPrefab).gameObject;
		// The skin card: a card whose "Button" shows up to three equipped or bought skins.
		var skin = Card<UiCard>("SkinCard", AsPrefab);
		var skinButton = SceneKit.Add<Button>("Button", skin.transform);
		skinButton.gameObject.AddComponent<UiMoveHandler>();
		for (int i = 1; i <= 3; i++)
			SceneKit.Add<Image>("Render", SceneKit.UI("Card" + i, skinButton.transform).transform);
		s.skinPrefab = skin.gameObject;
		return Done(s);
	}

	static UiSubPowerUp PowerUpCard(string name, Transform parent)
	{
		var card = Card<UiSubPowerUp>(name, parent);
		var t = card.transform;
		BuyButtons(card);
		// The move handler goes on the main button only, not on the buy buttons.
		card.button.gameObject.AddComponent<UiMoveHandler>();
		card.tPlayer = card.gameObject.AddComponent<TweenPlayer>();
		card.buttonsTween = Alpha(SceneKit.UI("Buttons", t));
		SceneKit.Tween<TweenPosition>(card.gameObject);   // the storage moves a bought card onto the power-ups button
		SceneKit.Tween<TweenScale>(card.gameObject);
		card.buyStarSound = SceneKit.Add<PlayOneShotSound>("StarSound", t);
		card.positionChanger = SceneKit.Add<ChangeLocalPosition>("Position", t);
		card.starAnimationTransform = SceneKit.UI("StarAnimation", t).transform;
		// Five stars, Star1 to Star5.
		card.stars = new Image[5];
		for (int i = 0; i < card.stars.Length; i++)
			card.stars[i] = SceneKit.Add<Image>("Star" + (i + 1), t);
		// One entry for each power-up type, with its (blank) render.
		var types = (PowerUp[])Enum.GetValues(typeof(PowerUp));
		// The length follows the PowerUp enum, so a new type gets an entry here.
		card.powerUps = new UiSubPowerUp.PowerUpCard[types.Length];
		for (int i = 0; i < types.Length; i++)
			card.powerUps[i] = new UiSubPowerUp.PowerUpCard { type = types[i] };
		return SceneKit.Blank(card);
	}

	static UiScreenPromotion Promotion(Transform c)
	{
		var s = Screen<UiScreenPromotion>("ScreenPromotion", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.continueButtonFader = Fader("Continue", t);
		s.firstFocused = Btn("ButtonContinue", s.continueButtonFader.transform, s, "ExecuteButtonContinue").gameObject;
		s.cardMixAnimator = SceneKit.Add<Animator>("CardMix", t);   // mixes the cards; the tutorial's hint lifts it
		var mix = s.cardMixAnimator.transform;
		// The three cards are children of CardMix, so its Animator moves them all.
		s.subPowerUps = new[] { PowerUpCard("PowerUp1", mix), PowerUpCard("PowerUp2", mix), PowerUpCard("PowerUp3", mix) };
		s.tplayerMedal = SceneKit.Add<TweenPlayer>("Medal", t);
		s.medal = s.tplayerMedal.transform;
		s.title = SceneKit.Add<TweenPlayer>("Title", t);
		return Done(s);
	}

	static UiScreenDebug DebugScreen(Transform c)
	{
		var s = Screen<UiScreenDebug>("ScreenDebug", c);
		var t = s.transform;
		s.firstFocused = Btn("ButtonHome", t, s, "ExecuteButtonHome").gameObject;
		Btn("ButtonAddCoins", t, s, "ExecuteButtonAddCoins");
		Btn("ButtonAddMoney", t, s, "ExecuteButtonAddMoney");
		Btn("ButtonResetData", t, s, "ExecuteButtonResetData");
		Btn("ButtonAddBombs", t, s, "ExecuteAddBombs");
		// Left passes -1 and right passes 1 to the same handler.
		s.empButtonLeft = Btn("EmpLeft", t, s, "ExecuteEmp", -1);
		s.empButtonRight = Btn("EmpRight", t, s, "ExecuteEmp", 1);
		s.flashButtonLeft = Btn("FlashLeft", t, s, "ExecuteFlash", -1);
		s.flashButtonRight = Btn("FlashRight", t, s, "ExecuteFlash", 1);
		s.qualityDropdown = SceneKit.Add<Dropdown>("Quality", t);
		s.qualityDropdown.onValueChanged.AddPersistent(s, "OnQualityChanged");
		// None.
		s.debugValueChanger = new UiDebugValueChanger[0];
		return Done(s);
	}

	static UiScreenStorage Storage(Transform c)
	{
		var s = Screen<UiScreenStorage>("ScreenStorage", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.firstFocused = Btn("ButtonContinue", t, s, "ExecuteButtonContinue").gameObject;
		s.subPowerUps = new[] { PowerUpCard("PowerUp1", t), PowerUpCard("PowerUp2", t), PowerUpCard("PowerUp3", t) };
		s.powerUpButton = Card<UiCard>("ButtonPowerUps", t);
		Wire(s.powerUpButton.gameObject, s, "ExecuteButtonPowerUps");
		s.powerUpButtonTween = SceneKit.Tween<TweenScale>(s.powerUpButton.gameObject);
		return Done(s);
	}

	static UiScreenStore Store(Transform c)
	{
		var s = Screen<UiScreenStore>("ScreenStore", c);
		var t = s.transform;
		var bar = SceneKit.UI("Bar", t).transform;
		var barGrid = SceneKit.UI("Grid", bar).transform;
		// The four tabs share one ToggleGroup on barGrid.
		s.toggleCoins = Tab("ButtonCoins", barGrid, s, "ExecuteToggleCoins");
		s.toggleMoney = Tab("ButtonMoney", barGrid, s, "ExecuteToggleMoney");
		s.toggleGear = Tab("ButtonGear", barGrid, s, "ExecuteToggleGear");
		s.toggleSpecial = Tab("ButtonSpecial", barGrid, s, "ExecuteToggleSpecial");
		s.grid = Grid(t);
		s.cardContainer = SceneKit.UI("Cards", t).transform;
		s.tween = SceneKit.Tween<TweenPosition>(s.cardContainer.gameObject);
		s.arrowLeft = Btn("ArrowLeft", t, s, "ExecuteButtonLeft").gameObject;
		s.arrowRight = Btn("ArrowRight", t, s, "ExecuteButtonRight").gameObject;
		s.buttonHome = StoreNavigation(Btn("ButtonHome", t, s, "ExecuteButtonHome")).gameObject;
		s.buttonBack = StoreNavigation(Btn("ButtonBack", t, s, "ExecuteButtonBack")).gameObject;
		s.firstFocused = s.buttonHome;
		var restore = Card<UiStoreCard>("Restore", AsPrefab);
		// The restore card's button is wired to the card itself.
		restore.button = StoreNavigation(Btn("Button", restore.transform, restore, "ExecuteRestorePurchases"));
		restore.sprites = Sprites(4);
		s.restorePrefab = SceneKit.Blank(restore).gameObject;
		return Done(s);
	}

	static UiScreenQuests Quests(Transform c)
	{
		var s = Screen<UiScreenQuests>("ScreenQuests", c);
		var t = s.transform;
		s.firstFocused = Btn("ButtonContinue", t, s, "ExecuteButtonContinue").gameObject;
		s.grid = Grid(t);
		s.uiProgressCard = Card<UiCard>("ProgressCard", t);
		SceneKit.Tween<TweenPosition>(s.uiProgressCard.gameObject);
		s.uiQuestRewardCard = SceneKit.Add<UiQuestRewardCard>("RewardCard", s.uiProgressCard.transform);
		s.uiQuestRewardCard.button = Btn("ButtonClaim", s.uiQuestRewardCard.transform, s.uiQuestRewardCard, "ExecuteButtonClaim");
		foreach (var name in new[] { "RewardBomb", "RewardCoins", "RewardMoney" })
			SceneKit.Add<Text>("Value", SceneKit.UI(name, s.uiQuestRewardCard.transform).transform);
		// Find goes by the names given in the loop above, so the two lists must match.
		s.uiQuestRewardCard.rewardBomb = s.uiQuestRewardCard.transform.Find("RewardBomb").gameObject;
		s.uiQuestRewardCard.rewardCoins = s.uiQuestRewardCard.transform.Find("RewardCoins").gameObject;
		s.uiQuestRewardCard.rewardMoney = s.uiQuestRewardCard.transform.Find("RewardMoney").gameObject;
		SceneKit.Blank(s.uiQuestRewardCard);
		s.uiQuestCards = Card<UiCard>("QuestCards", t);
		var behind = Card<UiQuestCard>("Quest1", s.uiQuestCards.transform);   // hidden at its start, comes to the front
		var front = Make<UiQuestCard>("Quest2", s.uiQuestCards.transform);
		GroupAlpha(front.gameObject).to = 0f;   // shown at its start, leaves when its quest is claimed or skipped
		// Order: the one behind first, then the one in front.
		s.questCards = new[] { behind, front };
		foreach (var q in s.questCards)
		{
			q.gameObject.AddComponent<TweenPlayer>();
			BuyButtons(q);
			SceneKit.Blank(q);
		}
		var stack = new List<Transform>();
		// Three stacked card backs, each with its own player.
		for (int i = 0; i < 3; i++)
		{
			var back = SceneKit.Add<Image>("Card" + (i + 1), s.uiQuestCards.transform);
			back.gameObject.AddComponent<TweenPlayer>();
			stack.Add(back.transform);
		}
		s.cards = stack.ToArray();
		return Done(s);
	}

	static UiScreenOptions Options(Transform c)
	{
		var s = Screen<UiScreenOptions>("ScreenOptions", c);
		var t = s.transform;
		// A row of three (x -320, 0, 320) and a row of six (x -800 to 800, 320 apart), both at y
		// 0.
		s.grid = Grid(t, 0, 3, 6);
		s.firstFocused = At(Btn("ButtonHome", t, s, "ExecuteButtonHome"), -860, 450).gameObject;
		RectTransform Row(string name) { return (RectTransform)Card<UiCard>(name, t).transform; }
		s.soundsRT = Row("Sounds");
		s.toggleSound = Tgl("Toggle", s.soundsRT, s, "ExecuteButtonSound");
		s.musicRT = Row("Music");
		s.toggleMusic = Tgl("Toggle", s.musicRT, s, "ExecuteButtonMusic");
		s.fpsRT = Row("Fps");
		s.toggleFps = Tgl("Toggle", s.fpsRT, s, "ExecuteButtonFps");
		s.replayRT = Row("Replay");
		s.toggleReplay = Tgl("Toggle", s.replayRT, s, "ExecuteButtonReplayKit");
		s.controlsRT = Row("Controls");
		// With a gamepad the arrows hide and the row's button, pressed, takes the next choice.
		s.controlsButton = Btn("Button", s.controlsRT, s, "ExecuteButtonControlsRight");
		s.controlsArrow1 = At(Btn("ArrowLeft", s.controlsRT, s, "ExecuteButtonControlsLeft"), -130, 0).gameObject;
		s.controlsArrow2 = At(Btn("ArrowRight", s.controlsRT, s, "ExecuteButtonControlsRight"), 130, 0).gameObject;
		s.dpadGO = SceneKit.UI("Dpad", s.controlsRT);   // the d-pad's side shows with the d-pad only
		s.dpadLabel = SceneKit.Add<Text>("Side", s.dpadGO.transform);
		s.languageRT = Row("Language");
		s.languageButton = Btn("Button", s.languageRT, s, "ExecuteButtonLanguageRight");
		s.languageArrow1 = At(Btn("ArrowLeft", s.languageRT, s, "ExecuteButtonLanguageLeft"), -130, 0).gameObject;
		s.languageArrow2 = At(Btn("ArrowRight", s.languageRT, s, "ExecuteButtonLanguageRight"), 130, 0).gameObject;
		s.languageSprites = Sprites(2);
		return Done(s);
	}

	static UiScreenPowerUps PowerUps(Transform c)
	{
		var s = Screen<UiScreenPowerUps>("ScreenPowerUps", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.firstFocused = Btn("ButtonHome", t, s, "ExecuteButtonHome").gameObject;
		s.arrowLeft = Btn("ArrowLeft", t, s, "ExecuteButtonArrowLeft").gameObject;
		s.arrowRight = Btn("ArrowRight", t, s, "ExecuteButtonArrowRight").gameObject;
		s.container = SceneKit.UI("Container", t).transform;
		s.tween = SceneKit.Tween<TweenPosition>(s.container.gameObject);
		s.prefab = PowerUpCard("PowerUp", AsPrefab).gameObject;
		return Done(s);
	}

	static UiScreenQuit Quit(Transform c)
	{
		var s = Screen<UiScreenQuit>("ScreenQuit", c);
		s.firstFocused = Btn("ButtonNo", s.transform, s, "ExecuteButtonNo").gameObject;
		Btn("ButtonYes", s.transform, s, "ExecuteButtonYes");
		return Done(s);
	}

	static UiScreenLeaderboards Leaderboards(Transform c)
	{
		var s = Screen<UiScreenLeaderboards>("ScreenLeaderboards", c);
		var t = s.transform;
		s.firstFocused = Btn("ButtonHome", t, s, "ExecuteButtonHome").gameObject;
		// The tabs' ToggleGroup goes on the screen object itself, since their parent is t.
		s.toggleGlobal = Tab("ToggleGlobal", t, s, "ExecuteToggleGlobal");
		s.toggleLocal = Tab("ToggleLocal", t, s, "ExecuteToggleLocal");
		s.toggleFriends = Tab("ToggleFriends", t, s, "ExecuteToggleFriends");
		Btn("ArrowLeft", t, s, "ExecuteLeftArrow");
		Btn("ArrowRight", t, s, "ExecuteRightArrow");
		s.facebookButton = Btn("ButtonFacebook", t, s, "ExecuteFacebookLogin").gameObject;
		s.scrollViewTransform = SceneKit.UI("ScrollView", t).transform;
		s.scrollContent = SceneKit.UI("Content", s.scrollViewTransform).transform;
		s.viewportBottom = SceneKit.UI("ViewportBottom", s.scrollViewTransform).transform;
		s.leaderboardLinePrefab = Line("Line", AsPrefab).gameObject;
		s.uiLine1 = Line("Line1", t);
		s.uiLine2 = Line("Line2", t);
		s.uiLine3 = Line("Line3", t);
		s.heads = Sprites(10);
		var flag = Sprite.Create(null, new Rect(), Vector2.zero);   // blank flag art, named as the country it shows
		flag.name = "flag_us";
		s.flags = new[] { flag };
		return Done(s);
	}

	static UiScreenProfile Profile(Transform c)
	{
		var s = Screen<UiScreenProfile>("ScreenProfile", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.firstFocused = Btn("ButtonHome", t, s, "ExecuteButtonHome").gameObject;
		RectTransform Row(string name, string method)
		{
			var card = Card<UiCard>(name, t);
			// A null method leaves the row without a Button. Those rows get their button or input
			// field below.
			if (method != null) Btn("Button", card.transform, s, method);
			return (RectTransform)card.transform;
		}
		s.profileRT = Row("Profile", null);
		s.profileInputField = SceneKit.Add<InputField>("Input", s.profileRT);
		s.profileInputField.onEndEdit.AddPersistent(s, "OnInputEndEdit");
		s.cloudRT = Row("Cloud", null);
		s.cloudButton = Btn("Button", s.cloudRT, s, "ExecuteButtonCloud");
		s.facebookRT = Row("Facebook", null);
		s.facebookButtonObject = Btn("Button", s.facebookRT, s, "ExecuteButtonFacebook").gameObject;
		s.friendsRT = Row("Friends", "ExecuteButtonFriends");
		s.achievementsRT = Row("Achievements", "ExecuteButtonAchievements");
		s.leaderboardsRT = Row("Leaderboards", "ExecuteButtonLeaderboards");
		s.emailRT = Row("Email", "ExecuteButtonEmail");
		s.redeemCodeRT = Row("RedeemCode", null);
		s.redeemCodeInputField = SceneKit.Add<InputField>("Input", s.redeemCodeRT);
		s.redeemCodeInputField.onEndEdit.AddPersistent(s, "OnRedeemInputEndEdit");
		return Done(s);
	}

	static UiScreenThemeLetters ThemeLetters(Transform c)
	{
		var s = Screen<UiScreenThemeLetters>("ScreenThemeLetters", c);
		var t = s.transform;
		s.homeButtonGO = Btn("ButtonHome", t, s, "ExecuteButtonHome").gameObject;
		s.homeButtonGO.AddComponent<UiMoveHandler>();
		s.firstFocused = s.homeButtonGO;
		s.arrowLeftGO = Btn("ArrowLeft", t, s, "ExecuteArrowLeft").gameObject;
		s.arrowRightGO = Btn("ArrowRight", t, s, "ExecuteArrowRight").gameObject;
		var letter = SceneKit.Prefab("Letter", true);
		SceneKit.Tween<TweenScale>(SceneKit.Add<Text>("Letter", letter.transform).gameObject);
		SceneKit.UI("Dot", letter.transform);
		SceneKit.Tween<TweenScale>(letter);
		// The letter's TweenPlayer has includeChildren set.
		letter.AddComponent<TweenPlayer>().includeChildren = true;
		s.letterPrefab = letter;
		int themes = Enum.GetValues(typeof(ThemeType)).Length;
		// One render slot for each theme.
		s.renderSprites = Sprites(themes);
		// The letters are laid out over three lines.
		s.containers = new Transform[] { SceneKit.UI("Line1", t).transform, SceneKit.UI("Line2", t).transform, SceneKit.UI("Line3", t).transform };
		return Done(s);
	}

	static UiScreenSkins Skins(Transform c)
	{
		var s = Screen<UiScreenSkins>("ScreenSkins", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.firstFocused = Btn("ButtonBack", t, s, "ExecuteButtonBack").gameObject;
		s.arrowLeft = Btn("ArrowLeft", t, s, "ExecuteButtonArrowLeft").gameObject;
		s.arrowRight = Btn("ArrowRight", t, s, "ExecuteButtonArrowRight").gameObject;
		s.cardContainer = SceneKit.UI("Cards", t).transform;
		s.tween = SceneKit.Tween<TweenPosition>(s.cardContainer.gameObject);
		var card = Card<UiSkinCard>("SkinCard", AsPrefab);
		Btn("Button", card.transform, card, "ExecuteButton").gameObject.AddComponent<UiMoveHandler>();
		s.cardPrefab = SceneKit.Blank(card).gameObject;
		return Done(s);
	}

	static UiScreenRevive Revive(Transform c)
	{
		var s = Screen<UiScreenRevive>("ScreenRevive", c);
		var t = s.transform;
		s.firstFocused = Btn("ButtonHome", t, s, "ExecuteButtonHome").gameObject;
		var buy = SceneKit.Add<UiButtonPurchaser>("ButtonRevive", t);
		// The Button goes on the purchaser's own object and calls it back.
		buy.button = Need<Button>(buy.gameObject);
		buy.button.onClick.AddPersistent(buy, "ExecuteButton");
		s.buttonPurchaser = SceneKit.Blank(buy);
		s.progressTween = Alpha(SceneKit.UI("Progress", t));
		return Done(s);
	}

	static UiScreenDailyBonus DailyBonus(Transform c)
	{
		var s = Screen<UiScreenDailyBonus>("ScreenDailyBonus", c);
		var t = s.transform;
		s.grid = Grid(t);
		s.buttonContinue = Btn("ButtonContinue", t, s, "ExecuteButtonContinue");
		s.tAlphaContinue = Alpha(s.buttonContinue.gameObject);
		s.buttonNotNow = Btn("ButtonNotNow", t, s, "ExecuteButtonNoThanks");
		s.tAlphaNotNow = Alpha(s.buttonNotNow.gameObject);
		s.adsButton = SceneKit.Add<AdsButton>("ButtonAds", t);
		Need<Button>(s.adsButton.gameObject).onClick.AddPersistent(s.adsButton, "ExecuteButton");
		SceneKit.Blank(s.adsButton);
		s.tAlphaAds = Alpha(s.adsButton.gameObject);
		s.firstFocused = s.buttonContinue.gameObject;
		s.questionObject = SceneKit.UI("Question", t);
		SceneKit.Tween<TweenColor>(s.questionObject);
		// Seven days, each with its black (past) and yellow (today) backgrounds of up to four reward numbers.
		const int days = 7;
		s.dayTabsText = new Text[days];
		s.dayTabsAnimator = new Animator[days];
		s.dayObjects = new GameObject[days];
		for (int i = 0; i < days; i++)
		{
			var tab = SceneKit.Add<Text>("Tab" + (i + 1), t);
			s.dayTabsText[i] = tab;
			s.dayTabsAnimator[i] = tab.gameObject.AddComponent<Animator>();
			var day = Card<UiCard>("Day" + (i + 1), t).gameObject;
			foreach (var back in new[] { "BackgroundBlack", "BackgroundYellow" })
			{
				var b = SceneKit.UI(back, day.transform).transform;
				foreach (var n in new[] { "ItemNumber", "ItemNumber2", "ItemNumber3", "ItemNumber4" })
					SceneKit.Add<Text>(n, b);
			}
			s.dayObjects[i] = day;
		}
		return Done(s);
	}

	// ---------- services left to the menu ----------

	// The store's products. OnPaySuccess and UiStoreCard name ten in-app keys, iap1..iap10: here four coin packs,
	// four money packs and two gear packs; two skins; plus the two money-for-gear conversions "flash1" and "emp1" (5 for 10 money).
	static void Purchaser()
	{
		var p = SceneKit.Add<CompleteProject.Purchaser>("Purchaser");
		var card = Card<UiStoreCard>("StoreCard", AsPrefab);
		card.button = StoreNavigation(Btn("Button", card.transform, card, "ExecuteButtonPay"));
		foreach (var content in new[] { "ContentCoins", "ContentMoney", "ContentGear" })
			SceneKit.UI(content, card.button.transform);
		card.sprites = Sprites(4);
		SceneKit.Blank(card);
		CompleteProject.Purchaser.VisualSettings Visual(CompleteProject.Purchaser.Type type, int number, string key)
		{
			// bestSeller only for card index 2. That marks only the third coin pack (iap3) and the
			// third money pack (iap7).
			return new CompleteProject.Purchaser.VisualSettings { type = type, cardNumber = number, bestSeller = number == 2, uiPrefab = card.gameObject, languageKey = key };
		}
		p.iapList = new List<CompleteProject.Purchaser.IAPProduct>();
		// Coin and money packs share the dollar prices 1, 3, 6, 12. For example, i = 2 gives iap3
		// with 7000 coins and iap7 with 80 money, both for 6.
		int[] coins = { 1000, 3000, 7000, 15000 }, money = { 10, 35, 80, 180 }, usd = { 1, 3, 6, 12 };
		for (int i = 0; i < 4; i++)
		{
			// The store key, the Apple product name and the Google product name are the same
			// string.
			p.iapList.Add(new CompleteProject.Purchaser.IAPProduct { key = "iap" + (i + 1), productNameApple = "iap" + (i + 1), productNameGoogle = "iap" + (i + 1),
				visualSettings = Visual(CompleteProject.Purchaser.Type.Coins, i, "COINS"), rewardCoins = coins[i], priceUSD = usd[i] });
			p.iapList.Add(new CompleteProject.Purchaser.IAPProduct { key = "iap" + (i + 5), productNameApple = "iap" + (i + 5), productNameGoogle = "iap" + (i + 5),
				visualSettings = Visual(CompleteProject.Purchaser.Type.Money, i, "MONEY"), rewardMoney = money[i], priceUSD = usd[i] });
		}
		// i = 0 gives iap9: 10 flash and 10 EMP for 2. i = 1 gives iap10: 20 of each for 4.
		for (int i = 0; i < 2; i++)
			p.iapList.Add(new CompleteProject.Purchaser.IAPProduct { key = "iap" + (i + 9), productNameApple = "iap" + (i + 9), productNameGoogle = "iap" + (i + 9),
				visualSettings = Visual(CompleteProject.Purchaser.Type.InAppGear, i, "GEAR"), rewardFlash = 10 * (i + 1), rewardEMP = 10 * (i + 1), priceUSD = 2 * (i + 1) });
		// The skins on offer (the store picks one of each kind a day, once billing is reachable): a skin, and a skin with gear.
		p.iapList.Add(new CompleteProject.Purchaser.IAPProduct { key = "skin1", productNameApple = "skin1", productNameGoogle = "skin1",
			visualSettings = Visual(CompleteProject.Purchaser.Type.Skin, 0, "SKIN_SCHERIFF"), rewardSkin = true, skinType = SkinPreferences.SkinType.Scheriff, priceUSD = 2 });
		p.iapList.Add(new CompleteProject.Purchaser.IAPProduct { key = "skin2", productNameApple = "skin2", productNameGoogle = "skin2",
			visualSettings = Visual(CompleteProject.Purchaser.Type.SkinFull, 1, "SKIN_SWAT"), rewardSkin = true, skinType = SkinPreferences.SkinType.Swat,
			rewardFlash = 5, rewardEMP = 5, priceUSD = 5 });
		// These cost in-game money, not a store purchase, so they carry no product names.
		p.consumablesList = new List<CompleteProject.Purchaser.ConsumablesProduct>
		{
			new CompleteProject.Purchaser.ConsumablesProduct { key = "flash1", priceMoney = 10, flash = 5, visualSettings = Visual(CompleteProject.Purchaser.Type.ConvertGear, 0, "FLASH") },
			new CompleteProject.Purchaser.ConsumablesProduct { key = "emp1", priceMoney = 10, emp = 5, visualSettings = Visual(CompleteProject.Purchaser.Type.ConvertGear, 1, "EMP") },
		};
	}

	// ---------- bars, tutorial, pop-ups ----------

	static UiMenuBar MenuBar(Transform c)
	{
		var bar = SceneKit.Add<UiMenuBar>("MenuBar", c);
		var t = bar.transform;
		Need<CanvasGroup>(bar.gameObject);
		// The CanvasGroup is added first, so the fader has a group to work through.
		bar.fader = Need<UiCanvasGroupFader>(bar.gameObject);
		bar.coinsButton = At(Btn("ButtonCoins", t, bar, "ExecuteButtonStoreCoins"), 450, 480);
		// The disabler needs its button to check whether it is interactable.
		bar.coinsButton.gameObject.AddComponent<UiMoveDisabler>().button = bar.coinsButton;
		bar.coinsPlayer = bar.coinsButton.gameObject.AddComponent<TweenPlayer>();
		bar.coinsText = SceneKit.Add<Text>("Coins", bar.coinsButton.transform);
		bar.coinsTweenText = SceneKit.Add<Text>("CoinsTween", bar.coinsButton.transform);
		// The player animates the separate change text, not the total.
		bar.coinsPlayer.target = bar.coinsTweenText.gameObject;
		GroupAlpha(bar.coinsPlayer.target).to = 0f;   // the change shows, then fades out
		bar.coinsColor = Color.yellow;
		bar.moneyButton = At(Btn("ButtonMoney", t, bar, "ExecuteButtonStoreMoney"), 750, 480);
		bar.moneyButton.gameObject.AddComponent<UiMoveDisabler>().button = bar.moneyButton;
		bar.moneyPlayer = bar.moneyButton.gameObject.AddComponent<TweenPlayer>();
		bar.moneyText = SceneKit.Add<Text>("Money", bar.moneyButton.transform);
		bar.moneyTweenText = SceneKit.Add<Text>("MoneyTween", bar.moneyButton.transform);
		bar.moneyPlayer.target = bar.moneyTweenText.gameObject;
		GroupAlpha(bar.moneyPlayer.target).to = 0f;
		bar.moneyColor = Color.white;
		return SceneKit.Blank(bar);
	}

	static UiGameBar GameBar(Transform c)
	{
		var bar = SceneKit.Add<UiGameBar>("GameBar", c);
		var t = bar.transform;
		Need<CanvasGroup>(bar.gameObject);
		bar.fader = Need<UiCanvasGroupFader>(bar.gameObject);
		bar.defusedBombs = SceneKit.Add<Text>("DefusedBombs", t);
		bar.tweenScaleDefusedBombs = SceneKit.Tween<TweenScale>(bar.defusedBombs.gameObject);
		bar.armorWarningTween = SceneKit.Tween<TweenColor>(SceneKit.UI("ArmorWarning", t));
		// Five hearts, Heart1 to Heart5, each with its own player.
		bar.hearts = new TweenPlayer[5];
		for (int i = 0; i < bar.hearts.Length; i++)
			bar.hearts[i] = SceneKit.Add<TweenPlayer>("Heart" + (i + 1), t);
		return SceneKit.Blank(bar);
	}

	static UiTutorial Tutorial(Transform c)
	{
		var tut = SceneKit.Add<UiTutorial>("Tutorial", c);
		var t = Stretch(tut.gameObject).transform;
		tut.tweenAlpha = FadeIn(tut.gameObject);
		// FadeIn added the CanvasGroup, so it is found here. With raycasts off, the full-screen
		// layer lets clicks through, and only the active hints' backdrops take them.
		tut.GetComponent<CanvasGroup>().blocksRaycasts = false;
		tut.animatorTouchSlide = SceneKit.Add<Animator>("TouchSlide", t);
		// The slide hand starts hidden.
		tut.animatorTouchSlide.gameObject.SetActive(false);
		// The hints: each over a background that takes the pointer; the tutorial lifts what it points at above it.
		tut.tutorialPromotion = Hint("Promotion", t);
		Alpha(SceneKit.UI("HandParent", tut.tutorialPromotion.transform));
		tut.tutorialDefuseBomb = Hint("DefuseBomb", t);
		tut.tutorialSwitchToCharacters = Hint("SwitchToCharacters", t);
		tut.tutorialBuyCharacter = Hint("BuyCharacter", t);
		return tut;
	}

	/// <summary>
	/// A full-screen hint, hidden at first. Its backdrop blocks what lies beneath it.
	/// </summary>
	static GameObject Hint(string name, Transform parent)
	{
		var hint = Stretch(SceneKit.UI(name, parent));
		Backdrop(hint.transform);
		hint.SetActive(false);
		return hint;
	}

	static T PopUp<T>(string name) where T : UiPopUp
	{
		var p = Make<T>(name, AsPrefab);
		GroupAlpha(p.gameObject);
		// Both the fade and the scale ignore the time scale, so pop-ups animate while paused.
		SceneKit.Tween<TweenScale>(p.gameObject).ignoreTimeScale = true;
		// Every pop-up has a Cancel button wired to its own ExecuteCancelButton.
		Btn("ButtonCancel", p.transform, p, "ExecuteCancelButton");
		return p;
	}

	static PopUpManager PopUps(Transform c)
	{
		var pm = SceneKit.Add<PopUpManager>("PopUps", c);
		// PopUps is stretched over the canvas. Its backdrop, the first child, is what the manager
		// shows behind a pop-up.
		pm.background = Backdrop(Stretch(pm.gameObject).transform);
		Alpha(pm.background);
		var note = PopUp<UiPopUpNotification>("PopUpNotification");
		note.button = Btn("ButtonYes", note.transform, note, "ExecuteYes");
		pm.prefabNotification = note.gameObject;
		var cloud = PopUp<UiPopUpICloud>("PopUpICloud");
		var ct = cloud.transform;
		cloud.containerLoadSave = SceneKit.UI("LoadSave", ct);
		cloud.loadButton = Btn("ButtonLoad", cloud.containerLoadSave.transform, cloud, "ExecuteButtonLoad");
		cloud.saveButton = Btn("ButtonSave", cloud.containerLoadSave.transform, cloud, "ExecuteButtonSave");
		cloud.containerQuestion = SceneKit.UI("Question", ct);
		Btn("ButtonYes", cloud.containerQuestion.transform, cloud, "ExecuteButtonYES");
		cloud.noButton = Btn("ButtonNo", cloud.containerQuestion.transform, cloud, "ExecuteButtonNO");
		cloud.containerTransFinished = SceneKit.UI("TransFinished", ct);
		cloud.okButton = Btn("ButtonOk", cloud.containerTransFinished.transform, cloud, "ExecuteButtonOk");
		pm.prefabICloud = SceneKit.Blank(cloud).gameObject;
		return pm;
	}
}
