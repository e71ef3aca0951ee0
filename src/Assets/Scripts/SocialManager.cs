/*
 * Connects the game to Google Play Games through Unity's Social API. Start configures and
 * activates the platform with saved games enabled, then signs in. A successful sign-in stores the
 * player id, may adopt the platform nickname through DatabaseHandler, sends friend ids to the
 * server, refreshes the main menu and re-reports finished quests as achievements. isSignedIn gates
 * the leaderboard and achievement screens, which start a sign-in instead when it is false.
 * Achievements are addressed by quest index into the achievements array.
 */
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialManager : Singleton<SocialManager>
{
    static readonly string leaderboardID = "YOUR_LEADERBOARD_ID";

    static readonly string[] achievements =
    {
        "YOUR_ACHIEVEMENT_ID_01",
        "YOUR_ACHIEVEMENT_ID_02",
        "YOUR_ACHIEVEMENT_ID_03",
        "YOUR_ACHIEVEMENT_ID_04",
        "YOUR_ACHIEVEMENT_ID_05",
        "YOUR_ACHIEVEMENT_ID_06",
        "YOUR_ACHIEVEMENT_ID_07",
        "YOUR_ACHIEVEMENT_ID_08",
        "YOUR_ACHIEVEMENT_ID_09",
        "YOUR_ACHIEVEMENT_ID_10",
        "YOUR_ACHIEVEMENT_ID_11",
        "YOUR_ACHIEVEMENT_ID_12",
        "YOUR_ACHIEVEMENT_ID_13",
        "YOUR_ACHIEVEMENT_ID_14",
        "YOUR_ACHIEVEMENT_ID_15",
        "YOUR_ACHIEVEMENT_ID_16",
        "YOUR_ACHIEVEMENT_ID_17",
        "YOUR_ACHIEVEMENT_ID_18",
        "YOUR_ACHIEVEMENT_ID_19",
        "YOUR_ACHIEVEMENT_ID_20",
        "YOUR_ACHIEVEMENT_ID_21",
        "YOUR_ACHIEVEMENT_ID_22",
    };

    public bool isSignedIn = false;

    void Start()
    {
        // Google Play
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate makes Play Games the platform behind Social.localUser, so it must run before
        // SignIn.
        PlayGamesPlatform.Activate();

        SignIn();
    }

    public void SignIn()
    {
        // The callback arrives later, so isSignedIn keeps its previous value until then. A failed
        // attempt sets it to false and skips everything else.
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("Authenticate-succes:" + success);
            isSignedIn = success;
            if (!success)
                return;

            // Get basic player info, must do it here after authentication
            Singleton<GameSettings>.Instance.data.playerGCID = Social.localUser.id;
            string playerNickname = Social.localUser.userName;
            Debug.Log("jmeno " + playerNickname);

            // If first time, replace nickname with Game Center nickname
            if (playerNickname.Length > 0 &&
                Singleton<GameSettings>.Instance.data.playerNameType == PlayerNameType.normal &&
                !playerNickname.Equals(Singleton<GameSettings>.Instance.data.playerName))
            {
                // Runs only while the name type is still normal and the platform nickname is
                // non-empty and differs from the saved name. The type becomes gamecenter only
                // after the server answers OK, so a rejected name is requested again on the next
                // sign-in.
                StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestChangePlayername(playerNickname,
                    delegate(DatabaseHandler.NicknameStatus status)
                    {
                        if (status == DatabaseHandler.NicknameStatus.OK)
                        {
                            Singleton<GameSettings>.Instance.data.playerNameType = PlayerNameType.gamecenter;
                        }
                    }));
            }

            Debug.Log("FRX " + PlayGamesPlatform.Instance.GetFriends().Length);

            Social.localUser.LoadFriends(success2 =>
            {
                if (success2)
                {
                    int friendsCount = Social.localUser.friends.Length;
                    Debug.LogFormat("Loaded {0} Game Center friends", friendsCount);
                    if (friendsCount > 0)
                    {
                        Dictionary<string, string> requestData = new Dictionary<string, string>();
                        int counter = 0;
                        foreach (IUserProfile friend in Social.localUser.friends)
                        {
                            // Keys are indexed form fields; for example, three friends give
                            // gamecenter_ids[0] through gamecenter_ids[2].
                            requestData.Add("gamecenter_ids[" + counter + "]", friend.id);
                            ++counter;
                        }

                        StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_SynchronizeGCFriends(requestData));
                    }
                    else
                        Debug.Log("No friends");
                }
                else
                {
                    Debug.Log("Couldn't load Game Center friends");
                }
            });


            // The null check lets sign-in finish before a UiManager exists, and the menu is
            // refreshed only while it is on screen.
            if (Singleton<UiManager>.Instance != null &&
                Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.MainMenu)
            {
                Singleton<UiManager>.Instance.screenMainMenu.SetGoogleSocialVisual();
            }
            CheckCompletedAchievements();
        });
    }

    public void SignOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        isSignedIn = false;

        // Unlike SignIn, this refreshes the main-menu visuals whatever screen is current.
        if (Singleton<UiManager>.Instance != null)
        {
            Singleton<UiManager>.Instance.screenMainMenu.SetGoogleSocialVisual();
        }
    }

    public void ShowLeaderboard()
    {
        // A tap while signed out only starts sign-in; the leaderboard opens on a later tap.
        if (!isSignedIn)
        {
            SignIn();
        }
        else
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI (leaderboardID);
        }
    }

    public void ShowAchievements()
    {
        Debug.Log("ShowAchievements");
        if (!isSignedIn)
        {
			SignIn();
            Debug.Log("ShowAchievements-SingIn");
        }
        else
        {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
    }

    public void CheckCompletedAchievements()
    {
        // Look for completed achievements and report them to the player's newly logged-in account
        for (int i = 0; i < Singleton<QuestManager>.Instance.quests.Count; i++)
        {
            // Every finished quest is reported at 100 on each sign-in, so quest index i must match
            // the achievement at the same position in achievements.
            if (Singleton<QuestManager>.Instance.quests[i].IsDone)
            {
                ReportAchievementProgress(i, 100);
            }
        }
    }

    public void ReportAchievementProgress(int achID, double progress)
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        // achID indexes both achievements and QuestManager quests, so it must be below 22 and
        // below the quest count.
        GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(achievements[achID], progress, (bool result) =>
        {
            if (result)
                Debug.Log("Reported achievement " + Singleton<QuestManager>.Instance.quests[achID].QuestAttributes.title + " with " + progress);
            else
                Debug.Log("Failed to report achievement");
        });
    }

    public void ReportScoreProgress(long score)
    {
        // The result is only logged, and a failed score is not retried.
        GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score, leaderboardID, (bool result) =>
        {
            if (result)
                Debug.Log("Reported score");
            else
                Debug.Log("Failed to report score");
        });
    }
}
