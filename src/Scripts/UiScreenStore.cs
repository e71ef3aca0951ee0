/*
 * Drives a paged store screen with four pages (coins, money, gear and skin) arranged in a ring,
 * each holding store cards built from the Purchaser singleton's lists. On activation, IE_InitStore
 * creates every card. StartReposition then puts the requested page in the placeholder grid and
 * parks the other pages at fixed horizontal offsets. After that, page changes come from arrow
 * buttons, toggles, touch swipes, or focus moving past an edge card; each one rebuilds the grid
 * and plays the position tween. Every page change assigns the currentScreen property, whose setter
 * reapplies the navigation blockers, and skin cards follow Purchaser events until deactivation
 * unsubscribes and destroys all cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CompleteProject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Color = UnityEngine.Color;

/// <summary>
/// Screen subclass. Activation, deactivation, connection changes and back navigation arrive through
/// overrides of the base screen hooks.
/// </summary>
public class UiScreenStore : UiScreen
{
    /// <summary>
    /// Page identifiers. The right arrow cycles coins, money, gear, skin and back to coins, and the
    /// left arrow walks the same ring backwards. The skin page is the one linked to toggleSpecial.
    /// </summary>
    public enum ScreenType
    {
        coins,
        money,
        gear,
        skin
    }

    /// <summary>
    /// Holds only the cards of the visible page. Cards of the other pages stay outside it and are
    /// moved with grid.Reposition.
    /// </summary>
    public UiPlaceholderGrid grid;
    public GameObject restorePrefab;
    /// <summary>
    /// Parent transform for every instantiated card, including the restore card.
    /// </summary>
    public Transform cardContainer;
    /// <summary>
    /// Slides the cards between pages. Right moves call ResetToStart then PlayForward; left moves
    /// call ResetToEnd then PlayReverse.
    /// </summary>
    public TweenPosition tween;

    public GameObject arrowRight;
    public GameObject arrowLeft;

    public GameObject buttonHome;
    public GameObject buttonBack;

    public Toggle toggleCoins;
    public Toggle toggleMoney;
    public Toggle toggleGear;
    public Toggle toggleSpecial;

    /// <summary>
    /// Card transforms for each page, filled by IE_InitStore in card-number order and destroyed in
    /// ScreenDeactivation. skinRT can hold a Skin card, a SkinFull card and, on iOS or tvOS, a
    /// Restore card, so its length ranges from 0 to 3.
    /// </summary>
    private List<RectTransform> coinsRT;
    private List<RectTransform> moneyRT;
    private List<RectTransform> gearRT;
    private List<RectTransform> skinRT;

    /// <summary>
    /// Page to open on activation. IE_InitStore reads it to decide which cards animate in, and
    /// StartReposition reads it to choose the starting layout.
    /// </summary>
    public ScreenType shouldSwitchToScreen { get; set; }
    /// <summary>
    /// Set once the cards exist and the price labels have been applied.
    /// </summary>
    public bool isLoaded { get; private set; }
    /// <summary>
    /// Set on each new touch and cleared by Update when that touch drifts more than 20 pixels
    /// sideways, so a drag can be told apart from a tap.
    /// </summary>
    public bool isButtonInteractable { get; private set; }

    /// <summary>
    /// Screen position where the tracked touch began; Update compares every later touch position
    /// against it.
    /// </summary>
    private Vector3 lastCursorPosition;
    /// <summary>
    /// True from a touch's Began phase until its Ended phase, so only touches that started while
    /// this screen was updating are measured.
    /// </summary>
    private bool isTouchPressed;

    /// <summary>
    /// Guards Refresh: LoadInAppSettings indexes the card lists and must not run before
    /// IE_InitStore has filled them.
    /// </summary>
    private bool isCardsInstatiated;

    /// <summary>
    /// Backing field. Because coins is the enum's first value, it starts as coins.
    /// </summary>
    private ScreenType mCurrentScreen;
    /// <summary>
    /// Every assignment also calls OnSwitchScreen, which reapplies the UiMoveDisabler states for
    /// the new page. Assign through this property rather than the field so navigation blocking
    /// stays in step with the visible page.
    /// </summary>
    private ScreenType currentScreen
    {
        get { return mCurrentScreen; }
        set
        {
            mCurrentScreen = value;
            OnSwitchScreen(value);
        }
    }

    /// <summary>
    /// Rebuilds the whole store each time the screen opens: fresh lists, empty grid, hidden arrows,
    /// then card creation and button setup.
    /// </summary>
    protected override void ScreenActivation()
    {
        this.isCardsInstatiated = false;

        this.coinsRT = new List<RectTransform>();
        this.moneyRT = new List<RectTransform>();
        this.gearRT = new List<RectTransform>();
        this.skinRT = new List<RectTransform>();

        // Empties the grid so no card reference from a previous visit stays registered in it.
        this.grid.Clear(false);

        this.arrowLeft.SetActive(false);
        this.arrowRight.SetActive(false);

        this.isLoaded = false;
        // Started by name so ScreenDeactivation can stop it by the same name. IE_InitStore
        // contains no yield before its end, so it runs to completion inside this call and all
        // cards exist once StartCoroutine returns.
        this.StartCoroutine("IE_InitStore");

        // When the store was opened from the main menu, only the home button is shown. From any
        // other screen, only the back button is shown, and it returns to that screen.
        if (Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.MainMenu)
        {
            this.buttonHome.SetActive(true);
            this.buttonBack.SetActive(false);
        }
        else
        {
            this.buttonHome.SetActive(false);
            this.buttonBack.SetActive(true);
        }

        this.isButtonInteractable = true;
        
        // Left or right moves while focus is on either button page the store through the
        // single-argument OnMoveFocusEvent.
        this.buttonHome.GetComponent<UiMoveHandler>().onMoveEvent = OnMoveFocusEvent;
        this.buttonBack.GetComponent<UiMoveHandler>().onMoveEvent = OnMoveFocusEvent;

        // Hides the skin page toggle. The skin page can still be reached with arrows, swipes and
        // card focus moves.
        this.toggleSpecial.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes what IE_InitStore set up: removes the skins handler, destroys every card in all four
    /// lists, and stops both coroutines that are started by name.
    /// </summary>
    protected override void ScreenDeactivation()
    {
        Singleton<Purchaser>.Instance.onChangeSkinsEvent -= OnChangeSkinsEvent;

        this.grid.Clear(false);

        for (var i = 0; i < this.coinsRT.Count; i++)
        {
            Destroy(this.coinsRT[i].gameObject);
        }

        for (var i = 0; i < this.moneyRT.Count; i++)
        {
            Destroy(this.moneyRT[i].gameObject);
        }

        for (var i = 0; i < this.gearRT.Count; i++)
        {
            Destroy(this.gearRT[i].gameObject);
        }

        // Only Skin and SkinFull cards were subscribed to onChangeCountdownEvent, so only they are
        // unsubscribed before being destroyed. The Restore card is destroyed directly.
        for (var i = 0; i < this.skinRT.Count; i++)
        {
            if (this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.Skin ||
                this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.SkinFull)
            {
                Singleton<Purchaser>.Instance.onChangeCountdownEvent -=
                    this.skinRT[i].GetComponent<UiStoreCard>().OnChangeCountdownEvent;
            }

            Destroy(this.skinRT[i].gameObject);
        }

        // Stopping by string matches the string-based StartCoroutine calls. A coroutine started
        // with a method reference would not be stopped this way.
        this.StopCoroutine("IE_InitStore");
        this.StopCoroutine("IE_RefreshInAppPrice");
    }

    /// <summary>
    /// Swipe paging for touch input. It runs only while the Controller singleton reports IsEnabled
    /// false, and it reads only the first touch.
    /// </summary>
    private void Update()
    {
        if (Singleton<Controller>.Instance.IsEnabled == false)
        {
            // A new touch records its start point and makes buttons interactable again.
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            {
                this.isTouchPressed = true;
                this.lastCursorPosition = Input.GetTouch(0).position;

                this.isButtonInteractable = true;
            }

            if (Input.touchCount > 0 && this.isTouchPressed)
            {
                // Horizontal drift beyond 20 pixels in either direction marks the gesture as a
                // drag, even if it ends below the 100-pixel paging threshold.
                if ((this.lastCursorPosition.x - Input.GetTouch(0).position.x) < -20 || (this.lastCursorPosition.x - Input.GetTouch(0).position.x) > 20)
                {
                    this.isButtonInteractable = false;
                }
            }

            if (Input.touchCount > 0 && this.isTouchPressed)
            {
                // On release, the delta is start x minus end x. Starting at 300 and ending at 450
                // gives -150, which is below -100, so the finger moved right and the store pages
                // left. Starting at 450 and ending at 300 gives 150 and pages right. Deltas within
                // plus or minus 100 leave the page unchanged.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    this.isTouchPressed = false;

                    if ((this.lastCursorPosition.x - Input.GetTouch(0).position.x) < -100)
                    {
                        ExecuteButtonLeft();
                    }
                    else if ((this.lastCursorPosition.x - Input.GetTouch(0).position.x) > 100)
                    {
                        ExecuteButtonRight();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reapplies the price labels when connectivity changes. Refresh does nothing until the cards
    /// exist.
    /// </summary>
    protected override void InternetConnectionChanged()
    {
        this.Refresh();
    }

    /// <summary>
    /// Sets the initial layout without animation. The tween is reset to its start, and the target
    /// page's cards are added to the grid at the origin. The other three pages are parked at 1500,
    /// 3000 and 4500, and the matching toggle is switched on.
    /// </summary>
    private void StartReposition()
    {
        switch (this.shouldSwitchToScreen)
        {
            case ScreenType.coins:
                this.tween.ResetToStart();

                for (var i = 0; i < this.coinsRT.Count; i++)
                {
                    this.grid.Add(this.coinsRT[i]);
                }

                this.grid.RepositionAll();
                this.grid.Reposition(this.moneyRT, new Vector2(1500, 0));
                this.grid.Reposition(this.gearRT, new Vector2(3000, 0));
                this.grid.Reposition(this.skinRT, new Vector2(4500, 0));

                this.toggleCoins.isOn = true;
                break;
            case ScreenType.money:
                this.tween.ResetToStart();

                for (var i = 0; i < this.moneyRT.Count; i++)
                {
                    this.grid.Add(this.moneyRT[i]);
                }

                this.grid.RepositionAll(new Vector2(0, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(1500, 0));
                this.grid.Reposition(this.gearRT, new Vector2(3000, 0));
                this.grid.Reposition(this.skinRT, new Vector2(4500, 0));

                this.toggleMoney.isOn = true;
                break;
            case ScreenType.gear:
                this.tween.ResetToStart();

                for (var i = 0; i < this.gearRT.Count; i++)
                {
                    this.grid.Add(this.gearRT[i]);
                }

                this.grid.RepositionAll(new Vector2(0, 0));
                this.grid.Reposition(this.skinRT, new Vector2(1500, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(3000, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(4500, 0));

                this.toggleGear.isOn = true;
                break;
            case ScreenType.skin:
                this.tween.ResetToStart();

                for (var i = 0; i < this.skinRT.Count; i++)
                {
                    this.grid.Add(this.skinRT[i]);
                }

                this.grid.RepositionAll(new Vector2(0, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(1500, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(3000, 0));
                this.grid.Reposition(this.gearRT, new Vector2(4500, 0));

                this.toggleSpecial.isOn = true;
                break;
        }

        // Assigning currentScreen here applies the navigation blockers for the opening page. This
        // must come after all card lists are filled, because the setter reads skinRT.Count.
        this.currentScreen = this.shouldSwitchToScreen;
    }

    /// <summary>
    /// ContextMenu adds this to the component's menu in the inspector. The isCardsInstatiated guard
    /// keeps it from indexing empty lists.
    /// </summary>
    [ContextMenu("Refresh")]
    public void Refresh()
    {
        if (this.isCardsInstatiated)
        {
            this.LoadInAppSettings();
        }
    }

    public override void DebugOnInputKeySpace()
    {
        
    }
    
    /// <summary>
    /// Fallback focus target: the back button if it is active, otherwise the home button. If
    /// neither is active, the selection is left unchanged.
    /// </summary>
    public override void SelectFocusOnScreen()
    {
        if (this.buttonBack.activeSelf)
        {
            Controller.SelectedGameObject = this.buttonBack.gameObject;
        }
        else if (this.buttonHome.activeSelf)
        {
            Controller.SelectedGameObject = this.buttonHome.gameObject;
        }
    }

    /// <summary>
    /// Focuses the first or last card of a page after a page change, so focus lands beside the edge
    /// that was crossed. Right moves and jumps pass false (first card), and left moves pass true
    /// (last card).
    /// </summary>
    public void SelectFocusOnScreen(ScreenType screen, bool rightCard)
    {
        List<RectTransform> currentList = null;

        switch (screen)
        {
            case ScreenType.coins:
                currentList = this.coinsRT;
                break;
            case ScreenType.money:
                currentList = this.moneyRT;
                break;
            case ScreenType.gear:
                currentList = this.gearRT;
                break;
            case ScreenType.skin:
                currentList = this.skinRT;
                break;
        }

        // The skin page has a variable card count. With three cards, rightCard picks index 2 and
        // otherwise 0. With two cards, it picks index 1 or 0. A single card is always index 0. An
        // empty page sends focus to the back or home button.
        if (screen == ScreenType.skin)
        {
            if (currentList.Count == 3)
            {
                if (rightCard)
                {
                    Controller.SelectedGameObject = currentList[2].GetComponent<UiStoreCard>().button.gameObject;
                }
                else
                {
                    Controller.SelectedGameObject = currentList[0].GetComponent<UiStoreCard>().button.gameObject;
                }
            }
            else if (currentList.Count == 2)
            {
                if (rightCard)
                {
                    Controller.SelectedGameObject = currentList[1].GetComponent<UiStoreCard>().button.gameObject;
                }
                else
                {
                    Controller.SelectedGameObject = currentList[0].GetComponent<UiStoreCard>().button.gameObject;
                }
            }
            else if (currentList.Count > 0)
            {
                Controller.SelectedGameObject = currentList[0].GetComponent<UiStoreCard>().button.gameObject;
            }
            else if (currentList.Count == 0)
            {
                this.SelectFocusOnScreen();
            }
        }
        else
        {
            // The other pages use index 3 for the right card, so they require at least four cards.
            if (rightCard)
            {
                Controller.SelectedGameObject = currentList[3].GetComponent<UiStoreCard>().button.gameObject;
            }
            else
            {
                Controller.SelectedGameObject = currentList[0].GetComponent<UiStoreCard>().button.gameObject;
            }
        }

        // If the chosen button cannot be selected, focus falls back to the back or home button.
        if (Controller.IsSelectable(Controller.SelectedGameObject.GetComponent<Selectable>()) == false)
        {
            this.SelectFocusOnScreen();
        }
    }

    #region Buttons Callbacks

    /// <summary>
    /// Handles jumps of two steps around the ring, which the arrows cannot do in one move: coins to
    /// gear, money to skin, gear to coins and skin to money. For any other target it returns false
    /// without paging, and the toggle handlers then take a single arrow step. The grid is cleared
    /// before the target is checked, in both cases.
    /// </summary>
    public bool SwitchScreen(ScreenType toScreen)
    {
        this.grid.Clear(false);

        var hasScreenSwitchedSuccessfully = false;
        switch (currentScreen)
        {
            case ScreenType.coins:
                if (toScreen == ScreenType.gear)
                {
                    for (var i = 0; i < this.gearRT.Count; i++)
                    {
                        this.grid.Add(this.gearRT[i]);
                    }

                    // The target page's cards go into the grid at 1500 and the page being left
                    // sits at 0. The tween then plays forward from its start, the same motion as a
                    // right move.
                    this.grid.RepositionAll(new Vector2(1500, 0));
                    this.grid.Reposition(this.coinsRT, new Vector2(0, 0));
                    this.grid.Reposition(this.moneyRT, new Vector2(3000, 0));
                    this.grid.Reposition(this.skinRT, new Vector2(4500, 0));

                    this.tween.ResetToStart();
                    this.tween.PlayForward();

                    this.currentScreen = ScreenType.gear;
                    this.toggleGear.isOn = true;

                    hasScreenSwitchedSuccessfully = true;
                }
                break;
            case ScreenType.money:
                if (toScreen == ScreenType.skin)
                {
                    for (var i = 0; i < this.skinRT.Count; i++)
                    {
                        this.grid.Add(this.skinRT[i]);
                    }

                    this.grid.RepositionAll(new Vector2(1500, 0));
                    this.grid.Reposition(this.moneyRT, new Vector2(0, 0));
                    this.grid.Reposition(this.coinsRT, new Vector2(3000, 0));
                    this.grid.Reposition(this.gearRT, new Vector2(4500, 0));

                    this.tween.ResetToStart();
                    this.tween.PlayForward();

                    this.currentScreen = ScreenType.skin;
                    this.toggleSpecial.isOn = true;

                    hasScreenSwitchedSuccessfully = true;
                }
                break;
            case ScreenType.gear:
                if (toScreen == ScreenType.coins)
                {
                    for (var i = 0; i < this.coinsRT.Count; i++)
                    {
                        this.grid.Add(this.coinsRT[i]);
                    }

                    this.grid.RepositionAll(new Vector2(1500, 0));
                    this.grid.Reposition(this.gearRT, new Vector2(0, 0));
                    this.grid.Reposition(this.moneyRT, new Vector2(3000, 0));
                    this.grid.Reposition(this.skinRT, new Vector2(4500, 0));

                    this.tween.ResetToStart();
                    this.tween.PlayForward();

                    this.currentScreen = ScreenType.coins;
                    this.toggleCoins.isOn = true;

                    hasScreenSwitchedSuccessfully = true;
                }
                break;
            case ScreenType.skin:
                if (toScreen == ScreenType.money)
                {
                    for (var i = 0; i < this.moneyRT.Count; i++)
                    {
                        this.grid.Add(this.moneyRT[i]);
                    }

                    this.grid.RepositionAll(new Vector2(1500, 0));
                    this.grid.Reposition(this.skinRT, new Vector2(0, 0));
                    this.grid.Reposition(this.coinsRT, new Vector2(3000, 0));
                    this.grid.Reposition(this.gearRT, new Vector2(4500, 0));

                    this.tween.ResetToStart();
                    this.tween.PlayForward();

                    this.currentScreen = ScreenType.money;
                    this.toggleMoney.isOn = true;

                    hasScreenSwitchedSuccessfully = true;
                }
                break;
        }

        // The slide sound and first-card focus happen only after a real page change.
        if (hasScreenSwitchedSuccessfully)
        {
            Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

            this.SelectFocusOnScreen(this.currentScreen, false);
        }
        return hasScreenSwitchedSuccessfully;
    }

    /// <summary>
    /// Steps one page right around the ring: coins, money, gear, skin, then back to coins. Each
    /// case rebuilds the grid with the new page at 1500 and the old page at 0, plays the tween
    /// forward from its start, and plays the slide sound. It then assigns currentScreen (reapplying
    /// the blockers), syncs the toggle, and focuses the new page's first card.
    /// </summary>
    public void ExecuteButtonRight()
    {
        switch (currentScreen)
        {
            case ScreenType.coins:
                this.grid.Clear(false);

                for (var i = 0; i < this.moneyRT.Count; i++)
                {
                    this.grid.Add(this.moneyRT[i]);
                }

                this.grid.RepositionAll(new Vector2(1500, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(0, 0));
                this.grid.Reposition(this.gearRT, new Vector2(3000, 0));
                this.grid.Reposition(this.skinRT, new Vector2(4500, 0));

                this.tween.ResetToStart();
                this.tween.PlayForward();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.money;
                this.toggleMoney.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, false);
                break;
            case ScreenType.money:
                this.grid.Clear(false);

                for (var i = 0; i < this.gearRT.Count; i++)
                {
                    this.grid.Add(this.gearRT[i]);
                }

                this.grid.RepositionAll(new Vector2(1500, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(0, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(3000, 0));
                this.grid.Reposition(this.skinRT, new Vector2(4500, 0));

                this.tween.ResetToStart();
                this.tween.PlayForward();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.gear;
                this.toggleGear.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, false);
                break;
            case ScreenType.gear:
                this.grid.Clear(false);

                for (var i = 0; i < this.skinRT.Count; i++)
                {
                    this.grid.Add(this.skinRT[i]);
                }

                this.grid.RepositionAll(new Vector2(1500, 0));
                this.grid.Reposition(this.gearRT, new Vector2(0, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(3000, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(4500, 0));

                this.tween.ResetToStart();
                this.tween.PlayForward();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.skin;
                this.toggleSpecial.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, false);
                break;
            case ScreenType.skin:
                this.grid.Clear(false);

                for (var i = 0; i < this.coinsRT.Count; i++)
                {
                    this.grid.Add(this.coinsRT[i]);
                }

                this.grid.RepositionAll(new Vector2(1500, 0));
                this.grid.Reposition(this.skinRT, new Vector2(0, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(3000, 0));
                this.grid.Reposition(this.gearRT, new Vector2(4500, 0));

                this.tween.ResetToStart();
                this.tween.PlayForward();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.coins;
                this.toggleCoins.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, false);
                break;
        }

        print("Right");
    }

    /// <summary>
    /// Mirrors ExecuteButtonRight in the other direction. The new page is placed at 0 and the page
    /// being left at 1500, and the tween is reset to its end and played in reverse. Focus goes to
    /// the new page's last card because the user arrives from its right side.
    /// </summary>
    public void ExecuteButtonLeft()
    {
        switch (currentScreen)
        {
            case ScreenType.coins:
                this.grid.Clear(false);

                for (var i = 0; i < this.skinRT.Count; i++){
                    this.grid.Add(this.skinRT[i]);
                }
                
                this.grid.RepositionAll(new Vector2(0, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(3000, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(1500, 0));
                this.grid.Reposition(this.gearRT, new Vector2(4500, 0));
                
                this.tween.ResetToEnd();
                this.tween.PlayReverse();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.skin;
                this.toggleSpecial.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, true);
                break;
            case ScreenType.money:
                this.grid.Clear(false);

                for (var i = 0; i < this.coinsRT.Count; i++)
                {
                    this.grid.Add(this.coinsRT[i]);
                }

                this.grid.RepositionAll(new Vector2(0, 0));
                this.grid.Reposition(this.gearRT, new Vector2(3000, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(1500, 0));
                this.grid.Reposition(this.skinRT, new Vector2(4000, 0));

                this.tween.ResetToEnd();
                this.tween.PlayReverse();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.coins;
                this.toggleCoins.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, true);
                break;
            case ScreenType.gear:
                this.grid.Clear(false);

                for (var i = 0; i < this.moneyRT.Count; i++)
                {
                    this.grid.Add(this.moneyRT[i]);
                }
                
                this.grid.RepositionAll(new Vector2(0, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(3000, 0));
                this.grid.Reposition(this.gearRT, new Vector2(1500, 0));
                this.grid.Reposition(this.skinRT, new Vector2(4500, 0));
                
                this.tween.ResetToEnd();
                this.tween.PlayReverse();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.money;
                this.toggleMoney.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, true);
                break;
            case ScreenType.skin:
                this.grid.Clear(false);

                for (var i = 0; i < this.gearRT.Count; i++)
                {
                    this.grid.Add(this.gearRT[i]);
                }

                this.grid.RepositionAll(new Vector2(0, 0));
                this.grid.Reposition(this.moneyRT, new Vector2(3000, 0));
                this.grid.Reposition(this.skinRT, new Vector2(1500, 0));
                this.grid.Reposition(this.coinsRT, new Vector2(4500, 0));

                this.tween.ResetToEnd();
                this.tween.PlayReverse();

                Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0);

                this.currentScreen = ScreenType.gear;
                this.toggleGear.isOn = true;

                this.SelectFocusOnScreen(this.currentScreen, true);
                break;
        }

        print("Left");
    }

    /// <summary>
    /// Each toggle handler first tries a two-step jump. If SwitchScreen declines, the target is
    /// adjacent, and one arrow step reaches it. For coins: step left from money, or step right from
    /// skin, which wraps to coins. The gear case is handled by the jump, and when coins is already
    /// shown nothing pages.
    /// </summary>
    public void ExecuteToggleCoins()
    {
        if (!SwitchScreen(ScreenType.coins))
        {
            switch (currentScreen)
            {
                case ScreenType.gear:
                    ExecuteButtonRight();
                    break;
                case ScreenType.money:
                    ExecuteButtonLeft();
                    break;
                case ScreenType.skin:
                    ExecuteButtonRight();
                    break;
            }
        }
    }

    /// <summary>
    /// Money is reached by a right step from coins or a left step from gear. Skin to money is a
    /// SwitchScreen jump.
    /// </summary>
    public void ExecuteToggleMoney()
    {
        if (!SwitchScreen(ScreenType.money))
        {
            switch (currentScreen)
            {
                case ScreenType.gear:
                    ExecuteButtonLeft();
                    break;
                case ScreenType.coins:
                    ExecuteButtonRight();
                    break;
                case ScreenType.skin:
                    ExecuteButtonRight();
                    break;
            }
        }
    }

    /// <summary>
    /// Gear is reached by a right step from money or a left step from skin. Coins to gear is a
    /// SwitchScreen jump.
    /// </summary>
    public void ExecuteToggleGear()
    {
        if (!SwitchScreen(ScreenType.gear))
        {
            switch (currentScreen)
            {
                case ScreenType.money:
                    ExecuteButtonRight();
                    break;
                case ScreenType.coins:
                    ExecuteButtonLeft();
                    break;
                case ScreenType.skin:
                    ExecuteButtonLeft();
                    break;
            }
        }
    }

    /// <summary>
    /// Skin is reached by a right step from gear or a left step from coins. Money to skin is a
    /// SwitchScreen jump.
    /// </summary>
    public void ExecuteToggleSpecial()
    {
        if (!SwitchScreen(ScreenType.skin))
        {
            switch (currentScreen)
            {
                case ScreenType.money:
                    ExecuteButtonRight();
                    break;
                case ScreenType.gear:
                    ExecuteButtonRight();
                    break;
                case ScreenType.coins:
                    ExecuteButtonLeft();
                    break;
            }
        }
    }

    /// <summary>
    /// Leaves the store for the main menu and plays the UI click.
    /// </summary>
    public void ExecuteButtonHome()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Returns to whichever screen opened the store. GoBack also routes here, even when the home
    /// button is the one shown.
    /// </summary>
    public void ExecuteButtonBack()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(Singleton<UiManager>.Instance.previousScreen, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    #endregion

    /// <summary>
    /// Builds all cards in one pass with no yields in between. Each section looks up the entry
    /// whose visualSettings cardNumber equals the loop index, so cards are added in card-number
    /// order. Each prefab is placed under cardContainer with unit scale and zero local position.
    /// Only cards on the page named by shouldSwitchToScreen get BaseInit and an animated Show,
    /// staggered by 0.1 seconds per index.
    /// </summary>
    private IEnumerator IE_InitStore()
    {
        var purchaser = Singleton<Purchaser>.Instance;
        for (var i = 0; i < 4; i++)
        {
            for (var j = 0; j < purchaser.iapList.Count; j++)
            {
                if (purchaser.iapList[j].visualSettings.type == Purchaser.Type.Coins &&
                    purchaser.iapList[j].visualSettings.cardNumber == i)
                {
                    var coinsCard = Instantiate(purchaser.iapList[j].visualSettings.uiPrefab, this.cardContainer);
                    coinsCard.transform.localScale = Vector3.one;
                    coinsCard.transform.localPosition = Vector3.zero;
                    this.coinsRT.Add(coinsCard.GetComponent<RectTransform>());

                    // coinsRT[i] is the card just added only if card numbers 0 to i each produced
                    // exactly one coins entry. For example, the card at i = 2 shows after 0.2
                    // seconds.
                    this.coinsRT[i].GetComponent<UiStoreCard>().Init();
                    this.coinsRT[i].GetComponent<UiStoreCard>().InitCoins(purchaser.iapList[j].key, purchaser.iapList[j].visualSettings, purchaser.iapList[j].rewardCoins);
                    if (this.shouldSwitchToScreen == ScreenType.coins)
                    {
                        this.coinsRT[i].GetComponent<UiStoreCard>().BaseInit();
                        this.coinsRT[i].GetComponent<UiStoreCard>().Show(i*0.1f, true);
                    }

                    this.coinsRT[i].GetComponent<UiStoreCard>().onMoveFocusEvent = OnMoveFocusEvent;
                }
            }
        }

        for (var i = 0; i < 4; i++)
        {
            for (var j = 0; j < purchaser.iapList.Count; j++)
            {
                if (purchaser.iapList[j].visualSettings.type == Purchaser.Type.Money &&
                    purchaser.iapList[j].visualSettings.cardNumber == i)
                {
                    var moneyCard = Instantiate(purchaser.iapList[j].visualSettings.uiPrefab, this.cardContainer);
                    moneyCard.transform.localScale = Vector3.one;
                    moneyCard.transform.localPosition = Vector3.zero;
                    this.moneyRT.Add(moneyCard.GetComponent<RectTransform>());

                    // The same position rule holds for money cards: moneyRT[i] addresses the new
                    // card only when every earlier card number matched exactly once.
                    this.moneyRT[i].GetComponent<UiStoreCard>().Init();
                    this.moneyRT[i].GetComponent<UiStoreCard>().InitMoney(purchaser.iapList[j].key, purchaser.iapList[j].visualSettings, purchaser.iapList[j].rewardMoney);
                    if (this.shouldSwitchToScreen == ScreenType.money)
                    {
                        this.moneyRT[i].GetComponent<UiStoreCard>().BaseInit();
                        this.moneyRT[i].GetComponent<UiStoreCard>().Show(i*0.1f, true);
                    }

                    this.moneyRT[i].GetComponent<UiStoreCard>().onMoveFocusEvent = OnMoveFocusEvent;
                }
            }
        }

        // ConvertGear cards from consumablesList (card numbers 0 and 1) are added first, then
        // InAppGear cards 0 and 1 from iapList. This gives the order convert, convert, in-app,
        // in-app. LoadInAppSettings relies on the in-app cards sitting at indices 2 and 3. Count -
        // 1 is used here because list position no longer equals i.
        for (var i = 0; i < 2; i++)
        {
            for (var j = 0; j < purchaser.consumablesList.Count; j++)
            {
                if (purchaser.consumablesList[j].visualSettings.type == Purchaser.Type.ConvertGear &&
                    purchaser.consumablesList[j].visualSettings.cardNumber == i)
                {
                    var gearCard = Instantiate(purchaser.consumablesList[j].visualSettings.uiPrefab, this.cardContainer);
                    gearCard.transform.localScale = Vector3.one;
                    gearCard.transform.localPosition = Vector3.zero;
                    this.gearRT.Add(gearCard.GetComponent<RectTransform>());

                    var index = this.gearRT.Count - 1;
                    var gearScript = this.gearRT[index].GetComponent<UiStoreCard>();
                    gearScript.Init();
                    gearScript.InitConvertGear(purchaser.consumablesList[j].key, purchaser.consumablesList[j].visualSettings, purchaser.consumablesList[j].priceMoney, purchaser.consumablesList[j].flash, purchaser.consumablesList[j].emp);
                    if (this.shouldSwitchToScreen == ScreenType.gear)
                    {
                        this.gearRT[index].GetComponent<UiStoreCard>().BaseInit();
                        this.gearRT[index].GetComponent<UiStoreCard>().Show(i*0.1f, true);
                    }

                    gearScript.onMoveFocusEvent = OnMoveFocusEvent;
                }
            }
        }

        for (var i = 0; i < 2; i++)
        {
            for (var j = 0; j < purchaser.iapList.Count; j++)
            {
                if (purchaser.iapList[j].visualSettings.type == Purchaser.Type.InAppGear &&
                    purchaser.iapList[j].visualSettings.cardNumber == i)
                {
                    var gearCard = Instantiate(purchaser.iapList[j].visualSettings.uiPrefab, this.cardContainer);
                    gearCard.transform.localScale = Vector3.one;
                    gearCard.transform.localPosition = Vector3.zero;
                    this.gearRT.Add(gearCard.GetComponent<RectTransform>());

                    var index = this.gearRT.Count - 1;
                    this.gearRT[index].GetComponent<UiStoreCard>().Init();
                    this.gearRT[index].GetComponent<UiStoreCard>().InitInAppGear(purchaser.iapList[j].key, purchaser.iapList[j].visualSettings, purchaser.iapList[j].rewardFlash, purchaser.iapList[j].rewardEMP);
                    if (this.shouldSwitchToScreen == ScreenType.gear)
                    {
                        this.gearRT[index].GetComponent<UiStoreCard>().BaseInit();
                        this.gearRT[index].GetComponent<UiStoreCard>().Show(i*0.1f, true);
                    }

                    this.gearRT[index].GetComponent<UiStoreCard>().onMoveFocusEvent = OnMoveFocusEvent;
                }
            }
        }

        // Adds the Skin card for the entry whose key equals GetSkinKey and whose rewardSkin is
        // set. skinRT[0] addresses it because it is the first card added to the skin list. Its
        // countdown subscription is removed in ScreenDeactivation or OnChangeSkinsEvent.
        for (var i = 0; i < purchaser.iapList.Count; i++)
        {
            if (purchaser.iapList[i].rewardSkin && purchaser.iapList[i].key == purchaser.GetSkinKey())
            {
                var skinCard = Instantiate(purchaser.iapList[i].visualSettings.uiPrefab, this.cardContainer);
                skinCard.transform.localScale = Vector3.one;
                skinCard.transform.localPosition = Vector3.zero;
                this.skinRT.Add(skinCard.GetComponent<RectTransform>());

                this.skinRT[0].GetComponent<UiStoreCard>().Init();
                this.skinRT[0].GetComponent<UiStoreCard>().InitSkin(purchaser.iapList[i].key, purchaser.iapList[i].visualSettings, purchaser.iapList[i].skinType);
                if (this.shouldSwitchToScreen == ScreenType.skin)
                {
                    this.skinRT[0].GetComponent<UiStoreCard>().BaseInit();
                    this.skinRT[0].GetComponent<UiStoreCard>().Show(0f, true);
                }

                this.skinRT[0].GetComponent<UiStoreCard>().onMoveFocusEvent = OnMoveFocusEvent;

                purchaser.onChangeCountdownEvent +=
                    this.skinRT[0].GetComponent<UiStoreCard>().OnChangeCountdownEvent;
            }
        }

        // The SkinFull card follows the Skin card and is shown with a 0.1-second delay. It
        // subscribes to countdown updates in the same way.
        for (var i = 0; i < purchaser.iapList.Count; i++)
        {
            if (purchaser.iapList[i].rewardSkin && purchaser.iapList[i].key == purchaser.GetSkinFullKey())
            {
                var skinFullCard = Instantiate(purchaser.iapList[i].visualSettings.uiPrefab, this.cardContainer);
                skinFullCard.transform.localScale = Vector3.one;
                skinFullCard.transform.localPosition = Vector3.zero;
                this.skinRT.Add(skinFullCard.GetComponent<RectTransform>());

                var index = this.skinRT.Count - 1;
                this.skinRT[index].GetComponent<UiStoreCard>().Init();
                this.skinRT[index].GetComponent<UiStoreCard>().InitSkinFull(purchaser.iapList[i].key, purchaser.iapList[i].visualSettings, purchaser.iapList[i].rewardFlash, purchaser.iapList[i].rewardEMP, purchaser.iapList[i].rewardCoins, purchaser.iapList[i].rewardMoney, purchaser.iapList[i].skinType);
                if (this.shouldSwitchToScreen == ScreenType.skin)
                {
                    this.skinRT[index].GetComponent<UiStoreCard>().BaseInit();
                    this.skinRT[index].GetComponent<UiStoreCard>().Show(0.1f, true);
                }

                this.skinRT[index].GetComponent<UiStoreCard>().onMoveFocusEvent = OnMoveFocusEvent;

                purchaser.onChangeCountdownEvent +=
                    this.skinRT[index].GetComponent<UiStoreCard>().OnChangeCountdownEvent;
            }
        }

        // On iOS and tvOS, a restore-purchases card ends the skin page. Unlike the other cards, it
        // is always initialised and shown, with a delay based on its position; as the third card
        // it waits 0.2 seconds.
        if (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.IOS ||
            Singleton<BuildPreferences>.Instance.platformSettingsType ==
            BuildPreferences.PlatformSettingsType.tvOS)
        {
            var restoreCard = Instantiate(this.restorePrefab, this.cardContainer);
            restoreCard.transform.localScale = Vector3.one;
            restoreCard.transform.localPosition = Vector3.zero;
            this.skinRT.Add(restoreCard.GetComponent<RectTransform>());

            this.skinRT[this.skinRT.Count - 1].GetComponent<UiStoreCard>().Init();
            this.skinRT[this.skinRT.Count - 1].GetComponent<UiStoreCard>().InitRestorePurchases();
            this.skinRT[this.skinRT.Count - 1].GetComponent<UiStoreCard>().BaseInit();
            this.skinRT[this.skinRT.Count - 1].GetComponent<UiStoreCard>().Show((this.skinRT.Count - 1) * 0.1f, true);

            this.skinRT[this.skinRT.Count - 1].GetComponent<UiStoreCard>().onMoveFocusEvent = OnMoveFocusEvent;
        }

        // From here on, Refresh is allowed to reapply prices.
        this.isCardsInstatiated = true;

        // Subscribed only now because the handler walks skinRT. ScreenDeactivation removes it.
        Singleton<Purchaser>.Instance.onChangeSkinsEvent += OnChangeSkinsEvent;

        this.StartReposition();

        // Price labels are applied immediately here. IE_RefreshInAppPrice is the path that waits
        // for Purchaser initialisation.
        this.LoadInAppSettings();
        this.isLoaded = true;
        yield break;
    }

    /// <summary>
    /// Polls every 0.2 seconds, reusing one WaitForSeconds instance, until Purchaser reports it is
    /// initialised, then applies the price labels and marks the store loaded.
    /// </summary>
    private IEnumerator IE_UpdateCoinsAndMoney()
    {
        var wait = new WaitForSeconds(0.2f);

        while (!Singleton<Purchaser>.Instance.IsInitialized())
        {
            yield return wait;
        }

        this.LoadInAppSettings();
        this.isLoaded = true;
    }

    /// <summary>
    /// Writes fixed price strings by list position. It needs at least four coins, four money and
    /// four gear cards; otherwise indexing throws. It also replaces the title text of the first
    /// money card with a fixed string.
    /// </summary>
    private void LoadInAppSettings()
    {
        this.coinsRT[0].GetComponent<UiStoreCard>().SetPrice("6元");
        this.coinsRT[1].GetComponent<UiStoreCard>().SetPrice("30元");
        this.coinsRT[2].GetComponent<UiStoreCard>().SetPrice("60元");
        this.coinsRT[3].GetComponent<UiStoreCard>().SetPrice("120元");

        this.moneyRT[0].GetComponent<UiStoreCard>().SetPrice("6元");
        this.moneyRT[1].GetComponent<UiStoreCard>().SetPrice("30元");
        this.moneyRT[2].GetComponent<UiStoreCard>().SetPrice("60元");
        this.moneyRT[3].GetComponent<UiStoreCard>().SetPrice("120元");

        // Indices 2 and 3 are the two InAppGear cards. The ConvertGear cards at 0 and 1 get no
        // price label here.
        this.gearRT[2].GetComponent<UiStoreCard>().SetPrice("6元");
        this.gearRT[3].GetComponent<UiStoreCard>().SetPrice("18元");

        this.moneyRT[0].GetComponent<UiStoreCard>().title.text = "零票";
    }

    /// <summary>
    /// Started by name from OnChangeSkinsEvent and stopped by name in ScreenDeactivation. It waits
    /// in 0.2-second steps for Purchaser initialisation before relabelling.
    /// </summary>
    public IEnumerator IE_RefreshInAppPrice()
    {
        var wait = new WaitForSeconds(0.2f);

        while (!Singleton<Purchaser>.Instance.IsInitialized())
        {
            yield return wait;
        }

        this.LoadInAppSettings();
        this.isLoaded = true;
    }

    public override void GoBack()
    {
        this.ExecuteButtonBack();
    }

    /// <summary>
    /// Handler for the home and back buttons. Horizontal moves page the store, and vertical moves
    /// are ignored here.
    /// </summary>
    private void OnMoveFocusEvent(AxisEventData data)
    {
        if (data.moveDir == MoveDirection.Right)
        {
            ExecuteButtonRight();
        }
        else if (data.moveDir == MoveDirection.Left)
        {
            this.ExecuteButtonLeft();
        }
    }

    /// <summary>
    /// Handler for card buttons. Focus moving past an edge card pages the store; moves between
    /// cards inside a page are left to ordinary navigation. A null card behaves like the button
    /// handler.
    /// </summary>
    private void OnMoveFocusEvent(AxisEventData data, UiStoreCard card)
    {
        if (card == null)
        {
            if (data.moveDir == MoveDirection.Right)
            {
                ExecuteButtonRight();
            }
            else if (data.moveDir == MoveDirection.Left)
            {
                this.ExecuteButtonLeft();
            }
        }
        else
        {
            List<RectTransform> currentList = null;

            // The card's type picks its page list, and Restore cards belong to the skin page. Any
            // other type leaves the list null and the move is ignored.
            switch (card.type)
            {
                case Purchaser.Type.Coins:
                    currentList = this.coinsRT;
                    break;
                case Purchaser.Type.Money:
                    currentList = this.moneyRT;
                    break;
                case Purchaser.Type.ConvertGear:
                case Purchaser.Type.InAppGear:
                    currentList = this.gearRT;
                    break;
                case Purchaser.Type.SkinFull:
                case Purchaser.Type.Skin:
                case Purchaser.Type.Restore:
                    currentList = this.skinRT;
                    break;
            }

            if (currentList != null)
            {
                // If the card is not found in its list, the index stays 0 and the card is treated
                // as the first one.
                var currentCardIndex = 0;
                for (var i = 0; i < currentList.Count; i++)
                {
                    var currentCard = currentList[i].GetComponent<UiCard>();
                    if (currentCard == card)
                    {
                        currentCardIndex = i;
                        break;
                    }
                }

                // Landscape layout: a right move pages only from the last card, which is index 2
                // of three, 1 of two, 0 of one, and 3 for any other count. A left move pages only
                // from index 0; both left branches test the same condition.
                if (Functions.GetScreenOrientation() == Functions.ScreenOrientationType.LandscapeLeft)
                {
                    if (data.moveDir == MoveDirection.Right)
                    {
                        if (currentList.Count == 3)
                        {
                            if (currentCardIndex == 2)
                            {
                                ExecuteButtonRight();
                            }
                        }
                        else if (currentList.Count == 2)
                        {
                            if (currentCardIndex == 1)
                            {
                                ExecuteButtonRight();
                            }
                        }
                        else if (currentList.Count == 1)
                        {
                            if (currentCardIndex == 0)
                            {
                                ExecuteButtonRight();
                            }
                        }
                        else
                        {
                            if (currentCardIndex == 3)
                            {
                                ExecuteButtonRight();
                            }
                        }
                    }
                    else if (data.moveDir == MoveDirection.Left)
                    {
                        if (currentList.Count == 1)
                        {
                            if (currentCardIndex == 0)
                            {
                                ExecuteButtonLeft();
                            }
                        }
                        else
                        {
                            if (currentCardIndex == 0)
                            {
                                ExecuteButtonLeft();
                            }
                        }
                    }
                }
                else if (Functions.GetScreenOrientation() == Functions.ScreenOrientationType.Portrait)
                {
                    if (data.moveDir == MoveDirection.Right)
                    {
                        if (currentList.Count == 3)
                        {
                            if (currentCardIndex == 1 || currentCardIndex == 2)
                            {
                                ExecuteButtonRight();
                            }
                        }
                        else if (currentList.Count == 1)
                        {
                            if (currentCardIndex == 0)
                            {
                                ExecuteButtonRight();
                            }
                        }
                        else
                        {
                            if (currentCardIndex == 1 || currentCardIndex == 3)
                            {
                                ExecuteButtonRight();
                            }
                        }
                    }
                    else if (data.moveDir == MoveDirection.Left)
                    {
                        if (currentCardIndex == 0 || currentCardIndex == 2)
                        {
                            ExecuteButtonLeft();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reacts to Purchaser changing its skin offers, handling Skin and SkinFull cards separately.
    /// An empty key removes that type's card. Otherwise, the existing card of that type is
    /// re-initialised from the matching iapList entry. Only a card already in skinRT is refreshed;
    /// none is created here.
    /// </summary>
    public void OnChangeSkinsEvent()
    {
        var purchaser = Singleton<Purchaser>.Instance;

        if (purchaser.GetSkinKey() == string.Empty)
        {
            for (var i = 0; i < this.skinRT.Count; i++)
            {
                if (this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.Skin)
                {
                    Singleton<Purchaser>.Instance.onChangeCountdownEvent -=
                        this.skinRT[i].GetComponent<UiStoreCard>().OnChangeCountdownEvent;

                    // The grid holds skin cards only while the skin page is visible, so only then
                    // is the card removed from it and the grid laid out again.
                    if (this.currentScreen == ScreenType.skin)
                    {
                        this.grid.Remove(this.skinRT[i]);
                        this.grid.RepositionAll();
                    }

                    Destroy(this.skinRT[i].gameObject);
                    // RemoveAt shifts every later index down by one, so the loop stops immediately
                    // after it.
                    this.skinRT.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            for (var i = 0; i < purchaser.iapList.Count; i++)
            {
                if (purchaser.iapList[i].rewardSkin && purchaser.iapList[i].key == purchaser.GetSkinKey())
                {
                    for (var j = 0; j < this.skinRT.Count; j++)
                    {
                        if (this.skinRT[j].GetComponent<UiStoreCard>().type == Purchaser.Type.Skin)
                        {
                            this.skinRT[j].GetComponent<UiStoreCard>().Init();
                            this.skinRT[j].GetComponent<UiStoreCard>().InitSkin(purchaser.iapList[i].key, purchaser.iapList[i].visualSettings, purchaser.iapList[i].skinType);

                            if (this.currentScreen == ScreenType.skin)
                            {
                                this.skinRT[j].GetComponent<UiStoreCard>().BaseInit();
                                // The show delay uses the card's current position; for example, a
                                // card at index 1 waits 0.1 seconds.
                                this.skinRT[j].GetComponent<UiStoreCard>().Show(j*0.1f, true);
                            }
                        }
                    }
                }
            }
        }

        if (purchaser.GetSkinFullKey() == string.Empty)
        {
            for (var i = 0; i < this.skinRT.Count; i++)
            {
                if (this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.SkinFull)
                {
                    Singleton<Purchaser>.Instance.onChangeCountdownEvent -=
                        this.skinRT[i].GetComponent<UiStoreCard>().OnChangeCountdownEvent;

                    if (this.currentScreen == ScreenType.skin)
                    {
                        this.grid.Remove(this.skinRT[i]);
                        this.grid.RepositionAll();
                    }

                    Destroy(this.skinRT[i].gameObject);
                    this.skinRT.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            for (var i = 0; i < purchaser.iapList.Count; i++)
            {
                if (purchaser.iapList[i].rewardSkin && purchaser.iapList[i].key == purchaser.GetSkinFullKey())
                {
                    for (var j = 0; j < this.skinRT.Count; j++)
                    {
                        if (this.skinRT[j].GetComponent<UiStoreCard>().type == Purchaser.Type.SkinFull)
                        {
                            this.skinRT[j].GetComponent<UiStoreCard>().Init();
                            this.skinRT[j].GetComponent<UiStoreCard>().InitSkinFull(purchaser.iapList[i].key, purchaser.iapList[i].visualSettings, purchaser.iapList[i].rewardFlash, purchaser.iapList[i].rewardEMP, purchaser.iapList[i].rewardCoins, purchaser.iapList[i].rewardMoney, purchaser.iapList[i].skinType);

                            if (this.currentScreen == ScreenType.skin)
                            {
                                this.skinRT[j].GetComponent<UiStoreCard>().BaseInit();
                                this.skinRT[j].GetComponent<UiStoreCard>().Show(j*0.1f,true);
                            }
                        }
                    }
                }
            }
        }

        // The skin card count may have changed, so the blockers are recomputed for the current
        // page. Focus is then reset to that page's first card, and prices are reapplied once
        // Purchaser is initialised.
        this.SetNavigationMoveDisablers(this.currentScreen);
        
        this.SelectFocusOnScreen(this.currentScreen, false);
        

        this.StartCoroutine("IE_RefreshInAppPrice");
    }

    /// <summary>
    /// Runs from the currentScreen setter on every page change.
    /// </summary>
    private void OnSwitchScreen(ScreenType type)
    {
        this.SetNavigationMoveDisablers(type);
    }

    /// <summary>
    /// Switches UiMoveDisabler components by page and skin card count. Off the skin page, the
    /// disablers on the back and home buttons are turned off, together with those on a lone Restore
    /// card or on the Skin and SkinFull cards when there are two skin cards. On the skin page, the
    /// same components are turned on: the buttons' disablers when there are no skin cards, the
    /// Restore card's when it is alone, and the Skin and SkinFull cards' when there are two. With
    /// three skin cards, no card's disabler changes.
    /// </summary>
    private void SetNavigationMoveDisablers(ScreenType type)
    {
        switch (type)
        {
            case ScreenType.coins:
            case ScreenType.money:
            case ScreenType.gear:
                this.buttonBack.GetComponent<UiMoveDisabler>().enabled = false;
                this.buttonHome.GetComponent<UiMoveDisabler>().enabled = false;

                if (this.skinRT.Count == 1)
                {
                    for (var i = 0; i < this.skinRT.Count; i++)
                    {
                        if (this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.Restore)
                        {
                            this.skinRT[i].GetComponent<UiStoreCard>().button.GetComponent<UiMoveDisabler>().enabled = false;
                            break;
                        }
                    }
                }

                if (this.skinRT.Count == 2)
                {
                    for (var i = 0; i < this.skinRT.Count; i++)
                    {
                        if (this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.Skin ||
                            this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.SkinFull)
                        {
                            this.skinRT[i].GetComponent<UiStoreCard>().button.GetComponent<UiMoveDisabler>().enabled = false;
                        }
                    }
                }
                break;
            case ScreenType.skin:
                if (this.skinRT.Count == 0)
                {
                    this.buttonBack.GetComponent<UiMoveDisabler>().enabled = true;
                    this.buttonHome.GetComponent<UiMoveDisabler>().enabled = true;
                }
                if (this.skinRT.Count == 1)
                {
                    for (var i = 0; i < this.skinRT.Count; i++)
                    {
                        if (this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.Restore)
                        {
                            this.skinRT[i].GetComponent<UiStoreCard>().button.GetComponent<UiMoveDisabler>().enabled = true;
                            break;
                        }
                    }
                }

                if (this.skinRT.Count == 2)
                {
                    for (var i = 0; i < this.skinRT.Count; i++)
                    {
                        if (this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.Skin ||
                            this.skinRT[i].GetComponent<UiStoreCard>().type == Purchaser.Type.SkinFull)
                        {
                            this.skinRT[i].GetComponent<UiStoreCard>().button.GetComponent<UiMoveDisabler>().enabled = true;
                        }
                    }
                }
                break;
            default:
                // Reached only by a ScreenType value outside the four named members.
                throw new ArgumentOutOfRangeException();
        }
    }
}
