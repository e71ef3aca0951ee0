/*
 * Shows one of three leaderboards (global, local or friends), each drawn from its own
 * LeaderboardData list. The first three records fill fixed top-three line objects that are reused
 * every time. Every later record gets a line instantiated from a prefab, which is tracked in
 * uiLines and destroyed by Clear. Toggles and left/right arrows switch between the boards in a
 * fixed cycle. The friends board can also show a Facebook login prompt. After each fill, a
 * coroutine scrolls the list from the top until the player's own row reaches the bottom marker of
 * the viewport.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiScreenLeaderboards : UiScreen
{
    public enum LeaderboardType { Global, Local, Friends }

    public Toggle toggleGlobal, toggleLocal, toggleFriends;
    public Transform scrollContent, scrollViewTransform, viewportBottom;
    public GameObject leaderboardLinePrefab;
    public UiLeaderboardLine uiLine1, uiLine2, uiLine3;
    public GameObject separator;
    public GameObject facebookTitle;
    public GameObject facebookButton;
    public Text titleCountry;
    public Sprite[] heads;
    public Sprite[] flags;

    /// <summary>
    /// The board currently shown. The arrow handlers use it to pick the neighbouring board.
    /// </summary>
    [HideInInspector]
    public LeaderboardType leaderboard;

    /// <summary>
    /// Holds only the instantiated lines. The three fixed top lines are never added, so Clear never
    /// destroys them.
    /// </summary>
    List<UiLeaderboardLine> uiLines;
    /// <summary>
    /// The player's row, set only when it is at index 3 or later. If the player is in the top
    /// three, no auto-scroll happens.
    /// </summary>
    Transform myLineTransform;
    Transform viewport;

    protected override void ScreenActivation()
    {
        // A new empty list means the Clear inside Populate has nothing to destroy. Lines from the
        // previous visit were already destroyed on deactivation.
        uiLines = new List<UiLeaderboardLine>();
        viewport = scrollContent.parent;

        Populate(LeaderboardData.Instance.leaderboard);
        toggleGlobal.isOn = true;
        leaderboard = LeaderboardType.Global;
        titleCountry.text = I2.Loc.ScriptLocalization.Get("COUNTRY");
        SetFacebookVisual(false);
    }

    protected override void ScreenDeactivation()
    {
        Clear();
    }

    void Update()
    {
        // A line counts as visible while its world position is within 3 units of the scroll view's
        // position.
        for (int i = 0; i < uiLines.Count; i++)
        {
            if (Vector3.Distance(uiLines[i].currentTransform.position, scrollViewTransform.position) < 3f)
            {
                uiLines[i].isVisible = true;
            }
            else {
                uiLines[i].isVisible = false;
            }
        }
    }

    void ScrollToYouScore()
    {
        // The coroutine is started and stopped by name, which Unity requires for stopping a
        // coroutine that was started with a string. Stopping it first prevents two scroll loops
        // from running at once.
        StopCoroutine("IE_ScrollToYourScore");
        if (myLineTransform != null)
        {
            StartCoroutine("IE_ScrollToYourScore");
        }
    }

    IEnumerator IE_ScrollToYourScore()
    {
        // Scrolling always restarts from the top of the content.
        scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, 0, scrollContent.localPosition.z);
        yield return new WaitForSeconds(0.2f);
        var ies = new WaitForEndOfFrame();
        // The row's position is converted into viewport space and compared with the bottom marker.
        // The content moves up 10 units per frame until the row is at or above the marker.
        while (viewport.InverseTransformPoint(myLineTransform.position).y < viewportBottom.localPosition.y)
        {
            if (viewport.InverseTransformPoint(myLineTransform.position).y - viewportBottom.localPosition.y > 11)
            {
                break;
            }
            scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, scrollContent.localPosition.y + 10, scrollContent.localPosition.z);
            yield return ies;
        }
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    public void ExecuteButtonHome()
    {
        UiManager.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        AudioManager.Instance.PlayUiClick();
    }

    public override void GoBack()
    {
        ExecuteButtonHome();
    }

    UiLeaderboardLine AddLeaderboardLine()
    {
        // The line is parented under the scroll content. Position and scale are reset so the
        // content's layout decides where it goes.
        var line = Instantiate(leaderboardLinePrefab, this.scrollContent);
        line.transform.localPosition = Vector3.zero;
        line.transform.localScale = Vector3.one;
        var uiLine = line.GetComponent<UiLeaderboardLine>();
        uiLines.Add(uiLine);
        return uiLine;
    }

    public void Populate(List<LeaderboardData.LeaderboardRecord> records)
    {
        Clear();

        for (int i = 0; i < records.Count; i++)
        {
            UiLeaderboardLine uiLine = null;
            // Records 0 to 2 reuse the fixed top lines, so only those lines keep whatever
            // background they had. Only prefab lines have their background toggled to highlight
            // the player.
            if (i == 0)
            {
                uiLine = uiLine1;
            }
            else if (i == 1)
            {
                uiLine = uiLine2;
            }
            else if (i == 2)
            {
                uiLine = uiLine3;
            }
            else
            {
                uiLine = AddLeaderboardLine();
                if (records[i].yourScore)
                {
                    uiLine.background.SetActive(true);
                    myLineTransform = uiLine.transform;
                }
                else {
                    uiLine.background.SetActive(false);
                }
            }

            if (records[i].profilePicture != null)
            {
                uiLine.profilePicture.gameObject.SetActive(true);
                uiLine.profilePicture.sprite = records[i].profilePicture;
            }
            else {
                uiLine.profilePicture.gameObject.SetActive(false);
            }

            if (uiLine.name != null)
                uiLine.name.text = records[i].name;
            if (uiLine.rank != null)
                uiLine.rank.text = Functions.GetNumberFormat(records[i].rank) + ".";
            uiLine.highscore.text = Functions.GetNumberFormat(records[i].score);

            // When the player's own record comes back with a score of 0, the locally stored
            // highscore is shown instead.
            if (records[i].yourScore && records[i].score == 0)
            {
                uiLine.highscore.text = Functions.GetNumberFormat((int)GameSettings.Instance.data.highscore);
            }

            var found = false;
            // IDs of 100 or more are looked up as skins. If that lookup fails, or the ID is lower,
            // the ID indexes the head sprites instead. For example, ID 105 with no skin settings
            // falls through and uses heads[0], unless heads has more than 105 entries.
            if (records[i].characterID >= 100)
            {
                var settings = SkinPreferences.Instance.GetSettings(records[i].characterID);
                if (settings != null)
                {
                    uiLine.character.sprite = settings.leaderboardRender;
                    found = true;
                }
            }

            if (!found)
            {
                if (records[i].characterID < heads.Length)
                {
                    uiLine.character.sprite = heads[records[i].characterID];
                }
                else {
                    uiLine.character.sprite = heads[0];
                }
            }

            // The country code is lowercased and matched as a substring of each flag sprite's
            // name, and the first match wins. With no match or a null code, the line keeps
            // whichever flag sprite it already had.
            for (int a = 0; a < flags.Length; a++)
            {
                if (records[i].countryCode != null)
                {
                    if (flags[a].name.Contains(records[i].countryCode.ToLower()))
                    {
                        uiLine.flag.sprite = flags[a];
                        break;
                    }
                }
            }
        }

        // The top-three lines beyond the record count are hidden. With 2 records, only the third
        // top line is turned off.
        for (int i = 0; i < 3; i++)
        {
            UiLeaderboardLine uiLine = null;
            if (i == 0)
            {
                uiLine = uiLine1;
            }
            else if (i == 1)
            {
                uiLine = uiLine2;
            }
            else if (i == 2)
            {
                uiLine = uiLine3;
            }

            uiLine.gameObject.SetActive(i < records.Count);
        }

        // The separator is active only when the board has fewer than three records.
        separator.SetActive(records.Count < 3);

        ScrollToYouScore();
    }

    public void Clear()
    {
        StopCoroutine("IE_ScrollToYourScore");
        // Forgetting the player's row keeps a later scroll from targeting a line that is about to
        // be destroyed.
        myLineTransform = null;

        if (uiLines != null)
        {
            for (int i = 0; i < uiLines.Count; i++)
            {
                Destroy(uiLines[i].gameObject);
            }
            uiLines.Clear();
        }
    }

    public void ExecuteToggleGlobal()
    {
        Populate(LeaderboardData.Instance.leaderboard);
        AudioManager.Instance.PlayUiClick();
        leaderboard = LeaderboardType.Global;
        SetFacebookVisual(false);
        titleCountry.text = I2.Loc.ScriptLocalization.Get("COUNTRY");

    }

    public void ExecuteToggleLocal()
    {
        Populate(LeaderboardData.Instance.leaderboardLocal);
        AudioManager.Instance.PlayUiClick();
        leaderboard = LeaderboardType.Local;
        titleCountry.text = I2.Loc.ScriptLocalization.Get("COUNTRY");
        SetFacebookVisual(false);
    }

    public void ExecuteToggleFriends()
    {
        Populate(LeaderboardData.Instance.leaderboardFriend);
        AudioManager.Instance.PlayUiClick();
        leaderboard = LeaderboardType.Friends;

        // The login prompt is skipped whenever the friends list has more than one record.
        // Otherwise it appears only for a player who is not logged in, in a build with Facebook
        // enabled.
        if (LeaderboardData.Instance.leaderboardFriend.Count > 1)
        {
            SetFacebookVisual(false);
        }
        else
        {
            SetFacebookVisual(!Facebook.Unity.FB.IsLoggedIn && BuildPreferences.Instance.facebook);
        }

        // Logged-in players see the photo heading in place of the country heading.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            titleCountry.text = I2.Loc.ScriptLocalization.Get("PHOTO");
        }
        else {
            titleCountry.text = I2.Loc.ScriptLocalization.Get("COUNTRY");
        }
    }

    public void ExecuteRightArrow()
    {
        switch (leaderboard)
        {
            // The right arrow cycles Global, then Local, then Friends, then back to Global. The
            // left arrow walks the same cycle in reverse. In both, the matching toggle is switched
            // on after the board is filled.
            case LeaderboardType.Global: ExecuteToggleLocal(); toggleLocal.isOn = true; break;
            case LeaderboardType.Local: ExecuteToggleFriends(); toggleFriends.isOn = true; break;
            case LeaderboardType.Friends: ExecuteToggleGlobal(); toggleGlobal.isOn = true; break;
        }
    }

    public void ExecuteLeftArrow()
    {
        switch (leaderboard)
        {
            case LeaderboardType.Global: ExecuteToggleFriends(); toggleFriends.isOn = true; break;
            case LeaderboardType.Local: ExecuteToggleGlobal(); toggleGlobal.isOn = true; break;
            case LeaderboardType.Friends: ExecuteToggleLocal(); toggleLocal.isOn = true; break;
        }
    }

    public void ExecuteFacebookLogin()
    {
        FacebookController.Instance.Login();
        AudioManager.Instance.PlayUiClick();
    }

    public void SetFacebookVisual(bool show)
    {
        facebookTitle.SetActive(show);
        facebookButton.SetActive(show);

        // When the prompt is hidden, focus is selected again on the screen.
        if (!show)
        {
            SelectFocusOnScreen();
        }
    }

    /// <summary>
    /// Pressing the leaderboard stops the automatic scroll, so it no longer moves the content under
    /// the player.
    /// </summary>
    public void OnLeaderboardPress()
    {
        StopCoroutine("IE_ScrollToYourScore");
    }
}
