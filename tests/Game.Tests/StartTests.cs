// The start: Loader -> Menu -> the tutorial game on a first start; the saved game and the main menu on a later one.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : IDisposable
{
	readonly string save = Path.Combine(Path.GetTempPath(), "bomb-hunters-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		if (Directory.Exists(save))
			Directory.Delete(save, true);
	}

	// Starts the game on the save folder as the host does and lets it run until the first screen is up.
	void Start()
	{
		Host.Start(save);
		Host.Seconds(3f);
	}

	static UiManager Ui => Singleton<UiManager>.Instance;

	[Fact]
	public void FirstStartRunsIntoTheTutorialGame()
	{
		Start();
		Assert.True(Singleton<GameSettings>.Instance.firstGameStart);
		Assert.Equal(TutorialManager.State.Start, Singleton<TutorialManager>.Instance.state);
		Assert.Equal(UiManager.Screens.Game, Ui.currentScreen);
		Assert.NotEmpty(Singleton<GroundGeneration>.Instance.levelLines);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LaterStartShowsTheMainMenu()
	{
		Start();
		Singleton<TutorialManager>.Instance.state = TutorialManager.State.Done;   // as after the tutorial's promotion
		Engine.Quit();
		Start();
		Assert.False(Singleton<GameSettings>.Instance.firstGameStart);
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.Contains("button", Host.DescribeScreen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SecondStartLoadsTheSaveTheFirstWrote()
	{
		Start();
		Singleton<GameSettings>.Instance.data.coins = 1234;
		Engine.Quit();   // the game saves on quitting
		string written = Singleton<GameSettings>.Instance.GetStringValue("savedata", true);
		Assert.NotEqual("-1", written);

		Host.Start(save);
		Host.Frames(1);   // Loader is built: GameSettings.Awake has loaded the save
		var settings = Singleton<GameSettings>.Instance;
		Assert.False(settings.firstGameStart);
		Assert.Equal(1234, (int)settings.data.coins);
		Assert.Equal(written, Serializer.SerializeObject(settings.data));
	}
}
