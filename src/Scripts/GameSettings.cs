/*
 * Owns the saved game. On start it loads or creates the SaveData in data, upgrades older saves,
 * applies quality settings and picks the first scene; on pause or quit it writes data back. Values
 * are stored in PlayerPrefs as strings whose keys and values both pass through AESKrypto, and the
 * whole SaveData is serialized into the single key "savedata". The Get helpers fall back to a
 * default when a key is missing, and LoadAll uses the string default "-1" to spot a first start.
 * BuyForPrice takes payment from data.coins or data.money, and ResetData wipes everything and
 * restarts from the Loader scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Text;
using JsonFx.Json;
using UnityEngine.SceneManagement;
using CompleteProject;
public class GameSettings : Singleton<GameSettings>
{


    /// <summary>
    /// Receives the result of the three-argument BuyForPrice. For video prices the purchaser is
    /// handed to AdsController instead of being called here.
    /// </summary>
    public interface IPurchaser
    {
        void OnBuyFinished(BuyingStatus status);
    }



    /// <summary>
    /// LoadAll compares this with the saved appVersion and appends the newer skin entries when the
    /// two differ.
    /// </summary>
    public const int APP_VERSION = 4; //NEW SKINS
    public string gameName = "BOMB HUNTERS";
    public bool disableLocalization = false;
    /// <summary>
    /// Copied into data.coins on a first start; firstStartDetonators goes into data.money.
    /// </summary>
    public int firstStartCoins = 0;
    public int firstStartDetonators = 0;
    public bool debugLogs = false;
    public bool debug = false;
    public bool bombNotExploding = false;
    public bool skipTutorial = false;
    public bool unlockedAllTheme = false;
    public int firstLevelDifficulty = 0;

    [HideInInspector]
    public bool shouldResetData = false;

    /// <summary>
    /// Set to true only when LoadAll finds no saved data.
    /// </summary>
    [HideInInspector]
    public bool firstGameStart = false;


    public SaveData data;

    public Material shadows;

    /// <summary>
    /// LoadAll runs here, before Start, so data is filled before Start calls LoadNextScene, which
    /// reads data.overscanShowed. ResetData also calls this method again.
    /// </summary>
    void Awake()
    {  
        Debug.logger.logEnabled = debugLogs;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        ApplicationStarted();

        Notifications.ClearLocalNotifications();
        LoadAll();
        StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestStartingData());
    }

    void Start()
    {
        LoadNextScene();
    }

    public void LoadNextScene()
    {

        // The Overscan scene is shown only while overscan is enabled and data.overscanShowed is
        // still false; otherwise the menu loads.
        if(Singleton<OverscanManager>.Instance.isEnabled && !Singleton<GameSettings>.Instance.data.overscanShowed)
            SceneManager.LoadScene("Overscan");
        else
            SceneManager.LoadScene("Menu");

    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only pausing saves; resuming (pauseStatus false) does nothing.
        if(pauseStatus)
        {
            // Local notifications are cleared and rescheduled from quests and loot on every
            // platform except Android console and tvOS. Saving happens on all platforms.
            if(Singleton<BuildPreferences>.Instance.platformSettingsType != BuildPreferences.PlatformSettingsType.AndroidConsole &&
                Singleton<BuildPreferences>.Instance.platformSettingsType != BuildPreferences.PlatformSettingsType.tvOS)
            {
                Notifications.ClearLocalNotifications();
                Singleton<QuestManager>.Instance.SetNotifications();
                Singleton<LootManager>.Instance.SetNotifications();
            }

            SaveAll();

            Analytics.Instance.logCloseEvent();
        }
    }


    void OnApplicationQuit()
    {      
        // Quit goes through the pause path, so data is saved and the close event is logged before
        // the extra saves below.
        OnApplicationPause(true);
        Debug.Log("QUIT");

        // When the app is left from the promotion screen, StorePowerUps is called first and then
        // data is saved again, so its result is written too.
        if (Singleton<UiManager>.Instance.currentScreen == UiManager.Screens.Promotion)
        {
            Singleton<UiManager>.Instance.screenPromotion.StorePowerUps();
            SaveAll();
        }
            
        if (Application.isEditor)
        {
            SaveAll();
        }
    }

    private void ApplicationStarted()
    {
        Analytics.Instance.logStartEvent();
    }

    public int currentAppVersion
    {
        // SaveData keeps the version as a SecuredInt; this property converts it to and from int.
        get{ return (int)data.appVersion; }
        set{ data.appVersion = value;}
    }

    /// <summary>
    /// Keys and values are both passed through AESKrypto().Encrypt. Reads encrypt the key the same
    /// way and decrypt the stored value. With hasDefaultValue, a missing key returns defaultValue,
    /// which is parsed without decrypting. Without it, a missing key gives PlayerPrefs' empty
    /// string to decrypt. A failed parse leaves 0.
    /// </summary>
    public int GetIntValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0")
    {
        int intValue = 0;

        if (hasDefaultValue)
        {
             string tempValue = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            if (tempValue.Equals(defaultValue))
            {
                int.TryParse(defaultValue, out intValue);
            }
            else
            {
                int.TryParse(new AESKrypto().Decrypt(tempValue), out intValue);
            }

        }
        else
        {
            int.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out intValue);
        }

        return intValue;

    }

    public bool GetBoolValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0")
    {
        bool boolValue = false;

        if (hasDefaultValue)
        {
            string tempValue = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            // bool.TryParse accepts only "True" or "False" text, so the default "0" parses to
            // false.
            if (tempValue.Equals(defaultValue))
            {
                bool.TryParse(defaultValue, out boolValue);
            }
            else
            {
                bool.TryParse(new AESKrypto().Decrypt(tempValue), out boolValue);
            }

        }
        else
        {
            bool.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out boolValue);
        }

        return boolValue;

    }

    public float GetFloatValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "0")
    {
        float floatValue = 0;

        if (hasDefaultValue)
        {
            string tempValue = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            if (tempValue.Equals(defaultValue))
            {
                float.TryParse(defaultValue, out floatValue);
            }
            else
            {
                float.TryParse(new AESKrypto().Decrypt(tempValue), out floatValue);
            }

        }
        else
        {
            float.TryParse(new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey))), out floatValue);
        }

        return floatValue;

    }

    /// <summary>
    /// Unlike the number getters, this returns the default unchanged, which lets LoadAll test for
    /// "-1" to detect a first start.
    /// </summary>
    public string GetStringValue(string stringKey, bool hasDefaultValue = false, string defaultValue = "-1")
    {
        string stringValue;
        if (hasDefaultValue)
        {
            string tempValue = PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey), defaultValue);
            if (tempValue.Equals(defaultValue))
            {
                return defaultValue;
            }
            else
            {
                stringValue = new AESKrypto().Decrypt(tempValue);
            }

        }
        else
        {
            stringValue = new AESKrypto().Decrypt(PlayerPrefs.GetString(new AESKrypto().Encrypt(stringKey)));
        }

        return stringValue;

    }

    /// <summary>
    /// Setters store the value's ToString text, encrypted, under the encrypted key.
    /// PlayerPrefs.Save in SaveAll flushes them.
    /// </summary>
    public void SetIntValue(string stringKey, int value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetBoolValue(string stringKey, bool value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetFloatValue(string stringKey, float value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value.ToString()));
    }

    public void SetStringValue(string stringKey, string value)
    {
        PlayerPrefs.SetString(new AESKrypto().Encrypt(stringKey), new AESKrypto().Encrypt(value));
    }


    public void SaveAll()
    {
        Debug.Log("Save All");
        // QuestManager saves first; then data is serialized into the single "savedata" key and
        // PlayerPrefs.Save flushes it.
        Singleton<QuestManager>.Instance.SaveData();
        SetStringValue("savedata", Serializer.SerializeObject(data));
        PlayerPrefs.Save();
    }

    public void LoadAll()
    {
        string dataString = GetStringValue("savedata", true);

        // The first-start branch builds a full SaveData with defaults and saves it at once; the
        // other branch deserializes and repairs an existing save. Both then share the skin,
        // version and option fixes that follow the if.
        if (dataString.Equals("-1"))
        {
            data = new SaveData();
            Debug.Log("Load All First start");
            Singleton<GameSettings>.Instance.data.options.fps60 = Singleton<BuildPreferences>.Instance.fps60;
            firstGameStart = true;
            //START Initial Data
            data.coins = firstStartCoins;
            data.money = firstStartDetonators;
            data.rank = 0;
            data.highscore = 0;
            data.usdSpent = 0;
            data.convertedMoney = 0;
            data.firstStart = false;
            data.flashCount = 0;
            data.empCount = 0;
            // Random.Range with ints leaves out the upper bound, so each counter starts between 3
            // and 7.
            data.flashDeathsToReset = UnityEngine.Random.Range(3, 8);
            data.empDeathsToReset = UnityEngine.Random.Range(3, 8);

            // Power-up slots take the first 11 enum values in declaration order, so PowerUp needs
            // at least 11 members or GetValue throws.
            Array powerUpValues = Enum.GetValues(typeof(PowerUp));
            data.powerups = new SL_PowerUps[11];
            for (int i = 0; i < data.powerups.Length; i++)
            {
                data.powerups[i].powerup = (PowerUp)powerUpValues.GetValue(i);
                data.powerups[i].index = 0;                
            }

            // Ten character slots, with only the first one owned and equipped.
            // CharacterPreferences.State reads these by index.
            data.characters = new SL_Characters[10];
            for (int i = 0; i < data.characters.Length; i++)
            {
                data.characters[i].bought = 0;
                data.characters[i].checkpointCounter = 0;
                data.characters[i].bigSaleShowed = false;
            }
            data.characters[0].bought = 1;
            data.characterEquipped = 0;

            data.quests = new SL_Quest[0];

            data.stats = new SL_MainStats();
            data.stats.moves = 0;
            data.stats.movesGame = 0;
            data.stats.defusGame = 0;
            data.stats.metSnipers = 0;
            data.stats.metGrenadiers = 0;
            data.stats.highscore = 0;
            data.stats.carHit = 0;
            data.stats.waterHit = 0;
            data.stats.sniperHit = 0;
            data.stats.explosionHit = 0;
            data.stats.minigameSuccess = 0;
            data.stats.buyEMP = 0;
            data.stats.useFlash = 0;
            data.stats.saveOrBuyMoney = 0;

            data.lastQuestTime = 0;
            data.rankRewards = new List<SL_RankReward>();

            data.visitedFriends = new List<SL_VisitedFriend>();

            data.usedRedeemCodes = new List<string>();

            data.nextFreeLootTime = 0;
            data.appVersion = APP_VERSION;   // built at this version: the skins below are all there

            data.options.music = true;
            data.options.sound = true;
            data.options.dpad = false;
            data.options.dpadImplicit = false;
            data.options.controls = Controls.swipe;

            // state is fixed at 1, so every new save ends up with right-side d-pad controls,
            // replacing the swipe defaults set just above.
            int state = 1;
            if(state == 1)
            {
                data.options.dpad = true;
                data.options.dpadImplicit = true;
                data.options.controls = Controls.dpad_right;
            }

           

            data.dialogs.showed_notification = -1;
            data.dialogs.showed_rate = -1;

            data.miniGames.tutorialPlayedFuses = 0;
            data.miniGames.tutorialPlayedCodeLock = 0;
            data.miniGames.tutorialPlayedDestroyChip = 0;
            data.miniGames.tutorialPlayedVoltageStabilization = 0;

            data.afterscreenStore.type = Purchaser.Type.Coins;
            data.afterscreenStore.showCountCoins = 0;
            data.afterscreenStore.showCountMoney = 0;
            data.afterscreenStore.showCountConvertGear = 0;
            data.afterscreenStore.showCountInAppGear = 0;
            //END Initial data

            if (skipTutorial)
            {
                Singleton<TutorialManager>.Instance.state = TutorialManager.State.Done;
            }
            else
            {
                Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.Start);
            }

            // QuestManager.Init gets true here and false in the load branch. The fresh save is
            // written before the shared fixes below run, so those changes reach disk only at the
            // next SaveAll.
            Singleton<QuestManager>.Instance.Init(true);
            SaveAll();
        }
        else
        {
            Debug.Log("Load All");
            data = Serializer.DeserializeObject<SaveData>(dataString);

            // A controls value of none is replaced using the dpad flag: right-side d-pad if it is
            // set, swipe otherwise.
            if(data.options.controls == Controls.none)
            {
                if (data.options.dpad)
                {
                    data.options.controls = Controls.dpad_right;
                }
                else
                    data.options.controls = Controls.swipe;
            }

            // A save without usedRedeemCodes gets an empty list, matching what the first-start
            // branch creates.
            if(data.usedRedeemCodes == null)
            {
                data.usedRedeemCodes = new List<string>();
            }

            // A tutorial left in one of its gameplay steps restarts from Start instead of resuming
            // partway through.
            switch (Singleton<TutorialManager>.Instance.state)
            {
                case TutorialManager.State.SlideHorizontal:
                case TutorialManager.State.SlideVertical:
                case TutorialManager.State.DefuseBomb:
                case TutorialManager.State.BombExploded:
                    Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.Start);
                    break;
            }

            Singleton<QuestManager>.Instance.Init(false);

            for(int i=0; i < data.visitedFriends.Count; i++)
            {
                // lastVisited goes through FromUnixTime, and the span is negative for past visits,
                // so a value below -1440 minutes means more than a day ago. i is stepped back
                // after RemoveAt so the element that shifts into slot i is not skipped.
                TimeSpan span = Functions.FromUnixTime(data.visitedFriends[i].lastVisited) - DateTime.UtcNow;
                if (span.TotalMinutes < -1440)
                {
                    data.visitedFriends.RemoveAt(i);
                    i--;
                }

            }

           
        }

        if (data.rankRewardsMixed == null)
            data.rankRewardsMixed = new List<SL_RankReward>();

        // A missing or empty skin list is rebuilt with one unbought, unequipped entry per
        // SkinPreferences setting, typed by position, so the SkinType order must match the
        // settings order.
        if (data.skins == null || (data.skins != null && data.skins.Count == 0))
        {
            data.skins = new List<SL_Skins>();
            for (int i = 0; i < Singleton<SkinPreferences>.Instance.settings.Count; i++)
            {
                SL_Skins tempSkins = new SL_Skins();
                tempSkins.isBought = 0;
                tempSkins.isEquipped = 0;
                tempSkins.type = (SkinPreferences.SkinType)i;
                data.skins.Add(tempSkins);

            }
            currentAppVersion = GameSettings.APP_VERSION;   // built from the current skins: none to add below
        }   
        
        


        print("APP previous version:" + currentAppVersion + " Current version:" + GameSettings.APP_VERSION);
        // An older save gets Scheriff, Swat and Naked appended, unbought and unequipped. A list
        // that was just rebuilt above is skipped, because the version was already set.
        if (currentAppVersion != GameSettings.APP_VERSION)
        {
            SL_Skins tempSkins = new SL_Skins();
            tempSkins.isBought = 0;
            tempSkins.isEquipped = 0;
            tempSkins.type = SkinPreferences.SkinType.Scheriff;
            data.skins.Add(tempSkins);

            tempSkins = new SL_Skins();
            tempSkins.isBought = 0;
            tempSkins.isEquipped = 0;
            tempSkins.type = SkinPreferences.SkinType.Swat;
            data.skins.Add(tempSkins);

            tempSkins = new SL_Skins();
            tempSkins.isBought = 0;
            tempSkins.isEquipped = 0;
            tempSkins.type = SkinPreferences.SkinType.Naked;
            data.skins.Add(tempSkins);
        }

        // Stamping the current version stops the append above from running again on the next load.
        currentAppVersion = GameSettings.APP_VERSION;

        Singleton<ThemeLetters>.Instance.LoadAll();

        // Android console builds always use swipe controls, whatever was saved.
        if (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidConsole)
        {
            data.options.controls = Controls.swipe;
        }

        if (data.gameNotifications == null)
            data.gameNotifications = new List<GameNotificationManager.Type>();

        // Applies the frame rate and quality level stored in the loaded or newly created options.
        Singleton<GameSettings>.Instance.SetQualitySettings(Singleton<GameSettings>.Instance.data.options.fps60);
    }

    /// <summary>
    /// Only replaces data: none of LoadAll's null checks, version upgrades or quality settings are
    /// applied, and nothing is saved.
    /// </summary>
    public void LoadAllWithData(string dataString)
    {
        data = Serializer.DeserializeObject<SaveData>(dataString);
    }

    public int GetActualTimeInSeconds()
    {
        int currentTimeInSeconds;
        // Seconds since the Unix epoch in UTC, with any fraction dropped by the int cast.
        DateTime dt = DateTime.UtcNow;
        DateTime t = new DateTime(1970, 1, 1);
        currentTimeInSeconds = (int)(dt - t).TotalSeconds;
        return currentTimeInSeconds;
    }

    /// <summary>
    /// Returns whether the item is paid for. Coins and money are taken only if the balance covers
    /// the price (an equal balance is enough). Free and video succeed without a charge, and any
    /// other currency fails. Example: 100 coins and a price of 150 returns false and leaves the
    /// balance at 100.
    /// </summary>
    public bool BuyForPrice(Currency currency, int price)
    {

        Debug.Log("BuyForPrice-----------------"+currency+"----"+price);
        switch (currency)
        {
            case Currency.coins:
                if(price <= data.coins)
                {
                    data.coins -= price;
                    return true;
                }
                return false;

            case Currency.money:
                if(price <= data.money)
                {
                    data.money -= price;
                    return true;
                }
                return false;

            case Currency.free:
                return true;

            case Currency.video:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Follows the same rules but reports through the purchaser with Bought or NotEnough. A video
    /// price is passed to AdsController.ShowVideo along with the purchaser, and other currencies
    /// produce no callback.
    /// </summary>
    public void BuyForPrice(Currency currency, int price, IPurchaser purchaser)
    {
        switch (currency)
        {
            case Currency.coins:
                if (price <= data.coins)
                {
                    data.coins -= price;
                    purchaser.OnBuyFinished(BuyingStatus.Bought);
                }
                else
                    purchaser.OnBuyFinished(BuyingStatus.NotEnough);
                break;

            case Currency.money:
                if (price <= data.money)
                {
                    data.money -= price;
                    purchaser.OnBuyFinished(BuyingStatus.Bought);
                }
                else
                    purchaser.OnBuyFinished(BuyingStatus.NotEnough);
                break;

            case Currency.free:
                purchaser.OnBuyFinished(BuyingStatus.Bought);
                break;
            case Currency.video:
                Singleton<AdsController>.Instance.ShowVideo(purchaser);
                break;
        }        
    }

    public void ResetData()
    {
        // Deletes every PlayerPrefs key, so the Awake call then takes the first-start path in
        // LoadAll and writes fresh defaults. All DontDestroyOnLoad objects are destroyed before
        // the Loader scene loads, so the rebuilt scene starts without the old persistent objects.
        PlayerPrefs.DeleteAll();
        Awake();
        shouldResetData = true;

        DontDestroyOnLoad[] objects = GameObject.FindObjectsOfType<DontDestroyOnLoad>();
        foreach (DontDestroyOnLoad obj in objects)
        {
            Destroy(obj.gameObject);
        }
        SceneManager.LoadScene("Loader");


    }

    /// <summary>
    /// true selects quality level 1, shader LOD 1000 and 60 fps; false selects level 0, LOD 900 and
    /// 30 fps. Expensive changes are applied immediately in both cases.
    /// </summary>
    public void SetQualitySettings(bool fantastic)
    {
        if (fantastic)
        {
            Shader.globalMaximumLOD = 1000;
            QualitySettings.SetQualityLevel(1, true);
            Application.targetFrameRate = 60;
        }
        else
        {
            Shader.globalMaximumLOD = 900;
            QualitySettings.SetQualityLevel(0, true);
            Application.targetFrameRate = 30;
        }

    }

    /// <summary>
    /// Acts only when fps60 is on, switching between quality levels 1 and 2 without applying
    /// expensive changes. At 30 fps it does nothing.
    /// </summary>
    public void SetAntialiasing(bool high)
    {
        if (Singleton<GameSettings>.Instance.data.options.fps60)
        {
            if(high)
                QualitySettings.SetQualityLevel(1, false);
            else
                QualitySettings.SetQualityLevel(2, false);
        }
    }
}
