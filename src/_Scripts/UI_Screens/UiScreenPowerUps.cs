/*
 * Builds and pages a horizontal carousel of power-up cards. On first activation it creates one
 * card for each power-up that PowerUpManager reports as existing, checking ids 0 to 10. Every
 * activation then orders those ids by their data index, highest first, and fills the cards in that
 * order. SetPage places the cards in three blocks of four, spaced 1500 units apart, puts the
 * current block into the placeholder grid and aims the container tween at that block. Arrow
 * buttons, horizontal touch swipes and controller focus moves off the edge of a block all change
 * page through ExecuteButtonArrowLeft and ExecuteButtonArrowRight.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiScreenPowerUps : UiScreen
{
    public UiPlaceholderGrid grid;
    public TweenPosition tween;
    public GameObject arrowRight;
    public GameObject arrowLeft;
    public GameObject prefab;
    public Transform container;

    /// <summary>
    /// Card components and their RectTransforms are added in the same order, so index i names the
    /// same card in both lists. They are built on the first activation only and reused afterwards.
    /// </summary>
    private List<UiSubPowerUp> powerUps;
    private List<RectTransform> powerUpsRT;

    public bool isLoaded { get; private set; }
    /// <summary>
    /// Set false when a touch drags more than 20 units sideways, and true again on each new touch
    /// and on activation.
    /// </summary>
    public bool isButtonInteractable { get; private set; }

    /// <summary>
    /// Touch position where the current press began; swipe distances are measured from it along x
    /// only.
    /// </summary>
    private Vector3 lastCursorPosition;
    private bool isTouchPressed;

    private bool isCoinsPage;

    /// <summary>
    /// Page shown before the latest SetPage call; it decides where the page 1 slide starts.
    /// </summary>
    private int lastPage;
    private int page;

    /// <summary>
    /// Card button that held focus before ClearFocus or SelectFocusOnScreen moved focus away;
    /// SelectFocusOnScreen returns to it while it is still interactable.
    /// </summary>
    private GameObject lastFocus;

    protected override void ScreenActivation()
    {
        lastPage = 0;
        page = 0;

        // Cards are created only once. Later activations reuse them, so the card count is fixed by
        // the power-ups that existed at first activation.
        if(powerUps == null)
        {
            powerUps = new List<UiSubPowerUp>();
            powerUpsRT = new List<RectTransform>();

            // Ids 0 to 10 are tried as PowerUp values. Each id with level-0 data gets a card, in
            // id order, and every card reports focus moves to OnMoveFocusEvent.
            for (int i = 0; i < 11; i++)
            {
                print(Singleton<PowerUpManager>.Instance.IsPowerUpExist((PowerUp)i, 0) + " " + ((PowerUp)i));
                if (Singleton<PowerUpManager>.Instance.IsPowerUpExist((PowerUp)i, 0))
                {
                    GameObject card = Instantiate(prefab, container);
                    card.transform.localScale = Vector3.one;
                    card.transform.localPosition = Vector3.one;
                    powerUps.Add(card.GetComponent<UiSubPowerUp>());
                    powerUpsRT.Add(card.GetComponent<RectTransform>());

                    powerUps[powerUps.Count - 1].onMoveFocusEvent = OnMoveFocusEvent;
                }
            }
        }

        List<int> powerupList = new List<int>();

        // Uses the same existence test as the card loop, so powerupList has one id per card while
        // the set of existing power-ups is unchanged.
        for (var i = 0; i < 11; i++)
        {
            if (Singleton<PowerUpManager>.Instance.IsPowerUpExist((PowerUp)i, 0))
            {
                powerupList.Add(i);
            }
        }

        int[] powerUpIds = powerupList.ToArray();
        // Sorts ids in ascending order of their data index. Example: ids 2, 5, 7 with indexes 3,
        // 1, 2 sort to 5, 7, 2.
        Array.Sort(powerUpIds, (a, b) =>
        {
            SL_PowerUps data_a = Singleton<PowerUpManager>.Instance.GetPowerUpData((PowerUp)a);
            return data_a.index.CompareTo(Singleton<PowerUpManager>.Instance.GetPowerUpData((PowerUp)b).index);
        });

        for (int j = 0; j < powerUpIds.Length; j++)
        {
            print("powerup:" + (PowerUp)powerUpIds[j] + " level:" + Singleton<PowerUpManager>.Instance.GetPowerUpData((PowerUp)powerUpIds[j]).index);
        }

        int v = 0;
        // Walks the sorted ids from the end, so card 0 gets the highest index. In the example
        // above, cards 0, 1, 2 get ids 2, 7, 5. Each card also receives its index and the last
        // position of that power-up's list (Count - 1).
        for (int i = powerUpIds.Length - 1; i >= 0; i--)
        {
            powerUps[v].InitPowerUp((PowerUp)powerUpIds[i], Singleton<PowerUpManager>.Instance.GetPowerUpData((PowerUp)powerUpIds[i]).index, Singleton<PowerUpManager>.Instance.GetList((PowerUp)powerUpIds[i]).Count - 1);

            powerUps[v].SetRewardVisible();
                
            v++;
        }
        
        // Rewinds the tween before SetPage(0, true) sets its end and jumps there.
        tween.ResetToStart();



        // just show for the first 4
        for (int i = 0; i < 4; i++)
        { 
            // SetPage clears the grid and refills it straight after, so page 0's set replaces
            // these four adds.
            grid.Add(powerUps[i].GetComponent<RectTransform>());
            powerUps[i].gameObject.SetActive(true);
        }

        SetPage(0, true);

        isButtonInteractable = true;
    }

    protected override void ScreenDeactivation()
    {
        // Empties the grid so the next activation starts without placeholders.
        grid.Clear(false);
    }

    void Update()
    {
        // Touch swipes are read only while the controller is not enabled.
        if (!Singleton<Controller>.Instance.IsEnabled)
        {
            //Press
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    isTouchPressed = true;
                    lastCursorPosition = Input.GetTouch(0).position;

                    // Every new touch makes buttons usable again until it drags too far.
                    isButtonInteractable = true;
                }
            }

            if (Input.touchCount > 0 && isTouchPressed)
            {
                // A sideways drag of more than 20 units in either direction marks the press as a
                // swipe rather than a tap.
                if (lastCursorPosition.x - Input.GetTouch(0).position.x < -20 ||
                    lastCursorPosition.x - Input.GetTouch(0).position.x > 20)
                {
                    isButtonInteractable = false;
                }
            }

            if (Input.touchCount > 0 && isTouchPressed)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Ended)
                {
                    isTouchPressed = false;

                    // The delta is start x minus release x. Example: start 300 and release 450
                    // gives -150, a rightward swipe, which goes to the previous page. Start 450
                    // and release 300 gives 150, which goes to the next page. Drags between -100
                    // and 100 change no page.
                    if (lastCursorPosition.x - Input.GetTouch(0).position.x < -100)
                    {
                        ExecuteButtonArrowLeft();
                    }
                    else if (lastCursorPosition.x - Input.GetTouch(0).position.x > 100)
                    {
                        ExecuteButtonArrowRight();
                    }
                }
            }
        }
    }

    public override void DebugOnInputKeySpace()
    {
    }

    /// <summary>
    /// Waits delay seconds and then chooses focus; SelectFocusOnScreen(float) starts this wait.
    /// </summary>
    private IEnumerator IE_SelectFocusOnScreen(float delay)
    {
        yield return new WaitForSeconds(delay);
        SelectFocusOnScreen();
    }
    public void SelectFocusOnScreen(float delay)
    {
        StartCoroutine(IE_SelectFocusOnScreen(delay));
    }
    public override void SelectFocusOnScreen()
    {
        // First tries to return to lastFocus, if it is still an interactable card button.
        bool isFocused = false;

        for (int i = 0; i < powerUps.Count; i++)
        {
            if (powerUps[i].button != null && lastFocus == powerUps[i].button.gameObject && powerUps[i].button.interactable)
            {
                isFocused = true;
                Controller.SelectedGameObject = lastFocus;
                break;
            }
        }

        // Otherwise it focuses the first card with an interactable button and saves the
        // controller's last selection as lastFocus.
        if (!isFocused)
        {
            for (int i = 0; i < powerUps.Count; i++)
            {
                if (powerUps[i].button != null && powerUps[i].button.interactable)
                {
                    lastFocus = Controller.LastSelectedGameObject;
                    Controller.SelectedGameObject = powerUps[i].button.gameObject;
                    break;
                }
            }
        }
    }
    public void ClearFocus()
    {
        // Saves the current selection so SelectFocusOnScreen can restore it later.
        lastFocus = Controller.LastSelectedGameObject;
        Controller.ClearFocus();
    }

    private void OnMoveFocusEvent(AxisEventData data, GameObject fromObject)
    {
        // A sender that is not found among the cards is treated as index 0.
        int index = 0;
        for(int i = 0; i < powerUps.Count; i++)
        {
            if(powerUps[i].gameObject == fromObject)
            {
                index = i;
                break;
            }
        }

        // Only moves off an edge card change page. In landscape, Right from 3 or 7 (last card of
        // pages 0 and 1) and Left from 4 or 8 (first card of pages 1 and 2). In portrait, Right
        // from 1, 3, 5, 7 and Left from 4, 6, 8, 10. Any other orientation throws.
        switch (Functions.GetScreenOrientation())
        {
            case Functions.ScreenOrientationType.Landscape:
                {
                    if (data.moveDir == MoveDirection.Right)
                    {
                        switch (index)
                        {
                            case 3:
                            case 7:
                                {
                                    ExecuteButtonArrowRight();
                                }
                                break;
                        }
                    }
                    else if (data.moveDir == MoveDirection.Left)
                    {
                        switch (index)
                        {
                            case 4:
                            case 8:
                                {
                                    ExecuteButtonArrowLeft();
                                }
                                break;
                        }
                    }
                }
                break;
            case Functions.ScreenOrientationType.Portrait:
                {
                    if (data.moveDir == MoveDirection.Right)
                    {
                        switch (index)
                        {
                            case 1:
                            case 3:
                            case 5:
                            case 7:
                                {
                                    ExecuteButtonArrowRight();

                                }
                                break;
                        }
                    }
                    else if (data.moveDir == MoveDirection.Left)
                    {
                        switch (index)
                        {
                            case 4:
                            case 6:
                            case 8:
                            case 10:
                                {
                                    ExecuteButtonArrowLeft();
                                }
                                break;
                        }
                    }
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    //Objects belongs to a page.
    private void SetPage(int page, bool instant)
    {
        // Cards 0-3 sit at offset 0, 4-7 at 1500, and 8 plus up to three more at 3000. The current
        // block goes into the grid and is laid out at its offset; the other blocks are only
        // positioned. The tween's target is the negative of the current block's offset.
        this.page = page;

        // Clearing first leaves the grid holding only the current page's cards.
        grid.Clear(false);

        if (page == 0)
        {
            List<RectTransform> list1 = new List<RectTransform>();
            List<RectTransform> list2 = new List<RectTransform>();

            // Cards 0 to 8 are indexed without a count check, so SetPage expects at least nine
            // cards. Cards 9 to 11 are added only when present.
            grid.Add(powerUpsRT[0]);
            grid.Add(powerUpsRT[1]);
            grid.Add(powerUpsRT[2]);
            grid.Add(powerUpsRT[3]);

            grid.RepositionAll();

            list1.Add(powerUpsRT[4]);
            list1.Add(powerUpsRT[5]);
            list1.Add(powerUpsRT[6]);
            list1.Add(powerUpsRT[7]);

            grid.Reposition(list1, new Vector2(1500, 0));

            list2.Add(powerUpsRT[8]);
            if (powerUpsRT.Count >= 10)
                list2.Add(powerUpsRT[9]);

            if (powerUpsRT.Count >= 11)
                list2.Add(powerUpsRT[10]);

            if (powerUpsRT.Count >= 12)
                list2.Add(powerUpsRT[11]);

            grid.Reposition(list2, new Vector2(3000, 0));

            // Page 0 is entered instantly or from page 1, so its slide starts at -1500.
            tween.from = new Vector3(-1500, 0, 0);
            tween.to = new Vector3(0, 0, 0);

            arrowRight.SetActive(true);
            arrowLeft.SetActive(false);
        }
        else if (page == 1)
        {
            List<RectTransform> list1 = new List<RectTransform>();
            List<RectTransform> list2 = new List<RectTransform>();

            list1.Add(powerUpsRT[0]);
            list1.Add(powerUpsRT[1]);
            list1.Add(powerUpsRT[2]);
            list1.Add(powerUpsRT[3]);

            grid.Reposition(list1, new Vector2(0, 0));

            grid.Add(powerUpsRT[4]);
            grid.Add(powerUpsRT[5]);
            grid.Add(powerUpsRT[6]);
            grid.Add(powerUpsRT[7]);

            grid.RepositionAll(new Vector2(1500, 0));

            list2.Add(powerUpsRT[8]);
            if (powerUpsRT.Count >= 10)
                list2.Add(powerUpsRT[9]);

            if (powerUpsRT.Count >= 11)
                list2.Add(powerUpsRT[10]);

            if (powerUpsRT.Count >= 12)
                list2.Add(powerUpsRT[11]);

            grid.Reposition(list2, new Vector2(3000, 0));

            // Page 1 can be reached from either side, so the slide starts at the previous page's
            // position. When lastPage is 1, from keeps its old value.
            if (lastPage == 0)
                tween.from = new Vector3(0, 0, 0);
            else if (lastPage == 2)
                tween.from = new Vector3(-3000, 0, 0);

            tween.to = new Vector3(-1500, 0, 0);

            arrowRight.SetActive(true);
            arrowLeft.SetActive(true);
        }
        else if (page == 2)
        {
            List<RectTransform> list1 = new List<RectTransform>();
            List<RectTransform> list2 = new List<RectTransform>();

            list1.Add(powerUpsRT[0]);
            list1.Add(powerUpsRT[1]);
            list1.Add(powerUpsRT[2]);
            list1.Add(powerUpsRT[3]);

            grid.Reposition(list1, new Vector2(0, 0));

            list2.Add(powerUpsRT[4]);
            list2.Add(powerUpsRT[5]);
            list2.Add(powerUpsRT[6]);
            list2.Add(powerUpsRT[7]);

            grid.Reposition(list2, new Vector2(1500, 0));

            grid.Add(powerUpsRT[8]);
            if (powerUpsRT.Count >= 10)
                grid.Add(powerUpsRT[9]);

            if (powerUpsRT.Count >= 11)
                grid.Add(powerUpsRT[10]);

            if (powerUpsRT.Count >= 12)
                grid.Add(powerUpsRT[11]);

            grid.RepositionAll(new Vector2(3000, 0));

            // Page 2 is entered only from page 1, so its slide starts at -1500.
            tween.from = new Vector3(-1500, 0, 0);
            tween.to = new Vector3(-3000, 0, 0);

            arrowRight.SetActive(false);
            arrowLeft.SetActive(true);
        }

        // Instant calls jump straight to the tween's end; otherwise the slide plays forward with a
        // sound.
        if (instant)
        {

            tween.ResetToEnd();
        }
        else
        {
            tween.PlayForward();
            Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.Slide, 0f, 0f);
        }

        // Stored after the layout so the next call knows which side it came from.
        lastPage = page;
    }

    public void ExecuteButtonArrowRight()
    {
        // page stays within 0 to 2. At the last page nothing moves, but the click still plays.
        if (page + 1 < 3)
        {
            page++;
            SetPage(page, false);
        }

        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonArrowLeft()
    {
        // Applies the same bound at page 0.
        if (page - 1 >= 0)
        {
            page--;
            SetPage(page, false);
        }

        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonHome()
    {
        // Home and GoBack both lead to the Storage screen.
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Storage, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public override void GoBack()
    {
        ExecuteButtonHome();
    }
}
