/*
 * Screen that shows one theme's letters at a time: the letters are laid out in container rows,
 * with collected letters shown and uncollected ones drawn as dots. Activation opens the theme
 * whose index equals completedThemes. Switch rebuilds the whole view for a theme index, and the
 * arrow buttons and left/right moves from the home button's UiMoveHandler all page through it.
 * Hiding the screen destroys every spawned letter.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiScreenThemeLetters : UiScreen {
    public GameObject letterPrefab;
    public Image render;
    public GameObject lockGO, arrowLeftGO, arrowRightGO, homeButtonGO;
    public Sprite[] renderSprites;
    public Transform[] containers;
    /// <summary>
    /// Index into ThemeLetters.words, themeLettersList and the saved themeLetters data; the arrow
    /// handlers keep it between 0 and words.Count - 1.
    /// </summary>
    private int currentTheme;

    /// <summary>
    /// Every object spawned by InitLetters, kept so that Switch and OnScreenHide can destroy them.
    /// </summary>
    private List<GameObject> letterList = new List<GameObject>();

    protected override void ScreenActivation() {
        // Switch runs before NotifyCollected, so InitLetters reads the notified flags as they
        // stood before this call. With 2 completed themes, index 2 opens, and it is shown locked.
        Switch(Singleton<ThemeLetters>.Instance.completedThemes);
        Singleton<ThemeLetters>.Instance.NotifyCollected();

        homeButtonGO.GetComponent<UiMoveHandler>().onMoveEvent = OnMove;
    }

    protected override void ScreenDeactivation() {
    }

    protected override void OnScreenHide() {
        for (int i = 0; i < letterList.Count; i++) {
            Destroy(letterList[i]);
        }

        letterList.Clear();
    }

    private void Switch(int themeIndex) {
        for (int i = 0; i < letterList.Count; i++) {
            Destroy(letterList[i]);
        }

        letterList.Clear();

        currentTheme = themeIndex;

        // A theme is unlocked only when its index is below completedThemes.
        if (Singleton<ThemeLetters>.Instance.completedThemes > themeIndex) {
            lockGO.SetActive(false);
        } else {
            lockGO.SetActive(true);
        }

        arrowLeftGO.SetActive(themeIndex != 0);
        // The right arrow is hidden on the last theme in words; ExecuteArrowRight checks the same
        // bound.
        arrowRightGO.SetActive(themeIndex < Singleton<ThemeLetters>.Instance.words.Count - 1);

        // A theme with no matching render sprite keeps the sprite that was already shown.
        if (themeIndex < renderSprites.Length) {
            render.sprite = renderSprites[themeIndex];
        }

        // The saved flags and the letter array share one index space, so data.collected[i]
        // describes letters[i], '#' and spaces included.
        InitLetters(Singleton<GameSettings>.Instance.data.themeLetters[themeIndex], Singleton<ThemeLetters>.Instance.themeLettersList[themeIndex]);
    }

    public void ExecuteButtonHome() {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public override void DebugOnInputKeySpace() {
        ExecuteButtonHome();
    }

    public override void GoBack() {
        ExecuteButtonHome();
    }

    public void ExecuteArrowLeft() {
        if (currentTheme > 0) {
            Switch(currentTheme - 1);

            Singleton<AudioManager>.Instance.PlayUiClick();
        }
    }

    public void ExecuteArrowRight() {
        if (currentTheme + 1 < Singleton<ThemeLetters>.Instance.words.Count) {
            Switch(currentTheme + 1);

            Singleton<AudioManager>.Instance.PlayUiClick();
        }
    }

    /// <summary>
    /// Walks the letter array once and places each character in the current container: '#' moves on
    /// to the next container, ' ' adds an empty 30x30 spacer, and any other character adds a 70x70
    /// letter tile. Characters past the last container are skipped, but a '#' still advances the
    /// index. Example: "AB#C D" puts A and B in container 0, and C, a spacer and D in container 1.
    /// </summary>
    public void InitLetters(SL_ThemeLetters data, char[] letters) {
        int containerIndex = 0;
        int dotCount = 0;

        for (int i = 0; i < letters.Length; i++) {
            if (letters[i].ToString().Contains("#")) {
                containerIndex++;
            } else if (containerIndex < containers.Length) {
                if (letters[i].ToString().Contains(" ")) {
                    GameObject clone = new GameObject();
                    clone.transform.SetParent(containers[containerIndex], false);
                    clone.AddComponent<RectTransform>();
                    clone.GetComponent<RectTransform>().sizeDelta = new Vector2(30, 30);
                    clone.transform.localScale = Vector3.one;
                    clone.transform.localPosition = Vector3.zero;

                    letterList.Add(clone);
                } else {
                    GameObject clone = Instantiate(letterPrefab, containers[containerIndex]);
                    clone.transform.localScale = Vector3.one;
                    clone.transform.localPosition = Vector3.zero;
                    clone.GetComponent<RectTransform>().sizeDelta = new Vector2(70, 70);
                    letterList.Add(clone);

                    // Reads collected and notified at the character's position in letters, not at
                    // its tile count.
                    if (data.collected[i]) {
                        clone.transform.FindChild("Letter").GetComponent<Text>().text = letters[i].ToString();

                        if (data.notified[i]) {
                            clone.transform.FindChild("Letter").gameObject.SetActive(true);
                            clone.transform.FindChild("Dot").gameObject.SetActive(false);
                        } else {
                            // Newly collected letter: it starts at scale zero and its pop-in is
                            // delayed by 0.5 s for each new letter before it, so the third new
                            // letter waits an extra 1 s.
                            clone.transform.FindChild("Letter").gameObject.SetActive(true);
                            clone.transform.FindChild("Dot").gameObject.SetActive(false);

                            clone.transform.FindChild("Letter").transform.localScale = Vector3.zero;
                            clone.transform.FindChild("Letter").GetComponent<TweenScale>().delay += 0.5f * dotCount;
                            clone.GetComponent<TweenScale>().delay += 0.5f * dotCount;
                            clone.GetComponent<TweenPlayer>().Play();

                            dotCount++;
                        }
                    } else {
                        clone.transform.FindChild("Letter").gameObject.SetActive(false);
                        clone.transform.FindChild("Dot").gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only left and right moves page through themes; up and down moves are ignored.
    /// </summary>
    private void OnMove(AxisEventData data) {
        switch (data.moveDir) {
            case MoveDirection.Left:
                ExecuteArrowLeft();
                break;
            case MoveDirection.Right:
                ExecuteArrowRight();
                break;
        }
    }
}
