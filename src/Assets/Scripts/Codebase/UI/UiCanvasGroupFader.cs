using UnityEngine;

// Fades its CanvasGroup in (Show) or out (Hide), in unscaled time so that it also works while the game is paused;
// a faded-out group takes no pointer input.
public class UiCanvasGroupFader : MonoBehaviour
{
    private const float Duration = 0.3f;

    private CanvasGroup canvasGroup;
    private float target;
    private bool fading;

    public void Show(bool instant)
    {
        FadeTo(1f, instant);
    }

    public void Hide(bool instant = false)
    {
        FadeTo(0f, instant);
    }

    private void FadeTo(float alpha, bool instant)
    {
        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup>();

        target = alpha;
        // Input is blocked or released at the start of the fade, so a group fading out stops
        // taking clicks at once.
        canvasGroup.blocksRaycasts = alpha > 0f;

        if (instant)
        {
            canvasGroup.alpha = alpha;
            fading = false;
        }
        else
            fading = true;
    }

    private void Update()
    {
        if (!fading)
            return;

        // The step is 1/Duration per second: a full 0-to-1 fade takes 0.3 s, less when it starts
        // partway.
        canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, target, Time.unscaledDeltaTime / Duration);

        if (canvasGroup.alpha == target)
            fading = false;
    }
}
