/*
 * Base class for popups. Init plays a fade and scale-in from the start, then gives subclasses a
 * hook to focus a control. Cancel plays a click and asks PopUpManager to close. Close plays the
 * tweens in reverse.
 */
using UnityEngine;

public abstract class UiPopUp : MonoBehaviour
{
    public virtual void Init()
    {
        Show();
    }

    private void Show()
    {
        //transition :)
        GetComponent<TweenAlpha>().ResetToStart();
        // The tweens are reset before playing, so a reopened popup animates from the beginning.
        GetComponent<TweenScale>().ResetToStart();

        GetComponent<TweenAlpha>().PlayForward();
        GetComponent<TweenScale>().PlayForward();
        SelectFocusOnPopup();
    }

    #region CLOSE/GOBACK

    public virtual void GoBack()
    {
        ExecuteCancelButton();
    }

    public virtual void ExecuteCancelButton()
    {
        Singleton<AudioManager>.Instance.PlayUiClick();
        Singleton<PopUpManager>.Instance.ClosePopUp();
    }

    public virtual void Close()
    {
        //transition :)
        GetComponent<TweenAlpha>().PlayReverse();
        GetComponent<TweenScale>().PlayReverse();
    }

    #endregion

    /// <summary>
    /// Does nothing by default. Subclasses override it to select a control for controller input.
    /// </summary>
    public virtual void SelectFocusOnPopup()
    {
    }
}
