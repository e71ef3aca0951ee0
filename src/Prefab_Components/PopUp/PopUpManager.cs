using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopUpManager : Singleton<PopUpManager>
{
    public enum Type
    {
        RateUs,
        Notification,
        iCloud,
        None
    }

    public GameObject background;
    public GameObject prefabRateUs;
    public GameObject prefabNotification;
    public GameObject prefabICloud;

    private GameObject currentPopUp;
    private List<Type> popUpList;
    private Type popupState;

    #region LIFE CTICLE

    private void Start()
    {
        GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, -400);
        background.SetActive(false);
        popUpList = new List<Type>();
        popupState = Type.None; // currently visible popup (used for analytics)
    }

    #endregion

    #region BACKGROUND

    /// <summary>
    /// Show transparency when main popup is shown
    /// </summary>
    private void ShowBackground()
    {
        background.SetActive(true);
        background.GetComponent<TweenAlpha>().PlayForward();
    }

    #endregion

    #region CLOSE/GOBACK

    public void GoBack()
    {
        if (currentPopUp != null)
        {
            currentPopUp.GetComponent<UiPopUp>().GoBack();
        }
    }

    public void ClosePopUp(bool accepted = false)
    {
        Controller.ClearFocus();
        if (currentPopUp != null)
        {
            currentPopUp.GetComponent<UiPopUp>().Close();
        }

        // An accepted popup logs its own "Yes" event before calling this, so only a dismissal logs
        // "No". iCloud logs nothing.
        switch (accepted ? Type.None : popupState)
        {
            case Type.Notification:
                Analytics.Instance.logPopupEvent("Notification-No");
                break;
            case Type.RateUs:
                Analytics.Instance.logPopupEvent("RateUs-No");
                break;
            case Type.iCloud:
                break;
        }
        // This is cleared at once, not after the close delay, so a second call during the
        // transition logs nothing more.
        popupState = Type.None;

        // Inputs stay off until IE_ClosePopUp ends, so nothing can be pressed during the 0.7 s
        // close transition.
        Singleton<UiManager>.Instance.allowInputs = false;
        StartCoroutine(IE_ClosePopUp());
    }

    /// <summary>
    /// Delay to allow PopUpContent transition close before destroying the gameobject
    /// </summary>
    /// <returns>Coroutine</returns>
    private IEnumerator IE_ClosePopUp()
    {
        // The background fades only when no popup is queued; otherwise the next popup keeps it.
        if (popUpList.Count == 0)
        {
            background.GetComponent<TweenAlpha>().PlayReverse();
        }
        //transition :)
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.7f));
        // Checked again after the wait because a popup may have been queued meanwhile. Update
        // opens it only once currentPopUp is null.
        if (popUpList.Count == 0)
        {
            background.SetActive(false);
        }
        currentPopUp.SetActive(false);
        Destroy(currentPopUp);
        currentPopUp = null;
        Singleton<UiManager>.Instance.allowInputs = true;
        Singleton<Controller>.Instance.SelectFocusOnScreen();
    }
    #endregion

    private GameObject InstantiatePopUp(Type type)
    {
        GameObject auxPopUpPrefab = null;
        switch (type)
        {
            case Type.RateUs:
                auxPopUpPrefab = prefabRateUs;
                break;
            case Type.Notification:
                auxPopUpPrefab = prefabNotification;
                break;
            case Type.iCloud:
                auxPopUpPrefab = prefabICloud;
                break;
        }
        // Recorded so that ClosePopUp knows which "No" event to log.
        popupState = type;
        var popUp = Instantiate(auxPopUpPrefab, transform);
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;
        return popUp;
    }

    #region SHOW-POPUP

    public void ShowRateUs()
    {
        // DISABLED
    }

    public void ShowNotification()
    {
        // This only queues the popup. Update shows it on a later frame, once no popup is open.
        popUpList.Add(Type.Notification);
    }

    public void ShowICloud()
    {
        popUpList.Add(Type.iCloud);
    }

    #endregion

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            ShowICloud();
        }
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            ShowNotification();
        }
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            ShowRateUs();
        }

        // instantiate popUp if is null and popUpList has values
        if (currentPopUp == null && popUpList.Count > 0)
        {
            if (!background.activeSelf)
            {
                ShowBackground();
            }

            // Popups show one at a time in queue order.
            currentPopUp = InstantiatePopUp(popUpList[0]);
            UiPopUp popUp = currentPopUp.GetComponent<UiPopUp>();
            popUp.Init();
            popUpList.RemoveAt(0);
        }
    }

    /// <summary>
    /// This stays true through the 0.7 s close transition, until the popup is destroyed.
    /// </summary>
    public bool isAnyPopUpVisible
    {
        get { return currentPopUp != null; }
    }


    public void SelectFocusOnPopup()
    {
        // Call only while a popup is open, because currentPopUp is used without a check.
        currentPopUp.GetComponent<UiPopUp>().SelectFocusOnPopup();
    }
}
