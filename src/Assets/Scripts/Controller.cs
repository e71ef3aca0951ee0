/*
 * Manages gamepad-driven UI focus on the current EventSystem: it decides whether controller
 * navigation is active, keeps something selected, and sets how selectables show their highlight.
 * Each frame Update puts back a lost selection from the static LastSelectedGameObject. When
 * IsEnabled flips, it either focuses the visible popup or screen, or clears focus. It also counts
 * down a re-select timer set by ReSelectGameObject. Selection state lives in static members shared
 * by all callers, while outline state belongs to the instance and is pushed to every Selectable
 * under canvasRootObjects whenever IsEnabledOutline is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class Controller : Singleton<Controller>
{
    /// <summary>
    /// Last seen value of IsEnabled. Starting false means the first Update with a gamepad active
    /// counts as a switch-on and focuses the screen.
    /// </summary>
    private bool mIsEnabled = false;
    /// <summary>
    /// Roots searched, inactive children included, when outline triggers are rewritten.
    /// </summary>
    public List<GameObject> canvasRootObjects;
    // Use this for initialization
    void Awake()
    {
        // Applies the outline setting at startup; mIsEnabled is left alone so Update still handles
        // the switch-on and the initial focus.
        if(IsEnabled)
        {
            IsEnabledOutline = true;
        }
        else
        {
            IsEnabledOutline = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (IsEnabled)
        {
            // If the EventSystem selection was cleared, the last tracked object is put back so the
            // gamepad always has something focused.
            if (SelectedGameObject == null && LastSelectedGameObject != null)
            {
                SelectedGameObject = LastSelectedGameObject;
            }
            // Only a change to a non-null object is recorded and logged; a null here is replaced
            // by the last object again.
            if (SelectedGameObject != LastSelectedGameObject)
            {
                if(SelectedGameObject==null)
                {
                    SelectedGameObject = LastSelectedGameObject;
                }
                else
                {
                    LastSelectedGameObject = SelectedGameObject;
                    if (SelectedGameObject != null)
                    {
                        string parent = (SelectedGameObject.transform.parent != null ? " parent:" + SelectedGameObject.transform.parent.name : string.Empty);
                        Debug.Log("FOCUSED ON:" + SelectedGameObject.name + parent);
                    }
                    else
                    {
                        Debug.Log("FOCUSED ON: NULL");
                    }
                }
            }

        }

        // Runs once per change of IsEnabled, for example when a controller is connected or
        // removed.
        if (mIsEnabled != IsEnabled)
        {
            mIsEnabled = IsEnabled;
            if (IsEnabled)
            {
                SelectFocusOnScreen();
                IsEnabledOutline = true;
            }
            else
            {
                ClearFocus();
                IsEnabledOutline = false;
            }
        }
        // The countdown uses unscaled time, so it keeps running while Time.timeScale is zero.
        if (selectForTime > 0)
        {
            selectForTime -= Time.unscaledDeltaTime;
            if(selectForTime <= 0)
            {
                print("SelectForTime");
                // Clearing and then re-setting the same object makes the EventSystem deselect and
                // select it again, refreshing its visual state after the delay. This is skipped
                // when the object is inactive, disabled or not interactable.
                if (SelectedGameObject != null && SelectedGameObject.GetComponent<Selectable>()!=null && IsSelectable(SelectedGameObject.GetComponent<Selectable>()))
                {
                    GameObject temp = SelectedGameObject;
                    SelectedGameObject = null;
                    SelectedGameObject = temp;
                }
            }
        }
    }
    /// <summary>
    /// Schedules the re-select that Update performs after delay seconds; a later call replaces a
    /// pending delay rather than adding to it.
    /// </summary>
    public static void ReSelectGameObject(float delay)
    {
        selectForTime = delay;
    }

    /// <summary>
    /// Backing field shared by all instances.
    /// </summary>
    static GameObject mLastSelectedGameObject;
    public static GameObject SelectedGameObject
    {
        get
        {
            return UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        }
        // A non-null object is applied only when the gamePad preference is on, so non-gamepad
        // builds never get forced focus. Null is always applied, which is how ClearFocus works.
        // LastSelectedGameObject follows every applied value.
        set
        {
            if (Singleton<BuildPreferences>.Instance.gamePad || value == null)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(value);
                LastSelectedGameObject = value;
                if (SelectedGameObject != null)
                {
                    string parent = (SelectedGameObject.transform.parent != null ? " parent:" + SelectedGameObject.transform.parent.name : string.Empty);
                    Debug.Log("FOCUSED ON:" + SelectedGameObject.name+parent);
                }
                else
                {
                    Debug.Log("FOCUSED ON: NULL");
                }
            }
        }
    }
    public static GameObject LastSelectedGameObject
    {
        get
        {
            return mLastSelectedGameObject;
        }
        set
        {
            mLastSelectedGameObject = value;
        }
    }
    public bool IsEnabled
    {
        // True only when the gamePad preference is on and either at least one joystick name is
        // reported or the platform setting is tvOS or AndroidConsole, where no joystick count is
        // required.
        get { return Singleton<BuildPreferences>.Instance.gamePad && (Count > 0 || Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.tvOS || Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidConsole); }
    }
    static float selectForTime = 0.0f;
    /// <summary>
    /// A visible popup takes priority over the current screen. Either way a re-select follows half
    /// a second later, so the focused object gets a fresh select after the UI has settled.
    /// </summary>
    public void SelectFocusOnScreen()
    {   
        if(!Singleton<PopUpManager>.IsNull && Singleton<PopUpManager>.Instance.isAnyPopUpVisible)
        {

            Singleton<PopUpManager>.Instance.SelectFocusOnPopup();
            ReSelectGameObject(0.5f);
        }
        else
        {
            if (!Singleton<UiManager>.IsNull && Singleton<UiManager>.Instance.currentUiScreen != null)
            {
                Singleton<UiManager>.Instance.currentUiScreen.SelectFocusOnScreen();
                ReSelectGameObject(0.5f);
            }
        }
    }
    public static void ClearFocus()
    {
        SelectedGameObject = null;
    }
    /// <summary>
    /// Turning this off stops the EventSystem sending move, submit and cancel events, which blocks
    /// controller navigation without changing the selection.
    /// </summary>
    public bool AllowInputs
    {
        set
        {
            EventSystem.current.sendNavigationEvents = value;
        }
    }
    /// <summary>
    /// Outline state. The setter applies it to the scene right away, and UpdateOutlines reapplies
    /// it, for example after new selectables appear.
    /// </summary>
    bool mIsEnabledOutline = true;
    public void UpdateOutlines()
    {
        SetOutlineVisibilityAtAllScene(IsEnabledOutline);
    }
    public bool IsEnabledOutline
    {
        get
        {
            return mIsEnabledOutline;
        }
        set
        {
            mIsEnabledOutline = value;
            SetOutlineVisibilityAtAllScene(value);
        }
    }
    /// <summary>
    /// Nothing is hidden; instead the highlighted animation trigger is renamed. With outlines off,
    /// a highlighted selectable fires its "Normal" trigger and so looks unhighlighted.
    /// </summary>
    void SetOutlineVisibilityAtAllScene(bool enabled)
    {
        if (canvasRootObjects != null)
        {
            for (int i = 0; i < canvasRootObjects.Count; i++)
            {
                Selectable[] objects = canvasRootObjects[i].GetComponentsInChildren<Selectable>(true);
                if (objects != null)
                {
                    for (int j = 0; j < objects.Length; j++)
                    {
                        if (enabled)
                        {
                            objects[j].animationTriggers.highlightedTrigger = "Highlighted";
                        }
                        else
                        {
                            objects[j].animationTriggers.highlightedTrigger = "Normal";
                        }
                    }

                }
            }
        }
    }
    /// <summary>
    /// Applies the same trigger rule to a single button, which covers buttons outside the
    /// scene-wide pass.
    /// </summary>
    public void SetButtonTrigger(Button button)
    {
        if(button!=null)
        {
            if (IsEnabledOutline)
            {
                button.animationTriggers.highlightedTrigger = "Highlighted";
            }
            else
            {
                button.animationTriggers.highlightedTrigger = "Normal";
            }
        }
    }
    public static bool IsSelectable(Selectable selectable)
    {
        // All four conditions must hold; a null selectable gives false.
        if (selectable != null && selectable.gameObject.activeInHierarchy && selectable.enabled && selectable.interactable)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Navigation is a struct, so it is copied, changed and assigned back. Assigning
    /// selectable.navigation.mode directly would not compile.
    /// </summary>
    public static void ChangeNavigationMode(Selectable selectable, Navigation.Mode mode)
    {
        var localNav = selectable.navigation;
        localNav.mode = mode;
        selectable.navigation = localNav;
    }
    /// <summary>
    /// Toggling enabled twice leaves it unchanged but runs the component's disable and enable
    /// handling, which re-evaluates its transition state.
    /// </summary>
    public static void UpdateSelectionState(Selectable selectable)
    {
        selectable.enabled = !selectable.enabled;
        selectable.enabled = !selectable.enabled;
    }

    /// <summary>
    /// Number of names reported by Input.GetJoystickNames; IsEnabled treats any nonzero count as a
    /// controller being present.
    /// </summary>
    public static int Count
    {
        get { return Input.GetJoystickNames().Length; }
    }

}
