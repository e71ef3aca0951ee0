/*
 * Promotes the player through ranks by comparing the saved defused-bomb count with the threshold
 * in the current rank's Settings entry, and lists the rewards configured for each rank.
 * currentRank and currentDefusedBombs read and write GameSettings data directly, so every change
 * lands in the saved data. The two counting methods walk every rank's powerUps and tally how often
 * each reward appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankPreferences : Singleton<RankPreferences>
{
    public List<Settings> settings = new List<Settings>();

    /// <summary>
    ///     Typ odmeny
    /// </summary>
    public enum RewardType
    {
        PowerUp,
        Coins,
        Money
    }

    /// <summary>
    ///     Aktualni hodnost
    /// </summary>
    public int currentRank
    {
        get { return Singleton<GameSettings>.Instance.data.rank; }
        private set { Singleton<GameSettings>.Instance.data.rank = value; }
    }

    /// <summary>
    ///     Pocet zneskodnenych bomb
    /// </summary>
    public int currentDefusedBombs
    {
        get { return Singleton<GameSettings>.Instance.data.defusedBombs; }
        private set { Singleton<GameSettings>.Instance.data.defusedBombs = value; }
    }

    /// <summary>
    ///     Pocet nastaveni hodnosti
    /// </summary>
    public int rankCount
    {
        get { return settings.Count; }
    }

    /// <summary>
    ///     Kontrola
    /// </summary>
    public void Check(bool debugPromotion = false)
    {
        // && binds tighter than ||, so debugPromotion forces a promotion even at the last rank.
        // Otherwise the rank must be below rankCount and the bomb count must reach
        // settings[currentRank].defusedBombs; for example, rank 0 needs settings[0].defusedBombs.
        if (currentRank < rankCount && currentDefusedBombs >= settings[currentRank].defusedBombs || debugPromotion)
        {
            currentRank++;
            // Bombs count toward the next rank only, so the counter restarts after each promotion,
            // and one call promotes at most once.
            currentDefusedBombs = 0;

            // Analytics
            Analytics.Instance.logRankEvent();
        }
    }

    [Serializable]
    public class CurrencySettings
    {
        public Currency currency;
        public int value;
    }

    [Serializable]
    public class PowerUpSettings
    {
        public RewardType rewardType;
        public int rewardAmount;
        public PowerUp type;
        public CurrencySettings price;
    }

    /// <summary>
    ///     Nastaveni hodnosti
    /// </summary>
    [Serializable]
    public class Settings
    {
        public int defusedBombs;
        public PowerUpSettings[] powerUps;
    }

    [ContextMenu("Print All Settings")]
    public void PrintAllSettings()
    {
        Dictionary<string, int> usedPowerups = new Dictionary<string, int>();

        for (int i = 0; i < settings.Count; i++)
        {
            for (int j = 0; j < settings[i].powerUps.Length; j++)
            {
                // The key is the reward type name, replaced by the PowerUp name for power-up
                // rewards, so coins and money are counted per type and power-ups individually.
                string tmpUsedPowerUp = settings[i].powerUps[j].rewardType.ToString();

                if (settings[i].powerUps[j].rewardType == RewardType.PowerUp)
                {
                    tmpUsedPowerUp = settings[i].powerUps[j].type.ToString();
                }

                if (usedPowerups.ContainsKey(tmpUsedPowerUp))
                {
                    usedPowerups[tmpUsedPowerUp]++;
                }
                else
                {
                    usedPowerups.Add(tmpUsedPowerUp, 1);
                }
            }
        }

        foreach (KeyValuePair<string, int> powerup in usedPowerups)
        {
            print($"{powerup.Key}, {powerup.Value}");
        }
    }

    /// <summary>
    /// Same tally keyed by PowerUp, counting only entries whose rewardType is PowerUp; the result
    /// is empty when no rank grants a power-up.
    /// </summary>
    public Dictionary<PowerUp, int> GetUsedPowerUps()
    {
        var usedPowerups = new Dictionary<PowerUp, int>();

        for (var i = 0; i < settings.Count; i++)
        {
            for (var j = 0; j < settings[i].powerUps.Length; j++)
            {
                if (settings[i].powerUps[j].rewardType == RewardType.PowerUp)
                {
                    if (usedPowerups.ContainsKey(settings[i].powerUps[j].type))
                        usedPowerups[settings[i].powerUps[j].type]++;
                    else
                        usedPowerups.Add(settings[i].powerUps[j].type, 1);
                }
            }
        }

        return usedPowerups;
    }
}
