/*
 * Shows and hides tutorial overlays for each TutorialManager state. Show records the state, starts
 * a timer, and activates and fades in that state's panel. Some states move a live UI element (card
 * animator, characters button, a character card) into the overlay at sibling index 1. Hide runs
 * IE_Hide, which moves those elements back and fades out. Update counts the timer and auto-hides
 * the bomb tutorial after 3 s. If a hide is still running when Show is called, Show forces it to
 * finish instantly first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UiTutorial : MonoBehaviour 
{
    #region PUBLIC_VARIABLES

    public Tween tweenAlpha;
    public Animator animatorTouchSlide;
    public GameObject tutorialPromotion;
    public Transform promotionSiblingIndex;
    public GameObject tutorialDefuseBomb;
    public GameObject tutorialSwitchToCharacters;
    public GameObject tutorialBuyCharacter;

    #endregion

    #region PRIVATE_VARIABLES

    private GameObject buttonCharacters;
    private GameObject characterCard;
    private GameObject[] powerUpCard;
    /// <summary>
    /// Kept after Show so IE_Hide knows which panel and reparenting to undo.
    /// </summary>
    private TutorialManager.State state;
    /// <summary>
    /// Only DefuseBomb sets it; while positive, Update counts it down and calls Hide when it runs
    /// out.
    /// </summary>
    private float timeToDeactivate;
    private bool isTimerRunning;
    private bool isActivated;
    /// <summary>
    /// True while IE_Hide runs; Show checks it so a half-finished hide completes before the state
    /// changes.
    /// </summary>
    private bool hiding;

    #endregion

    #region PROPERTY

    /// <summary>
    /// Seconds since Show, counted until IE_Hide completes; slide hints use it to stay up at least
    /// 2.6 s.
    /// </summary>
    public float timer
    {
        get;
        set;
    }

    #endregion

    #region UNITY_CALLBACK

    void Update()
    {
        if (timeToDeactivate > 0F)
        {
            timeToDeactivate -= Time.deltaTime;
            if (timeToDeactivate <= 0F)
            {
                Hide();
            }
        }

        if (isTimerRunning)
            timer += Time.deltaTime;
    }

    #endregion

    #region PUBLIC_METHOD

    public void Show(TutorialManager.State state)
    {
        Debug.Log("Tutorial Show:" + state);

        // With instant set, IE_Hide has no yields, so the old panel is fully put away inside this
        // call before state is overwritten.
        if (hiding)
            Hide(true);

        hiding = false;

        this.state = state;
        isActivated = true;
        timer = 0F;
        isTimerRunning = true;

        GetComponent<CanvasGroup>().blocksRaycasts = true;

        switch(state)
        {
            case TutorialManager.State.SlideHorizontal:
                animatorTouchSlide.gameObject.SetActive(true);
                tweenAlpha.PlayForward();
                animatorTouchSlide.SetTrigger("Horizontal");
                break;
            case TutorialManager.State.SlideVertical:
                animatorTouchSlide.gameObject.SetActive(true);
                tweenAlpha.PlayForward();
                animatorTouchSlide.SetTrigger("Vertical");
                break;
            case TutorialManager.State.DefuseBomb:
                tutorialDefuseBomb.SetActive(true);
                timeToDeactivate = 3F;
                tweenAlpha.PlayForward();
                // With non-swipe controls the overlay stops blocking raycasts, so touches reach
                // the UI beneath it.
                if (Singleton<GameSettings>.Instance.data.options.controls != Controls.swipe)
                {
                    GetComponent<CanvasGroup>().blocksRaycasts = false;
                }
                break;
            case TutorialManager.State.Promotion:
                powerUpCard = new GameObject[3];
                tutorialPromotion.SetActive(true);
                tweenAlpha.PlayForward();
                GameObject handObject = tutorialPromotion.transform.FindChild("HandParent").gameObject;
                // The hand hint is reset to the start of its alpha tween and faded in after 2.8 s.
                StartCoroutine(IE_HideHand(2.8F, handObject));
                Singleton<UiManager>.Instance.screenPromotion.cardMixAnimator.transform.SetParent(tutorialPromotion.transform);
                Singleton<UiManager>.Instance.screenPromotion.cardMixAnimator.transform.SetSiblingIndex(1);
                break;
            case TutorialManager.State.SwitchToCharacters:
                tutorialSwitchToCharacters.SetActive(true);
                tweenAlpha.PlayForward();
                buttonCharacters = Singleton<UiManager>.Instance.screenMainMenu.buttonCharacters.gameObject;
                buttonCharacters.transform.SetParent(tutorialSwitchToCharacters.transform);
                buttonCharacters.transform.SetSiblingIndex(1);
                break;
            case TutorialManager.State.BuyCharacter:
                tutorialBuyCharacter.SetActive(true);
                tweenAlpha.PlayForward();
                // The second card in the list is moved into the overlay; IE_Hide returns it to the
                // list container.
                characterCard = Singleton<UiManager>.Instance.screenCharacters.characterList[1].gameObject;
                characterCard.transform.SetParent(tutorialBuyCharacter.transform);
                characterCard.transform.SetSiblingIndex(1);
                break;
        }
    }

    public void Hide(bool instant = false)
    {
        // Only an instant hide cancels a running IE_Hide; a normal call starts another run
        // alongside it.
        if (instant)
            StopCoroutine("IE_Hide");

        StartCoroutine("IE_Hide", instant);
    }

    IEnumerator IE_Hide(bool instant)
    {
        Debug.Log("Tutorial Hide:" + state + " instant:" + instant);

        hiding = true;

        switch(this.state)
        {
            case TutorialManager.State.SlideHorizontal:
            case TutorialManager.State.SlideVertical:
                if (instant)
                {
                    animatorTouchSlide.gameObject.SetActive(false);
                }
                else
                {
                    // Keeps slide hints visible at least 2.6 s after Show: hidden at timer 1.0, it
                    // waits 1.6 s more, then fades over 0.4 s.
                    if (this.timer > 2.6F)
                    {
                        tweenAlpha.PlayReverse();
                        yield return new WaitForSeconds(0.4F);
                        animatorTouchSlide.gameObject.SetActive(false);
                    }
                    else
                    {
                        yield return new WaitForSeconds(2.6F - this.timer);
                        tweenAlpha.PlayReverse();
                        yield return new WaitForSeconds(0.4F);
                        animatorTouchSlide.gameObject.SetActive(false);
                    }
                }
                break;
            case TutorialManager.State.DefuseBomb:
                // The fade is started even for an instant hide, but the panel is switched off at
                // once.
                tweenAlpha.PlayReverse();
                if (!instant)
                    yield return new WaitForSeconds(0.4F);
                tutorialDefuseBomb.gameObject.SetActive(false);
                break;
            case TutorialManager.State.Promotion:
                // Returns the card animator to the promotion screen at index 1, reversing Show.
                Singleton<UiManager>.Instance.screenPromotion.cardMixAnimator.transform.SetParent(Singleton<UiManager>.Instance.screenPromotion.transform);
                Singleton<UiManager>.Instance.screenPromotion.cardMixAnimator.transform.SetSiblingIndex(1);
                tweenAlpha.PlayReverse();
                if (!instant)
                    yield return new WaitForSeconds(0.4F);
                tutorialPromotion.SetActive(false);
                break;
            case TutorialManager.State.SwitchToCharacters:
                buttonCharacters.transform.SetParent(Singleton<UiManager>.Instance.screenMainMenu.transform);
                tweenAlpha.PlayReverse();
                if (!instant)
                    yield return new WaitForSeconds(0.4F);
                tutorialSwitchToCharacters.SetActive(false);
                break;
            case TutorialManager.State.BuyCharacter:
                characterCard.transform.SetParent(Singleton<UiManager>.Instance.screenCharacters.container.transform);
                tweenAlpha.PlayReverse();
                if (!instant)
                    yield return new WaitForSeconds(0.4F);
                tutorialBuyCharacter.SetActive(false);
                break;
        }

        // Reached only if this run isn't stopped; when an instant Hide stops it, the new run
        // clears these flags.
        isTimerRunning = false;
        hiding = false;
    }

    IEnumerator IE_HideHand(float delay, GameObject handObject)
    {
        handObject.GetComponent<TweenAlpha>().ResetToStart();
        yield return new WaitForSeconds(delay);
        handObject.GetComponent<TweenAlpha>().PlayForward();
    }


    #endregion
}
