// Stands in for Google Play Games' PlayGamesPlatform: the service is not rebuilt; nobody is signed in and every report fails.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
		}

		public static void Activate()
		{
		}

		public IUserProfile[] GetFriends()
		{
			return new IUserProfile[0];
		}

		public void SignOut()
		{
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
		}

		public void ShowAchievementsUI()
		{
		}

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}

		public void ReportScore(long score, string leaderboardId, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}
	}
}
