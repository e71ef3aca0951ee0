// The game's server stand-in and what the game does through it: starting data, nickname, leaderboards, redeem codes, server time.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ServerTests : IDisposable
{
	readonly string save = Path.Combine(Path.GetTempPath(), "bomb-hunters-test-" + Guid.NewGuid().ToString("N"));
	readonly GameServer server = new GameServer();

	public void Dispose()
	{
		server.Dispose();
		if (Directory.Exists(save))
			Directory.Delete(save, true);
	}

	// Starts the game against this test's server stand-in and lets it run until the first screen is up.
	void Start()
	{
		Host.ServerPort = server.port;
		Host.Start(save);
		Host.Seconds(3f);
	}

	// As Start, on a save past the tutorial: the main menu is up.
	void StartAtMainMenu()
	{
		Start();
		Singleton<TutorialManager>.Instance.state = TutorialManager.State.Done;
		Engine.Quit();
		Start();
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
	}

	static UiManager Ui => Singleton<UiManager>.Instance;
	static SaveData Data => Singleton<GameSettings>.Instance.data;

	static void Do(string command)
	{
		var output = new StringWriter();
		Host.Command(command, output);
		Assert.Equal("", output.ToString());
	}

	// The main menu's Start hides its Profile button (and the leaderboard tile); its handler opens the screen.
	static void OpenProfile()
	{
		Ui.screenMainMenu.ExecuteProfile();
		Host.Seconds(1f);
		Assert.Equal(UiManager.Screens.Profile, Ui.currentScreen);
	}

	// The text the on-screen notification shows now ("" when none).
	static string Notification => Ui.screenNotificationObject.activeSelf ? Ui.screenNotificationText.text : "";

	[Fact]
	public void StartingDataReachesTheSave()
	{
		Start();
		Assert.Equal(1, Data.playerID);
		Assert.NotEmpty(Data.playerSecret);
		Assert.Equal("Hunter1", Data.playerName);
		Assert.Equal("us", Data.country);
		Engine.Quit();

		Start();   // a later start logs in with the saved pid and secret: no new player
		Assert.Equal(1, Data.playerID);
		Assert.Equal("Hunter1", Data.playerName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ProfileNicknameIsAcceptedOrRefused()
	{
		StartAtMainMenu();
		OpenProfile();
		const string field = "Canvas/ScreenProfile/Profile/Input";

		Do("type " + field + " Bomber");
		Assert.Equal("Nickname changed", Notification);
		Assert.Equal("Bomber", Data.playerName);
		Assert.Equal(PlayerNameType.own, Data.playerNameType);

		Do("type " + field + " Bad;Name");
		Assert.Equal("Nickname has wrong characters", Notification);
		Assert.Equal("Bomber", Data.playerName);
		Assert.Equal("Bomber", Ui.screenProfile.profileInputField.text);   // the field shows the kept name again
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RedeemCodeIsGrantedOnceThenRefused()
	{
		StartAtMainMenu();
		int coins = Data.coins, money = Data.money;
		OpenProfile();
		const string field = "Canvas/ScreenProfile/RedeemCode/Input";

		Do("type " + field + " bombhunters");
		Assert.Equal("Code redeemed", Notification);
		Assert.Equal(coins + 500, (int)Data.coins);
		Assert.Equal(money + 5, (int)Data.money);

		Do("type " + field + " BombHunters");   // the save knows it: refused without asking
		Assert.Equal("Code already used", Notification);
		Data.usedRedeemCodes.Clear();           // a save that forgot it: the server refuses
		Do("type " + field + " BOMBHUNTERS");
		Assert.Equal("Code not valid", Notification);
		Assert.Equal(coins + 500, (int)Data.coins);
		Assert.Empty(Engine.Exceptions);
	}
}
