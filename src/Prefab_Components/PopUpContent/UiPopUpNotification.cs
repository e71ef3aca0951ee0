/*
 * Popup asking to enable notifications. Yes logs the choice, registers for notifications and
 * closes the popup. The button is focused only when the controller is enabled.
 */
using UnityEngine.UI;

public class UiPopUpNotification : UiPopUp
{
    public Button button;

    #region INPUT

    public void ExecuteYes()
    {
        Analytics.Instance.logPopupEvent("Notification-Yes");
        Functions.RegisterForNotifications();
        // Closes through PopUpManager with true, unlike the base cancel path.
        Singleton<PopUpManager>.Instance.ClosePopUp(true);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public override void SelectFocusOnPopup()
    {
        if (Singleton<Controller>.Instance.IsEnabled)
        {
            Controller.SelectedGameObject = button.gameObject;
        }
    }

    #endregion
}
