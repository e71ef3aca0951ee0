/*
 * Chooses the fuse mini-game settings for a round and records their index in
 * MiniGameManager.currentDifficulty. Tutorial entries come first, one per call, while the saved
 * tutorialPlayedFuses counter is below their count. After that, a random index is taken from a
 * pool of non-tutorial entries and removed, so each entry is used once before the pool is rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MGFusesPreferences : Singleton<MGFusesPreferences>
{
    public const int SOCKETS_MAX = 8;
    public const int FUSES_MAX = 16;
    public const int COLOR_MAX = 9;
    public List<Settings> settings = new List<Settings>();
    List<int> generatedSettings;

    [Serializable]
    public class Settings
    {
        public int socketCount;
        public int fuseCount;
        public int colorCount;
        public int time;
        public bool tutorial;
        public MiniGame.Reward[] rewards;
    }

    public Settings GenerateSettings()
    {

        int tutorialWatched = 0;
        for (int i = 0; i < settings.Count; i++)
        {
            if (settings[i].tutorial)
            {
                if (Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedFuses == tutorialWatched)
                {
                    Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedFuses++;
                    Singleton<MiniGameManager>.Instance.currentDifficulty = i;
                    return settings[i];
                }
                tutorialWatched++;
            }
        }

        // The pool is rebuilt only when it is empty or not yet created. If there are no
        // non-tutorial entries, it stays empty and indexing it below throws
        // ArgumentOutOfRangeException.
        if (generatedSettings == null || (generatedSettings != null && generatedSettings.Count == 0))
        {
            generatedSettings = new List<int>();
            for (int i = 0; i < settings.Count; i++)
            {
                if (settings[i].tutorial) continue;
                generatedSettings.Add(i);
            }
        }
        int rnd = UnityEngine.Random.Range(0, generatedSettings.Count);
        Debug.Log("Generated minigame difficulty:" + generatedSettings[rnd]);
        Settings setting = settings[generatedSettings[rnd]];
        Singleton<MiniGameManager>.Instance.currentDifficulty = generatedSettings[rnd];
        generatedSettings.RemoveAt(rnd);

        return setting;
    }
}
