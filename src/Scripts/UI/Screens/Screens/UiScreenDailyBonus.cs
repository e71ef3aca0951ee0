/*
 * Runs the daily bonus screen. Activation resets the day tabs, tweens and buttons, lays the day
 * cards out in the grid and starts a coroutine. After a frame, that coroutine marks earlier days
 * claimed and fills every card's reward labels; after timed pauses it plays the claim animation
 * for the current day, calls ClaimReward once and unlocks the not-now and ad buttons. A finished
 * ad that reports bought counts the current day's yellow labels up to double and calls ClaimReward
 * again. Both exit buttons return to the previous screen and call SetNextDay; DailyBonusManager's
 * CurrentDay and dayRewards drive all of it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiScreenDailyBonus : UiScreen
{

    public UiPlaceholderGrid grid;
    public GameObject questionObject;

    public Button buttonNotNow;
    public Button buttonContinue;
    public AdsButton adsButton;
    public TweenAlpha tAlphaNotNow;
    public TweenAlpha tAlphaAds;
    public TweenAlpha tAlphaContinue;

    /// <summary>
    /// These three arrays are indexed by zero-based day, so entry i must belong to the same day as
    /// dayRewards[i] and be comparable with CurrentDay.
    /// </summary>
    public Text[] dayTabsText;
    public Animator[] dayTabsAnimator;
    public GameObject[] dayObjects;

    protected override void ScreenActivation()
    {
        //set all day numbers
        for (int i = 0; i < dayTabsText.Length; i++)
        {
            // The localized format string gets a 1-based number, so index 0 is shown as day 1.
            dayTabsText[i].text = string.Format(I2.Loc.ScriptLocalization.Get("DAY NUMBER"), i+1);
        }

        //default all day growth animations
        for (int i = 0; i < dayTabsAnimator.Length; i++)
        {
            // Resets every tab first; the coroutine later switches each tab to Claimed, Default or
            // Claim.
            dayTabsAnimator[i].SetTrigger("Default");
        }

        tAlphaNotNow.ResetToStart();
        tAlphaAds.ResetToStart();
        // Continue starts at its end state, so the PlayReverse in OnFinishedAd animates it back
        // toward the start.
        tAlphaContinue.ResetToEnd();

        buttonContinue.gameObject.SetActive(false);

        // Not now and the ad button stay locked until the coroutine has claimed the base reward,
        // so the screen cannot be left or doubled before that claim.
        buttonNotNow.interactable = false;

        this.adsButton.DisableButton();
        // Each activation adds one handler and ScreenDeactivation removes it; if the pair gets out
        // of step, one ad would run OnFinishedAd several times.
        this.adsButton.OnFinishedAdEvent += OnFinishedAd;

        questionObject.SetActive(true);
        questionObject.GetComponent<TweenColor>().ResetToStart();

        // The coroutine runs only up to its first yield here, so the grid below is filled before
        // it reads days and rewards.
        StartCoroutine(IE_Activation());

        grid.Clear();
        
        for (int i = 0; i < dayObjects.Length; i++)
        {
            grid.Add(dayObjects[i].GetComponent<RectTransform>());
            dayObjects[i].SetActive(true);
        }

        grid.RepositionAll();

        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.RankUp);
    }

    protected override void ScreenDeactivation()
    {
        this.adsButton.OnFinishedAdEvent -= OnFinishedAd;
    }

    IEnumerator IE_Activation()
    {
        DailyBonusManager dailyBonusManager = Singleton<DailyBonusManager>.Instance;

        // Waiting to the end of the frame lets the Default triggers set during activation settle
        // before the Claimed triggers.
        yield return new WaitForEndOfFrame();

        int day = dailyBonusManager.CurrentDay;

        //all previous days must be claimed
        for (int i = 0; i < dayTabsAnimator.Length; i++)
        {
            // For example, CurrentDay 2 sets tabs 0 and 1 to Claimed and the rest to Default; tab
            // 2 later gets Claim.
            if (day > i) dayTabsAnimator[i].SetTrigger("Claimed");
            else dayTabsAnimator[i].SetTrigger("Default");

        }

        //set reward values
        for (int i = 0; i < dailyBonusManager.dayRewards.Length; i++)
        {
            // A card has labels for at most four rewards, ItemNumber to ItemNumber4, under both
            // BackgroundBlack and BackgroundYellow, and both get the same "+amount" text; rewards
            // past index 3 get no label.
            for (int j = 0; j < dailyBonusManager.dayRewards[i].rewards.Length; j++)
            {  
                if(j==0) dayObjects[i].transform.FindChild("BackgroundBlack").FindChild("ItemNumber").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);
                else if(j==1) dayObjects[i].transform.FindChild("BackgroundBlack").FindChild("ItemNumber2").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);
                else if (j == 2) dayObjects[i].transform.FindChild("BackgroundBlack").FindChild("ItemNumber3").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);
                else if (j == 3) dayObjects[i].transform.FindChild("BackgroundBlack").FindChild("ItemNumber4").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);

                 //set yellow numbers
                if (j == 0) dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);
                else if (j == 1) dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber2").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);
                else if (j == 2) dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber3").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);
                else if (j == 3) dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber4").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(dailyBonusManager.dayRewards[i].rewards[j].amount);



            }
        }

        // Realtime waits keep running when Time.timeScale is zero, which is the case when the
        // screen opens over a paused game.
        yield return new WaitForSecondsRealtime(2f);

        for (int i = 0; i < dayTabsAnimator.Length; i++)
        {
            // Only the tab whose index equals CurrentDay plays Claim; if CurrentDay is not below
            // the tab count, none does.
            if (day == i)
            {
                dayTabsAnimator[i].SetTrigger("Claim");
                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.AddedStar);
            }

        }

        yield return new WaitForSecondsRealtime(1.5f);

        // The base reward is granted here, once per activation, and the menu bar counters are then
        // refreshed with animation.
        Singleton<DailyBonusManager>.Instance.ClaimReward();

        Singleton<UiManager>.Instance.menuBar.UpdateCoins(true);
        Singleton<UiManager>.Instance.menuBar.UpdateMoney(true);

        buttonNotNow.interactable = true;

        this.adsButton.EnableButton();

        // Gives the ad button focus for controller navigation.
        Controller.SelectedGameObject = adsButton.gameObject;
    }

    /// <summary>
    /// Called by the ad button; with bought false nothing changes and the screen stays as the
    /// coroutine left it.
    /// </summary>
    public void OnFinishedAd(bool bought)
    {
        print("double");

        if (bought)
        {
            tAlphaNotNow.PlayForward();
            tAlphaAds.PlayForward();

            buttonContinue.gameObject.SetActive(true);
            tAlphaContinue.PlayReverse();

            // Not now is locked again once the doubled reward is shown, so Continue is the way
            // out.
            buttonNotNow.interactable = false; 

            questionObject.SetActive(false);


            Controller.SelectedGameObject = buttonContinue.gameObject;

            DailyBonusManager dailyBonusManager = Singleton<DailyBonusManager>.Instance;

            int day = dailyBonusManager.CurrentDay;

            //set reward values
            for (int i = 0; i < dailyBonusManager.dayRewards.Length; i++)
            {
                // Only the card at index CurrentDay is animated.
                if (day != i) continue;

                for (int j = 0; j < dailyBonusManager.dayRewards[i].rewards.Length; j++)
                {
                    //set yellow numbers
                    if (j == 0) StartCoroutine(IE_NumberAnimation(dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber").GetComponent<Text>(), dailyBonusManager.dayRewards[i].rewards[j].amount, dailyBonusManager.dayRewards[i].rewards[j].amount*2));
                    else if (j == 1) StartCoroutine(IE_NumberAnimation(dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber2").GetComponent<Text>(), dailyBonusManager.dayRewards[i].rewards[j].amount, dailyBonusManager.dayRewards[i].rewards[j].amount * 2));
                    else if (j == 2) StartCoroutine(IE_NumberAnimation(dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber3").GetComponent<Text>(), dailyBonusManager.dayRewards[i].rewards[j].amount, dailyBonusManager.dayRewards[i].rewards[j].amount * 2));
                    else if (j == 3) StartCoroutine(IE_NumberAnimation(dayObjects[i].transform.FindChild("BackgroundYellow").FindChild("ItemNumber4").GetComponent<Text>(), dailyBonusManager.dayRewards[i].rewards[j].amount, dailyBonusManager.dayRewards[i].rewards[j].amount * 2));

                }
            }

            // ClaimReward runs a second time, after the call in IE_Activation, to match the
            // doubled figures.
            Singleton<DailyBonusManager>.Instance.ClaimReward();

            Singleton<UiManager>.Instance.menuBar.UpdateCoins(true);
            Singleton<UiManager>.Instance.menuBar.UpdateMoney(true);
        }
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet.ToString());
    }

    public override void DebugOnInputKeySpace()
    {
    }

    public override void GoBack()
    {
    }

    public void ExecuteButtonContinue()
    {
        Singleton<AudioManager>.Instance.PlayUiClick();

        if (Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.Game)   // a run goes on; the menu's game stays paused
            Singleton<GameMaster>.Instance.unPauseGameForTime = 0.8f;

        Singleton<UiManager>.Instance.SwitchToScreen(Singleton<UiManager>.Instance.previousScreen, 0.3f);   // back where it came from: the run, or the main menu (V)
        // Both exit buttons call SetNextDay after starting the screen switch.
        Singleton<DailyBonusManager>.Instance.SetNextDay();

        Singleton<AudioManager>.Instance.UnMuteGame();

    }

    public void ExecuteButtonNoThanks()
    {
        Singleton<AudioManager>.Instance.PlayUiClick();

        if (Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.Game)   // a run goes on; the menu's game stays paused
            Singleton<GameMaster>.Instance.unPauseGameForTime = 0.8f;

        Singleton<UiManager>.Instance.SwitchToScreen(Singleton<UiManager>.Instance.previousScreen, 0.3f);   // back where it came from: the run, or the main menu (V)
        Singleton<DailyBonusManager>.Instance.SetNextDay();

        Singleton<AudioManager>.Instance.UnMuteGame();

    }

    /// <summary>
    /// Counts a label from oldValue to newValue, one step per frame, showing "+" and the currency
    /// format.
    /// </summary>
    IEnumerator IE_NumberAnimation(Text text, int oldValue, int newValue)
    {
        int currentValue = oldValue;
        int difference = Mathf.Abs(currentValue - newValue);

        float animatedMoney = currentValue;
        // Each step is a fifteenth of the gap, so the count takes about 15 frames. For 50 to 100
        // the step is about 3.33 and the labels read 53, 56, 60 and so on, reaching 100 on frame
        // 15.
        float delta = 0.06666667f * difference;
        

        bool isAnimationFinished = false;

        do
        {
            yield return new WaitForEndOfFrame();

            if (!isAnimationFinished)
            {
                if (currentValue > newValue)
                {
                    animatedMoney -= delta;

     

                    if (animatedMoney <= newValue)
                    {
                        currentValue = newValue;
                        text.text = "+" + Functions.GetCurrencyFormat(newValue);
                        isAnimationFinished = true;
                    }
                    else
                    {
                        // The cast truncates, so 53.3 is shown as 53.
                        text.text = "+" + Functions.GetCurrencyFormat((int)animatedMoney);
                    }
                }
                else
                if (currentValue < newValue)
                {
                    animatedMoney += delta;

                    if (animatedMoney >= newValue)
                    {
                        currentValue = newValue;
                        text.text = "+" + Functions.GetCurrencyFormat(newValue);
                        isAnimationFinished = true;
                    }
                    else
                    {
                        text.text = "+" + Functions.GetCurrencyFormat((int)animatedMoney);

                        // The label is white while counting up and is set to black when the loop
                        // ends.
                        text.color = Color.white;
                    }
                }
                else
                {
                    // Equal values finish on the first frame; a zero gap also makes the step zero.
                    currentValue = newValue;
                    text.text = "+" + Functions.GetCurrencyFormat(newValue);
                    isAnimationFinished = true;
                }
            }

        } while (!isAnimationFinished);

        text.color = Color.black;

        currentValue = newValue;
        // The final value is always written after the loop.
        text.text = "+" + Functions.GetCurrencyFormat(newValue);
    }


}
