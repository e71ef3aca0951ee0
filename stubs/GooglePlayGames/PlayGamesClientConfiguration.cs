// Stands in for Google Play Games' client configuration (GooglePlayGames.BasicApi): holds the options the game sets.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool savedGames;

		public class Builder
		{
			readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();

			public Builder EnableSavedGames()
			{
				config.savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return config;
			}
		}
	}
}
