/*
 * One store tile for a product, set up by one Init method per product type and then bought through
 * ExecuteButtonPay. Init sets a placeholder price, registers the button with the controller and
 * passes the button's move events on through onMoveFocusEvent. Each InitX method records the key,
 * type and card number, and fills in the title, icon, best-seller badge and reward groups. Store
 * prices arrive later through SetPrice. Gear conversion is paid in game money on the spot, and
 * every other product goes to UiManager.pay with a bundle index taken from the key.
 */
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;
using System;
using UnityEngine.EventSystems;

public class UiStoreCard : UiCard
{
    public Text title;
    public Text rewardText;
    public Text priceText;
    public Text rewardFlashText;
    public Text rewardEmpText;
    public Text rewardCoinsText;
    public Text rewardMoneyText;
    public GameObject bestSeller;
    public GameObject rewardGOFlash;
    public GameObject rewardGOEmp;
    public GameObject rewardGOCoins;
    public GameObject rewardGOMoney;
    public Text iapCountdownText;
    public Image mainIcon;
    public Button button;
    public Sprite[] sprites;

    /// <summary>
    /// Set only by the Init methods. InitRestorePurchases sets the type alone and leaves key unset.
    /// </summary>
    public CompleteProject.Purchaser.Type type { get; private set; }
    public string key { get; private set; }
    public int cardNumber { get; private set; }

    int reward;
    int price;

    //events
    public OnMoveFocusHandler onMoveFocusEvent = (a, b) => { };

    UiMoveHandler mMoveHandler;
    /// <summary>
    /// Fetched from the button's GameObject on first use and cached, so button must be assigned
    /// before the first access.
    /// </summary>
    public UiMoveHandler MoveHandler
    {
        get
        {
            if (mMoveHandler == null) mMoveHandler = button.GetComponent<UiMoveHandler>();
            return mMoveHandler;
        }
    }

    public void Init()
    {
        // Shown until SetPrice supplies a store price. Cards without a priceText skip this.
        if (priceText != null) priceText.text = "N/A";
        Singleton<Controller>.Instance.SetButtonTrigger(button);
        MoveHandler.onMoveEvent = OnMoveFocusEvent;
    }

    void SetSprite(int index)
    {
        // An index past the end of the sprites array leaves the current icon in place.
        if (index < sprites.Length) mainIcon.sprite = sprites[index];
    }

    public void InitRestorePurchases()
    {
        type = CompleteProject.Purchaser.Type.Restore;
    }

    public void InitCoins(string key, CompleteProject.Purchaser.VisualSettings settings, int reward)
    {
        cardNumber = settings.cardNumber;
        // cardNumber also serves as the index into sprites, so card 2 shows sprites[2].
        SetSprite(settings.cardNumber);
        this.key = key;
        type = CompleteProject.Purchaser.Type.Coins;
        rewardText.text = Functions.GetCurrencyFormat(reward);
        title.text = I2.Loc.ScriptLocalization.Get(settings.languageKey);
        bestSeller.SetActive(settings.bestSeller);
    }

    public void InitMoney(string key, CompleteProject.Purchaser.VisualSettings settings, int reward)
    {
        cardNumber = settings.cardNumber;
        SetSprite(settings.cardNumber);
        this.key = key;
        type = CompleteProject.Purchaser.Type.Money;
        title.text = I2.Loc.ScriptLocalization.Get(settings.languageKey);
        rewardText.text = Functions.GetCurrencyFormat(reward);
        bestSeller.SetActive(settings.bestSeller);
    }

    public void InitConvertGear(string key, CompleteProject.Purchaser.VisualSettings settings, int price, int rewardFlash, int rewardEmp)
    {
        cardNumber = settings.cardNumber;
        SetSprite(settings.cardNumber);
        this.key = key;
        type = CompleteProject.Purchaser.Type.ConvertGear;
        title.text = I2.Loc.ScriptLocalization.Get(settings.languageKey);
        bestSeller.SetActive(settings.bestSeller);

        // Gear conversion shows its cost in game money, formatted here rather than coming from
        // SetPrice.
        priceText.text = Functions.GetCurrencyFormat(price);


        // A reward group with a zero or negative amount is hidden instead of being shown empty.
        if (rewardFlash > 0)
        {
            rewardGOFlash.SetActive(true);
            rewardFlashText.text = rewardFlash.ToString();
        }
        else rewardGOFlash.SetActive(false);

        if (rewardEmp > 0)
        {
            rewardGOEmp.SetActive(true);
            rewardEmpText.text = rewardEmp.ToString();
        }
        else rewardGOEmp.SetActive(false);

    }

    public void InitInAppGear(string key, CompleteProject.Purchaser.VisualSettings settings, int rewardFlash, int rewardEmp)
    {
        cardNumber = settings.cardNumber;
        SetSprite(settings.cardNumber);
        this.key = key;
        type = CompleteProject.Purchaser.Type.InAppGear;
        title.text = I2.Loc.ScriptLocalization.Get(settings.languageKey);
        bestSeller.SetActive(settings.bestSeller);
        if (rewardFlash > 0)
        {
            rewardGOFlash.SetActive(true);
            rewardFlashText.text = rewardFlash.ToString();
        }
        else rewardGOFlash.SetActive(false);

        if (rewardEmp > 0)
        {
            rewardGOEmp.SetActive(true);
            rewardEmpText.text = rewardEmp.ToString();
        }
        else rewardGOEmp.SetActive(false);
    }

    public void InitSkinFull(string key, CompleteProject.Purchaser.VisualSettings settings,
        int rewardFlash, int rewardEmp, int rewardCoins, int rewardMoney, 
        SkinPreferences.SkinType rewardSkin)
    {
        cardNumber = settings.cardNumber;
        // Skin cards take their icon from the skin's store render, not from sprites.
        mainIcon.sprite = Singleton<SkinPreferences>.Instance.GetSettings(rewardSkin).storeRender;
        this.key = key;
        type = CompleteProject.Purchaser.Type.SkinFull;
        title.text = I2.Loc.ScriptLocalization.Get(settings.languageKey);
        bestSeller.SetActive(settings.bestSeller);

        // Everything is hidden first, then switched on for each positive reward. Example: flash 0,
        // emp 3, coins 500 and money 0 show the emp group, ContentGear, the coins group and
        // ContentCoins.
        rewardGOFlash.SetActive(false);
        rewardGOEmp.SetActive(false);
        rewardGOCoins.SetActive(false);
        rewardGOMoney.SetActive(false);

        // The button needs children named ContentCoins, ContentMoney and ContentGear. ContentGear
        // turns on when either flash or emp is positive.
        button.transform.FindChild("ContentCoins").gameObject.SetActive(false);
        button.transform.FindChild("ContentMoney").gameObject.SetActive(false);
        button.transform.FindChild("ContentGear").gameObject.SetActive(false);

        if (rewardFlash > 0)
        {
            rewardGOFlash.SetActive(true);
            rewardFlashText.text = rewardFlash.ToString();
            button.transform.FindChild("ContentGear").gameObject.SetActive(true);
        }

        if (rewardEmp > 0)
        {
            rewardGOEmp.SetActive(true);
            rewardEmpText.text = rewardEmp.ToString();
            button.transform.FindChild("ContentGear").gameObject.SetActive(true);
        }

        if (rewardCoins > 0)
        {
            rewardGOCoins.SetActive(true);
            rewardCoinsText.text = Functions.GetCurrencyFormat(rewardCoins);
            button.transform.FindChild("ContentCoins").gameObject.SetActive(true);
        }

        if (rewardMoney > 0)
        {
            rewardGOMoney.SetActive(true);
            rewardMoneyText.text = Functions.GetCurrencyFormat(rewardMoney);
            button.transform.FindChild("ContentMoney").gameObject.SetActive(true);
        }
    }

    public void InitSkin(string key, CompleteProject.Purchaser.VisualSettings settings,
        SkinPreferences.SkinType rewardSkin)
    {
        cardNumber = settings.cardNumber;
        mainIcon.sprite = Singleton<SkinPreferences>.Instance.GetSettings(rewardSkin).storeRender;
        this.key = key;
        type = CompleteProject.Purchaser.Type.Skin;
        title.text = I2.Loc.ScriptLocalization.Get(settings.languageKey);
        bestSeller.SetActive(settings.bestSeller);
    }

    public void SetPrice(string price)
    {
        // Only the listed types take the store price string. ConvertGear keeps the money price set
        // at init, and Restore gets none.
        switch (type)
        {
            case CompleteProject.Purchaser.Type.Coins:
            case CompleteProject.Purchaser.Type.Money:
            case CompleteProject.Purchaser.Type.InAppGear:
            case CompleteProject.Purchaser.Type.SkinFull:
            case CompleteProject.Purchaser.Type.Skin:
            {
                priceText.text = price;
            } break;
            
        }
    }

    public void ExecuteButtonPay()
    {
        // Gear conversion is settled locally: a fixed 10 money buys 5 flash for key flash1 or 5
        // emp for key emp1. Example: money 25 becomes 15 and flashCount rises by 5, then the menu
        // bar is updated and the save is written.
        if (type == Purchaser.Type.ConvertGear)
        {
            SaveData data = Singleton<GameSettings>.Instance.data;

            if (data.money >= 10)
            {
                data.money -= 10;
                
                if (key.Equals("flash1")) data.flashCount += 5;
                else if (key.Equals("emp1")) data.empCount += 5;

                Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
                Singleton<GameSettings>.Instance.SaveAll();
                return;
            }
            else
            {
                // Without enough money, the store opens on the money tab. If the store is already
                // the current screen, its money toggle runs instead.
                if (Singleton<UiManager>.Instance.currentScreen != UiManager.Screens.Store)
                {
                    Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
                    Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
                    return;
                }
                else
                {
                    Singleton<UiManager>.Instance.screenStore.ExecuteToggleMoney();
                    return;
                }
            }
        }

        // Maps the product key to a bundle index for UiManager.pay: iap7 to iap10 give 0 to 3,
        // iap1 to iap6 give 4 to 9, and any other key keeps 0. Example: iap2 gives 5.
        int bundle = 0;
        if (key.Equals("iap7")) bundle = 0;
        else if (key.Equals("iap8")) bundle = 1;
        else if (key.Equals("iap9")) bundle = 2;
        else if (key.Equals("iap10")) bundle = 3;
        else if (key.Equals("iap1")) bundle = 4;
        else if (key.Equals("iap2")) bundle = 5;
        else if (key.Equals("iap3")) bundle = 6;
        else if (key.Equals("iap4")) bundle = 7;
        else if (key.Equals("iap5")) bundle = 8;
        else if (key.Equals("iap6")) bundle = 9;

        UiManager.pay(bundle);
    }

    public void ExecuteRestorePurchases()
    {
        Singleton<Purchaser>.Instance.RestorePurchases();
    }

    private void OnMoveFocusEvent(AxisEventData data)
    {
        onMoveFocusEvent(data, this);
    }

    /// <summary>
    /// Public countdown handler. This class does not subscribe it itself.
    /// </summary>
    public void OnChangeCountdownEvent(TimeSpan time)
    {
        iapCountdownText.text = Functions.GetTimeFormat(time);
    }

    public delegate void OnMoveFocusHandler(AxisEventData data, UiStoreCard card);
}
