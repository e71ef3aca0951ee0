/*
 * Picks random checkpoint, coin and time-bonus amounts from a list of stages, and moves to the
 * next stage after a randomly drawn number of checkpoints. ResetSettings must run first so play
 * starts at stage 0 with a fresh countdown. CheckpointReached then counts down and advances, and
 * it stops at the last stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectablePreferences : Singleton<CollectablePreferences>
{
    [System.Serializable]
    public class Range
    {
        public float min;
        public float max;
    }

    [System.Serializable]
    public class Settings
    {
        public CollectablePreferences.Range checkpoint;
        public CollectablePreferences.Range coins;
        public CollectablePreferences.Range timeBonus;
    }


    public List<Settings> settings = new List<Settings>();

    public int currentSettingsIndex
    {
        get;
        private set;
    }
    /// <summary>
    /// Checkpoints left before the next stage. At its default of 0, the first CheckpointReached
    /// advances at once.
    /// </summary>
    int counter;

    public void ResetSettings()
    {
        currentSettingsIndex = 0;
        counter = GetCheckpointRandom();
    }

    public void CheckpointReached()
    {
        counter--;
        if(counter <= 0)
        {
            if (currentSettingsIndex + 1 < settings.Count)
                currentSettingsIndex++;
            counter = GetCheckpointRandom();
            Debug.Log("Collectable Settings set:" + currentSettingsIndex);
        }
    }

    public int GetCheckpointRandom()
    {
        // Random.Range with ints leaves out its upper bound, so the +1 makes max inclusive: min 2
        // and max 4 draws 2, 3 or 4. Any fraction in min or max is dropped by the int cast.
        return Random.Range((int)settings[currentSettingsIndex].checkpoint.min, (int)settings[currentSettingsIndex].checkpoint.max + 1);
    }

    public int GetCoinsRandom()
    {
        int coinValue = Random.Range((int)settings[currentSettingsIndex].coins.min, (int)settings[currentSettingsIndex].coins.max + 1);
        return Mathf.RoundToInt(coinValue * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.MoreMoneyCoins));
    }

    public int GetTimeBonusRandom()
    {
        int sec = Random.Range((int)settings[currentSettingsIndex].timeBonus.min, (int)settings[currentSettingsIndex].timeBonus.max + 1);

        // When Controller.Count is above zero, the bonus is raised by a fifth before the power-up
        // multiplier is applied, so 10 seconds becomes 12.
        if (Controller.Count > 0)
            sec = Mathf.RoundToInt(sec * 1.2f);

        return Mathf.RoundToInt(sec * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.MoreTimeCoins));
    }

    [ContextMenu("DebugTestRandom")]
    public void DebugTestRandom()
    {
        Debug.Log("DebugTestRandom index:" + currentSettingsIndex + " range(" + settings[currentSettingsIndex].checkpoint.min + "-" + settings[currentSettingsIndex].checkpoint.max + ") result:" + Random.Range((int)settings[currentSettingsIndex].checkpoint.min, (int)settings[currentSettingsIndex].checkpoint.max + 1));
    }
}
