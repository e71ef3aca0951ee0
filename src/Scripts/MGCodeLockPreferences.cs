/*
 * Picks the settings for the next code-lock minigame. Tutorial entries come first, one per call in
 * list order; after that, non-tutorial entries are chosen at random without repeats until all are
 * used. The chosen index is also written to MiniGameManager.currentDifficulty.
 */
using System.Collections.Generic;
using UnityEngine;



public class MGCodeLockPreferences : Singleton<MGCodeLockPreferences>
{
    public const int NUMBERS_MAX = 10;
    public const int SPECIAL_CHAR_MAX = 6;
    [System.Serializable]
    public class Settings
    {
        public int numbersCount;
        public int specialCharCount;
        public int time;
        public bool tutorial;
        public MiniGame.Reward[] rewards;
    }

    public List<Settings> settings = new List<Settings>();
    private List<int> generatedSettings;

    public Settings GenerateSettings()
    {
        int tutorialCounter = 0;
        for (int i = 0; i < settings.Count; i++)
        {
            if (settings[i].tutorial)
            {
                // tutorialPlayedCodeLock counts the tutorials already served, so the n-th tutorial
                // entry matches when the count equals n. Example: with tutorials at indices 0 and
                // 2 and a count of 1, index 0 is skipped and index 2 is returned, raising the
                // count to 2.
                if (Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedCodeLock == tutorialCounter)
                {
                    Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedCodeLock++;
                    Singleton<MiniGameManager>.Instance.currentDifficulty = i;
                    return settings[i];
                }
                tutorialCounter++;
            }
        }

        // The pool of non-tutorial indices is refilled only once it is empty. If there are no such
        // entries it stays empty, and the lookup below throws.
        if (generatedSettings == null || (generatedSettings != null && generatedSettings.Count == 0))
        {
            generatedSettings = new List<int>();
            for (int i = 0; i < settings.Count; i++)
            {
                if (!settings[i].tutorial)
                    generatedSettings.Add(i);
            }
        }

        int randomIndex = UnityEngine.Random.Range(0, generatedSettings.Count);
        Debug.Log("Generated minigame difficulty:" + generatedSettings[randomIndex]);

        Settings sett = settings[generatedSettings[randomIndex]];
        Singleton<MiniGameManager>.Instance.currentDifficulty = generatedSettings[randomIndex];
        
        generatedSettings.RemoveAt(randomIndex);
        return sett;
    }
}
