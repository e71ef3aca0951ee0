/*
 * Drives one reward card that shows either a coin or money amount, set up by InitCurrency, or a
 * power-up with a star level, set up by InitPowerUp. It also plays the card's Animator triggers
 * and button tweens for the promotion, storage, loot and power-ups screens. Taps go through
 * ExecuteBuyButton, which acts on the card's State. An Unlocked card enters the inherited buy
 * flow, whose outcome comes back in OnBuyButtonExecution, while a Bought power-up card flips to
 * Info and back. A successful buy hands the card to the promotion or storage screen chosen by
 * isPromotionScreen, a failed one sends the player to the store, and SetStars fills the star row,
 * leaving the newest star blank for a level-up animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiSubPowerUp : UiSub
{ 
	/// <summary>
	/// Move-focus callback that also receives the card's own GameObject, so one listener shared by
	/// several cards can tell which card the move came from.
	/// </summary>
	public delegate void OnMoveFocusHandler(AxisEventData data, GameObject fromObject);
	public enum CardType { Promotion, Loot, View }
	/// <summary>
	/// Unlocked cards go to the buy flow; Bought and Info toggle a power-up card between its normal
	/// view and the ShowInfo view through ExecuteBuyButton.
	/// </summary>
	public enum State { Unlocked, Bought, Info }

	// Variables
	public RankPreferences.RewardType rewardType;
	public Image render;
	public int rewardAmount;
	public PowerUp powerUpType;
    public Animator cardAnimator;
    public Text title;
	public Text level;
    public Text description;
    public GameObject containerChooseReward;
    public GameObject containerReward;

    public GameObject rewardPowerUps;
    public GameObject rewardCoins;
    public GameObject rewardMoney;

    public Text rewardCoinsAmount;
    public Text rewardMoneyAmount;

    public TweenPlayer tPlayer;
    public TweenAlpha buttonsTween;
    public GameObject bottomBackground;
    public GameObject infoGameObject;

    public PlayOneShotSound buyStarSound;
    public ChangeLocalPosition positionChanger;
    public Transform starAnimationTransform;
    public Color starColorGrey;
    public Sprite starSprite;
    public Sprite starBlankSprite;

    public Image[] stars;
    /// <summary>
    /// Lookup table searched by InitPowerUp: only a type with an entry here gets its title,
    /// description, stars and sprite set.
    /// </summary>
    public PowerUpCard[] powerUps;

	/// <summary>
	/// Level and maximum kept from InitPowerUp so the later animation calls can redraw the stars
	/// with the same numbers.
	/// </summary>
	private int powerUpLevel;
	/// <summary>
	/// Short name hash of the Animator's layer 0 state, stored by SaveAnimator and replayed by
	/// LoadAnimator.
	/// </summary>
	private int animatorHash;
	private int levelMax;
	/// <summary>
	/// Starts as an empty lambda so OnMoveFocusEvent can invoke it without a null check while no
	/// listener is attached.
	/// </summary>
	public OnMoveFocusHandler onMoveFocusEvent = (a,b) => {};

	// Properties
	public CardType cardType { get; private set; }
	public State state { get; private set; }
	private UiMoveHandler mMoveHandler;
	/// <summary>
	/// Fetched from the button on first use and cached; both Init methods hook OnMoveFocusEvent
	/// into it.
	/// </summary>
	public UiMoveHandler MoveHandler
	{
		get {
			if(mMoveHandler == null) {
				mMoveHandler = button.GetComponent<UiMoveHandler>();
			}
			return mMoveHandler;
		}
	}
	public bool isBought { get; set; }
	[HideInInspector]public bool isPromotionScreen;


    [System.Serializable]
    public class PowerUpCard
    {
        public PowerUp type;
        public Sprite render;
    }

    // Methods - Public
    public void InitCurrency(RankPreferences.RewardType rewardType, int amount)
    {
        // Any reward type other than Coins falls to the money branch. For example Coins with 500
        // shows "+" followed by GetCurrencyFormat(500) in the coins text and hides the money and
        // power-up widgets.
        this.rewardType = rewardType;
        this.rewardAmount = amount;

        rewardPowerUps.SetActive(false);
        if (rewardType == RankPreferences.RewardType.Coins)
        {
            rewardCoins.SetActive(true);
            rewardMoney.SetActive(false);
            rewardCoinsAmount.text = "+" + Functions.GetCurrencyFormat(amount);
        }
        else
        {
            rewardCoins.SetActive(false);
            rewardMoney.SetActive(true);
            rewardMoneyAmount.text = "+" + Functions.GetCurrencyFormat(amount);
        }

        // Currency cards have no star row, so the bottom background is hidden and the star
        // purchase sound is switched off below; InitPowerUp turns both back on.
        bottomBackground.SetActive(false);
        state = State.Unlocked;

        Singleton<Controller>.Instance.SetButtonTrigger(button);
        buyStarSound.enabled = false;
        MoveHandler.onMoveEvent = OnMoveFocusEvent;
    }

	/// <summary>
	/// Title and description come from localization keys numbered per power-up, and the
	/// description's placeholder is filled with the readableFormat of that level's settings from
	/// PowerUpManager.
	/// </summary>
	public void InitPowerUp(PowerUp type, int level, int levelMax) 
    {
		state = State.Unlocked;
        rewardType = RankPreferences.RewardType.PowerUp;
        powerUpType = type;
        powerUpLevel = level;

        rewardCoins.SetActive(false);
        rewardMoney.SetActive(false);
        rewardPowerUps.SetActive(true);

        this.levelMax = levelMax;
		// Each matching entry in powerUps is applied; if none matches, text, sprite and stars keep
		// their earlier values and the bottom background is left as it was.
		for (int i = 0; i < powerUps.Length; i++) 
        {
			if(type == powerUps[i].type) 
            {
				// A type with no case here keeps the old title and description but still gets its
				// stars and sprite below.
				switch(type) 
                {
					case PowerUp.SniperSlowdown:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_1");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_1"),
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.CarsSlowdown:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_2") ;
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_2"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.BarrelSlowdown:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_3");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_3"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.BombMalfunction:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_4");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_4"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.FasterDefus:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_5");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_5"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.MoreMoneyCoins:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_6");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_6"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.MoreTimeCoins:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_7");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_7"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.Magnet:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_8");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_8"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;
				
					case PowerUp.GrenadierSlowdown:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_9");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_9"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;

					case PowerUp.FuseTimeBonus:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_10");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_10"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;
                
					case PowerUp.SniperShorterRange:
						title.text = I2.Loc.ScriptLocalization.Get("POWERUP_TIT_11");
						description.text = string.Format(I2.Loc.ScriptLocalization.Get("POWERUP_DES_11"), 
							Singleton<PowerUpManager>.Instance.GetPowerUpSettings(type, powerUpLevel).readableFormat);
					break;
				}

                bottomBackground.SetActive(true);
                // Static stars for the current level; the level-up variant is drawn only by
                // AnimationBuy and AnimationLootBuy.
                SetStars(powerUpLevel, levelMax, false);
				render.sprite = powerUps[i].render;
			}
		}

		Singleton<Controller>.Instance.SetButtonTrigger(button);
        buyStarSound.enabled = true;
        MoveHandler.onMoveEvent = OnMoveFocusEvent;
	}

	/// <summary>
	/// Needs a TweenPosition on this GameObject. The tween restarts from the card's present local
	/// position, so consecutive calls chain from wherever the card currently is.
	/// </summary>
	public void Move(Vector3 position) 
    {
		TweenPosition tween = GetComponent<TweenPosition>();
		tween.from = transform.localPosition;
		tween.to = position;
		tween.PlayForward();
	}

	/// <summary>
	/// Same pattern for scale; Activate later snaps the scale back to one.
	/// </summary>
	public void Scale(Vector3 scale) 
    {
		TweenScale tween = GetComponent<TweenScale>();
		tween.from = transform.localScale;
		tween.to = scale;
		tween.PlayForward();
	}

	public void AnimationPromotionStart()
	{
		cardAnimator.SetTrigger("PromotionStart");
        // The info object stays hidden during the promotion intro and returns only through
        // AnimationBuy on the promotion screen or SetRewardVisible and SetUnknown.
        infoGameObject.SetActive(false);
	}

	public void AnimationPromotionShow()
    {
        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardTwistLong);
		cardAnimator.SetTrigger("PromotionShow");
        // Buttons are put back to their start state here and faded in later by
        // AnimationPromotionShowButtons.
        buttonsTween.ResetToStart();
	}

    public void AnimationPromotionShowButtons()
    {
        buttonsTween.PlayForward();
    }

	public void AnimationBuy()
    {
        buttonsTween.PlayReverse();
		cardAnimator.SetTrigger("Buy");
        // For power-up cards the stars use the level-up animation. Outside the promotion screen
        // the button is switched off so the bought card takes no further taps, while on it the
        // info object is shown instead.
        if (rewardType == RankPreferences.RewardType.PowerUp)
        {
            SetStars(powerUpLevel, levelMax, true);
            if (isPromotionScreen)
            {
                infoGameObject.SetActive(true);
            }
            else
            {
                button.enabled = false;
            }
        }

        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardTwistLong);
	}

	public void AnimationShowInfo()
	{
		// Redraws the stars without the level-up offset, so the info view shows the full current
		// level.
		SetStars(powerUpLevel, levelMax, false);

		cardAnimator.SetTrigger("ShowInfo");

        enableButtonForTime = 1f;
        DisableButton();

        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardTwistLong);

        // Focus is cleared and reselected on whichever screen holds the card, picked by
        // isPromotionScreen; AnimationHideInfo does the same.
        if (isPromotionScreen)
        {
            Singleton<UiManager>.Instance.screenPromotion.ClearFocus();
            Singleton<UiManager>.Instance.screenPromotion.SelectFocusOnScreen(1f);
        }
        else
        {
            Singleton<UiManager>.Instance.screenPowerUps.ClearFocus();
            Singleton<UiManager>.Instance.screenPowerUps.SelectFocusOnScreen(1f);
        }
	}

	public void AnimationHideInfo()
	{
		cardAnimator.SetTrigger("HideInfo");

        enableButtonForTime = 1f;
        DisableButton();

        Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardTwistLong);

        if (isPromotionScreen)
        {
            Singleton<UiManager>.Instance.screenPromotion.ClearFocus();
            Singleton<UiManager>.Instance.screenPromotion.SelectFocusOnScreen(1f);
        }
        else
        {
            Singleton<UiManager>.Instance.screenPowerUps.ClearFocus();
            Singleton<UiManager>.Instance.screenPowerUps.SelectFocusOnScreen(1f);
        }
	}

    public void AnimationHideButtons()
    {
        buttonsTween.PlayReverse();
    }

    public void AnimationStorageStart()
    {
        cardAnimator.SetTrigger("StorageStart");
        infoGameObject.SetActive(false);

        // Puts the card back to Unlocked, so the next tap runs the buy flow again, and re-enables
        // the position changer that the loot animations turn off.
        state = State.Unlocked;
        buttonsTween.PlayForward();
        positionChanger.enabled = true;
    }

    public void AnimationPowerUpsStart()
    {
        cardAnimator.SetTrigger("PowerUpsStart");
    }

    public void AnimationPowerUpsUnknown()
    {
        cardAnimator.SetTrigger("PowerUpsUnknown");
    }

    public void AnimationLootStart()
    {
        cardAnimator.SetTrigger("LootStart");
        buttonsTween.PlayForward();

        positionChanger.enabled = false;
        // Keeps only the y offset, putting the changer's transform at zero on x and z;
        // AnimationLootBuy and AnimationLootSwitch apply the same reset.
        positionChanger.transform.localPosition = new Vector3(0f, positionChanger.transform.localPosition.y, 0f);
    }

    public void AnimationLootBuy()
    {
        SetStars(powerUpLevel, levelMax, true);
        buttonsTween.PlayReverse();
        cardAnimator.SetTrigger("LootBuy");

        if(!isPromotionScreen)
        {
            button.enabled = false;
        }

        positionChanger.enabled = false;
        positionChanger.transform.localPosition = new Vector3(0f, positionChanger.transform.localPosition.y, 0f);
    }

    public void AnimationLootSwitch()
    {
        buttonsTween.PlayForward();
        cardAnimator.SetTrigger("LootSwitch");

        positionChanger.enabled = false;
        positionChanger.transform.localPosition = new Vector3(0f, positionChanger.transform.localPosition.y, 0f);
    }

	public override void Activate(float enableButtonForTime = 0f, bool hide = true) 
    {
		base.Activate(enableButtonForTime, hide);
        SetVisibility(true);
		// Undoes any scale left by Scale tweens before the card is shown.
		this.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Shows one star object per level up to countMax and fills the first count of them with
	/// starSprite in white, the rest blank in starColorGrey. With lvlAnimation the filled count
	/// drops by one: at level 3 of 5, stars 0 and 1 are filled, 2 to 4 are blank, and the coroutine
	/// then moves the star effect onto star 2.
	/// </summary>
	private void SetStars(int count, int countMax, bool lvlAnimation)
    {
        if (lvlAnimation)
            count--;

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(i < countMax);

            if (i < count)
            {
                stars[i].sprite = starSprite;
                stars[i].color = Color.white;
            }
            else
            {
                stars[i].sprite = starBlankSprite;
                stars[i].color = starColorGrey;
            }
        }
        if(lvlAnimation)
            StartCoroutine(IE_RepositionAnimatedStar(count));
	}

    IEnumerator IE_RepositionAnimatedStar(int starCount)
    {
        // After a 0.2 second wait the star's world position is converted into the effect's parent
        // space, so the effect lands on that star.
        yield return new WaitForSeconds(0.2f);

        starAnimationTransform.localPosition = starAnimationTransform.parent.InverseTransformPoint(stars[starCount].transform.position);
    }

	public void SetPrice(Currency currency, int price) 
    {
		// Stored in the inherited fields; OnBuyButtonExecution reads currency to pick the store
		// tab when a purchase fails.
		this.currency = currency;
		this.price = price;
	}

	public void SetVisibility(bool v) 
    {
		gameObject.SetActive(v);
	}

	/// <summary>
	/// Receives the outcome of the inherited buy flow. On success the card is handed to the
	/// promotion or storage screen, the reward container is shown and the state becomes Bought.
	/// </summary>
	protected override void OnBuyButtonExecution(bool bought) 
    {
		if(bought) 
        {
			UpdateCurrency();
			isBought = true;
			if(isPromotionScreen) {
				Singleton<UiManager>.Instance.screenPromotion.BuyPowerUp(this);
			} else {
				Singleton<UiManager>.Instance.screenStorage.BuyPowerUp(this);
            }

            containerReward.SetActive(true);
			Singleton<AudioManager>.Instance.PlayUiClick();
			// A tutorial that is active in its Promotion state ends once this card is bought.
			if(Singleton<TutorialManager>.Instance.activated && Singleton<TutorialManager>.Instance.state == TutorialManager.State.Promotion)
            {
				Singleton<TutorialManager>.Instance.Deactivate();
			}
                    
            state = State.Bought;

            // Enable button only if power up was loot and promotion screen in portrait mode
            if(rewardType == RankPreferences.RewardType.PowerUp && isPromotionScreen) 
                EnableButton();
		} 
        else 
        {
			// Money prices open the store's money tab and every other currency the coins tab, but
			// the screen switch only happens when the price is not video.
			if(currency == Currency.money) 
            {
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
			} 
            else 
            {
                Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
			}

            if(currency != Currency.video)
			    Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
		}
	}

    /// <summary>
    /// Marks the card as already owned: the power-ups start trigger plays, the info object shows
    /// and the state is Bought, so a tap goes to the Bought case of ExecuteBuyButton.
    /// </summary>
    public void SetRewardVisible()
    {
        AnimationPowerUpsStart();
        EnableButton();

        infoGameObject.SetActive(true);
        state = State.Bought;
    }

    /// <summary>
    /// Same as SetRewardVisible but plays the unknown trigger.
    /// </summary>
    public void SetUnknown()
    {
        AnimationPowerUpsUnknown();
        EnableButton();

        infoGameObject.SetActive(true);
        state = State.Bought;
    }

    public override void ExecuteBuyButton()
    {
        // Taps are blocked only while PowerUps is the current screen and reports its buttons as
        // not interactable; on any other screen they pass.
        if ((Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.PowerUps && Singleton<UiManager>.Instance.screenPowerUps.isButtonInteractable)
            || Singleton<UiManager>.Instance.currentScreen != UiManager.Screens.PowerUps)
        {
            UiManager.log("UiSubPowerUp  state=" + state);
            // Bought opens the info view for power-up cards on the promotion or PowerUps screen,
            // Unlocked runs the inherited buy, and Info closes the view and returns to Bought. A
            // currency card in Bought or Info ignores the tap.
            switch (state)
            {
                case State.Bought:
                    if (rewardType == RankPreferences.RewardType.PowerUp
                        && (isPromotionScreen == true                               // If PowerUp was looted in promotion on portrait orientation
                        || Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.PowerUps))    // Or if currentScreen is PowerUps
                        {
                            AnimationShowInfo();
                            state = State.Info;

                            Singleton<AudioManager>.Instance.PlayUiClick();
                        }
                    break;

                case State.Unlocked:
                    base.ExecuteBuyButton();
                    break;

                case State.Info:
                    if (rewardType == RankPreferences.RewardType.PowerUp)
                    {
                        AnimationHideInfo();
                        state = State.Bought;

                        Singleton<AudioManager>.Instance.PlayUiClick();
                    }
                    break;
            }
        }
	}

	public void SaveAnimator()
	{
		// Stores the current layer 0 state; LoadAnimator plays it at normalized time 1, its final
		// frame, instead of replaying it from the start.
		animatorHash = cardAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash;
	}

	public void LoadAnimator()
	{
		cardAnimator.Play(animatorHash, 0, 1);
	}

	private void OnMoveFocusEvent(AxisEventData data)
	{	
		// Forwards the move handler's event with this card's GameObject attached.
		onMoveFocusEvent(data, gameObject);
	}
}
