/*
 * Picks the settings for the next chip-destruction round. Tutorial entries are served once each,
 * in list order, and a saved counter tracks how many have been played. After that, non-tutorial
 * entries are drawn at random without repetition until all have been used, and then the pool
 * refills. The chosen index is written to MiniGameManager.currentDifficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MGDestroyChipPreferences : Singleton<MGDestroyChipPreferences>
{
    public const int CHIPS_MAX = 8;
    public List<Settings> settings = new List<Settings>();
    List<int> generatedSettings;

    [Serializable]
    public class Settings
    {
        public int chipCount;
        public int activeChipCount;
        public float speed;
        public float time;
        public bool tutorial;
        public MiniGame.Reward[] rewards;
    }

    public Settings GenerateSettings()
    {
        int tutorialWatched = 0;
        for (int i = 0; i < settings.Count; i++)
        { if (settings[i].tutorial)
            {
                // The saved counter equals the number of tutorials already played, so the tutorial
                // whose position among the tutorials matches it comes next; for example, counter 1
                // skips the first tutorial entry and returns the second.
                if (Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedDestroyChip == tutorialWatched)
                {
                    Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedDestroyChip++;
                    Singleton<MiniGameManager>.Instance.currentDifficulty = i;
                    return settings[i];
                }
                tutorialWatched++;
            } }

        if (generatedSettings == null || (generatedSettings != null && generatedSettings.Count == 0))
        {
            generatedSettings = new List<int>();
            for (int i = 0; i < settings.Count; i++)
            { if (settings[i].tutorial) continue;
                generatedSettings.Add(i); }
        }
        int rnd = UnityEngine.Random.Range(0, generatedSettings.Count);
        Debug.Log("Generated minigame difficulty:"+ generatedSettings[rnd]);
        Settings setting = settings[generatedSettings[rnd]];
        Singleton<MiniGameManager>.Instance.currentDifficulty = generatedSettings[rnd];
        generatedSettings.RemoveAt(rnd);

        return setting;
    }
}
