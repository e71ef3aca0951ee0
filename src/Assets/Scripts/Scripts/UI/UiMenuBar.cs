/*
 * Keeps the menu bar's coin and money counters in step with the amounts in
 * Singleton<GameSettings>.Instance.data, and shows the player's rank and its progress. UpdateCoins
 * and UpdateMoney either set the number at once or start a coroutine. The coroutine steps the
 * shown number toward the saved one each frame while a TweenPlayer shows the signed difference.
 * The private coins and money fields hold what is on screen, so every animation starts from them.
 * The two store buttons open the store screen on a chosen tab and then raise OnClickStore.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiMenuBar : MonoBehaviour
{
	public delegate void EventHandler();
	/// <summary>
	/// Backing delegate for OnClickStore. It stays null until something subscribes, so both store
	/// handlers test it before calling.
	/// </summary>
	private EventHandler onClickStore;

    public UiCanvasGroupFader fader;

    public TweenPlayer coinsPlayer;
	public Text coinsText;
	public Text coinsTweenText;
	public Color coinsColor;

    public TweenPlayer moneyPlayer;
    public Text moneyText;
    public Text moneyTweenText;
    public Color moneyColor;

    public Button coinsButton;
	public Button moneyButton;

	public Text rank;
	public Text rankProgress;

    /// <summary>
    /// coins and money hold the amounts on screen, not the saved ones. They change only through
    /// SetCoins and SetMoney, so during an animation they keep the starting value that the
    /// coroutines compare against.
    /// </summary>
    private int coins = 0;
    private int money = 0;

    public event EventHandler OnClickStore
    {
        add
        {
            this.onClickStore += value;
        }
        remove
        {
            this.onClickStore -= value;
        }
    }
    void Start()
    {
        // Showing the saved amounts at once makes coins and money match them before any animated
        // update counts from them.
        UpdateCoins(false, false);
        UpdateMoney(false, false);
    }
	
	/// <summary>
	/// Without animation, the tween is snapped to its end and the saved amount is written straight
	/// to the text.
	/// </summary>
	public void UpdateCoins(bool animation, bool withSound = true)
	{
		if (animation == true)
		{
			StartCoroutine(IE_UpdateCoins(withSound));
		}
		else
		{
            coinsPlayer.ResetToEnd();
            SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
		}
	}
    /// <summary>
    /// Write-only switch for the UiMoveDisabler on both currency buttons. The GetComponent result
    /// is used without a check, so each button needs that component.
    /// </summary>
    public bool MoveDisabler
    {
        set
        {
            coinsButton.GetComponent<UiMoveDisabler>().enabled = value;
            moneyButton.GetComponent<UiMoveDisabler>().enabled = value;
        }
    }
    private void SetCoins(int value)
    {
        coins = value;
        coinsText.text = Functions.GetCurrencyFormat(coins);
    }
    /// <summary>
    /// Counts the shown coins toward the saved amount in equal steps, one per frame. Example: shown
    /// 100 and saved 250 give a difference of 150 and a step of 10, so the text reads 110, 120 and
    /// so on until timer reaches 250.
    /// </summary>
    IEnumerator IE_UpdateCoins(bool withSound)
    {
        int difference = Mathf.Abs(coins - (int)Singleton<GameSettings>.Instance.data.coins);
        var timer = (float)coins;
        // 0.06666667 is a fifteenth, so a count takes about fifteen frames whatever the gap. A gap
        // of 0 gives step 0, and the equal case below then ends the loop on its first pass.
        var step = 0.06666667f * difference;
        var complete = false;

        coinsPlayer.ResetToEnd();

        // The floating text shows the change: a drop in red with a minus sign, a gain in
        // coinsColor with a plus sign. Nothing plays when the amounts are equal.
        if (coins > (int)Singleton<GameSettings>.Instance.data.coins)
        {
            coinsTweenText.color = Color.red;
            coinsTweenText.text = "-" + Functions.GetCurrencyFormat(coins - (int)Singleton<GameSettings>.Instance.data.coins);
            coinsPlayer.Play();
        }
        else if (coins < (int)Singleton<GameSettings>.Instance.data.coins)
        {
            coinsTweenText.color = coinsColor;
            coinsTweenText.text = "+" + Functions.GetCurrencyFormat((int)Singleton<GameSettings>.Instance.data.coins - coins);
            coinsPlayer.Play();
        }

        yield return new WaitForEndOfFrame();
		
        // The saved amount is read again on every pass, so if it changes mid-count the end point
        // follows it. The step keeps the size computed from the original gap.
        while (complete == false)
        {
            if (coins > (int)Singleton<GameSettings>.Instance.data.coins)
            {
                timer -= step;
                if (timer <= (int)Singleton<GameSettings>.Instance.data.coins)
                {
                    SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
                    complete = true;
                }
                else
                {
                    coinsText.color = Color.red;
                    coinsText.text = Functions.GetCurrencyFormat((int)timer);
                }
            }
            else if (coins < (int)Singleton<GameSettings>.Instance.data.coins)
            {
                timer += step;
                if (timer >= (int)Singleton<GameSettings>.Instance.data.coins)
                {
                    SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
                    complete = true;
                }
                else
                {
                    coinsText.color = Color.white;
                    coinsText.text = Functions.GetCurrencyFormat((int)timer);
                }
            }
            else
            {
				SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
                complete = true;
            }
            // Every finishing branch comes here, which restores coinsColor and writes the exact
            // saved amount in place of the truncated timer value.
            if (complete == true)
            {
                coinsText.color = coinsColor;
                SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
	
	public void UpdateMoney(bool animation, bool withSound = true)
	{
		if (animation == true)
		{
			StartCoroutine(IE_UpdateMoney(withSound));
		}
		else
		{
            moneyPlayer.ResetToEnd();
            SetMoney((int)Singleton<GameSettings>.Instance.data.money);
		}
	}
	
	private void SetMoney(int value)
	{
		money = value;
		moneyText.text = Functions.GetCurrencyFormat(money);
	}
	
	/// <summary>
	/// The rank is shown one-based, so currentRank 0 displays 1. Below rankCount the progress reads
	/// defused bombs over settings[currentRank].defusedBombs, for example 3 / 10. At or above
	/// rankCount it reads MAX.
	/// </summary>
	public void UpdateRank()
    {
        RankPreferences rankPreferences = Singleton<RankPreferences>.Instance;
        rank.text = (rankPreferences.currentRank + 1).ToString();
        if (rankPreferences.currentRank < rankPreferences.rankCount)
        {
            rankProgress.text = rankPreferences.currentDefusedBombs + " / " +
                rankPreferences.settings[rankPreferences.currentRank].defusedBombs;
        }
        else
        {
            rankProgress.text = "MAX";
        }
    }
	
    /// <summary>
    /// Mirrors IE_UpdateCoins for money, except that a gain shows its floating text in white rather
    /// than moneyColor.
    /// </summary>
    IEnumerator IE_UpdateMoney(bool withSound)
    {
        int difference = Mathf.Abs(money - (int)Singleton<GameSettings>.Instance.data.money);
        var timer = (float)money;
        var step = 0.06666667f * difference;
        var complete = false;

        moneyPlayer.ResetToEnd();

        if (money > (int)Singleton<GameSettings>.Instance.data.money)
        {
            moneyTweenText.color = Color.red;
            moneyTweenText.text = "-" + Functions.GetCurrencyFormat(money - (int)Singleton<GameSettings>.Instance.data.money);
            moneyPlayer.Play();
        }
        else if (money < (int)Singleton<GameSettings>.Instance.data.money)
        {
            moneyTweenText.color = Color.white;
            moneyTweenText.text = "+" + Functions.GetCurrencyFormat((int)Singleton<GameSettings>.Instance.data.money - money);
            moneyPlayer.Play();
        }

        yield return new WaitForEndOfFrame();

        while (complete == false)
        {
            if (money > (int)Singleton<GameSettings>.Instance.data.money)
            {
                timer -= step;
                if (timer <= (int)Singleton<GameSettings>.Instance.data.money)
                {
                    SetMoney((int)Singleton<GameSettings>.Instance.data.money);
                    complete = true;
                }
                else
                {
                    moneyText.color = Color.red;
                    moneyText.text = Functions.GetCurrencyFormat((int)timer);
                }
            }
            else if (money < (int)Singleton<GameSettings>.Instance.data.money)
            {
                timer += step;
                if (timer >= (int)Singleton<GameSettings>.Instance.data.money)
                {
                    SetMoney((int)Singleton<GameSettings>.Instance.data.money);
                    complete = true;
                }
                else
                {
                    moneyText.color = Color.white;
                    moneyText.text = Functions.GetCurrencyFormat((int)timer);
                }
            }
            else
            {
				SetMoney((int)Singleton<GameSettings>.Instance.data.money);
                complete = true;
            }
            if (complete == true)
            {
                moneyText.color = moneyColor;
                SetMoney((int)Singleton<GameSettings>.Instance.data.money);
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }
	
	public void Show()
	{
		// Nothing else in this class calls UpdateRank, so the rank is refreshed on each Show.
		fader.Show(false);
        UpdateRank();
	}
	
	public void Hide(bool instant = false)
	{
		fader.Hide(instant);
	}
	
	public void ExecuteButtonStoreCoins()
	{
        // Records which store tab to show before the switch is requested. The click sound and the
        // OnClickStore subscribers run after the request.
        Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
        if (onClickStore != null)
        {
            onClickStore();
        }
    }
	
	public void ExecuteButtonStoreMoney()
	{
        // Same as ExecuteButtonStoreCoins, but records the money tab.
        Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
        if (onClickStore != null)
        {
            onClickStore();
        }
    }
	
	public bool Interactable
	{
		// The getter reads only coinsButton. The setter writes both buttons, so they agree unless
		// something else sets them apart.
		get { return coinsButton.interactable; }
		
		set
		{
			moneyButton.interactable = coinsButton.interactable = value;
		}
	}
}
