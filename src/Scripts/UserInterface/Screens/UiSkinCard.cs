/*
 * One skin tile whose state comes from the saved skin data: bought and equipped, bought only, or
 * not bought. It listens for the purchaser's countdown from Awake until OnDestroy. Its button
 * equips an owned skin or opens the store on the skin tab.
 */
using UnityEngine;
using CompleteProject;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiSkinCard : UiCard
{
    public GameObject equipGO;
    public GameObject equippedGO;
    public GameObject getGO;
    public GameObject newGO;
    public GameObject timerGO;

    public Text skinText;
    public Text timer;
    public Image render;

    public delegate void EventHandler();
    public event EventHandler onEquipEvent;

    SkinPreferences.SkinType type;

    void Awake()
    {
        // The subscription lasts for the object's whole life. OnDestroy removes it, so the
        // singleton keeps no handler pointing at a destroyed card.
        Singleton<Purchaser>.Instance.onChangeCountdownEvent += OnChangeCountdownEvent;
    }



    public void Activate(SkinPreferences.SkinType type)
    {
        this.type = type;
        BaseInit();
        gameObject.SetActive(true);
        SetVisual();
    }

    public void SetVisual()
    {
        SkinPreferences.Settings skinSettings = Singleton<SkinPreferences>.Instance.GetSettings(type);
        SL_Skins fullSetting = Singleton<SkinPreferences>.Instance.Data(type);

        // All state objects are hidden first, so only the set for the current state ends up
        // visible.
        equippedGO.SetActive(false);
        equipGO.SetActive(false);
        getGO.SetActive(false);
        newGO.SetActive(false);
        timerGO.SetActive(false);

        if (fullSetting.isBought == 1)
        {
            if (fullSetting.isEquipped == 1)
                equippedGO.SetActive(true);
            else
                equipGO.SetActive(true);
        }
        else
        {
            timerGO.SetActive(true);
            newGO.SetActive(true);
            getGO.SetActive(true);
        }

        skinText.text = skinSettings.LocalizedName;
        render.sprite = skinSettings.render;
    }

    public void ExecuteButton()
    {
        SL_Skins fullSetting = Singleton<SkinPreferences>.Instance.Data(type);

        // For a skin that is owned and already equipped, nothing happens except the click sound,
        // which plays in every case.
        if (fullSetting.isBought == 1)
        {
            if (fullSetting.isEquipped == 0)
                Equip();
        }
        else GetToStore();

        Singleton<AudioManager>.Instance.PlayUiClick();
    }

    /// <summary>
    /// Equip does not redraw this card. Updated states depend on onEquipEvent subscribers or a
    /// later SetVisual call.
    /// </summary>
    void Equip()
    {
        Singleton<SkinPreferences>.Instance.Equip(type);
        if (onEquipEvent != null) onEquipEvent();
    }

    void GetToStore()
    {
        Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.skin;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
    }

    /// <summary>
    /// The timer text updates on every countdown tick, even while timerGO is hidden.
    /// </summary>
    void OnChangeCountdownEvent(TimeSpan time)
    {
        timer.text = Functions.ToStringFormatHMS(time);
    }

    void OnDestroy()
    {
        Singleton<Purchaser>.Instance.onChangeCountdownEvent -= OnChangeCountdownEvent;
    }
}
