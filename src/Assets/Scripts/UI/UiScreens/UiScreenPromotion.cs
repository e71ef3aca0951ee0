/*
 * Runs the rank-up reward screen. On activation it plays a timed medal and card-dealing sequence
 * and deals one card per UiSubPowerUp, each showing a reward from the current rank's settings. The
 * player can then buy cards one at a time, and the price rises with each purchase.
 * boughtPowerUpCount drives both the reward granted and the price shown on the remaining cards.
 * Leaving through Continue or GoBack queues unclaimed power-up rewards in the loot manager and
 * switches screens. When UiManager.oldData is set, activation skips the sequence and restores the
 * grid order and card animator states saved earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UiScreenPromotion : UiScreen 
{
	/// <summary>
	/// When true, leaving always goes to the Quests screen, and GoBack is only handled in that
	/// case.
	/// </summary>
	public bool questScreen { get; set; }
	public Text    rankText;
	public UiCanvasGroupFader continueButtonFader;
	public UiSubPowerUp[] subPowerUps;
	public UiPlaceholderGrid grid;
	public Animator cardMixAnimator;
	public TweenPlayer tplayerMedal;
	public ParticleSystem medalParticle;
	public Transform medal;
	public TweenPlayer title;
	public GameObject fireworks;


	/// <summary>
	/// Number of cards bought this promotion. It is also the index of the next settings entry to
	/// grant and of the price shown on the remaining cards.
	/// </summary>
	private int boughtPowerUpCount;
	RankPreferences rankPreferences;
	/// <summary>
	/// Grid item order captured at the end of each activation, replayed into the grid when the
	/// screen reopens with oldData set.
	/// </summary>
	RectTransform[] data;

	/// <summary>
	/// RankPreferences is cached here because BuyPowerUp, SetPriceToAllCards and StorePowerUps
	/// index it later; the animator stays off until the deal sequence triggers it.
	/// </summary>
	protected override void ScreenActivation()
	{
		cardMixAnimator.enabled = false;
		rankPreferences         = Singleton<RankPreferences>.Instance;
		StartCoroutine( IE_Activate() );
	}

	IEnumerator IE_Activate()
	{
		medalParticle.gameObject.SetActive( false );

		//Update cards or not
		if( Singleton<UiManager>.Instance.oldData == false )
		{
			Singleton<AudioManager>.Instance.PlayUiOneShotSound( AudioManager.SoundType.RankUp, 0, 0 );
			medal.localScale = new Vector2( 2.5f, 2.5f );
			tplayerMedal.Play();
			title.ResetToStart();
			title.Play();

			//Set the good card
			rankText.text       = Singleton<RankPreferences>.Instance.currentRank.ToString();
			// Starting at zero makes the opening price below come from the first settings entry.
			boughtPowerUpCount  = 0;

			//Clear grid
			grid.Clear();
			// Resets each card and hooks BuyFinished so focus is restored after a purchase.
			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				subPowerUps[i].isBought = false;
				subPowerUps[i].isPromotionScreen = true;
				subPowerUps[i].BuyFinished = BuyFinished;
				grid.Add(subPowerUps[i].GetComponent<RectTransform>());
			}
			grid.RepositionAll();

			//Select some random card
			List<int> any = new List<int>();
			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				any.Add( i );
			}
			// Shuffles the card-to-entry mapping: each of the 10 passes moves one entry, taken
			// from any position but the last (the int Random.Range maximum is exclusive), to the
			// end. With three cards, any starts as [0,1,2] and a pass with ran = 1 gives [0,2,1].
			for( int i = 0; i < 10; i++) 
			{
				int ran   = Random.Range( 0, any.Count - 1 );
				int tmp   = any[ ran ];
				any.RemoveAt( ran );
				any.Add( tmp );
			}

			// Every card opens at the price of entry 0. Settings are indexed by rank minus one, so
			// currentRank is 1-based here, and the rank's powerUps list needs at least as many
			// entries as there are cards.
			RankPreferences.CurrencySettings price = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ boughtPowerUpCount ].price;

			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				// Card i shows entry any[i], so the displayed rewards are shuffled across cards.
				int rndIndex          = any[ i ];
				RankPreferences.RewardType rewardType = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ rndIndex ].rewardType;
				if( rewardType == RankPreferences.RewardType.PowerUp )
				{
					PowerUp powerUpType = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ rndIndex ].type;
					subPowerUps[i].InitPowerUp( powerUpType, Singleton<PowerUpManager>.Instance.GetPowerUpData( powerUpType ).index, Singleton<PowerUpManager>.Instance.GetList( powerUpType ).Count - 1 );
				}
				else
				{
					int rewardAmount = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ rndIndex ].rewardAmount;
					subPowerUps[i].InitCurrency( rewardType, rewardAmount);
				}

				subPowerUps[i].SetPrice( price.currency, price.value );
				subPowerUps[i].Activate( 0, true );
				subPowerUps[i].DisableButton();
				subPowerUps[i].AnimationPromotionStart();
			}


			continueButtonFader.Hide(true);
			fireworks.SetActive( true );

			cardMixAnimator.enabled = true;

			if( grid.isLandscape )
				cardMixAnimator.SetTrigger( "Width" );
			else
				cardMixAnimator.SetTrigger( "Height" );

			yield return new WaitForSeconds( 0.1f );

			Controller.ClearFocus();
			yield return new WaitForSeconds( 0.5f );

			Singleton<AudioManager>.Instance.PlayUiOneShotSound( AudioManager.SoundType.Fireworks, 0, 0 );
			yield return new WaitForSeconds( 0.2f );
			// The label switches from the current rank to the next one mid-animation, just after
			// the fireworks sound.
			rankText.text =(Singleton<RankPreferences>.Instance.currentRank + 1 ).ToString();

			yield return new WaitForSeconds( 1.0f );
			medalParticle.gameObject.SetActive( true );

			//START OPEN
			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				subPowerUps[ i ].Show( i * 0.1f );
			}
			// If any card is free, Continue stays hidden until a purchase, because BuyPowerUp is
			// what shows it.
			bool cantPromoClose = false;

			for ( int i = 0; i < subPowerUps.Length; ++i )
			{
				if(subPowerUps[i].currency==Currency.free)
				{
					cantPromoClose = true;
					break;
				}
			}
            
            if(cantPromoClose==false)
			{
                continueButtonFader.Show(false);
            }

            
			yield return new WaitForSeconds( 2.0f );

			//OPEN CARDS
			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				subPowerUps[ i ].AnimationPromotionShow();
				yield return new WaitForSeconds( 0.2f );
			}

			yield return new WaitForSeconds( 0.5f );
			if( grid.isLandscape )
				cardMixAnimator.SetTrigger( "MixWidth" );
			else
				cardMixAnimator.SetTrigger( "MixHeight" );

			Singleton<AudioManager>.Instance.PlayUiOneShotSound( AudioManager.SoundType.CardMix, 0, 0 );
			yield return new WaitForSeconds( 1.3f );
			yield return new WaitForSeconds( 0.5f );

			cardMixAnimator.enabled = false;

			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				subPowerUps[ i ].AnimationPromotionShowButtons();
			}
			// A tutorial waiting at DefuseBomb advances to its Promotion step here; QuitFromScreen
			// later checks that state to send the player straight into the next game.
			if( Singleton<TutorialManager>.Instance.state == TutorialManager.State.DefuseBomb)
			{
				Singleton<TutorialManager>.Instance.Activate( TutorialManager.State.Promotion );
			}

			//WAIT
			yield return new WaitForSeconds( 0.5f );

			// Buttons become clickable only after the mix animation and a further half second.
			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				subPowerUps[ i ].EnableButton();
			}

			SelectFocusOnScreen();
		}
		else
		{
			// Clearing the flag makes the next activation deal fresh cards unless it is set again.
			Singleton<UiManager>.Instance.oldData = false;
			grid.Clear(false);   // the same cards come back: keep them shown
			// data is null until one activation has finished; in that case the grid is only
			// repositioned.
			if( data != null )
			{
				for( int i = 0; i < data.Length; ++i )
				{
					grid.Add( data[i] );
				}

				for( int i = 0; i < subPowerUps.Length; ++i )
				{
					// Restores the animator states stored by SaveAnimator in ScreenDeactivation.
					subPowerUps[i].LoadAnimator();
				}
			}
			grid.RepositionAll();
		}

		// Runs after either branch, so the snapshot reflects the order now in the grid.
		data = new RectTransform[ grid.GetRTItems().Count ];
		grid.GetRTItems().CopyTo( data );
	}

	protected override void ScreenDeactivation()
	{

		for( int i = 0; i < subPowerUps.Length; ++i )
		{
			subPowerUps[i].SaveAnimator();
		}

		// Fireworks are switched off on leaving; a fresh activation turns them on again.
		fireworks.SetActive( false );
	}

	/// <summary>
	/// Callback set on every card. A cancelled purchase leaves focus unchanged. A completed one
	/// remembers and clears focus, then reselects a button after one second.
	/// </summary>
	public void BuyFinished( bool bought )
	{
		if( bought )
		{
			ClearFocus();
			SelectFocusOnScreen( 1f );
		}
	}

	IEnumerator IE_SelectFocusOnScreen( float delay )
	{
		yield return new WaitForSeconds( delay );

		SelectFocusOnScreen();
	}

	public void SelectFocusOnScreen( float delay )
	{
		StartCoroutine( IE_SelectFocusOnScreen( delay ) );
	}

	GameObject lastFocus;

	/// <summary>
	/// First tries to return focus to lastFocus if it is still an interactable card button.
	/// Otherwise it selects the first interactable card button, recording the previously selected
	/// object as lastFocus. If no button is interactable, selection is left unchanged.
	/// </summary>
	public override void SelectFocusOnScreen()
	{
		bool isFound = false;
		for( int i = 0; i < subPowerUps.Length; ++i )
		{
			if( subPowerUps[i].button != null )
			{
				if( lastFocus == subPowerUps[i].button.gameObject )
				{
					if( subPowerUps[i].button.interactable )
					{
						isFound = true;
						Controller.SelectedGameObject = lastFocus;
						break;
					}
				}
			}
		}

		if( isFound == false )
		{
			for( int i = 0; i < subPowerUps.Length; ++i )
			{
				if( subPowerUps[i].button != null )
				{
					if( subPowerUps[i].button.interactable )
					{
						lastFocus 			         = Controller.LastSelectedGameObject;
						Controller.SelectedGameObject = subPowerUps[i].button.gameObject;
						return;
					}
				}
			}
		}
	}

	public void ClearFocus()
	{
		lastFocus = Controller.LastSelectedGameObject;
		Controller.ClearFocus();
	}

	float enableFocusForTime;

	protected override void InternetConnectionChanged()
	{
		Debug.Log( "InternetConnectionChanged:" + isInternet );
	}

	/// <summary>
	/// With every card bought the screen closes at once. Otherwise the unbought cards are animated
	/// away first, and QuitFromScreen runs when that coroutine ends.
	/// </summary>
	public void ExecuteButtonContinue()
	{
		bool isAnyNotBought = false;
		for( int i = 0; i < subPowerUps.Length; ++i )
		{
			if( subPowerUps[i].isBought == false )
			{
				StartCoroutine( IE_AnimationStoreCards() );
				isAnyNotBought = true;
				break;
			}
		}
		if( isAnyNotBought == false )
		{
			QuitFromScreen();
		}

		Singleton<AudioManager>.Instance.PlayUiClick();
	}


	IEnumerator IE_AnimationStoreCards()
	{
		cardMixAnimator.enabled = true;
		continueButtonFader.Hide(false);

		// Bought cards disappear, while unbought ones only lose their buttons before the store
		// animation.
		for( int i = 0; i < subPowerUps.Length; ++i )
		{
			if( subPowerUps[i].isBought )
			{
				subPowerUps[i].Hide();
			}
			else
			{
				subPowerUps[i].AnimationHideButtons();
			}
		}

		yield return new WaitForSeconds( 0.5f );
		if( grid.isLandscape )
			cardMixAnimator.SetTrigger( "StoreWidth" );
		else
			cardMixAnimator.SetTrigger( "StoreHeight" );

		yield return new WaitForSeconds( 2.3f );

		QuitFromScreen();
	}

	void QuitFromScreen()
	{
		StorePowerUps();   // once, on leaving for good (not on the way to the Store and back)
		// Destination precedence: the quest screen, then an ended game to the main menu, then the
		// tutorial Promotion step to a new game, and HQ otherwise.
		if( questScreen )
		{
			Singleton<UiManager>.Instance.SwitchToScreen( UiManager.Screens.Quests, 0.3f );
		}
		else if( Singleton<GameMaster>.Instance.isGameEnded )
		{
			Singleton<UiManager>.Instance.SwitchToScreen( UiManager.Screens.MainMenu, 0.3f );
		}
		else if( Singleton<TutorialManager>.Instance.state == TutorialManager.State.Promotion )
		{
			Singleton<UiManager>.Instance.SwitchToScreen( UiManager.Screens.Game, 0.3f );
			Singleton<GameMaster>.Instance.NextGame();
		}
		else
		{
			Singleton<UiManager>.Instance.SwitchToScreen( UiManager.Screens.HQ, 0.3f );
		}
	}

	public override void DebugOnInputKeySpace()
	{
		ExecuteButtonContinue();
	}

	public void BuyPowerUp( UiSubPowerUp sub )
	{
		// The reward granted is the settings entry at boughtPowerUpCount, not the entry this card
		// displayed; the card is re-initialised to show what was actually granted. So the n-th
		// purchase always yields entry n, whichever card is clicked.
		RankPreferences.RewardType type = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ boughtPowerUpCount ].rewardType;
		if( type == RankPreferences.RewardType.PowerUp )
		{
			PowerUp powerUpType = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ boughtPowerUpCount ].type;
			Singleton<PowerUpManager>.Instance.LevelUp( powerUpType );
			sub.InitPowerUp( powerUpType, Singleton<PowerUpManager>.Instance.GetPowerUpData( powerUpType ).index, Singleton<PowerUpManager>.Instance.GetList( powerUpType ).Count - 1 );

			// Analytics reports whichever price the card charged, online or offline.
			if(sub.isOfflineCurrency==false)
			{
				Analytics.Instance.logPurchaseEvent("promotion_powerup", sub.currency, sub.price);
			}
			else
			{
				Analytics.Instance.logPurchaseEvent("promotion_powerup", sub.offlineCurrency, sub.offlinePrice);
			}
		}
		else
		{
			int rewardAmount = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ boughtPowerUpCount ].rewardAmount;
			sub.InitCurrency( type, rewardAmount );
			if( type == RankPreferences.RewardType.Coins )
			{
				Singleton<GameSettings>.Instance.data.coins += rewardAmount;
				Singleton<UiManager>.Instance.menuBar.UpdateCoins( true, true );

				if(sub.isOfflineCurrency==false)
				{
					Analytics.Instance.logPurchaseEvent("promotion_coins", sub.currency, sub.price);
				}
				else
				{
					Analytics.Instance.logPurchaseEvent("promotion_coins", sub.offlineCurrency, sub.offlinePrice);
				}
			}
			else
			{
				// Any non-coin currency reward is added as money and counts toward the
				// SaveOrBuyMoney quest.
				Singleton<GameSettings>.Instance.data.money += rewardAmount;
				Singleton<QuestManager>.Instance.IncreaseValue( Quest.Type.SaveOrBuyMoney, rewardAmount );
				Singleton<UiManager>.Instance.menuBar.UpdateMoney( true, true );

				if(sub.isOfflineCurrency==false)
				{
					Analytics.Instance.logPurchaseEvent("promotion_money", sub.currency, sub.price);
				}
				else
				{
					Analytics.Instance.logPurchaseEvent("promotion_money", sub.offlineCurrency, sub.offlinePrice);
				}
			}
		}

		sub.AnimationBuy();

		// Example with three cards: after the first buy the count is 1, and the unbought cards
		// take entry 1's price. After the third buy it equals the card count, so no repricing is
		// attempted past the last card.
		boughtPowerUpCount += 1;
		if( boughtPowerUpCount < subPowerUps.Length )
			SetPriceToAllCards( boughtPowerUpCount );

		// Showing Continue here is what releases the free-card lock set in IE_Activate.
		continueButtonFader.Show(false);
    }

	/// <summary>
	/// priceIndex must be a valid entry of the current rank's powerUps list; cards already bought
	/// keep their price.
	/// </summary>
	public void SetPriceToAllCards( int priceIndex, bool hideCards = false )
	{
		RankPreferences.CurrencySettings price = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ priceIndex ].price;
		for( int i = 0; i < subPowerUps.Length; ++i )
		{
			if( subPowerUps[i].isBought == false )
			{
				subPowerUps[i].SetPrice( price.currency, price.value );
				subPowerUps[i].Activate( 0, hideCards );
			}
		}
	}

	public void StorePowerUps()
	{
		// Entries from boughtPowerUpCount upward are the ones not yet granted, since purchases
		// consume entries in order. Only power-up rewards are queued in LootManager.rankRewards;
		// unclaimed coin and money entries are dropped. For example, with three cards and one
		// bought, entries 1 and 2 are checked.
		for( int i = boughtPowerUpCount; i < subPowerUps.Length; ++i )
		{
			PowerUp powerUpType = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ i ].type;
			if( rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ i ].rewardType == RankPreferences.RewardType.PowerUp )
			{
				SL_RankReward r = default(SL_RankReward);
				r.powerUpType = powerUpType;
				r.rewardType = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ i ].rewardType;
				r.rewardAmount = rankPreferences.settings[ rankPreferences.currentRank -1 ].powerUps[ i ].rewardAmount;
				Singleton<LootManager>.Instance.rankRewards.Add( r );
				Debug.Log( "Store rank reward type"  + powerUpType );

			}
		}
	}

	/// <summary>
	/// Back is ignored outside the quest flow. Inside it, unclaimed power-ups are stored just as
	/// QuitFromScreen does before returning to Quests.
	/// </summary>
	public override void GoBack()
    {
		if( questScreen )
		{
			StorePowerUps();
			Singleton<UiManager>.Instance.SwitchToScreen( UiManager.Screens.Quests, 0.3f );
			Singleton<AudioManager>.Instance.PlayUiClick();
		}
	}
}
