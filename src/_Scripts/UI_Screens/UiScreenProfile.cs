/*
 * Shows the profile screen's cards and routes their buttons. On activation it picks which cards to
 * add to the placeholder grid from the build's platform setting and hides the cards that platform
 * leaves out. It then initializes and shows each grid card and refreshes the Facebook, name and
 * cloud visuals. Button handlers pass work to FacebookController, SocialManager, PopUpManager and
 * similar singletons, then play a click. The name and redeem-code fields send requests through
 * DatabaseHandler coroutines; a flag per field blocks a second request until the first one's
 * callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UiScreenProfile : UiScreen
{
    public Image facebookProfile;
    public Text facebookButtonText;
    public GameObject facebookProfileObject;
    public GameObject facebookButtonObject;

    public InputField profileInputField;
    public InputField redeemCodeInputField;
    public UiPlaceholderGrid grid;

    public Button cloudButton;

    public RectTransform profileRT;
    public RectTransform cloudRT;
    public RectTransform facebookRT;
    public RectTransform friendsRT;
    public RectTransform achievementsRT;
    public RectTransform leaderboardsRT;
    public RectTransform emailRT;
    public RectTransform redeemCodeRT;

    protected override void ScreenActivation()
    {
        // Clears the grid before adding, since each branch below adds its own set.
        grid.Clear(true);

        // Card sets by platform: AndroidConsole gets profile, cloud, achievements, leaderboards
        // and redeem code. tvOS gets the same without redeem code. iOS gets everything except
        // redeem code. Any other platform gets all eight.
        if (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidConsole)
        {
            grid.Add(profileRT);
            grid.Add(cloudRT);
            grid.Add(achievementsRT);
            grid.Add(leaderboardsRT);
            grid.Add(redeemCodeRT);

            facebookRT.gameObject.SetActive(false);
            friendsRT.gameObject.SetActive(false);
            emailRT.gameObject.SetActive(false);
        }
        else if(Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.tvOS)
        {
            grid.Add(profileRT);
            grid.Add(cloudRT);
            grid.Add(achievementsRT);
            grid.Add(leaderboardsRT);

            facebookRT.gameObject.SetActive(false);
            friendsRT.gameObject.SetActive(false);
            emailRT.gameObject.SetActive(false);
            redeemCodeRT.gameObject.SetActive(false);
        }
        else if(Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.IOS)
        {
            grid.Add(profileRT);
            grid.Add(cloudRT);
            grid.Add(facebookRT);
            grid.Add(friendsRT);
            grid.Add(achievementsRT);
            grid.Add(leaderboardsRT);
            grid.Add(emailRT);

            facebookRT.gameObject.SetActive(true);
            friendsRT.gameObject.SetActive(true);
            emailRT.gameObject.SetActive(true);
            redeemCodeRT.gameObject.SetActive(false);
        }
        else
        {
            grid.Add(profileRT);
            grid.Add(cloudRT);
            grid.Add(facebookRT);
            grid.Add(friendsRT);
            grid.Add(achievementsRT);
            grid.Add(leaderboardsRT);
            grid.Add(emailRT);
            grid.Add(redeemCodeRT);

            facebookRT.gameObject.SetActive(true);
            friendsRT.gameObject.SetActive(true);
            emailRT.gameObject.SetActive(true);
        }

        // Only cards in the grid are initialized, activated and shown. This loop is what makes
        // redeemCodeRT visible in the branches that add it without setting it active.
        for (int i = 0; i < grid.GetRTItems().Count; i++)
        {
            grid.GetRTItems()[i].GetComponent<UiCard>().BaseInit();
            grid.GetRTItems()[i].gameObject.SetActive(true);
            grid.GetRTItems()[i].GetComponent<UiCard>().Show(0.2f, true);
        }

        // Lays out the grid after every card is shown.
        grid.RepositionAll();

        SetFacebookVisual();
        SetProfileVisual();
        SetCloudVisual();
    }

    protected override void ScreenDeactivation()
    {
    }

    public void ExecuteButtonHome()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    public override void GoBack()
    {
        ExecuteButtonHome();
    }

    #region Cloud
    public void SetCloudVisual()
    {
        // Makes the cloud button usable, whatever state it was in.
        cloudButton.interactable = true;
    }
    #endregion

    #region Facebook

    public void SetFacebookVisual()
    {
        // The label names the action the button will take: LOGIN while logged out, LOGOUT while
        // logged in.
        if (!FB.IsLoggedIn)
        {
            facebookButtonText.text = I2.Loc.ScriptLocalization.Get("LOGIN");
        }
        else
        {
            facebookButtonText.text = I2.Loc.ScriptLocalization.Get("LOGOUT");
        }

        // The profile picture replaces the button only when logged in and the picture is already
        // loaded; otherwise the button stays.
        if (FB.IsLoggedIn && Singleton<FacebookController>.Instance.mePicture != null)
        {
            facebookButtonObject.SetActive(false);
            facebookProfileObject.SetActive(true);
            facebookProfile.sprite = Singleton<FacebookController>.Instance.mePicture;
        }
        else
        {
            facebookButtonObject.SetActive(true);
            facebookProfileObject.SetActive(false);
        }
    }

    public void ExecuteButtonFacebook()
    {
        // Toggles login state. This method does not refresh the visuals itself.
        if (!FB.IsLoggedIn)
        {
            Singleton<FacebookController>.Instance.Login();
        }
        else
        {
            Singleton<FacebookController>.Instance.LogOut();
        }

        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonFriends()
    {
        // Logged-out users get a photo share instead of the Facebook invite.
        if (!FB.IsLoggedIn)
        {
            Functions.SharePhoto();
        }
        else
        {
            Singleton<FacebookController>.Instance.Invite();
        }

        Singleton<AudioManager>.Instance.PlayUiClick();
    }
    #endregion
    #region Cloud

    public void ExecuteButtonCloud()
    {
        Singleton<PopUpManager>.Instance.ShowICloud();

        Singleton<AudioManager>.Instance.PlayUiClick();
    }
    #endregion

    #region Achievements

    public void ExecuteButtonAchievements()
    {
        Singleton<SocialManager>.Instance.ShowAchievements();

        Singleton<AudioManager>.Instance.PlayUiClick();
    }
#endregion

    #region Leaderboards

    public void ExecuteButtonLeaderboards()
    {
        Singleton<SocialManager>.Instance.ShowLeaderboard();

        Singleton<AudioManager>.Instance.PlayUiClick();
    }
    #endregion

    #region Email Button

    public void ExecuteButtonEmail()
    {
        Functions.MailUs();

        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    #endregion

    #region Profile

    public void SetProfileVisual()
    {
        // Fills the name field from the saved player name.
        profileInputField.text = Singleton<GameSettings>.Instance.data.playerName;
    }
    /// <summary>
    /// Each flag blocks a new request of its kind while one is pending; the request's callback
    /// resets it.
    /// </summary>
    private bool canSend = true;
    private bool canSendRedeemCode = true;
    public void OnInputEndEdit()
    {
        // Edits that end while a request is pending are dropped, not queued.
        if (canSend)
        {
            canSend = false;
            StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestChangePlayername(
                profileInputField.text,
                delegate (DatabaseHandler.NicknameStatus status) {
                    canSend = true;
                    // Refills the field from saved settings, so after every reply the field shows
                    // the stored name.
                    SetProfileVisual();
                    switch (status)
                    {
                        case DatabaseHandler.NicknameStatus.OK:
                            Singleton<UiManager>.Instance.NotifyOnScreen(I2.Loc.ScriptLocalization.Get("NICKNAME CHANGED"), 2f);
                            // Only an accepted name marks the player name type as own.
                            Singleton<GameSettings>.Instance.data.playerNameType = PlayerNameType.own;
                            break;
                        case DatabaseHandler.NicknameStatus.Failed:
                            Singleton<UiManager>.Instance.NotifyOnScreen(I2.Loc.ScriptLocalization.Get("NICKNAME TAKEN"), 2f);
                            break;
                        case DatabaseHandler.NicknameStatus.NotValid:
                            Singleton<UiManager>.Instance.NotifyOnScreen(I2.Loc.ScriptLocalization.Get("WRONG CHARACTERS"), 2f);
                            break;
                    }
                    // Statuses outside the three cases get no on-screen notice, only this log.
                    Debug.Log(status.ToString());
                }));
        }
    }

    public void OnRedeemInputEndEdit()
    {
        // Empty codes and edits made while a request is pending are ignored.
        if (canSendRedeemCode && redeemCodeInputField.text.Length > 0)
        {
            canSendRedeemCode = false;
            StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RedeemCode(
                redeemCodeInputField.text,
                delegate (DatabaseHandler.RedeemStatus status) {
                    canSendRedeemCode = true;
                    switch (status)
                    {
                        case DatabaseHandler.RedeemStatus.OK:
                            Singleton<UiManager>.Instance.NotifyOnScreen(I2.Loc.ScriptLocalization.Get("CODE REDEEMED"), 2f);
                            break;
                        case DatabaseHandler.RedeemStatus.AlreadyUsed:
                            Singleton<UiManager>.Instance.NotifyOnScreen(I2.Loc.ScriptLocalization.Get("CODE USED"), 2f);
                            break;
                        case DatabaseHandler.RedeemStatus.NotValid:
                            Singleton<UiManager>.Instance.NotifyOnScreen(I2.Loc.ScriptLocalization.Get("CODE NOT VALID"), 2f);
                            break;
                    }
                    Debug.Log(status.ToString());
                }));
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // The cloud button is made usable again when the app pauses.
        if(pauseStatus)
        {
            SetCloudVisual();
        }
    }
    #endregion
}
