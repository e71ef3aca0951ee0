/*
 * Base for full screens, with a hide that takes two steps. Activate shows the object, sets the
 * Animator's Visible flag, runs the subclass hook, sets focus and restarts the title tween.
 * Deactivate clears Visible and runs its own hook, but the object stays active until
 * AnimationDeactivated disables it.
 */
using UnityEngine;

public abstract class UiScreen : MonoBehaviour
{
    public bool IsActivated { get; private set; }
    public bool IsDeactivating { get; private set; }
    public bool isInternet { get; private set; }
    public GameObject firstFocused;

    public TweenAlpha titleTween;

    protected Transform animatorObject ;
    protected Animator animator;

    public void Activate(bool isInternet)
    {
        this.isInternet = isInternet;

        gameObject.SetActive(true);
        IsActivated = true;
        // IsDeactivating is cleared only here, so it stays true after hiding until the next
        // Activate.
        IsDeactivating = false;
        animatorObject = gameObject.transform;
        if (animatorObject != null)
        {
            animator = animatorObject.GetComponent<Animator>();
            animator.SetBool("Visible", true);
        }

        // Runs before focus is chosen, so a subclass can set firstFocused here.
        ScreenActivation();

        SelectFocusOnScreen();

        if (titleTween != null) { titleTween.ResetToStart(); titleTween.PlayForward(); }
    }

    public void Deactivate()
    {
        if (animator != null) animator.SetBool("Visible", false);

        ScreenDeactivation();
        IsDeactivating = true;
    }

    /// <summary>
    /// Метод, вызывающийся в конце анимации исчезновения
    /// </summary>
    public void AnimationDeactivated()
    {
        IsActivated = false;
        gameObject.SetActive(false);
        OnScreenHide();
    }

    public virtual void SelectFocusOnScreen()
    {
        if (firstFocused != null) Controller.SelectedGameObject = firstFocused;
    }

    public void InternetConnectionChanged(bool isInternet)
    {
        // The flag is stored first, so the subclass hook reads the new value through isInternet.
        this.isInternet = isInternet;
        InternetConnectionChanged();
    }

    protected virtual void InternetConnectionChanged() { }

    protected abstract void ScreenActivation();
    protected abstract void ScreenDeactivation();
    public abstract void DebugOnInputKeySpace();
    public abstract void GoBack();
    protected virtual void OnScreenHide() { }
}
