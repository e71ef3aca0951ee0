/*
 * Everything GameSettings saves, serialized as one string under the "savedata" key. Most counters
 * are SecuredInt and are assigned from plain ints in GameSettings. SL_Skins holds one skin's
 * bought and equipped flags.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System;

[System.Serializable]
public class SaveData
{
    public SecuredInt coins;
    public SecuredInt money;
    public SecuredInt rank;
    public SecuredInt characterEquipped;
    public SecuredInt defusedBombs;
    public SecuredInt defusedBombsLuck = 0;
    public SecuredInt highscore;
    /// <summary>
    /// Indexed in step with CharacterPreferences.characterSettings; State treats bought == 1 as
    /// owned.
    /// </summary>
    public SL_Characters[] characters;
    public SL_Options options;
    public SL_PowerUps[] powerups;
    public SL_Dialogs dialogs;
    public List<SL_VisitedFriend> visitedFriends;
    public List<SL_RankReward> rankRewards;
    public List<SL_RankReward> rankRewardsMixed;
    /// <summary>
    /// Defaults to true here, but LoadAll sets it to false when it creates a first save.
    /// </summary>
    public bool firstStart = true;
    public int playerID;
    public PlayerNameType playerNameType;
    public SecuredInt usdSpent;
    public SecuredInt convertedMoney;
    public string playerGCID = string.Empty;
    public string playerFBID = string.Empty;
    public string playerSecret = string.Empty;
    public string playerName = string.Empty;
    public string country = string.Empty;
    public SL_MiniGames miniGames;
    public SL_Quest[] quests;
    public long lastQuestTime;
    public SL_MainStats stats;
    public TutorialManager.State tutorialState;
    public SecuredInt empCount;
    public SecuredInt flashCount;
    public SecuredInt empSettingsIndex;
    public SecuredInt flashSettingsIndex;
    public SecuredInt empDeathsToReset;
    public SecuredInt flashDeathsToReset;
    public SL_ThemeLetters[] themeLetters;
    public List<string> usedRedeemCodes;
    public SL_AfterscreenStore afterscreenStore;
    public long nextFreeLootTime;
    public long nextDailyBonusTime;
    public SecuredInt nextDailyBonusDay;
    public DateTime nextLootRewardMixTime;
    /// <summary>
    /// Compared with GameSettings.APP_VERSION on load to decide whether to append the newer skins.
    /// </summary>
    public SecuredInt appVersion;
    public string selectedSkinIAP = string.Empty;
    public string selectedSkinFullIAP = string.Empty;
    public List<GameNotificationManager.Type> gameNotifications;
    /// <summary>
    /// Built with one entry per SkinPreferences setting when missing or empty, then extended when
    /// the version changes.
    /// </summary>
    public List<SL_Skins> skins;
    public long nextChooseSkin = 0;
    public int actualSkinID = 0;
    public float overscanPercentWidth = 1f;
    public float overscanPercentHeight = 1f;
    public int collectedFreeFlash = 0;
    public int usedFlash = 0;
    /// <summary>
    /// Once true, LoadNextScene goes straight to the Menu scene instead of Overscan.
    /// </summary>
    public bool overscanShowed = false;

    public string saveDate = string.Empty;
}

[System.Serializable]
public class SL_Skins
{
    public SkinPreferences.SkinType type;
    public SecuredInt isBought;
    public SecuredInt isEquipped;
}
