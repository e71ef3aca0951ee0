/*
 * Keeps every bomb in the scene paired with a pooled on-screen timer widget through seven parallel
 * lists, where index i in each list refers to the same bomb. AddBomb and RemoveBomb grow and
 * shrink all seven lists together, and every other method reads them by shared index. Each frame,
 * Update does several jobs in order. It places each active bomb's widget over the bomb's screen
 * position and keeps it on screen and clear of the consumable limiter. It turns the widget's arrow
 * toward the screen edge it was pushed against, marks the closest undefused current-level bomb as
 * the highscore target, and starts the short-time warning. Finally it caps how many timers ahead
 * of the player are shown. The lists and cached references exist only if Awake finds a
 * GameSettings-tagged object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class BombManager : Singleton<BombManager>
{
    [HideInInspector]
    public List<GameObject> bombGoList;//all bombs in current scene
    [HideInInspector]
    public List<BaseBomb> bombList;//all bombs in current scene
    [HideInInspector]
    public List<Transform> bombTimerTransformList;//canvas panels for all bombs
    [HideInInspector]
    public List<Text> bombTimerTextList;//canvas texts for all bombs
    [HideInInspector]
    public List<RectTransform> bombTimerRTList;
    [HideInInspector]
    public List<Transform> arrowList;
    [HideInInspector]
    public List<Image> bombProgress;
    /// <summary>
    /// Reset to false at the start of every Update and set to true if any active bomb is currently
    /// defusing.
    /// </summary>
    public bool isDefusing { get; set; }
    public RectTransform testArrow;

    RectTransform menuCanvasRT;
    Camera mainCamera;

    /// <summary>
    /// Canvas element that timer widgets are pushed away from by ObjectLimiter, cached along with
    /// its Transform.
    /// </summary>
    RectTransform consumableLimiter;
    Transform consumableLimiterTransform;

    Transform playerTransform;

    void Awake()
    {
        // Without a GameSettings object nothing is created here, so the lists stay null; only
        // ClearAllBombs checks for that.
        if (GameObject.FindWithTag("GameSettings") != null)
        {
            bombGoList = new List<GameObject>();
            bombTimerTextList = new List<Text>();
            bombList = new List<BaseBomb>();
            bombTimerTransformList = new List<Transform>();
            bombTimerRTList = new List<RectTransform>();
            arrowList = new List<Transform>();
            menuCanvasRT = Singleton<UiManager>.Instance.canvasRectTransform;

            bombProgress = new List<Image>();

            mainCamera = Camera.main;
            playerTransform = Singleton<GameMaster>.Instance.player.playerPos;
            consumableLimiter = Singleton<UiManager>.Instance.screenGame.consumableLimiter;
            consumableLimiterTransform = consumableLimiter.transform;
        }
    }

    /// <summary>
    /// Empties all seven lists together so they stay the same length. Pooled widgets are neither
    /// released nor destroyed here, unlike in RemoveBomb and ClearAllBombs.
    /// </summary>
    public void Restart()
    {
        bombGoList.Clear();
        bombTimerTextList.Clear();
        bombList.Clear();
        bombTimerTransformList.Clear();
        bombTimerRTList.Clear();
        arrowList.Clear();
        bombProgress.Clear();
    }

    /// <summary>
    /// Runs three passes over the same indices. The first gathers the lowest timer, the closest
    /// highscore candidate and the defusing state while placing widgets. The second moves the
    /// highscore marker once the winner is known. The third decides which timers are visible.
    /// </summary>
    public void Update()
    {
        //Display timer info
        float minTimer = 3000f;
        int minTimerId = -1;
        isDefusing = false;
        int standardBombsCounter = 0;
        // Sentinel distance: a bomb must be closer than 10000 units to the player to be picked as
        // the highscore bomb.
        float highscoreBomb = 10000f;
        int highscoreBombId = -1;

        for(int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i] != null && bombList[i].active)
            {  
                //if disabled by emp
                if(bombList[i].isDisabledByEmp)
                {
                    // An EMP-disabled widget sits 100 canvas units above its bomb with an
                    // unrotated arrow. Its text and progress are not rewritten here, so they keep
                    // what the disable methods set.
                    bombTimerRTList[i].anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT, bombList[i].mTransform.position) + new Vector2(0, 100f);
                    arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }
                else
                {
                    if(bombList[i].defusing)
                    {
                        // While the bomb is defusing, the widget is raised to 160 units above the
                        // bomb instead of 100.
                        bombTimerRTList[i].anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT, bombList[i].mTransform.position) + new Vector2(0, 160f);
                    }
                    else
                    {
                        bombTimerRTList[i].anchoredPosition = Functions.WorldToCanvas(mainCamera, menuCanvasRT, bombList[i].mTransform.position) + new Vector2(0, 100f);
                    }


                    // The returned vector is matched against the eight unit directions below. Any
                    // other value, for example (0,0), leaves the arrow at zero rotation.
                    Vector2 orientation = Functions.ScreenEdgeLimiter(menuCanvasRT.sizeDelta.x, menuCanvasRT.sizeDelta.y, bombTimerRTList[i], -80f);
                    // Runs after edge limiting, so a widget that overlaps the limiter is moved
                    // left of it even if that undoes the edge placement on x.
                    bombTimerRTList[i].anchoredPosition = ObjectLimiter(bombTimerRTList[i], consumableLimiter, consumableLimiterTransform);

                    // Each direction maps to a fixed z angle. For example, (1,0) gives 90, (0,1)
                    // gives 180, (-1,-1) gives 315 and (1,1) gives 135.
                    if(orientation == new Vector2(1, 0))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 90f));
                    }
                    else if (orientation == new Vector2(-1, 0))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, -90f));
                    }
                    else if (orientation == new Vector2(0, 1))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 180f));
                    }
                    else if (orientation == new Vector2(0, -1))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    else if (orientation == new Vector2(-1, -1))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 315f));
                    }
                    else if (orientation == new Vector2(1, -1))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 45f));
                    }
                    else if (orientation == new Vector2(1, 1))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 135f));
                    }
                    else if (orientation == new Vector2(-1, 1))
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 225f));
                    }
                    else
                    {
                        arrowList[i].localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    //Show bomb timer
                    bombTimerTextList[i].text = bombList[i].timeLabel;
                    //Show defuse progress
                    bombProgress[i].fillAmount = bombList[i].defusingProgress;
                }
                //is bomb defusing
                if (bombList[i].defusing)
                {
                    isDefusing = true;
                }

                if(!bombList[i].wasDefused)
                {
                    standardBombsCounter++;
                }

                // Picks the nearest bomb by straight-line distance among undefused bombs in the
                // current level, and only while highscores are shown. For example, with bombs at
                // 12 and 30 units from the player, the one at 12 wins.
                if(bombList[i].isInCurrentLevel && Singleton<GameMaster>.Instance.shouldShowHighscore && !bombList[i].wasDefused)
                {
                    float distance = Vector3.Distance(bombList[i].mTransform.position, Singleton<GameMaster>.Instance.player.playerPos.position);
                    if (distance < highscoreBomb)
                    {
                        highscoreBomb = distance;
                        highscoreBombId = i;
                    }
                }

                //check bomb timer for alert
                if (bombList[i].type == BaseBomb.Type.Normal)
                {
                    // The check compares against the lowest timer seen so far in index order. With
                    // timers [5, 8], index 0 becomes the minimum and can start its alert, but
                    // index 1 fails 8 < 5 and gets no alert in this pass.
                    if (bombList[i].timer < minTimer && bombList[i].active && !bombList[i].wasDefused)
                    {
                        minTimer = bombList[i].timer;
                        minTimerId = i;
                        //enable shine animation when time is short
                        if (bombList[i].timer < 10 && !bombList[i].isShortTimeAlertActive)
                        {
                            // The flag makes the warning play once per alert. CheckTimerAlert
                            // clears it again once the timer is back at or above 10.
                            bombList[i].isShortTimeAlertActive = true;
                            Singleton<UiManager>.Instance.screenGame.empWarning.PlayForward();
                            bombTimerTransformList[i].GetComponent<UiBombTimer>().PlayWarning();

                            // The integer Random.Range excludes its upper bound, so rnd is 0 to
                            // 14. Only 0 to 3 play a voice line, which is a 4 in 15 chance.
                            int rnd = UnityEngine.Random.Range(0, 15);
                            if(rnd == 0)
                            {
                                Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Waiting, 3.0f);
                            }
                            else if(rnd == 1)
                            {
                                Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Waiting2, 3.0f);
                            }
                            else if (rnd == 2)
                            {
                                Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Waiting3, 3.0f);
                            }
                            else if (rnd == 3)
                            {
                                Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Waiting5, 3.0f);
                            }
                        }

                    }
                }
            }
        }

        // The second pass runs only after the first pass has finished choosing highscoreBombId, so
        // exactly the winner is promoted and any previous holder is demoted.
        for(int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i] != null && bombList[i].active)
            {
                //Turn off highscore marker for all bombs that are not the highest one
                if (highscoreBombId != i && bombList[i].isHighscoreBomb)
                {
                    bombTimerTransformList[i].GetComponent<UiBombTimer>().Init(UiBombTimer.Type.Normal);
                    bombList[i].isHighscoreBomb = false;
                }

                // An EMP-disabled bomb can still be chosen as highscoreBombId, but it is not given
                // the highscore look.
                if (!bombList[i].isDisabledByEmp && highscoreBombId == i && !bombList[i].isHighscoreBomb)
                {
                    bombTimerTransformList[i].GetComponent<UiBombTimer>().Init(UiBombTimer.Type.Highscore);
                    bombList[i].isHighscoreBomb = true;
                }
            }
        }

        // The visibility pass is skipped while the game is paused, so widgets keep their current
        // visibility.
        if (bombList != null && !GameStateManager.isPaused)
        {
            int showTimerBombsCounter = 0;
            // Indices are sorted instead of the lists themselves, which keeps the seven parallel
            // lists aligned.
            int[] bombListIdInSortOrder = new int[bombList.Count];
            for (int i = 0; i < bombListIdInSortOrder.Length; i++)
            {
                bombListIdInSortOrder[i] = i;
            }

            // Sorts by world z, smallest first, so the bombs nearest in z beyond the player are
            // counted first.
            Array.Sort(bombListIdInSortOrder, (a, b) => bombList[a].mTransform.position.z.CompareTo(bombList[b].mTransform.position.z));

            for (int i = 0; i < bombList.Count; i++)
            {
                var id = bombListIdInSortOrder[i];
                if (bombList[id].active && bombList[id].isInCurrentLevel && bombList[id].canBeVisibleTimer)
                {
                    // Bombs at or behind the player's z are always shown. Beyond the player, only
                    // the first four in z order are shown. For example, with the player at z=0 and
                    // bombs at 5, 10, 15, 20 and 25, the bomb at 25 is hidden.
                    if (bombList[id].mTransform.position.z <= playerTransform.position.z)
                    {
                        if (!bombList[id].isTimerVisible)
                        {
                            bombTimerTransformList[id].gameObject.SetActive(true);
                            bombList[id].isTimerVisible = true;
                            print("BombTimer:" + bombList[id].mTransform.name + " Visibility:True");
                        }
                    }
                    else
                    {
                        if (showTimerBombsCounter < 4)
                        {
                            showTimerBombsCounter++;
                            if (!bombList[id].isTimerVisible)
                            {
                                bombTimerTransformList[id].gameObject.SetActive(true);
                                bombList[id].isTimerVisible = true;
                                print("BombTimer:" + bombList[id].mTransform.name + " Visibility:True");
                            }
                        }
                        else
                        {
                            if (bombList[id].isTimerVisible)
                            {
                                bombTimerTransformList[id].gameObject.SetActive(false);
                                bombList[id].isTimerVisible = false;
                                print("BombTimer:" + bombList[id].mTransform.name + " Visibility:False");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds two rects and tests them for overlap. The limiter rect uses the limiter's size and
    /// sits at its local position shifted down by 0.75 of its height; the object rect uses the
    /// object's anchored position and size. On overlap only x changes: with the limiter at x=500
    /// and 200 wide and the object 100 wide, the new x is 500-100-50=350 and y is kept.
    /// </summary>
    public Vector2 ObjectLimiter(RectTransform screenObject, RectTransform objectLimiter, Transform objectLimiterTransform)
    {
        //if this object overlaps limiter canvas element, return only x position of limiter
        Rect rectangle1 = new Rect(new Vector2(objectLimiterTransform.localPosition.x, objectLimiterTransform.localPosition.y - objectLimiter.rect.size.y*0.75f), objectLimiter.rect.size);
        Rect rectangle2 = new Rect(screenObject.anchoredPosition, screenObject.rect.size);

        if (rectangle1.Overlaps(rectangle2))
        {
            float xPos = objectLimiterTransform.localPosition.x - objectLimiter.rect.size.x/2;
            return new Vector2(xPos - screenObject.rect.size.x/2, screenObject.anchoredPosition.y);
        }

        return screenObject.anchoredPosition;
    }

    /// <summary>
    /// Starts the warning on every active Normal bomb not already alerting. It plays neither the
    /// game-screen warning nor a voice line. The flag it sets stops Update from starting the alert
    /// again.
    /// </summary>
    public void AlertOnAllBombs()
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i] != null && bombList[i].active && !bombList[i].isShortTimeAlertActive && bombList[i].type == BaseBomb.Type.Normal)
            {
                bombList[i].isShortTimeAlertActive = true;
                bombTimerTransformList[i].GetComponent<UiBombTimer>().PlayWarning();
            }
        }
    }

    /// <summary>
    /// Ends the alert only for bombs whose timer is now 10 or more, so bombs still under 10 keep
    /// their warning.
    /// </summary>
    public void CheckTimerAlert()
    {
        //turn off animations on all bombs that was in alert state before disable by emp
        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i] != null && bombList[i].active && bombList[i].timer >= 10 && bombList[i].isShortTimeAlertActive && bombList[i].type == BaseBomb.Type.Normal)
            {
                bombList[i].isShortTimeAlertActive = false;
                bombTimerTransformList[i].GetComponent<UiBombTimer>().Reset();
            }
        }
    }

    /// <summary>
    /// Acts only on active bombs whose timer has gone negative. It gives them the same disabled
    /// look as DisableAllBombs: empty text, a cross and an empty progress fill.
    /// </summary>
    public void DisableBombByMalfunction()
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i] != null && bombList[i].active && bombList[i].timer < 0)
            {
                Debug.Log("DisableBombByMalfunction");
                bombList[i].DisableByEmp();
                bombTimerTextList[i].text = String.Empty;
                bombTimerTransformList[i].GetComponent<UiBombTimer>().ActivateCross();
                bombProgress[i].fillAmount = 0;
            }
        }
    }

    public void DisableAllBombs()
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i] != null && bombList[i].active)
            {
                bombList[i].DisableByEmp();
                bombTimerTextList[i].text = String.Empty;
                bombTimerTransformList[i].GetComponent<UiBombTimer>().ActivateCross();
                bombProgress[i].fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Only active Normal bombs count, so a list with only MiniGame bombs, or an empty list, gives
    /// true.
    /// </summary>
    public bool isAllBombsDefused
    {
        get
        {
            for (int i = 0; i < bombList.Count; i++)
            {
                if (!bombList[i].wasDefused && bombList[i].active && bombList[i].type == BaseBomb.Type.Normal)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The bomb is returned to its pool before the search. If it is not in bombGoList, no list
    /// changes. Types other than Normal and MiniGame are ignored entirely.
    /// </summary>
    public void RemoveBomb(GameObject bomb)
    {
        var type = bomb.GetComponent<BaseBomb>().type;
        if(type == BaseBomb.Type.Normal)
        {
            Singleton<ObjectPoolManager>.Instance.bombPool.Release(bomb);

            for (int i = 0; i < bombList.Count; i++)
            {
                // The matching index is removed from all seven lists, and the widget is returned
                // to its pool. The loop then stops at the first match.
                if (bombGoList[i].Equals(bomb))
                {
                    Singleton<UiObjectPoolManager>.Instance.bombTimerPool.Release(bombTimerTransformList[i].gameObject);
                    bombTimerTextList.RemoveAt(i);
                    bombTimerTransformList.RemoveAt(i);
                    bombTimerRTList.RemoveAt(i);
                    arrowList.RemoveAt(i);
                    bombProgress.RemoveAt(i);
                    bombGoList.RemoveAt(i);
                    bombList.RemoveAt(i--);
                    Debug.Log("removing");
                    //break to avoid errors in collection size checker in for loop
                    break;
                }
            }
        }
        else if(type == BaseBomb.Type.MiniGame)
        {
            Singleton<ObjectPoolManager>.Instance.bombMiniGameBonusPool.Release(bomb);

            for (int i = 0; i < bombList.Count; i++)
            {
                if (bombGoList[i].Equals(bomb))
                {
                    Singleton<UiObjectPoolManager>.Instance.bonusBombTimerPool.Release(bombTimerTransformList[i].gameObject);
                    bombTimerTextList.RemoveAt(i);
                    bombTimerTransformList.RemoveAt(i);
                    bombTimerRTList.RemoveAt(i);
                    arrowList.RemoveAt(i);
                    bombProgress.RemoveAt(i);
                    bombGoList.RemoveAt(i);
                    bombList.RemoveAt(i--);
                    Debug.Log("removing");
                    //break to avoid errors in collection size checker in for loop
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Appends to all seven lists in the same call, so the new bomb gets the same index everywhere.
    /// Types other than Normal and MiniGame add nothing.
    /// </summary>
    public void AddBomb(GameObject bomb)
    {
        var type = bomb.GetComponent<BaseBomb>().type;
        //standard bomb
        if (type == BaseBomb.Type.Normal)
        {
            bombGoList.Add(bomb);
            bombList.Add(bomb.GetComponent<BaseBomb>());

            var go = Singleton<UiObjectPoolManager>.Instance.bombTimerPool.Get();
            var t = go.transform;
            bombTimerTransformList.Add(t);
            // The widget prefab must have children named "Text", "Arrow" and "DefuseProgress", or
            // these lookups fail.
            bombTimerTextList.Add(t.FindChild("Text").GetComponent<Text>());
            arrowList.Add(t.FindChild("Arrow"));
            bombProgress.Add(t.FindChild("DefuseProgress").GetComponent<Image>());
            bombTimerRTList.Add(go.GetComponent<RectTransform>());

            t.localScale = Vector3.one;
            t.localPosition = Vector3.zero;
            t.GetComponent<UiBombTimer>().Init(UiBombTimer.Type.Normal, true);
            // Widgets start hidden; Update's visibility pass or RecalculateBombs turns them on
            // later.
            go.SetActive(false);
        }
        //mini game bonus bomb
        else if (type == BaseBomb.Type.MiniGame)
        {
            bombGoList.Add(bomb);
            bombList.Add(bomb.GetComponent<BaseBomb>());

            var go = Singleton<UiObjectPoolManager>.Instance.bonusBombTimerPool.Get();
            var t = go.transform;
            bombTimerTransformList.Add(t);
            bombTimerTextList.Add(t.FindChild("Text").GetComponent<Text>());
            arrowList.Add(t.FindChild("Arrow"));
            bombProgress.Add(t.FindChild("DefuseProgress").GetComponent<Image>());
            bombTimerRTList.Add(go.GetComponent<RectTransform>());

            t.localScale = Vector3.one;
            t.localPosition = Vector3.zero;
            // Bonus widgets are also initialised as Normal, matching the standard branch.
            t.GetComponent<UiBombTimer>().Init(UiBombTimer.Type.Normal, true);
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Every widget is moved to the front of its siblings in ascending timer order, so the last one
    /// moved, with the highest timer, ends up first. With timers [30, 5, 12], the final sibling
    /// order is index 0, then 2, then 1, so the lowest timer comes last and draws on top.
    /// </summary>
    public void SortBombsUi()
    {
        int[] bombListIdInSortOrder = new int[bombList.Count];
        for (int i = 0; i < bombListIdInSortOrder.Length; i++)
        {
            bombListIdInSortOrder[i] = i;
        }

        Array.Sort(bombListIdInSortOrder, (a, b) => bombList[a].timer.CompareTo(bombList[b].timer));

        for (int i = 0; i < bombList.Count; i++)
        {
            bombTimerTransformList[bombListIdInSortOrder[i]].SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Hides only the first matching widget. isTimerVisible is left unchanged, so Update shows the
    /// widget again only after that flag has been cleared.
    /// </summary>
    public void HideBombInfo(BaseBomb bomb)
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i].Equals(bomb))
            {
                bombTimerTransformList[i].gameObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Activates the bombs whose level matches and shows their widgets, and hides every other
    /// widget. The visibility flags on the bombs are not updated here.
    /// </summary>
    public void RecalculateBombs(int level)
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            //turn on script for bombs from current level
            if (bombList[i].level == level)
            {
                bombList[i].Activate();
                bombTimerTransformList[i].gameObject.SetActive(true);
            }
            else//hide timers for the rest of bombs 
            {
                bombTimerTransformList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys the widget objects rather than returning them to the pool, then empties all lists.
    /// The bomb game objects themselves are untouched. The null guard covers the case where Awake
    /// found no GameSettings object.
    /// </summary>
    public void ClearAllBombs()
    {
        if (bombTimerTransformList == null)
        {
            return;
        }
        for (int i = 0; i < bombTimerTransformList.Count; i++)
        {
            Destroy(bombTimerTransformList[i].gameObject);
        }
        bombTimerTransformList.Clear();
        bombTimerTextList.Clear();
        bombTimerRTList.Clear();
        bombList.Clear();
        bombGoList.Clear();
        arrowList.Clear();
        bombProgress.Clear();
    }

    /// <summary>
    /// Calls Defuse on every entry, regardless of its active state or type.
    /// </summary>
    public void DefuseAllBombs()
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            bombList[i].Defuse();
        }
    }

    public void StopDefusingAllBombs()
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            if (bombList[i].defusing)
            {
                bombList[i].StopDefusing();
            }
        }
    }

    /// <summary>
    /// Stops the beep on every listed bomb, whatever its state.
    /// </summary>
    public void StopBeebSoundAllBombs()
    {
        for (int i = 0; i < bombList.Count; i++)
        {
            bombList[i].StopBeepSound();
        }
    }
}
