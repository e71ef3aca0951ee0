/*
 * Popup for saving to and loading from iCloud, with three views: load/save choice, yes/no question
 * and transfer finished. Load and Save record the pending action in state and then show the
 * question. YES performs that action and shows the finished view. NO returns to the main view. Ok
 * closes the popup, and after a load it first refreshes game systems. Each SetContent method calls
 * SelectFocusOnPopup after switching containers, because focus depends on state and on which
 * container is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiPopUpICloud : UiPopUp
{
    /// <summary>
    /// Main means no transfer is pending. The two Question values remember which transfer the
    /// question view is asking about.
    /// </summary>
    public enum State
    {
        Main,
        QuestionSave,
        QuestionLoad,
    }

    public Text date;
    public GameObject containerLoadSave;
    public GameObject containerQuestion;
    public GameObject containerTransFinished;
    public Text status;

    public Button loadButton;
    public Button saveButton;
    public Button noButton;
    public Button okButton;

    private State state;

    #region INIT

    /// <summary>
    /// base.Init focuses a control before SetContentMain runs. State is still Main at that point
    /// (the enum's first value), and SetContentLoadSave focuses again afterwards anyway.
    /// </summary>
    public override void Init()
    {
        base.Init();
        SetContentMain();
    }

    #region CONTENT

    public override void SelectFocusOnPopup()
    {
        if (!Singleton<Controller>.Instance.IsEnabled)
        {
            return;
        }
        switch (state)
        {
            case State.Main:
                Controller.SelectedGameObject = saveButton.gameObject;
                break;
            case State.QuestionSave:
            case State.QuestionLoad:
                Controller.SelectedGameObject = noButton.gameObject;
                break;
        }
        // Checked after the switch so it wins. After a transfer, state still holds a Question
        // value, but the Ok button must get focus.
        if (containerTransFinished.activeInHierarchy)
        {
            Controller.SelectedGameObject = okButton.gameObject;
        }
    }

    private void SetContentMain()
    {
        // The fallback text is shown when no cloud save date exists.
        string tempDate = I2.Loc.ScriptLocalization.Get("NONE");
        if (Singleton<iCloudSave>.Instance.GetiCloudSaveDate() != null)
        {
            tempDate = Singleton<iCloudSave>.Instance.GetiCloudSaveDate();
        }
        date.text = string.Format(I2.Loc.ScriptLocalization.Get("POPUP_ICLOUD_DATE_VAR"), tempDate);
        status.gameObject.SetActive(false);
        state = State.Main;
        SetContentLoadSave();
    }

    private void SetContentTransferFinished()
    {
        containerLoadSave.SetActive(false);
        containerQuestion.SetActive(false);
        containerTransFinished.SetActive(true);
        status.gameObject.SetActive(true);
        SelectFocusOnPopup();
    }


    private void SetContentLoadSave()
    {
        containerLoadSave.SetActive(true);
        containerQuestion.SetActive(false);
        containerTransFinished.SetActive(false);
        // Load is only enabled when a cloud save date exists.
        if (Singleton<iCloudSave>.Instance.GetiCloudSaveDate() == null)
        {
            loadButton.interactable = false;
        }
        else
        {
            loadButton.interactable = true;
        }
        SelectFocusOnPopup();
    }

    private void SetContentQuestion()
    {
        containerLoadSave.SetActive(false);
        containerQuestion.SetActive(true);
        containerTransFinished.SetActive(false);
        SelectFocusOnPopup();
    }

    #endregion

    #endregion

    #region INPUTS

    public void ExecuteButtonOk()
    {
        // Only valid once a transfer has finished, while state still holds the Question value. In
        // Main it throws.
        switch (state)
        {
            case State.QuestionSave:
                ExecuteCancelButton();
                break;
            // After a load, quests and loot are re-initialised and the top bar is refreshed so
            // they reflect the loaded data.
            case State.QuestionLoad:
                // Quests
                Singleton<QuestManager>.Instance.Init(false);

                // Lootboxes
                Singleton<LootManager>.Instance.Start();

                // Top Bar
                Singleton<UiManager>.Instance.menuBar.UpdateCoins(false, false);
                Singleton<UiManager>.Instance.menuBar.UpdateMoney(false, false);
                Singleton<UiManager>.Instance.menuBar.UpdateRank();

                ExecuteCancelButton();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonYES()
    {
        switch (state)
        {
            case State.QuestionSave:
                Singleton<iCloudSave>.Instance.SaveToCloud();
                // Shows the current local time rather than re-reading the cloud date.
                date.text = string.Format(I2.Loc.ScriptLocalization.Get("POPUP_ICLOUD_DATE_VAR"), DateTime.Now);
                break;
            case State.QuestionLoad:
                Singleton<iCloudSave>.Instance.LoadFromCloud(false);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // OnTransferFinished reads state, so state must not change before this call.
        OnTransferFinished();
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonNO()
    {
        // Resets state to Main, hides the status text and reshows the load/save choice.
        SetContentMain();
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonLoad()
    {
        // State is set before SetContentQuestion so that focus lands on the No button.
        state = State.QuestionLoad;
        SetContentQuestion();
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public void ExecuteButtonSave()
    {
        state = State.QuestionSave;
        SetContentQuestion();
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    #endregion

    /// <summary>
    /// Picks the status text from the pending action, then switches to the finished view. Any state
    /// other than the two Question values throws.
    /// </summary>
    private void OnTransferFinished()
    {
        switch (state)
        {
            case State.QuestionSave:
                status.text = I2.Loc.ScriptLocalization.Get("SAVED");
                break;
            case State.QuestionLoad:
                status.text = I2.Loc.ScriptLocalization.Get("LOADED");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        SetContentTransferFinished();
    }
}
