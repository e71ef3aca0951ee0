using UnityEngine;

// A card of the menus: BaseInit sets it to its hidden start, Show activates it and fades it in through its TweenAlpha
// (on the card's CanvasGroup) after a delay, Hide fades it out. Base of UiSub and of the screens' cards.
public class UiCard : MonoBehaviour
{
    public TweenAlpha tAlpha;

    private float showDelay;
    private bool showPending;
    private bool unscaledTime;

    public void BaseInit()
    {
        showPending = false;

        if (tAlpha != null)
            tAlpha.ResetToStart();
    }

    public void Show(float delay, bool unscaledTime = false)
    {
        gameObject.SetActive(true);   // callers show cards a grid's Clear(true) just hid (HQ, promotion back from the store)
        showDelay = delay;
        this.unscaledTime = unscaledTime;
        showPending = true;

        if (delay <= 0f)
            ShowNow();
    }

    public void Hide()
    {
        showPending = false;

        if (tAlpha != null)
            tAlpha.PlayReverse();
    }

    protected virtual void Update()
    {
        if (!showPending)
            return;

        showDelay -= unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

        if (showDelay <= 0f)
            ShowNow();
    }

    private void ShowNow()
    {
        showPending = false;

        if (tAlpha != null)
        {
            if (unscaledTime)
                tAlpha.ignoreTimeScale = true;

            tAlpha.PlayForward();
        }
    }
}
