/*
 * Shows one character card in the character selection UI, choosing which buttons, price, hearts
 * and rank progress appear from the character's state in CharacterPreferences. Activate or
 * ActivateWithSale sets the index and the sale flag, then SetVisual rebuilds the card. SetPrice
 * stores the currency and price that ExecuteButtonBuy later charges. The isButtonInteractable flag
 * set by SetVisual gates buying, and a successful purchase writes the equipped and bought values
 * into GameSettings before refreshing this card or the whole list. Focus moves on the main button
 * are forwarded through onMoveFocusEvent together with this card's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.EventSystems;

/// <summary>
/// Script attach to the About Character sprite, which describe the character's stat.
/// </summary>
public class UiCharacterItem : UiCard {
	public Text textRank;
	public Text textHearts;

	public Text textHearts2;
	public Text textHearts3;
	public GameObject buttonBuyCoins;
	public GameObject buttonBuyMoney;
	public GameObject buttonBuyFree;
	public GameObject buttonEquipped;
	public GameObject buttonEquip;
	public GameObject buttonNeedRank;
	public GameObject buttonNeedPrevious;
	public GameObject buttonTry;
	public GameObject sale;
	public GameObject infoPanel;
	public GameObject lockedObject;
	public GameObject rankObject;
	public GameObject heartObject;
	public GameObject heart2Object;
	public GameObject heart3Object;
	public Text saleText;
	public Image characterIcon;

    public Button mainButton;

	public GameObject boughtObject;
    public RectTransform progressBar;
    public RectTransform progress;
	public Text bombLeft;
	public Text bombLeft2;

	/// <summary>
	/// Index into characterSprites, characterSettings and the GameSettings character data; every
	/// state and price lookup uses it, so it must be set before SetVisual runs.
	/// </summary>
	public int index {get; set;}

	private bool isVisible;
	private int price;
	private Currency currency;
	private bool isSale;
	private float salePercent;

	public delegate void OnMoveFocusHandler(AxisEventData data, GameObject go);

	/// <summary>
	/// Starts as an empty lambda so OnMoveFocusEvent can invoke it without a null check when nobody
	/// has subscribed.
	/// </summary>
	public OnMoveFocusHandler onMoveFocusEvent = (a, b) => { };
	private UiMoveHandler mMoveHandler;
	/// <summary>
	/// Set by SetVisual for each state; ExecuteButtonBuy returns at once while it is false, as it
	/// is for Equipped, Bought, NeedPrevious and Locked cards.
	/// </summary>
	private bool isButtonInteractable = true;

	public UiMoveHandler MoveHandler {
		get
		{
			// Looked up on first access and cached; if mainButton has no UiMoveHandler the field
			// stays null, so the lookup repeats on every access.
			if(mMoveHandler == null)
			{
				mMoveHandler = mainButton.GetComponent<UiMoveHandler>();
			}
			return mMoveHandler;
		}
	}

	/// <summary>
	/// Activate the character card and display the data of the given character.
	/// </summary>
	/// <param name="characterIndex">Index of the character to display</param>
	public void Activate(int characterIndex)
	{
		BaseInit ();

		gameObject.SetActive (true);
		index = characterIndex;
		// Cleared here so a card reused after ActivateWithSale shows full prices; salePercent
		// keeps its old value but is only read while isSale is true.
		isSale = false;

		characterIcon.sprite = Singleton<UiManager>.Instance.screenCharacters.characterSprites[characterIndex];
		characterIcon.SetNativeSize();

		if(MoveHandler != null)
		{
			// Subscribes this card so focus moves on its main button reach onMoveFocusEvent.
			MoveHandler.onMoveEvent = OnMoveFocusEvent;
		}

		SetVisual();
	}

	public void ActivateWithSale(int characterIndex, float salePercent)
	{
		BaseInit ();

		gameObject.SetActive (true);
		// isSale and salePercent must be set before SetVisual, which uses them to discount the
		// price and to hide the Try button.
		isSale = true;
		this.salePercent = salePercent;

		index = characterIndex;

		characterIcon.sprite = Singleton<UiManager>.Instance.screenCharacters.characterSprites[characterIndex];
		characterIcon.SetNativeSize();

		if(MoveHandler != null)
		{
			MoveHandler.onMoveEvent = OnMoveFocusEvent;
		}

		SetVisual();
		// Runs after SetVisual because SetVisual deactivates the sale badge on every call.
		SetSale(salePercent);
	}
	
	/// <summary>
	/// Set Character Visually display information based on character index
	/// </summary>
	public void SetVisual()
	{
		Singleton<Controller>.Instance.SetButtonTrigger(mainButton);
		
		// Everything is hidden first, so each state in the switch below only has to turn on its
		// own elements.
		buttonBuyCoins.SetActive(false);
		buttonBuyMoney.SetActive(false);
		buttonEquipped.SetActive(false);
		buttonNeedRank.SetActive(false);
		buttonBuyFree.SetActive(false);
		buttonNeedPrevious.SetActive(false);
		infoPanel.SetActive(false);
		sale.SetActive(false);
		boughtObject.SetActive(false);
		progressBar.gameObject.SetActive(false);
        lockedObject.SetActive(false);
		buttonEquip.SetActive (false);
		buttonTry.SetActive(false);
		heart3Object.SetActive(false);
		
		CharacterPreferences cp = CharacterPreferences.instance;
		CharacterPreferences.CharacterSettings characterSettings = cp.characterSettings[index];

		textRank.text = characterSettings.rank.ToString();
		textHearts.text = textHearts2.text = textHearts3.text = characterSettings.hearts.ToString();

		switch (CharacterPreferences.instance.State(index))
		{
		case CharacterPreferences.StateType.UnEquipped:
			isButtonInteractable = true;
			buttonEquip.SetActive(true);
			infoPanel.SetActive(true);
			textRank.gameObject.SetActive(false);
			rankObject.gameObject.SetActive(false);
			heartObject.SetActive(false);
            heart2Object.SetActive(true);
			break;
		case CharacterPreferences.StateType.Equipped:
			buttonEquipped.SetActive(true);
			isButtonInteractable = false;
			infoPanel.SetActive(true);
			textRank.gameObject.SetActive(false);
			rankObject.gameObject.SetActive(false);
			heartObject.SetActive(false);
            heart2Object.SetActive(true);
			break;
		case CharacterPreferences.StateType.Bought:
			isButtonInteractable = false;
			boughtObject.SetActive(true);
			break;
		case CharacterPreferences.StateType.Unlocked:
			if(isSale)
				SetPrice(characterSettings.price.currency, Mathf.RoundToInt(characterSettings.price.value * (1f- salePercent / 100f)));
			else
				SetPrice(characterSettings.price.currency, characterSettings.price.value);

			isButtonInteractable = true;
			infoPanel.SetActive(true);
			textRank.gameObject.SetActive(false);
			rankObject.gameObject.SetActive(false);
			heartObject.SetActive(false);

			// The Try button appears only for a character that has not been tried, has an index
			// above 1, is not on sale, and runs on a platform that is neither AndroidConsole nor
			// tvOS; each comparison with false negates the equality before it.
			if(GameSettings.instance.data.characters[index].tried == false && index > 1 && isSale == false &&
                Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidConsole == false &&
                Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.tvOS == false
            )
			{
				heart2Object.SetActive(false);
				heart3Object.SetActive(true);
				buttonTry.SetActive(true);
			}
			else
			{
				heart2Object.SetActive(true);
				heart3Object.SetActive(false);
			}
			break;
		case CharacterPreferences.StateType.EarlyAccess:
			progressBar.gameObject.SetActive(true);
			buttonNeedRank.SetActive(true);
			infoPanel.SetActive(true);
			textRank.gameObject.SetActive(true);
			rankObject.gameObject.SetActive(true);
			heartObject.SetActive(true);
            heart2Object.SetActive(false);
			heart3Object.SetActive(false);

			if(isSale)
				SetPrice(characterSettings.earlyPrice.currency, Mathf.RoundToInt(characterSettings.earlyPrice.value * (1f- salePercent / 100f)));
			else
				SetPrice(characterSettings.earlyPrice.currency, characterSettings.earlyPrice.value);
			
			isButtonInteractable = true;
			// Fills bombLeft and the progress bar that was activated above.
			UpdateRank();
			break;
		case CharacterPreferences.StateType.NeedPrevious:
			buttonNeedPrevious.SetActive(true);
			isButtonInteractable = false;
			break;
		case CharacterPreferences.StateType.Locked:
            lockedObject.SetActive(true);
			isButtonInteractable = false;
            break;
        }
	}

    /// <summary>
    /// If the character have a different rank than the player current one
    /// we display various informations about the price but also the 
    /// progression to actually win the character by cumulating rank needed points.
    /// </summary>
    private void UpdateRank()
    {
        RankPreferences rp = RankPreferences.instance;
        CharacterPreferences cp = CharacterPreferences.instance;
        CharacterPreferences.CharacterSettings cs = cp.characterSettings[index];

        int defusedBombsLeft = 0;
        // Sums the defused-bomb requirements of the rank settings from the player's current rank
        // up to two below the character's rank, capped by the settings count. Example: current
        // rank 2 and character rank 5 add settings[2] and settings[3].
        for (int i = rp.currentRank; i < cs.rank - 1 && i < rp.settings.Count; i++)
        {
            defusedBombsLeft += rp.settings[i].defusedBombs;
        }

		// The remaining count subtracts the bombs already defused: a sum of 40 with 15 defused
		// shows 25, and the bar gets 15 / 40 = 0.375.
		bombLeft.text = bombLeft2.text = (defusedBombsLeft - rp.currentDefusedBombs).ToString();

        SetRankProgressBar((float)rp.currentDefusedBombs / (float)defusedBombsLeft);
    }

	/// <summary>
	/// Display the price button that matches the character currency
	/// (coins, money or free) and remember the price for buying.
	/// </summary>
	/// <param name="currency">Character Settings prefernece Currency</param>
	/// <param name="price">The amount of price</param>
	private void SetPrice(Currency currency, int price)
	{
		switch (currency)
		{
			case Currency.coins:
				buttonBuyCoins.SetActive(true);

				// Each price button needs a child named Price with a Text component; the amount is
				// formatted by Functions.GetCurrencyFormat.
				buttonBuyCoins.transform.FindChild("Price").GetComponent<Text>().text = Functions.GetCurrencyFormat(price);
				buttonBuyCoins.GetComponent<UiCanvasGroupFader >().Show(true);
				break;

			case Currency.money:
				buttonBuyMoney.SetActive(true);

				buttonBuyMoney.transform.FindChild("Price").GetComponent<Text>().text = Functions.GetCurrencyFormat(price);
				buttonBuyMoney.GetComponent<UiCanvasGroupFader>().Show(true);
				break;

			case Currency.free:
			buttonBuyFree.SetActive(true);
			buttonBuyFree.GetComponent<UiCanvasGroupFader>().Show(true);
			break;
		}

		// Stored even for a currency with no case above, such as video, in which case no buy
		// button is shown.
		this.currency = currency;
		this.price = price;
	}

	private void SetSale(float percent)
	{
		sale.SetActive(true);
		// The localized SALE_PERCENT string is used as a format string, with the percent as its
		// first argument.
		saleText.text = string.Format(ScriptLocalization.Get("SALE_PERCENT"), percent);
	}

	/// <summary>
	/// Buy the character based on selected currency. 
	/// </summary>
	public void ExecuteButtonBuy()
	{
		if (isButtonInteractable == false)
			return;

		// The screen-wide lock only blocks buying while the Characters screen is current.
		if (Singleton<UiManager>.Instance.screenCharacters.isButtonInteractable == false && Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.Characters)
			return;

		// An UnEquipped card buys nothing: pressing it unequips all skins and refreshes this card.
		if(Singleton<CharacterPreferences>.Instance.State(index) == CharacterPreferences.StateType.UnEquipped)
		{
			Singleton<SkinPreferences>.Instance.UnEquipAll();
			SetVisual();
			Singleton<AudioManager>.Instance.PlayUiClick();
			return;
		}

		// BuyForPrice decides whether the purchase succeeds; everything below uses the currency
		// and price that SetPrice stored.
		if(Singleton<GameSettings>.Instance.BuyForPrice(currency, price) == true)
		{
			Singleton<SkinPreferences>.Instance.UnEquipAll();

			Analytics.Instance.logPurchaseEvent("characters_" + index, currency, price);

			Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
			Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);

			// Buying also makes this character the equipped one, which changes the state that the
			// refresh below reads.
			Singleton<GameSettings>.Instance.data.characterEquipped = index;
			Singleton<GameSettings>.Instance.data.characters[index].bought = 1;

			Singleton<AudioManager>.Instance.PlayUiClick();

			// A sale card refreshes only itself and calls RefreshHealth; otherwise
			// screenCharacters.SetVisualAll redraws the list.
			if(isSale) 
			{
				SetVisual();
				Singleton<UiManager>.Instance.screenHQ.previousUsedCharacterSale = true;
				Singleton<GameMaster>.Instance.RefreshHealth();
			}
			else
			{
				Singleton<UiManager>.Instance.screenCharacters.SetVisualAll();
			}

			// Buying during the BuyCharacter tutorial step on the Characters screen ends the
			// tutorial and restores automatic navigation on the main button.
			if(Singleton<TutorialManager>.Instance.state == TutorialManager.State.BuyCharacter
				&& Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.Characters)
			{
				Singleton<TutorialManager>.Instance.Deactivate();
				Controller.ChangeNavigationMode(mainButton, Navigation.Mode.Automatic);
			}

			if(Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.HQ)
			{
				Singleton<GameMaster>.Instance.player.ResetCharacterModel();
			}

			Singleton<AudioManager>.Instance.PlayUiClick();

			if(currency != Currency.free)
			{
				Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Buy);
			}

			Singleton<UiManager>.Instance.screenMainMenu.shouldShowCharacterTutorial = false;
		}
		else
		{
			// On failure the store opens on the coins tab for coin prices and on the money tab
			// otherwise; a video price sets the tab but does not switch screens.
			Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Wrong);

			if (currency == Currency.coins)
			{
				Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
			}
			else
			{
				Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
			}

			if(currency != Currency.video)
			{
				Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store);
			}
		}
	}

	public void ExecuteButtonTry()
	{
		print ("try");
		// Setting tried hides the Try button on later SetVisual calls; tryingIndex is set before
		// the game starts.
		Singleton<GameSettings>.Instance.data.characters [index].tried = true;
		Singleton<CharacterPreferences>.Instance.tryingIndex = index;

		Singleton<UiManager>.Instance.ActivateLogoFader();
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game);
		Singleton<GameMaster>.Instance.StartGame();

		Singleton<AudioManager>.Instance.PlayUiClick();
	}

	public void SetRankProgressBar(float percentValue)
	{
		float progressBarWidth;
		float progressWidth;
		
		progressBarWidth = progressBar.sizeDelta.x;
		// The fill width runs from 31 percent of the bar at 0 up to the full bar at 1. Example: a
		// 200-wide bar gives progressWidth 138, and percentValue 0.5 gives 200 - 138 + 69 = 131.
		progressWidth = progressBarWidth * 0.69f;

		progress.sizeDelta = new Vector2(progressBar.sizeDelta.x - progressWidth + (progressWidth * percentValue),
			progress.sizeDelta.y);
		
		// From 0.65 upward the count shows in bombLeft2 instead of bombLeft; both hold the same
		// text.
		if (percentValue >= 0.65f)
		{
			bombLeft.enabled = false;
			bombLeft2.enabled = true;
		}
		else
		{
			bombLeft.enabled = true;
			bombLeft2.enabled = false;
		}

	}

	public CharacterPreferences.StateType State
	{
		// Read from CharacterPreferences on every access, so it can differ from the state used by
		// the last SetVisual.
		get { return Singleton<CharacterPreferences>.Instance.State(this.index); }
    }

	private void OnMoveFocusEvent(AxisEventData data)
	{
		// Adds this card's GameObject so a listener shared by several cards knows which card moved
		// focus.
		onMoveFocusEvent(data, gameObject);
	}
}
