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

	static SaveData Data => Singleton<GameSettings>.Instance.data;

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
}
