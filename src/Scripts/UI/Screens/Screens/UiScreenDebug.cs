/*
 * Runs a debug screen. Activation activates each value changer, fills the coin and money fields
 * with 1000, builds the quality dropdown from QualitySettings and refreshes the consumable
 * counters. Buttons write straight into the SaveData held by GameSettings: adding coins or money
 * refreshes the menu bar, and adding money also counts toward SaveOrBuyMoney quests. Emp and flash
 * counts are kept between 0 and 99.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class UiScreenDebug : UiScreen
{
    public UiDebugValueChanger[] debugValueChanger;
    public InputField inputCoins;
    public InputField inputMoney;
    public Dropdown qualityDropdown;

    public Text empCount; 
    public Text flashCount;

    public Button empButtonLeft;
    public Button empButtonRight;
    public Button flashButtonLeft;
    public Button flashButtonRight;

    protected override void ScreenActivation()
    {
        for (int i = 0; i < debugValueChanger.Length; i++)
        {
            debugValueChanger[i].Activate();
        }

        inputCoins.text = 1000.ToString();
        inputMoney.text = 1000.ToString();

        string[] names = QualitySettings.names;
        System.Collections.Generic.List<Dropdown.OptionData> dropOptions = new System.Collections.Generic.List<Dropdown.OptionData>();
        qualityDropdown.ClearOptions();

        for (int i = 0; i < names.Length; i++)
        {
            // Options are added in QualitySettings.names order, so a dropdown index equals a
            // quality level index, which OnQualityChanged and the next line rely on.
            dropOptions.Add(new Dropdown.OptionData(names[i]));
        }

        qualityDropdown.AddOptions(dropOptions);

        qualityDropdown.value = QualitySettings.GetQualityLevel();

        SetConsumables();
    }

    protected override void ScreenDeactivation()
    {

    }

    public void ExecuteButtonHome()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    public void ExecuteButtonAddCoins()
    {
        SaveData data = Singleton<GameSettings>.Instance.data;
        // int.Parse throws on empty or non-numeric text, and the coins are then left unchanged.
        data.coins += int.Parse(inputCoins.text);

        Singleton<UiManager>.Instance.menuBar.UpdateCoins(true);
    }

    public void ExecuteButtonAddMoney()
    {
        SaveData data = Singleton<GameSettings>.Instance.data;
        data.money += int.Parse(inputMoney.text);

        // Quest progress gets the same parsed amount that was added to money.
        Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, int.Parse(inputMoney.text)); 

        Singleton<UiManager>.Instance.menuBar.UpdateMoney(true);
    }

    public void ExecuteButtonResetData()
    {
        Singleton<GameSettings>.Instance.ResetData();
    }

    public override void GoBack()
    {
        ExecuteButtonHome();
    }

    public void OnQualityChanged()
    {
        QualitySettings.SetQualityLevel(qualityDropdown.value);
    }

    public void ExecuteEmp(int value)
    {
        // && binds tighter than ||, so positive values apply only below 99 and negative ones only
        // above 0. For example, count 99 with +1 is ignored.
        if (value > 0 && Singleton<GameSettings>.Instance.data.empCount < 99 || value < 0 && Singleton<GameSettings>.Instance.data.empCount > 0)
        {
            SaveData data = Singleton<GameSettings>.Instance.data;
            data.empCount += value;
        }

        // Runs even when nothing changed, keeping labels and buttons in step with the saved
        // counts.
        SetConsumables();
    }

    public void ExecuteFlash(int value)
    {
        if (value > 0 && Singleton<GameSettings>.Instance.data.flashCount < 99 || value < 0 && Singleton<GameSettings>.Instance.data.flashCount > 0)
        {
            SaveData data = Singleton<GameSettings>.Instance.data;
            data.flashCount += value;
        }

        SetConsumables();
    }

    public void ExecuteAddBombs()
    {
        SaveData data = Singleton<GameSettings>.Instance.data;
        // Nothing on this screen shows this count, so no refresh follows.
        data.defusedBombs += 1000;
    }

    void SetConsumables()
    {
        empCount.text = Singleton<GameSettings>.Instance.data.empCount.ToString();
        flashCount.text = Singleton<GameSettings>.Instance.data.flashCount.ToString();

        // Button limits follow the same 0 to 99 bounds as ExecuteEmp and ExecuteFlash.
        empButtonRight.interactable = Singleton<GameSettings>.Instance.data.empCount < 99;
        empButtonLeft.interactable = Singleton<GameSettings>.Instance.data.empCount > 0;

        flashButtonRight.interactable = Singleton<GameSettings>.Instance.data.flashCount < 99;
        flashButtonLeft.interactable = Singleton<GameSettings>.Instance.data.flashCount > 0;

    }
}
