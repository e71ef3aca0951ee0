// Scene "Menu", the MiniGames screen's five panels: their timer bar, code keys, wires, chips and screwdriver, fuses and
// sockets, voltage meters. What the player sees of them is printed by MiniGameView.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MenuScene
{
	// The colours of wires, fuses and sockets, by the names `screen` gives them; a blinded socket is grey.
	public static readonly (string name, Color color)[] MiniGameColours =
	{
		("red", new Color(0.9f, 0.1f, 0.1f, 1f)), ("green", new Color(0.1f, 0.8f, 0.2f, 1f)), ("blue", new Color(0.1f, 0.3f, 0.9f, 1f)),
		("yellow", new Color(0.95f, 0.85f, 0.1f, 1f)), ("purple", new Color(0.6f, 0.2f, 0.8f, 1f)), ("orange", new Color(1f, 0.5f, 0f, 1f)),
		("pink", new Color(1f, 0.5f, 0.7f, 1f)), ("cyan", new Color(0.1f, 0.9f, 0.9f, 1f)), ("grey", new Color(0.3f, 0.3f, 0.3f, 1f)),
	};

	/// <summary>
	/// Returns a Sprite carrying only the given name; no texture or rectangle is set.
	/// </summary>
	static Sprite Art(string name) { return new Sprite { name = name }; }

	/// <summary>
	/// Creates a UI object with a Text child named Text that shows the given text, and returns the
	/// parent object, not the Text.
	/// </summary>
	static GameObject Hint(string name, Transform parent, string text)
	{
		var hint = SceneKit.UI(name, parent);
		SceneKit.Add<Text>("Text", hint.transform).text = text;
		return hint;
	}

	// The minigame's timer: a bar that blinks (its TweenAlpha) from half time on.
	static void TimerBar(MiniGame m)
	{
		m.bar = SceneKit.UI("Bar", m.transform);
		m.progressBar = SceneKit.Add<Image>("Time", m.bar.transform);
		// The blink sits on the Time image's object and ping-pongs alpha towards 0.3 over 0.3
		// seconds.
		var blink = SceneKit.Tween<TweenAlpha>(m.progressBar.gameObject);
		blink.to = 0.3f;
		blink.duration = 0.3f;
		blink.style = Tween.Style.PingPong;
		// TimeRed is a second image under Bar, beside Time rather than inside it.
		m.progressBarRed = SceneKit.Add<Image>("TimeRed", m.bar.transform);
	}

	// One key for each digit and special character; a key shows right or wrong, then fades back.
	static void CodeLockParts(UiMiniGameCodeLock m)
	{
		m.aSource = SceneKit.Add<AudioSource>("KeySound", m.transform);
		// Digit labels run from "0" to NUMBERS_MAX − 1, for example "0" to "9" when NUMBERS_MAX is
		// 10.
		m.numbers = Enumerable.Range(0, MGCodeLockPreferences.NUMBERS_MAX).Select(i => i.ToString()).ToArray();
		m.specials = new[] { "*", "#", "+", "-", "!", "?" };
		var keys = SceneKit.UI("Keys", m.transform).transform;
		// Digits come first and the six specials after them, so codeButtons holds NUMBERS_MAX + 6
		// keys in that order, each named Key plus its label.
		m.codeButtons = m.numbers.Concat(m.specials).Select(label =>
		{
			var key = SceneKit.Add<UiCodeButton>("Key" + label, keys);
			key.label = SceneKit.Add<Text>("Label", key.transform);
			key.label.text = label;
			key.foregroundImage = SceneKit.Add<Image>("Foreground", key.transform);
			key.fadeImage = SceneKit.Add<Image>("Fade", key.transform);
			key.tween = SceneKit.Tween<TweenAlpha>(key.fadeImage.gameObject);
			key.tween.to = 0f;
			key.tween.duration = 0.5f;
			key.spriteDefault = Art("KeyDefault");
			key.spritePositive = Art("KeyRight");
			key.spriteNegative = Art("KeyWrong");
			Wire(key.gameObject, key, "ExecuteButton");
			return key;
		}).ToArray();
		// The first key, labelled "0", becomes the selected object.
		m.selectedObject = m.codeButtons[0].gameObject;
	}

	// Eight wires in a container; the minigame shows some, stacked, and the one on top is cut first.
	static void CutWireParts(UiMiniGameCutWire m)
	{
		m.wireContainer = SceneKit.UI("Wires", m.transform).transform;
		// WIRE_MAX colours are taken from the start of MiniGameColours; a WIRE_MAX above its nine
		// entries would make Take return fewer colours than wires.
		m.wireColors = MiniGameColours.Take(MGCutWirePreferences.WIRE_MAX).Select(c => c.color).ToArray();
		m.wirePrefabs = new GameObject[MGCutWirePreferences.WIRE_MAX];
		for (int i = 0; i < m.wirePrefabs.Length; i++)
		{
			var wire = SceneKit.UI("Wire" + (i + 1), m.wireContainer);
			// Wires are spaced 60 apart going down from y 210: wire 1 sits at 210 and wire 8 at
			// −210.
			wire.transform.localPosition = new Vector3(0f, 210f - 60f * i, 0f);
			// The tween GroupAlpha returns for this wire is set to reach 0.2 in 0.3 seconds.
			var cut = GroupAlpha(wire);
			cut.to = 0.2f;
			cut.duration = 0.3f;
			SceneKit.Add<Image>("Wire", wire.transform);
			Wire(wire, wire.AddComponent<UiWire>(), "ExecuteButton");
			// Each wire is left inactive once it is built.
			wire.SetActive(false);
			m.wirePrefabs[i] = wire;
		}
	}

	// Chips in one row across the main space; the screwdriver sweeps over them (AxisX) and stabs down (AxisY).
	static void DestroyChipParts(UiMiniGameDestroyChip m)
	{
		var space = SceneKit.UI("Space", m.transform);
		((RectTransform)space.transform).sizeDelta = new Vector2(1000f, 400f);
		m.mainSpace = space.transform;
		var grid = SceneKit.Add<GridLayoutGroup>("Chips", space.transform);
		grid.cellSize = new Vector2(100f, 100f);
		grid.spacing = new Vector2(20f, 0f);
		grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
		grid.constraintCount = 1;
		((RectTransform)grid.transform).sizeDelta = new Vector2(120f * MGDestroyChipPreferences.CHIPS_MAX - 20f, 100f);
		m.gridTransform = grid.transform;
		// The chip prefab carries its UiSwitch and Image on one object and is stored in
		// switchPrefab rather than placed in the grid.
		var chip = SceneKit.Prefab("Chip", true).AddComponent<UiSwitch>();
		chip.size = 100;
		chip.switchImage = chip.gameObject.AddComponent<Image>();
		chip.spriteOn = Art("ChipOn");
		chip.spriteOff = Art("ChipOff");
		m.switchPrefab = chip.gameObject;
		var x = SceneKit.UI("ScrewdriverX", space.transform);
		m.sdAxisX = SceneKit.Tween<TweenPosition>(x);
		// The horizontal sweep runs back and forth from −500 to 500 at height 150, across the full
		// 1000 width of Space.
		m.sdAxisX.from = new Vector3(-500f, 150f, 0f);
		m.sdAxisX.to = new Vector3(500f, 150f, 0f);
		m.sdAxisX.style = Tween.Style.PingPong;
		// ScrewdriverY is a child of ScrewdriverX, so its 100-unit stab happens wherever the sweep
		// is; the Tip under it becomes sdTransform.
		var y = SceneKit.UI("ScrewdriverY", x.transform);
		m.sdAxisY = SceneKit.Tween<TweenPosition>(y);
		m.sdAxisY.to = new Vector3(0f, -100f, 0f);
		m.sdAxisY.duration = 0.1f;
		m.sdTransform = SceneKit.UI("Tip", y.transform).transform;
	}

	// Twelve fuses to drag and six sockets to drop them on, in six colours and letters.
	static void FusesParts(UiMiniGameFuses m, Canvas canvas)
	{
		m.colors = MiniGameColours.Take(6).Select(c => c.color).ToArray();
		// There is one black text colour per fuse colour, so both arrays have six entries.
		m.textColors = m.colors.Select(c => Color.black).ToArray();
		m.letters = new[] { "A", "B", "C", "D", "E", "F" };
		var sockets = SceneKit.UI("Sockets", m.transform).transform;
		sockets.localPosition = new Vector3(0f, 200f, 0f);
		m.sockets = new UiFuseSocket[6];
		for (int i = 0; i < m.sockets.Length; i++)
		{
			var socket = SceneKit.Add<UiFuseSocket>("Socket" + (i + 1), sockets);
			// Sockets are 150 apart and centred, with x running −375, −225, … , 375.
			socket.transform.localPosition = new Vector3(-375f + 150f * i, 0f, 0f);
			socket.bodyImage = socket.gameObject.AddComponent<Image>();
			socket.letterText = SceneKit.Add<Text>("Letter", socket.transform);
			// colorBlind takes the last MiniGameColours entry, grey.
			socket.colorBlind = MiniGameColours.Last().color;
			socket.blinder = SceneKit.UI("Blinder", socket.transform);
			socket.fuseBase = SceneKit.Add<Image>("Base", socket.transform);
			socket.coloredFuseBase = SceneKit.Add<Image>("Fuse", socket.transform);
			// fuse and coloredFuseBase refer to the same object.
			socket.fuse = socket.coloredFuseBase.gameObject;
			m.sockets[i] = socket;
		}
		var area = SceneKit.UI("FuseArea", m.transform);
		((RectTransform)area.transform).sizeDelta = new Vector2(1000f, 300f);
		area.transform.localPosition = new Vector3(0f, -200f, 0f);
		m.fuses = new UiFuse[12];
		for (int i = 0; i < m.fuses.Length; i++)
		{
			var fuse = SceneKit.Add<UiFuse>("Fuse" + (i + 1), area.transform);
			// Fuses are 80 apart, from x −440 to 440 for fuse 12, inside the 1000-wide area.
			fuse.transform.localPosition = new Vector3(-440f + 80f * i, 0f, 0f);
			Need<CanvasGroup>(fuse.gameObject);
			fuse.bodyImage = fuse.gameObject.AddComponent<Image>();
			fuse.letterText = SceneKit.Add<Text>("Letter", fuse.transform);
			fuse.objectTransform = fuse.transform;
			// Each fuse holds the canvas passed in, and the area's RectTransform as its parent
			// rect.
			fuse.parentCanvas = canvas;
			fuse.parentRT = (RectTransform)area.transform;
			m.fuses[i] = fuse;
		}
	}

	// Two meters made from a prefab at the placeholders; a meter's button sends its pointer up while held (EventTrigger).
	static void VoltageParts(UiMiniGameVoltageStabilization m)
	{
		m.container = SceneKit.UI("Meters", m.transform).transform;
		m.backgroundRT = (RectTransform)SceneKit.UI("Background", m.transform).transform;
		m.backgroundRT.sizeDelta = new Vector2(960f, 600f);
		// There are two placeholders, Place1 at x −250 and Place2 at x 250, one for each meter.
		m.placeholders = new[] { -250f, 250f }.Select((x, i) =>
		{
			var place = SceneKit.UI("Place" + (i + 1), m.transform).transform;
			place.localPosition = new Vector3(x, 0f, 0f);
			return place;
		}).ToArray();
		m.voltageBarPositive = SceneKit.Add<Image>("Stability", m.transform);
		var meter = SceneKit.Prefab("VoltageMeter", true).AddComponent<UiVoltageMeter>();
		meter.greenBar = SceneKit.Add<Image>("GreenZone", meter.transform).transform;
		meter.pointer = SceneKit.UI("Pointer", meter.transform).transform;
		meter.text1 = SceneKit.Add<Text>("Label", meter.transform);
		var button = SceneKit.Add<Image>("Button", meter.transform).gameObject;
		// text1 sits on the meter and text2 on its button; both objects are named Label.
		meter.text2 = SceneKit.Add<Text>("Label", button.transform);
		var trigger = button.AddComponent<EventTrigger>();
		// PointerDown and PointerUp each get their own trigger entry, which calls the meter method
		// of that name.
		foreach (var (id, method) in new[] { (EventTriggerType.PointerDown, "OnVoltageMeterButtonDown"), (EventTriggerType.PointerUp, "OnVoltageMeterButtonUp") })
		{
			var entry = new EventTrigger.Entry { eventID = id };
			entry.callback.AddPersistent(meter, method);
			trigger.triggers.Add(entry);
		}
		m.voltageMeterPrefab = meter.gameObject;
	}
}
