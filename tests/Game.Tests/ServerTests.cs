// The game's server stand-in and what the game does through it: starting data, nickname, leaderboards, redeem codes, server time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
	public ServerTests() : base(withServer: true) { }

	const string NicknameField = "Canvas/ScreenProfile/Profile/Input";

	// Runs a host command, which must print nothing (no refusal).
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
		// The first player on a fresh server gets pid 1 and the name Hunter1.
		Assert.Equal(1, Data.playerID);
		Assert.NotEmpty(Data.playerSecret);
		Assert.Equal("Hunter1", Data.playerName);
		Assert.Equal("us", Data.country);
		Engine.Quit();

		// The save directory is kept across Quit, so this start logs in again.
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

		Do("type " + NicknameField + " Bomber");
		Assert.Equal("Nickname changed", Notification);
		Assert.Equal("Bomber", Data.playerName);
		Assert.Equal(PlayerNameType.own, Data.playerNameType);

		Do("type " + NicknameField + " Bad;Name");
		Assert.Equal("Nickname has wrong characters", Notification);
		Assert.Equal("Bomber", Data.playerName);
		// A refused name puts the kept name back in the field.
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

		// A null list stands for an older save; the first redeemed code creates it.
		Data.usedRedeemCodes = null;   // a save without the list: the first code starts it
		Do("type " + field + " bombhunters");
		Assert.Equal("Code redeemed", Notification);
		// This code grants 500 coins and 5 money.
		Assert.Equal(coins + 500, (int)Data.coins);
		Assert.Equal(money + 5, (int)Data.money);

		Assert.Contains(Analytics.Instance.googleAnalytics.hits, h => h.StartsWith("event RedeemEvent/bombhunters/bombhunters") && h.Contains("cd2=1"));
		// The save's check ignores case, so "BombHunters" counts as the code already used.
		Do("type " + field + " BombHunters");   // the save knows it: refused without asking
		Assert.Equal("Code already used", Notification);
		Data.usedRedeemCodes.Clear();           // a save that forgot it: the server refuses
		Do("type " + field + " BOMBHUNTERS");
		Assert.Equal("Code not valid", Notification);
		Assert.Equal(coins + 500, (int)Data.coins);
		Assert.Empty(Engine.Exceptions);
	}

	// A run from the main menu that defuses the given bombs and ends; the aftermatch is up.
	static void Run(int bombs)
	{
		Do("click Canvas/ScreenMainMenu/ButtonPlay");
		Host.Seconds(1.5f);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Singleton<GameMaster>.Instance.AddDefusedBomb(bombs);
		Singleton<GameMaster>.Instance.EndGame(true);
		Host.Seconds(2f);
		Assert.Equal(UiManager.Screens.Aftermatch, Ui.currentScreen);
	}

	[Fact]
	public void LeaderboardShowsTheScoresSentAtRunEnd()
	{
		StartAtMainMenu();   // player 1: a run of 7
		Run(7);
		// save names the current save directory; a new directory makes a second player on the same
		// server.
		string saveOfPlayer1 = save;
		save = save + "-2";
		StartAtMainMenu();   // player 2 on the same server: a run of 4
		Run(4);
		// Player 1's directory is removed here, since save no longer points to it.
		Directory.Delete(saveOfPlayer1, true);
		Do("click Canvas/ScreenAftermatch/ButtonContinue");
		Host.Seconds(1f);
		FollowTheCharactersHint();

		Ui.screenMainMenu.ExecuteButtonLeaderboard();   // the handler of the tile the main menu hides
		Host.Seconds(1f);
		Assert.Equal(UiManager.Screens.Leaderboards, Ui.currentScreen);
		var board = Ui.screenLeaderboards;
		// Rows are ordered by score, 7 before 4.
		Assert.Equal(new[] { "Hunter1", "Hunter2" }, new[] { board.uiLine1.name.text, board.uiLine2.name.text });
		Assert.Equal(new[] { "1.", "2." }, new[] { board.uiLine1.rank.text, board.uiLine2.rank.text });
		Assert.Equal(new[] { "7", "4" }, new[] { board.uiLine1.highscore.text, board.uiLine2.highscore.text });
		Assert.False(board.uiLine3.gameObject.activeSelf);

		Do("click Canvas/ScreenLeaderboards/ArrowRight");   // local: both in the same country
		Assert.Equal(UiScreenLeaderboards.LeaderboardType.Local, board.leaderboard);
		Assert.True(board.toggleLocal.isOn);
		Assert.Equal("Hunter1", board.uiLine1.name.text);
		Do("click Canvas/ScreenLeaderboards/ToggleFriends");   // friends: nobody signed in, only the player
		// Friends lists only the player, at rank 1.
		Assert.Equal("Hunter2", board.uiLine1.name.text);
		Assert.Equal("1.", board.uiLine1.rank.text);
		Assert.False(board.uiLine2.gameObject.activeSelf);
		Assert.True(board.facebookButton.activeSelf);   // not logged in to Facebook: its login is offered
		Do("click Canvas/ScreenLeaderboards/ButtonFacebook");
		Assert.True(board.facebookButton.activeSelf);
		Do("click Canvas/ScreenLeaderboards/ArrowLeft");
		Assert.Equal(UiScreenLeaderboards.LeaderboardType.Local, board.leaderboard);
		Do("click Canvas/ScreenLeaderboards/ButtonHome");
		Host.Seconds(1f);
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NicknameTakenOrUnchangedIsNotStored()
	{
		Start();             // player 1, Hunter1
		Engine.Quit();
		Directory.Delete(save, true);
		StartAtMainMenu();   // player 2, Hunter2
		OpenProfile();

		// The server ignores case, so "hunter1" clashes with Hunter1.
		Do("type " + NicknameField + " hunter1");   // the server: taken
		Assert.Equal("Nickname already taken", Notification);
		Assert.Equal("Hunter2", Data.playerName);
		Assert.Equal("Hunter2", Ui.screenProfile.profileInputField.text);

		// The wait lets the last notification go, so the empty checks below are not reading old
		// text.
		Host.Seconds(3f);                   // the notification has gone
		Do("type " + NicknameField);                // empty: refused before asking, with nothing to say
		Assert.Equal("", Notification);
		Assert.Equal("Hunter2", Ui.screenProfile.profileInputField.text);
		Do("type " + NicknameField + " Hunter2");   // unchanged: likewise
		Assert.Equal("", Notification);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NicknameReplyWithoutStatusLetsTheProfileSendAgain()
	{
		StartAtMainMenu();
		OpenProfile();
		// With no host mapping the request fails, and the reply comes back empty.
		WWW.HostMap.Remove("game-server.example");   // offline: an empty reply
		Do("type " + NicknameField + " Bomber");
		Assert.Equal("", Notification);
		Assert.Equal("Hunter1", Ui.screenProfile.profileInputField.text);

		// Sending again after the failure works, so the failure left nothing pending.
		WWW.HostMap["game-server.example"] = "127.0.0.1:" + server.port;
		Do("type " + NicknameField + " Bomber");
		Assert.Equal("Nickname changed", Notification);
		Assert.Equal("Bomber", Data.playerName);
	}

	[Fact]
	public void LootManagerReadsTheServerTime()
	{
		Start();
		WWW.HostMap.Remove("servertime.example");   // a free loot taken offline: the next one waits for the server's time
		Singleton<LootManager>.Instance.GetFree();
		Host.Seconds(1f);
		// A value of 1 marks a free loot that waits for the server's time.
		Assert.Equal(1, Data.nextFreeLootTime);
		Engine.Quit();
		Start();   // online: a day from the server's time
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// One day is 86400 s; 30 s of slack allows for the test's own run time.
		Assert.InRange(Data.nextFreeLootTime, now + 86400 - 30, now + 86400);
	}

	// A PHP script's output: notices and warnings on lines of their own, malformed pairs among the good ones.
	[Fact]
	public void StartingDataParsingDropsPhpNoticesAndMalformedPairs()
	{
		// The default server is closed so that only the fixed reply answers.
		server.Dispose();
		using (var php = new FixedReply("Notice: Undefined index: fbid in /var/www/database_main.php on line 12\n" +
			"pid:42;secret:abc;novalue;time:12:30;playername:Ann\r\nWarning: mysqli_close() in db.php\n;country:de;playername:Bea"))
		{
			Host.ServerPort = php.port;
			Host.Start(save);
			Host.Seconds(1f);
		}
		Assert.Equal(42, Data.playerID);
		Assert.Equal("abc", Data.playerSecret);
		Assert.Equal("Bea", Data.playerName);   // a repeated key: the later value
		Assert.Equal("de", Data.country);
		// A pair is kept only with exactly one colon: "b" and "c:2:3" are dropped, ":4" keeps the
		// key "", and "d:" keeps an empty value.
		var pairs = DatabaseHandler.SplitDataFromRequest("a:1;b;c:2:3;:4;d:");
		Assert.Equal(new[] { "a", "", "d" }, pairs.Keys);
	}

	// Answers every request with one fixed text.
	sealed class FixedReply : IDisposable
	{
		public readonly int port;
		readonly HttpListener listener = new HttpListener();

		public FixedReply(string text)
		{
			// Binding port 0 gets a free port from the system; it is released at once so the
			// HttpListener can take it.
			var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			// The loop ends when Dispose closes the listener and the pending wait throws.
			Task.Run(async () =>
			{
				while (true)
				{
					var context = await listener.GetContextAsync();
					byte[] bytes = Encoding.UTF8.GetBytes(text);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			});
		}

		public void Dispose() { listener.Close(); }
	}

	/// <summary>
	/// Integer division turns the delay into whole minutes: 1800000 ms gives 30.
	/// </summary>
	static List<string> Scheduled => AndroidBridge.Notifications.Select(n => n.id + " " + n.delayMs / 60000 + "min " + n.message).ToList();

	[Fact]
	public void BackgroundAndQuitScheduleNotificationsAfresh()
	{
		StartAtMainMenu();
		// The reward makes a free loot due, which adds the second notification.
		Data.rankRewards.Add(new SL_RankReward { powerUpType = PowerUp.CarsSlowdown, rewardType = RankPreferences.RewardType.PowerUp, rewardAmount = 1 });   // as a promotion leaves it: a free loot is due
		Singleton<QuestManager>.Instance.quests.First(q => q.IsActive).IsCompleted = true;   // a quest to claim
		Do("background");
		var first = Scheduled;
		Assert.Equal(new[] { "0 30min Claim your 100 coins now.", "1 60min Your free loot is waiting!" }, first);
		Do("foreground");   // then background again: the plug-in's list is cleared and filled afresh
		Do("background");
		// The second background gives the same list, with nothing doubled.
		Assert.Equal(first, Scheduled);
		Engine.Quit();
		Assert.Equal(first, Scheduled);
		Assert.Empty(Engine.Exceptions);
	}

	// Facebook, Google Play and the mail and share intents: nobody is signed in, and the Profile keeps showing it.
	[Fact]
	public void ProfileSignInButtonsRunToTheirNotSignedInAnswers()
	{
		StartAtMainMenu();
		OpenProfile();
		var profile = Ui.screenProfile;
		// This id is set to check that a failed sign-in keeps it.
		Data.playerGCID = "g1";   // signed in to Google Play once: a failed sign-in keeps the id
		foreach (string row in new[] { "Facebook", "Friends", "Achievements", "Leaderboards", "Email" })
		{
			Do("click Canvas/ScreenProfile/" + row + "/Button");
			Host.Seconds(1f);
			Assert.Equal(UiManager.Screens.Profile, Ui.currentScreen);
		}
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
		Assert.False(Singleton<SocialManager>.Instance.isSignedIn);
		Assert.Equal("g1", Data.playerGCID);
		Assert.Equal("Log in", profile.facebookButtonText.text);
		Assert.True(profile.facebookButtonObject.activeSelf);
		Assert.False(profile.facebookProfileObject.activeSelf);

		Do("click Canvas/ScreenProfile/Cloud/Button");   // the cloud pop-up: no save in the cloud yet
		Assert.Contains("text \"Last save: None\"", Host.DescribeScreen());
		Assert.Empty(Engine.Exceptions);
	}
}
