/*
 * Connects the game to the Facebook SDK: Awake initializes or activates it, and after a successful
 * init or login GetData fires three Graph API requests whose callbacks fill in the player's
 * picture, id and name and the friend list. The friend callback resets a shared counter and starts
 * one picture request per friend. Each picture callback adds a friend, and when the list length
 * reaches a nonzero counter it requests the leaderboard. Results are pushed to GameSettings,
 * LeaderboardData and DatabaseHandler, and the profile or leaderboard screen is refreshed as they
 * arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

using UnityEngine;

public class FacebookController : Singleton<FacebookController>
{
    public Sprite mePicture;

    public string meID = string.Empty;
    public string meName = string.Empty;

    /// <summary>
    /// Number of friends in the latest friend response; CreateFriend callbacks compare the friend
    /// list size against it to tell when every picture has come back.
    /// </summary>
    private int fbcount;

    public void Awake()
    {
        if (!FB.IsInitialized)
        {
            Debug.Log("init");

            FB.Init(InitCallBack);
        }
        else
        {
            Debug.Log("activate");

            FB.ActivateApp();
        }

    }

    /// <summary>
    /// Data is fetched only after a successful init, and the profile screen is refreshed only if a
    /// UiManager instance already exists.
    /// </summary>
    private void InitCallBack()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();

            GetData();

            Debug.Log("activate2");

            if (UiManager.Instance != null)
            {
                UiManager.Instance.screenProfile.SetFacebookVisual();
            }
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    public void Login()
    {
        if (!FB.IsLoggedIn)
        {
            Debug.Log("LogInWithReadPermissions");

            FB.LogInWithReadPermissions(new List<string> { "user_friends" }, LoginCallBack);
        }
        else
        {
            Debug.Log("FB.IsLoggedIn");
        }
    }

    /// <summary>
    /// The three requests complete independently and in no fixed order, so each callback updates
    /// only its own fields and screens.
    /// </summary>
    public void GetData()
    {
        FB.API("me/picture?width=100&height=100", HttpMethod.GET, PictureCallBack);
        FB.API("me?fields=id,name", HttpMethod.GET, MeCallBack);
        FB.API("me/friends", HttpMethod.GET, FriendCallBack);
    }

    void LoginCallBack(ILoginResult result)
    {
        // Both an error and a user cancel count as failure. Success fetches data and refreshes
        // whichever screen is showing, but the leaderboard only when its Friends tab is active.
        if (result.Error == null && !result.Cancelled)
        {
            Analytics.Instance.logFacebookEvent();

            Debug.Log("FB has logged in.");

            GetData();

            if (UiManager.Instance.currentScreen == UiManager.Screens.Profile)
            {
                UiManager.Instance.screenProfile.SetFacebookVisual();
            }
            else if (UiManager.Instance.currentScreen == UiManager.Screens.Leaderboards)
            {
                if (UiManager.Instance.screenLeaderboards.leaderboard == UiScreenLeaderboards.LeaderboardType.Friends)
                {
                    UiManager.Instance.screenLeaderboards.SetFacebookVisual(false);
                }
            }
        }
        else
        {
            Debug.Log("Error in login" + result.Error);
        }
    }

    void PictureCallBack(IGraphResult result)
    {
        if (result.Error == null)
        {
            Texture2D pic = result.Texture;

            // The sprite rect is fixed at 100x100, the size asked for in the request URL.
            mePicture = Sprite.Create(pic, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));

            UiManager.Instance.screenProfile.SetFacebookVisual();
        }
        else
        {
            Debug.Log("Error in PictureCallBack" + result.Error);
        }
    }

    void MeCallBack(IGraphResult result)
    {
        if (result.Error == null)
        {
            IDictionary<string, object> data = result.ResultDictionary;

            string id = data["id"].ToString();
            string name = data["name"].ToString();

            meID = id;
            meName = name;

            if (!id.Equals(string.Empty))
            {
                Singleton<GameSettings>.Instance.data.playerFBID = id;
            }

            if (meName.Length > 0)
            {
                // A Facebook name replaces the player name only when the current one was generated
                // and differs. The type becomes facebook only after the server answers OK, so a
                // rejected name keeps the generated type and is tried again on the next
                // MeCallBack.
                if (Singleton<GameSettings>.Instance.data.playerNameType == PlayerNameType.generated && !meName.Equals(Singleton<GameSettings>.Instance.data.playerName))
                {
                    StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestChangePlayername(meName, (DatabaseHandler.NicknameStatus status) =>
                    {
                        if (status == DatabaseHandler.NicknameStatus.OK)
                        {
                            Singleton<GameSettings>.Instance.data.playerNameType = PlayerNameType.facebook;
                        }
                    }));
                }
            }
        }
        else
        {
            Debug.Log("Error in MeCallBack" + result.Error);
        }
    }

    public void LogOut()
    {
        FB.LogOut();

        StartCoroutine("CheckForSuccussfulLogout");
    }

    /// <summary>
    /// Polls every 0.1 seconds by starting a fresh copy of itself until FB.IsLoggedIn turns false,
    /// then refreshes the profile screen if it is showing.
    /// </summary>
    private IEnumerator CheckForSuccussfulLogout()
    {
        if (FB.IsLoggedIn)
        {
            yield return new WaitForSeconds(0.1f);

            StartCoroutine("CheckForSuccussfulLogout");
        }
        else
        {
            if (UiManager.Instance.currentScreen == UiManager.Screens.Profile)
            {
                UiManager.Instance.screenProfile.SetFacebookVisual();
            }
        }
    }

    public void Share()
    {
        FB.ShareLink(new Uri("http://www.seznam.cz"), "this game is awesome", "a description of the game", new Uri("http://studio.example/Images/Logo.png"));
    }

    public void Invite()
    {
        FB.AppRequest("Invite to Bomb Hunters!", null, null, null, null, string.Empty, "Invite to Bomb Hunters!", null);
    }

    private void FriendCallBack(IGraphResult result)
    {
        if (result.Error == null)
        {
            IDictionary<string, object> data = result.ResultDictionary;

            List<object> friends = (List<object>) data["data"];

            // The list and counter are reset before rebuilding, so the completion check in
            // CreateFriend counts only this response.
            Singleton<LeaderboardData>.Instance.fbFriends.Clear();
            fbcount = 0;

            Dictionary<string, string> postData = new Dictionary<string, string>();
            foreach (object o in friends)
            {
                Dictionary<string, object> f = (Dictionary<string, object>) o;
        
                // Keys are indexed form fields; for example, two friends give facebook_ids[0] and
                // facebook_ids[1], sent together in one sync request.
                postData.Add("facebook_ids[" + fbcount + "]", f["id"].ToString());
                fbcount++;

                CreateFriend(f["name"].ToString(), f["id"].ToString());
            }

            StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_SynchronizeFBFriends(postData));
        }
        else
        {
            Debug.Log("Error in FriendCallBack" + result.Error);
        }
    }

    private void CreateFriend(string name, string id)
    {
        FB.API(id + "/picture?width=100&height=100", HttpMethod.GET, (IGraphResult result) =>
        {
            LeaderboardData.SL_FBFriend friend = new LeaderboardData.SL_FBFriend();

            friend.id = id;
            friend.name = name;
            // A missing texture still adds the friend with a null picture, so the count check
            // below can still be reached.
            friend.profilePicture = result.Texture != null ? Sprite.Create(result.Texture, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f)) : null;
            Singleton<LeaderboardData>.Instance.fbFriends.Add(friend);

            // With 3 friends this fires on the third picture callback, whatever order they arrive
            // in. With no friends fbcount stays 0, so no leaderboard request is made here.
            if (Singleton<LeaderboardData>.Instance.fbFriends.Count == fbcount && fbcount > 0)
            {
                StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestLeaderboard());
            }
        });
    }
}
