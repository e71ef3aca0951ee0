/*
 * Shows character selection as a carousel of three pages with four cards each. Ten character cards
 * are instantiated once, followed by a skin card that opens the skins screen and shows up to three
 * skin renders. On every activation the cards list is rebuilt and a starting page is chosen from
 * the equipped character index; ScreenDeactivation empties the list again. Pages change through
 * the arrow buttons, horizontal swipes detected in Update, and focus moves off a page edge
 * reported to OnMoveFocusHandler. SetPage puts the current page in the grid, shifts the other
 * groups of four by multiples of 1500 units and plays a slide tween.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiScreenCharacters : UiScreen
{	
    public GameObject arrowRight;
    public GameObject arrowLeft;

    /// <summary>
    /// Update clears this once a touch drags more than 20 px horizontally, so a swipe is not taken
    /// as a tap; it is set again on each new touch and on activation.
    /// </summary>
    public bool isButtonInteractable { get; private set; }

    public Sprite[] characterSprites;

    public Transform container;

    public UiPlaceholderGrid grid;

    public GameObject characterPrefab;
    public GameObject skinPrefab;
    public TweenPosition tween;

    /// <summary>
    /// Created and filled once on first activation and reused afterwards; characterList exposes it.
    /// </summary>
    private List<RectTransform> charactersRT;

    public List<RectTransform> characterList
    {
        get { return charactersRT; }
    }

    /// <summary>
    /// Page content in order: indexes 0 to 9 are characters and 10 is the skin card; page p covers
    /// indexes 4p to 4p+3.
    /// </summary>
    private List<RectTransform> cards;
    private RectTransform skinRT;

    private int page;
    private int lastPage;

    private const float shDelay = 0.1f;

    private Vector3 lastCursorPosition;
    private bool isTouchPressed;
    
    protected override void ScreenActivation()
    {
        page = 0;
        lastPage = 0;
        
        // The ten character cards are instantiated only on the first activation; later activations
        // reuse them.
        if (charactersRT == null)
        {
            charactersRT = new List<RectTransform>();

            for (int i = 0; i < 10; i++)
            {
                GameObject button = Instantiate(characterPrefab, container);
                button.transform.localScale = Vector3.one;
                button.transform.localPosition = Vector3.one;

                charactersRT.Add(button.GetComponent<RectTransform>());
            }
        }

		if (cards == null)
		{
			cards = new List<RectTransform>();
		}

        if (skinRT == null)
        {
            GameObject button = Instantiate(skinPrefab, container);
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = Vector3.one;

            skinRT = button.GetComponent<RectTransform>();
            // The skin card's button reports navigation moves to the same handler as the character
            // cards, so focus can turn pages from it too.
            skinRT.transform.FindChild("Button").GetComponent<UiMoveHandler>().onMoveGameObjectEvent = OnMoveFocusHandler;
            skinRT.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(() => {
                UiManager.Instance.SwitchToScreen(UiManager.Screens.Skins, 0.3f);
                Singleton<AudioManager>.Instance.PlayUiClick();
            });
        }
        skinRT.GetComponent<UiCard>().BaseInit();
        
        // skinNum is the next free render slot (Card1 to Card3). The first equipped skin fills a
        // slot first, and unequipped skins then fill the remaining slots in list order until slot
        // 3 is used.
        int skinNum = 1;
        for (int i = 0; i < GameSettings.Instance.data.skins.Count; i++)
        {
            if (GameSettings.Instance.data.skins[i].isEquipped == (int)CharacterPreferences.StateType.Equipped)
            {
                skinRT.transform.FindChild("Button/Card" + skinNum + "/Render").GetComponent<Image>().sprite = SkinPreferences.Instance.GetSettings(GameSettings.Instance.data.skins[i].type).render;
                skinNum++;
                break;
            }
        }

        for (int i = 0; i < GameSettings.Instance.data.skins.Count; i++)
        {
            if (GameSettings.Instance.data.skins[i].isEquipped == (int)CharacterPreferences.StateType.UnEquipped && skinNum <= 3)
            {
                skinRT.transform.FindChild("Button/Card" + skinNum + "/Render").GetComponent<Image>().sprite = SkinPreferences.Instance.GetSettings(GameSettings.Instance.data.skins[i].type).render;
                skinNum++;
            }
        }
        
        bool haveNewMechanic = false;
        for (int i = 0; i < charactersRT.Count; i++)
        {
            // Each card is activated with its own index; cards is appended on every activation,
            // which is why ScreenDeactivation clears it.
            charactersRT[i].GetComponent<UiCharacterItem>().Activate(i);
			cards.Add(charactersRT[i]);

            charactersRT[i].GetComponent<UiCharacterItem>().onMoveFocusEvent = OnMoveFocusHandler;
        }
        cards.Add(skinRT);   // the skin card follows the characters (page 3)
        
		// The starting page comes from the equipped character index, with different thresholds
		// during the character tutorial. For example, outside the tutorial, character 5 falls in 4
		// to 7 and opens page 1.
		if (UiManager.Instance.screenMainMenu.shouldShowCharacterTutorial)
		{
			if (haveNewMechanic)
			{
                if ((int)GameSettings.Instance.data.characterEquipped <= 1)
                {
                    SetPage(0, true);
                }
                else if ((int)GameSettings.Instance.data.characterEquipped <= 5)
                {
                    SetPage(1, true);
                }
                else
                {
                    SetPage(2, true);
                }
            }
			else
			{
                if ((int)GameSettings.Instance.data.characterEquipped <= 2)
                {
                    SetPage(0, true);
                }
                else if ((int)GameSettings.Instance.data.characterEquipped <= 6)
                {
                    SetPage(1, true);
                }
                else
                {
                    SetPage(2, true);
                }
            }
		} else
        {
            if ((int)GameSettings.Instance.data.characterEquipped <= 3)
            {
                SetPage(0, true);
            }
            else if ((int)GameSettings.Instance.data.characterEquipped >= 4 && (int)GameSettings.Instance.data.characterEquipped <= 7)
            {
                SetPage(1, true);
            }
            else
            {
                SetPage(2, true);
            }
        }

        // Only entries that have a UiCard are shown, with the delay growing 0.1 s per index across
        // all pages.
        for (int i = 0; i < cards.Count; i++)
        {
			if (cards[i].GetComponent<UiCard>() != null)
			{
				cards[i].gameObject.SetActive(true);
				cards[i].GetComponent<UiCard>().Show((float)i * shDelay);
			}
        }

		isTouchPressed = false;

		if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.SwitchToCharacters || Singleton<TutorialManager>.Instance.state == TutorialManager.State.BuyCharacter)
		{
			Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.BuyCharacter);
		}
		isButtonInteractable = true;
		UiManager.Instance.screenMainMenu.shouldShowCharacterTutorial = false;
	}

	protected override void ScreenDeactivation()
	{
		cards.Clear();
    }

	/// <summary>
	/// Swipe detection on the first touch, skipped during the BuyCharacter tutorial step and while
	/// Controller is enabled. On release, a horizontal move over 100 px turns the page. For
	/// example, pressing at x 500 and releasing at x 350 gives 150 &gt; 100, so the page turns
	/// right.
	/// </summary>
	private void Update()
	{
		if (Singleton<TutorialManager>.Instance.state != TutorialManager.State.BuyCharacter && !Controller.Instance.IsEnabled)
		{
			if (Input.touchCount > 0 )
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began)
				{
					isTouchPressed = true;
					lastCursorPosition = Input.GetTouch(0).position;
					isButtonInteractable = true;
				}
			}

			if (Input.touchCount > 0 && isTouchPressed == true)
			{
				if (lastCursorPosition.x - Input.GetTouch(0).position.x < -20f || lastCursorPosition.x - Input.GetTouch(0).position.x > 20f)
				{
					isButtonInteractable = false;
				}
			}

			if (Input.touchCount > 0 && isTouchPressed == true)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Ended)
				{
					isTouchPressed = false;
					if (lastCursorPosition.x - Input.GetTouch(0).position.x < -100f)
					{
						ExecuteButtonArrowLeft();
					}
					else if (lastCursorPosition.x - Input.GetTouch(0).position.x > 100f)
					{
						ExecuteButtonArrowRight();
					}
				} 
			}
		}
	}

	/// <summary>
	/// During the BuyCharacter step, focus is forced onto the second character card's main button,
	/// and its navigation is set to None.
	/// </summary>
	public override void SelectFocusOnScreen()
	{
		if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.BuyCharacter)
		{
			Controller.ChangeNavigationMode(charactersRT[1].GetComponent<UiCharacterItem>().mainButton, Navigation.Mode.None);
			Controller.SelectedGameObject = charactersRT[1].GetComponent<UiCharacterItem>().mainButton.gameObject;
			Controller.ReSelectGameObject(1f);
		} else
		{
			base.SelectFocusOnScreen();
		}
	}

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    /// <summary>
    /// Puts the four cards of the target page in the grid and repositions them. Each other group of
    /// up to four is shifted by a multiple of 1500: groups before the page go left and groups after
    /// go right. offsetCount counts the groups handled so far. When page 2 is the old or new page,
    /// left offsets count down from 3, so page 2 puts cards 0 to 3 at -3000 and cards 4 to 7 at
    /// -1500. Moving from page 0 to page 1 puts cards 0 to 3 at -1500 and the final three cards at
    /// +1500.
    /// </summary>
    private void SetPage(int page, bool instant)
    {
        this.page = page;

        grid.Clear(false);
        List<RectTransform> extra = new List<RectTransform>();
        int offsetCount = 0;
        int offsetCount2 = 0;
		int offsetCount3 = 0;
		if (lastPage == 2 || page == 2)
		{
			offsetCount2 = 3;
		}
        for (int i = 0; i < cards.Count; i++)
        {
            if (i < (4) * (page+1) && i >= (4) * page)
            {
                grid.Add(cards[i]);
                if (grid.GetRTItems().Count == (4) || cards.Count - 1 == i)
                {
                    grid.RepositionAll();
                    offsetCount++;
                }
            }
            else
            {
                extra.Add(cards[i]);
                if (extra.Count == (4) || cards.Count - 1 == i)
                {
                    if (offsetCount < page)
                    {   
						if (lastPage == 2 || page == 2)
						{   
							offsetCount2--;
						} else
						{
							offsetCount2++;
						}
                        
                        grid.Reposition(extra, new Vector2(-1500 * offsetCount2, 0));
                    }
                    else
                    {
						offsetCount3++;
						grid.Reposition(extra, new Vector2(1500 * offsetCount3, 0));
                    }

                    extra.Clear();
                    offsetCount++;
                }
            }
        }

        // The slide starts at -1500 when moving back to a lower page and at +1500 otherwise,
        // ending at zero.
        if (lastPage > page)
        {
            tween.from = new Vector3(-1500, 0, 0);
        }else
        {
            tween.from = new Vector3(1500, 0, 0);
        }

        tween.to = new Vector3(0, 0, 0);

        if (page == 0)
        {
            arrowRight.SetActive(true);
            arrowLeft.SetActive(false);
        }
        else if (page == 1)
        {
            arrowRight.SetActive(true);
            arrowLeft.SetActive(true);
        }
        else
        {
            arrowRight.SetActive(false);
            arrowLeft.SetActive(true);
        }

        // Instant mode jumps the tween to its end with no slide sound; it is used for the initial
        // page on activation.
        if (instant)
        {
            tween.ResetToEnd();
        }
        else
        {
            tween.ResetToStart();
            tween.PlayForward();
            Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide);
        }
        
        // lastPage drives both the next slide direction and whether the page-2 offset rule
        // applies.
        lastPage = page;
    }

    public void SetVisualAll()
    {
        for (int i = 0; i < charactersRT.Count; i++)
        {
            charactersRT[i].GetComponent<UiCharacterItem>().SetVisual();
        }
    }

    public void ExecuteButtonHome()
    {
        UiManager.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonArrowRight()
    {
        // Pages range from 0 to 2; at either end only the click sound plays.
        if (page + 1 < 3)
        {
            page++;
            SetPage(page, false);
        }
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonArrowLeft()
    {
        if (page - 1 >= 0)
        {
            page--;
            SetPage(page, false);
        }
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    public override void GoBack()
    {
		// Back input works only once the tutorial is done.
		if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done)
		{
			ExecuteButtonHome();
		}
    }

    /// <summary>
    /// Finds the index of the card that reported the move (0 if it is not found) and turns the page
    /// when focus leaves a page edge. In landscape, right from 3 or 7 and left from 4 or 8 cross
    /// between pages. In portrait, right from any odd index and left from any even index turn the
    /// page; for example, right from 5 or left from 4.
    /// </summary>
    private void OnMoveFocusHandler(AxisEventData data, GameObject go)
    {
        int cardIndex = 0;

        for(int i = 0; i < cards.Count; i++)
        {
            if (cards[i].gameObject == go)
            {
                cardIndex = i;
            }
        }

        switch (Functions.GetScreenOrientation())
        {
            case Functions.ScreenOrientationType.Landscape:
                if (data.moveDir == MoveDirection.Right)
                {
                    if (cardIndex == 3 || cardIndex == 7)
                    {
                        ExecuteButtonArrowRight();
                    }
                }
                else if (data.moveDir == MoveDirection.Left)
                {
                    if (cardIndex == 4 || cardIndex == 8)
                    {
                        ExecuteButtonArrowLeft();
                    }
                }
                break;
            case Functions.ScreenOrientationType.Portrait:
                if (data.moveDir == MoveDirection.Right)
                {
                    if ((cardIndex - 1) % 2 == 0)
                    {
                        ExecuteButtonArrowRight();
                    }
                }
                else if (data.moveDir == MoveDirection.Left)
                {
                    if (cardIndex % 2 == 0)
                    {
                        ExecuteButtonArrowLeft();
                    }
                }
                break;
        }
    }
}
