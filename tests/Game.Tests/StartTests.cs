// The start: Loader -> Menu -> the tutorial game on a first start; the saved game and the main menu on a later one.
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstStartRunsIntoTheTutorialGame()
	{
		// A fresh save with no stored data counts as the first start.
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
		StartAtMainMenu();
		Assert.False(Singleton<GameSettings>.Instance.firstGameStart);
		Assert.Equal(UiManager.Screens.MainMenu, Ui.currentScreen);
		Assert.Contains("button", Host.DescribeScreen());
		Assert.Empty(Engine.Exceptions);

		Do("key Escape");   // back on the main menu: the activity's exitGame quits
		Host.Seconds(2f);
		// Escape on the main menu quits within the two seconds waited.
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void SecondStartLoadsTheSaveTheFirstWrote()
	{
		Start();
		Singleton<GameSettings>.Instance.data.coins = 1234;
		Engine.Quit();   // the game saves on quitting
		// A save must have been written under "savedata" on quitting.
		string written = Singleton<GameSettings>.Instance.GetStringValue("savedata", true);
		Assert.NotEqual("-1", written);

		// Restarts on the same save the first session wrote.
		Host.Start(save);
		Host.Frames(1);   // Loader is built: GameSettings.Awake has loaded the save
		var settings = Singleton<GameSettings>.Instance;
		Assert.False(settings.firstGameStart);
		Assert.Equal(1234, (int)settings.data.coins);
		// The loaded data serializes back to the stored string, so saving and loading round-trip
		// exactly.
		Assert.Equal(written, Serializer.SerializeObject(settings.data));
	}
}
