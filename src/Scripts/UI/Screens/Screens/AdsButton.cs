using System;
using UnityEngine;
using UnityEngine.UI;

// A button that plays a rewarded video ad (asked of the Java activity through UiManager.loadAd) and reports
// whether the video was watched to the end.
[RequireComponent(typeof(Button))]
public class AdsButton : MonoBehaviour, GameSettings.IPurchaser
{
    public event Action<bool> OnFinishedAdEvent;

    private Button button;

    private Button Button
    {
        get
        {
            if (button == null)
                button = GetComponent<Button>();
            return button;
        }
    }

    public void EnableButton()
    {
        Button.interactable = true;
    }

    public void DisableButton()
    {
        Button.interactable = false;
    }

    public void ExecuteButton()
    {
        DisableButton();
        Singleton<AudioManager>.Instance.PlayUiClick();

        UiManager.adsButton = this;
        UiManager.loadAd(1);
    }

    public void OnBuyFinished(BuyingStatus status)
    {
        bool bought = status == BuyingStatus.Bought;

        if (!bought)
            EnableButton();

        if (OnFinishedAdEvent != null)
            OnFinishedAdEvent(bought);
    }
}
