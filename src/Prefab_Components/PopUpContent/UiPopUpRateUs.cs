/*
 * Popup asking the player to rate the game. Accepting logs the choice, opens rating and closes the
 * popup through PopUpManager. The button gets controller focus when the controller is enabled.
 */
using UnityEngine.UI;

public class UiPopUpRateUs : UiPopUp
{
    public Button button;

    #region INPUT

    public void ExecuteRateUs()
    {
        Analytics.Instance.logPopupEvent("RateUs-Yes");
        Functions.RateGame();
        Singleton<PopUpManager>.Instance.ClosePopUp(true);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public override void SelectFocusOnPopup()
    {
        if (!Singleton<Controller>.Instance.IsEnabled)
        {
            return;
        }
        Controller.SelectedGameObject = button.gameObject;
    }

    #endregion
}
