/*
 * Runs the quit confirmation screen. "No", back and the debug space key all return to the main
 * menu, while "Yes" calls Application.Quit.
 */
using UnityEngine;

public class UiScreenQuit : UiScreen
{
    protected override void ScreenActivation()
    {
    }

    protected override void ScreenDeactivation()
    {
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonNo();
    }

    public override void GoBack()
    {
        ExecuteButtonNo();
    }

    public void ExecuteButtonNo()
    {
        UiManager.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        AudioManager.Instance.PlayUiClick();
    }

    public void ExecuteButtonYes()
    {
        Application.Quit();
        AudioManager.Instance.PlayUiClick();
    }
}
