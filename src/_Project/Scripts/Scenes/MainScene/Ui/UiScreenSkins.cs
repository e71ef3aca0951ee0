/*
 * Runs the skins screen, which builds one UiSkinCard per owned skin, plus at most one card for an
 * unbought skin sold through the purchaser. The cards are laid out in pages of four on a
 * placeholder grid. Pages change through the arrow buttons, a horizontal touch swipe in Update, or
 * controller focus moving off the edge card. SetPage places the current page's cards on the grid,
 * pushes the other pages 1500 units sideways and slides the container in. Cards and the purchaser
 * event subscription are created in ScreenActivation and torn down in ScreenDeactivation.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiScreenSkins : UiScreen
{
    public UiPlaceholderGrid grid;
    public GameObject cardPrefab;
    public Transform cardContainer;
    public GameObject arrowRight;
    public GameObject arrowLeft;
    public TweenPosition tween;

    /// <summary>
    /// Cards in display order. The list is rebuilt on every activation and set to null on
    /// deactivation.
    /// </summary>
    private List<UiSkinCard> cards;

    private int page;
    /// <summary>
    /// Page shown before the last SetPage call. It sets the slide direction and the offset scheme
    /// used when page 2 is involved.
    /// </summary>
    private int lastPage;

    /// <summary>
    /// Stagger between card show animations, so the fourth card (index 3) starts after 0.3 s.
    /// </summary>
    private const float shDelay = 0.1f;

    private Vector3 lastCursorPosition;

    private bool isTouchPressed;

    /// <summary>
    /// Set to true when a touch begins. Set to false once that touch drifts more than 20 px
    /// horizontally.
    /// </summary>
    public bool isButtonInteractable
    {
        get;
        private set;
    }

    protected override void ScreenActivation()
    {
        page = 0;
        lastPage = 0;
        isButtonInteractable = true;

        // The list is recreated here because ScreenDeactivation sets it to null.
        cards = new List<UiSkinCard>();

        grid.Clear(true);

        for (int i = 0; i < SkinPreferences.Instance.settings.Count; ++i)
        {
            SkinPreferences.SkinType _skinType = SkinPreferences.Instance.settings[i].type;

            // Owned skins come first, in settings order.
            if (SkinPreferences.Instance.Data(_skinType).isBought == 1)
            {
                GameObject _card = Instantiate(cardPrefab, cardContainer);
                _card.transform.localScale = Vector3.one;
                _card.transform.localPosition = Vector3.one;
                cards.Add(_card.GetComponent<UiSkinCard>());
                // Only owned cards get the focus handler, so controller navigation off an unowned
                // card does not turn the page.
                cards[cards.Count - 1].transform.FindChild("Button").GetComponent<UiMoveHandler>().onMoveGameObjectEvent = OnMoveFocusHandler;
                cards[cards.Count - 1].onEquipEvent += OnEquip;
                cards[cards.Count - 1].Activate(_skinType);
                cards[cards.Count - 1].Show(shDelay * (cards.Count - 1), true);
            }
        }

        for (int i = 0; i < CompleteProject.Purchaser.Instance.iapList.Count; ++i)
        {
            CompleteProject.Purchaser.IAPProduct _iap = CompleteProject.Purchaser.Instance.iapList[i];
            // Only the first IAP whose key matches the skin or full-skin key is considered,
            // because of the break below. Its card is added only if that skin is not yet owned.
            if (_iap.key == CompleteProject.Purchaser.Instance.GetSkinKey() || _iap.key == CompleteProject.Purchaser.Instance.GetSkinFullKey())
            {
                SkinPreferences.SkinType _skinType = _iap.skinType;
                if (SkinPreferences.Instance.Data(_skinType).isBought == 0)
                {
                    GameObject _card = Instantiate(cardPrefab, cardContainer);
                    _card.transform.localScale = Vector3.one;
                    _card.transform.localPosition = Vector3.one;
                    cards.Add(_card.GetComponent<UiSkinCard>());
                    cards[cards.Count - 1].onEquipEvent += OnEquip;
                    cards[cards.Count - 1].Activate(_skinType);
                    cards[cards.Count - 1].Show(shDelay * (cards.Count - 1), true);
                }
                break;
            }
        }

        SetPage(0, true);

        // Paired with the unsubscribe in ScreenDeactivation. A skin change rebuilds the screen by
        // reopening it.
        CompleteProject.Purchaser.Instance.onChangeSkinsEvent += OnChangeSkins;
    }

    protected override void ScreenDeactivation()
    {
        grid.Clear(true);

        CompleteProject.Purchaser.Instance.onChangeSkinsEvent -= OnChangeSkins;

        for (int i = 0; i < cards.Count; ++i)
        {
            Destroy(cards[i].gameObject);
        }

        cards = null;
    }

    private void Update()
    {
        // Touch swiping is handled only while the controller is not in use.
        if (!Controller.Instance.IsEnabled)
        {
            if (Input.touchCount > 0)
            {
                var touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    isTouchPressed = true;
                    lastCursorPosition = Input.GetTouch(0).position;
                    isButtonInteractable = true;
                }
            }

            if (Input.touchCount > 0 && isTouchPressed)
            {
                // A horizontal drift over 20 px marks the touch as a drag rather than a tap.
                if (lastCursorPosition.x - Input.GetTouch(0).position.x < -20f || lastCursorPosition.x - Input.GetTouch(0).position.x > 20f)
                {
                    isButtonInteractable = false;
                }
            }

            if (Input.touchCount > 0 && isTouchPressed)
            {
                var _touch = Input.GetTouch(0);

                if (_touch.phase == TouchPhase.Ended)
                {
                    isTouchPressed = false;

                    // A negative start-minus-end value means the finger moved right, which goes to
                    // the previous page. For example, starting at x=500 and ending at 650 gives
                    // -150, which turns left. Moves within 100 px do nothing.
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

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonBack();
    }

    public override void GoBack()
    {
        ExecuteButtonBack();
    }

    /// <summary>
    /// Cards with indices 4·page to 4·page+3 go on the grid. Every other block of four is moved
    /// 1500 units to the left for earlier pages or to the right for later ones. Example with 10
    /// cards on page 1: cards 0–3 are offset -1500, cards 4–7 are placed on the grid, and cards 8–9
    /// are offset +1500.
    /// </summary>
    private void SetPage(int page, bool instant)
    {
        this.page = page;

        grid.Clear(false);

        List<RectTransform> _additionalGridItems = new List<RectTransform>();

        int _gridCount = 0;
        int _multiplyCount = 0;
        int _extraMultiply = 0;

        // When page 2 is involved, the counter starts at 3 and counts down, giving -3000 for page
        // 0 and -1500 for page 1. Otherwise it counts up from 0.
        if (lastPage == 2 || page == 2)
        {
            _multiplyCount = 3;
        }

        for (int i = 0; i < cards.Count; ++i)
        {
            if (i < 4 * (page + 1) && i >= 4 * page)
            {
                grid.Add(cards[i].GetComponent<RectTransform>());

                // The grid's current page is laid out once it holds four items or the last card
                // has been added.
                if (grid.GetRTItems().Count == 4 || cards.Count - 1 == i)
                {
                    grid.RepositionAll();
                    ++_gridCount;
                }
            }
            else
            {
                _additionalGridItems.Add(cards[i].GetComponent<RectTransform>());

                if (_additionalGridItems.Count == 4 || cards.Count - 1 == i)
                {
                    if (_gridCount < page)
                    {
                        if (lastPage == 2 || page == 2)
                        {
                            --_multiplyCount;
                        }
                        else
                        {
                            ++_multiplyCount;
                        }
                        grid.Reposition(_additionalGridItems, new Vector2(-1500 * _multiplyCount, 0f));
                    }
                    else
                    {
                        ++_extraMultiply;
                        grid.Reposition(_additionalGridItems, new Vector2(1500 * _extraMultiply, 0f));
                    }

                    _additionalGridItems.Clear();
                    ++_gridCount;
                }
            }
        }

        // Going back slides the container in from the left, and going forward slides it in from
        // the right.
        if (lastPage > page)
        {
            tween.from = new Vector3(-1500f, 0f, 0f);
        }
        else
        {
            tween.from = new Vector3(1500f, 0f, 0f);
        }

        tween.to = new Vector3(0f, 0f, 0f);

        // With four or fewer cards everything fits on one page and both arrows are hidden.
        if (cards.Count <= 4)
        {
            arrowRight.SetActive(false);
            arrowLeft.SetActive(false);
        }
        else if (page == 0)
        {
            arrowRight.SetActive(true);
            arrowLeft.SetActive(false);
        }
        else if (page == 1)
        {
            arrowRight.SetActive(false);
            arrowLeft.SetActive(true);
        }

        // Instant placement snaps the tween to its end with no sound, which is used for the
        // initial page on activation.
        if (instant)
        {
            tween.ResetToEnd();
        }
        else
        {
            tween.ResetToStart();
            tween.PlayForward();
            AudioManager.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0f, 0f);
        }

        lastPage = page;
    }

    public void ExecuteButtonArrowRight()
    {
        // The right arrow advances only while page+1 is below 2, so it stops at page 1.
        if (cards.Count > 4)
        {
            if (page + 1 < 2)
            {
                ++page;
                SetPage(page, false);
            }

            AudioManager.Instance.PlayUiClick();
        }
    }

    public void ExecuteButtonArrowLeft()
    {
        if (page - 1 >= 0)
        {
            --page;
            SetPage(page, false);
        }

        AudioManager.Instance.PlayUiClick();
    }

    public void ExecuteButtonBack()
    {
        UiManager.Instance.SwitchToScreen(UiManager.Screens.Characters, 0.3f);
        AudioManager.Instance.PlayUiClick();
    }

    private void OnEquip()
    {
        // Equipping one skin changes the look of the others, so every card refreshes its visual.
        for (int i = 0; i < cards.Count; ++i)
        {
            cards[i].SetVisual();
        }
    }

    private void OnChangeSkins()
    {
        UiManager.Instance.SwitchToScreen(UiManager.Screens.Skins, 0.3f);
    }

    private void OnMoveFocusHandler(AxisEventData data, GameObject go)
    {
        // Finds the index of the card whose GameObject equals go, or keeps 0 if there is no match.
        int _button = 0;
        for (int i = 0; i < cards.Count; ++i)
        {
            if (cards[i].gameObject == go)
            {
                _button = i;
            }
        }

        switch (Functions.GetScreenOrientation())
        {
            // In landscape the last card of a row (index 3 or 7) turns the page right, and the
            // first card of the next page (index 4 or 8) turns it left.
            case Functions.ScreenOrientationType.Landscape:
                if (data.moveDir == MoveDirection.Right)
                {
                    if (_button == 3 || _button == 7)
                    {
                        ExecuteButtonArrowRight();
                    }
                }
                else if (data.moveDir == MoveDirection.Left)
                {
                    if (_button == 4 || _button == 8)
                    {
                        ExecuteButtonArrowLeft();
                    }
                }
                break;
            case Functions.ScreenOrientationType.Portrait:
                if (data.moveDir == MoveDirection.Right)
                {
                    // In portrait, cards at odd indices sit in the right column and cards at even
                    // indices in the left column. Moving off either edge turns the page.
                    if ((_button - 1) % 2 == 0)
                    {
                        ExecuteButtonArrowRight();
                    }
                }
                else if (data.moveDir == MoveDirection.Left)
                {
                    if (_button % 2 == 0)
                    {
                        ExecuteButtonArrowLeft();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// These editor context menu actions mark a skin as bought and equip it.
    /// </summary>
    [ContextMenu("BuyItem1")]
    public void DebugBuyItem1()
    {
        var _data = SkinPreferences.Instance.Data(SkinPreferences.SkinType.Beefeater);
        _data.isBought = 1;
        SkinPreferences.Instance.Equip(SkinPreferences.SkinType.Beefeater);
    }

    [ContextMenu("BuyItem2")]
    public void DebugBuyItem2()
    {
        var _data = SkinPreferences.Instance.Data(SkinPreferences.SkinType.Stig);
        _data.isBought = 1;
        SkinPreferences.Instance.Equip(SkinPreferences.SkinType.Stig);
    }

    [ContextMenu("BuyItem3")]
    public void DebugBuyItem3()
    {
        var _data = SkinPreferences.Instance.Data(SkinPreferences.SkinType.Pilot);
        _data.isBought = 1;
        SkinPreferences.Instance.Equip(SkinPreferences.SkinType.Pilot);
    }
}
