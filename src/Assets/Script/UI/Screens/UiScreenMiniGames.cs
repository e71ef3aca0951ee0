/*
 * Hosts whichever minigame MiniGameManager marks as current. Activation shows only the panel and
 * hint for that minigame's type, behind a description overlay. Update dismisses the overlay after
 * 4 unscaled seconds or on the first touch, then activates the minigame and enables input. Succeed
 * switches to the reward view, grants coins and money at once, suspends bomb and gate timers for
 * time rewards, and lays the reward widgets into the grid. ExecuteButtonCollect then defuses the
 * current bomb after a delay that grows with the reward count, and closes the minigame through
 * GameMaster.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UiScreenMiniGames : UiScreen
{
	[Header("Minigames")]
	public UiMiniGameFuses miniGameFuses;

	public UiMiniGameCodeLock miniGameCodeLock;

	public UiMiniGameDestroyChip miniGameDestroyChip;

	public UiMiniGameVoltageStabilization miniGameVoltageStabilization;

	public UiMiniGameCutWire miniGameCutWire;

	public UiPlaceholderGrid placeholderGrid;

	public TweenAlpha descriptionFader;

	public TweenAlpha rewardFader;

	public GameObject bar;

	[Header("Hint")]
	public GameObject containerHint;

	[Header("Reward")]
	public GameObject containerReward;

	public GameObject rewardClaimButtonGO;

	[Header("Hint codelock")]
	public Text hintCodeLockText;

	public GameObject[] hintCodeLockButtonText;

	[Header("Hint")]
	public GameObject hintCodeLock;

	public GameObject hintFuses;

	public GameObject hintDestroyChip;

	public GameObject hintCutWire;

	public GameObject hintVoltageStabilization;

	[Header("Reward")]
	public UiReward[] rewards;

	public CanvasGroup canvasGroup;

	public GameObject mainBackground;

	/// <summary>
	/// Countdown in unscaled seconds, so it runs even when the time scale is changed.
	/// </summary>
	private float hideDescriptionForTime;

	/// <summary>
	/// True from activation until the minigame has been started; Succeed also clears it, so the
	/// countdown cannot start the game afterwards.
	/// </summary>
	private bool shouldStartGame;

	protected override void ScreenActivation()
	{
		bar.SetActive(false);
		hideDescriptionForTime = 4f;
		// Input on the screen stays blocked until the description countdown ends.
		canvasGroup.blocksRaycasts = false;
		shouldStartGame = true;
		containerHint.SetActive(true);
		containerReward.SetActive(false);
		descriptionFader.ResetToStart();
		descriptionFader.gameObject.SetActive(true);
		descriptionFader.GetComponent<CanvasGroup>().blocksRaycasts = true;
		rewardFader.gameObject.SetActive(false);
		miniGameFuses.gameObject.SetActive(false);
		miniGameCodeLock.gameObject.SetActive(false);
		miniGameDestroyChip.gameObject.SetActive(false);
		miniGameVoltageStabilization.gameObject.SetActive(false);
		miniGameCutWire.gameObject.SetActive(false);
		mainBackground.SetActive(true);
		hintFuses.SetActive(false);
		hintCodeLock.SetActive(false);
		hintDestroyChip.SetActive(false);
		hintCutWire.SetActive(false);
		hintVoltageStabilization.SetActive(false);
		switch (Singleton<MiniGameManager>.Instance.currentMiniGame.minigameType)
		{
		case MiniGameType.Fuses:
			hintFuses.SetActive(true);
			miniGameFuses.gameObject.SetActive(true);
			break;
		case MiniGameType.CodeLock:
		{
			hintCodeLock.SetActive(true);
			// The code's digits label the hint buttons one per button; for code 472, three buttons
			// show 4, 7 and 2 and the rest stay hidden.
			string code = Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameCodeLock>().code.ToString();
			hintCodeLockText.text = code;
			for (int j = 0; j < hintCodeLockButtonText.Length; j++)
			{
				hintCodeLockButtonText[j].SetActive(false);
			}
			for (int j = 0; j < code.Length; j++)
			{
				hintCodeLockButtonText[j].transform.GetChild(0).GetComponent<Text>().text = code.Substring(j, 1);
				hintCodeLockButtonText[j].SetActive(true);
			}
			miniGameCodeLock.gameObject.SetActive(true);
			break;
		}
		case MiniGameType.DestroyChip:
			hintDestroyChip.SetActive(true);
			miniGameDestroyChip.gameObject.SetActive(true);
			break;
		case MiniGameType.VoltageStabilization:
			miniGameVoltageStabilization.gameObject.SetActive(true);
			hintVoltageStabilization.SetActive(true);
			break;
		case MiniGameType.CutWire:
		{
			miniGameCutWire.gameObject.SetActive(true);
			hintCutWire.SetActive(true);
			break;
		}
		}
		// The current minigame's alpha tween is held at its end state during the description and
		// reset to its start state when the game starts.
		Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<TweenAlpha>().ResetToEnd();
	}

	protected override void ScreenDeactivation()
	{
	}

	protected override void OnScreenHide()
	{
		// Hiding the screen is forwarded to the current minigame.
		Singleton<MiniGameManager>.Instance.currentMiniGame.OnHide();
	}

	private void Update()
	{
		if (hideDescriptionForTime > 0f)
		{
			hideDescriptionForTime -= Time.unscaledDeltaTime;
			if (hideDescriptionForTime <= 0f)
			{
				if (shouldStartGame)
				{
					descriptionFader.GetComponent<CanvasGroup>().blocksRaycasts = false;
					descriptionFader.PlayForward();
					Singleton<MiniGameManager>.Instance.currentMiniGame.Activate();
					shouldStartGame = false;
					Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<TweenAlpha>().ResetToStart();
				}
				canvasGroup.blocksRaycasts = true;
			}
		}
		// A touch sets the countdown to 0.001, so next frame's decrement crosses zero and starts
		// the game through the same path.
		if (shouldStartGame && hideDescriptionForTime > 0f && Input.touchCount > 0)
		{
			hideDescriptionForTime = 0.001f;
		}
	}

	protected override void InternetConnectionChanged()
	{
		Debug.Log("InternetConnectionChanged:" + isInternet);
	}

	public void Succeed()
	{
		mainBackground.SetActive(false);
		Singleton<MiniGameManager>.Instance.currentBomb.StopBeepSound();
		descriptionFader.gameObject.SetActive(false);
		// Zero stops Update's countdown, so the description cannot start the game after success.
		hideDescriptionForTime = 0f;
		rewardFader.gameObject.SetActive(true);
		rewardFader.ResetToStart();
		rewardFader.PlayForward();
		canvasGroup.blocksRaycasts = true;
		shouldStartGame = false;
		containerHint.SetActive(false);
		containerReward.SetActive(true);
		// The claim button gets controller focus.
		Controller.SelectedGameObject = rewardClaimButtonGO;
		placeholderGrid.Clear();
		for (int i = 0; i < rewards.Length; i++)
		{
			rewards[i].gameObject.SetActive(false);
		}
		// Coins and money are granted here, when the reward is shown; the collect button only
		// defuses the bomb.
		MiniGame.Reward[] miniGameReward = GetMiniGameReward();
		for (int i = 0; i < miniGameReward.Length; i++)
		{
			rewards[i].gameObject.SetActive(false);
			if (miniGameReward[i].type == MiniGame.RewardType.Coins)
			{
				Singleton<GameMaster>.Instance.AddCoin(miniGameReward[i].value);
				rewards[i].gameObject.SetActive(true);
				rewards[i].Init(UiReward.RewardType.Coins, miniGameReward[i].value);
				placeholderGrid.Add(rewards[i].GetComponent<RectTransform>());
			}
			else if (miniGameReward[i].type == MiniGame.RewardType.Money)
			{
				Singleton<GameMaster>.Instance.AddMoney(miniGameReward[i].value);
				rewards[i].gameObject.SetActive(true);
				rewards[i].Init(UiReward.RewardType.Money, miniGameReward[i].value);
				placeholderGrid.Add(rewards[i].GetComponent<RectTransform>());
			}
			else if (miniGameReward[i].type == MiniGame.RewardType.Time)
			{
				rewards[i].gameObject.SetActive(true);
				rewards[i].Init(UiReward.RewardType.Time, miniGameReward[i].value);
				placeholderGrid.Add(rewards[i].GetComponent<RectTransform>());
				// The time reward's value goes to every bomb's Suspend and to the gate timer.
				foreach (BaseBomb baseBomb in Singleton<BombManager>.Instance.bombList)
				{
					baseBomb.Suspend(miniGameReward[i].value);
				}
				Singleton<GameMaster>.Instance.SuspendGateTimer(miniGameReward[i].value);
			}
		}
		placeholderGrid.RepositionAll();
		Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<TweenAlpha>().ResetToEnd();
	}

	public void End()
	{
	}

	public void DebugActivate()
	{
		ScreenActivation();
	}

	public override void DebugOnInputKeySpace()
	{
	}

	public void ExecuteButtonCollect()
	{
		var hasTimeReward = false;
		var hasCoinReward = false;
		var hasMoneyReward = false;

		MiniGame.Reward[] miniGameReward = GetMiniGameReward();
		// The delay is 0.5 plus 0.5 for each coins, money or time reward; coins plus time gives
		// 1.5.
		float defuseDelay = 0.5f;
		for (int i = 0; i < miniGameReward.Length; i++)
		{
			if (miniGameReward[i].type == MiniGame.RewardType.Coins)
			{
				hasCoinReward = true;
				defuseDelay += 0.5f;
			}
			else if (miniGameReward[i].type == MiniGame.RewardType.Money)
			{
				hasMoneyReward = true;
				defuseDelay += 0.5f;
			}
			else if (miniGameReward[i].type == MiniGame.RewardType.Time)
			{
				hasTimeReward = true;
				defuseDelay += 0.5f;
			}
		}
		Singleton<MiniGameManager>.Instance.currentBomb.Defuse(defuseDelay);
		// Flags tell the bomb's bonus display which reward kinds to show.
		Singleton<MiniGameManager>.Instance.currentBomb.GetComponent<BombBonus>().ShowReward(hasCoinReward, hasMoneyReward, hasTimeReward);
		Singleton<GameMaster>.Instance.DeactiveMiniGame(true);
		Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Claim);
	}

	private MiniGame.Reward[] GetMiniGameReward()
	{
		// Rewards come from the settings of the panel matching the current type; an unlisted type
		// yields null.
		switch (Singleton<MiniGameManager>.Instance.currentMiniGame.minigameType)
		{
		case MiniGameType.Fuses:
			return miniGameFuses.settings.rewards;
		case MiniGameType.CodeLock:
			return miniGameCodeLock.settings.rewards;
		case MiniGameType.DestroyChip:
			return miniGameDestroyChip.settings.rewards;
		case MiniGameType.VoltageStabilization:
			return miniGameVoltageStabilization.settings.rewards;
		case MiniGameType.CutWire:
			return miniGameCutWire.settings.rewards;
		default:
			return null;
		}
	}

	public override void GoBack()
	{
	}
}
