/*
 * Runs letter collecting for unlockable themes. Each entry of words is a theme whose characters
 * are collected one at a time, and spaces and '#' count as collected from the start. LoadAll must
 * run first, since it builds themeLettersList, creates the saved per-letter flags when absent and
 * picks the first letter. Only the first theme not yet completed is active:
 * GenerateRandomCharacter picks an uncollected position in it, GetCharacter exposes that letter,
 * and Collect marks it, checks for completion and picks again. Progress lives in GameSettings save
 * data through the Data property.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeLetters : Singleton<ThemeLetters>
{
    public const int THEME_MAX = 4;

    public List<string> words = new List<string>();

    [HideInInspector]
    public List<char[]> themeLettersList;

    [HideInInspector]
    public int selectedIndex = -1;
    private int selectedTheme;   // the theme of selectedIndex: the first one not completed

    [HideInInspector]
    public char lastCollected = ' ';
    [HideInInspector]
    public int completedThemes;

    public void Init()
    {
        themeLettersList = new List<char[]>();

        for (int i = 0; i < words.Count; i++)
        {
            char[] chars = new char[words[i].Length];
            for (int j = 0; j < words[i].Length; j++)
            {
                // Takes each character by position, giving the same value as words[i][j].
                chars[j] = words[i].Substring(j, 1).ToCharArray()[0];
            }
            themeLettersList.Add(chars);
        }
    }

    public void InitData()
    {
        // Runs only when no saved flags exist, so changing words later does not resize them. Init
        // must have run first, because themeLettersList is read below.
        if (Data.themeLetters == null)
        {
            Data.themeLetters = new SL_ThemeLetters[words.Count];

            for (int i = 0; i < words.Count; i++)
            {
                Data.themeLetters[i].collected = new bool[words[i].Length];
                Data.themeLetters[i].notified = new bool[words[i].Length];

                for (int j = 0; j < words[i].Length; j++)
                {
                    if (themeLettersList[i][j].ToString().Contains(" ") || themeLettersList[i][j].ToString().Contains("#"))
                    {
                        Data.themeLetters[i].collected[j] = true;
                        Data.themeLetters[i].notified[j] = true;
                    }
                    else
                    {
                        Data.themeLetters[i].collected[j] = false;
                        Data.themeLetters[i].notified[j] = false;
                    }
                }
            }
        }
    }

    public void LoadAll()
    {
        Init();
        InitData();
        completedThemes = 0;
        for (int i = 0; i < words.Count; i++)
        {
            if (i < Data.themeLetters.Length && Data.themeLetters[i].completed)
                completedThemes++;
        }
        // With unlockedAllTheme set, the count is forced to 2 whatever the saved progress.
        if (Singleton<GameSettings>.Instance.unlockedAllTheme)
            completedThemes = 2;

        GenerateRandomCharacter();
    }

    SaveData Data
    {
        get { return Singleton<GameSettings>.Instance.data; }
    }

    public bool IsAllThemeCompleted()
    {
        for (int i = 0; i < words.Count; i++)
        {
            if (!Data.themeLetters[i].completed)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the share of collectable letters gathered in the first theme not yet completed,
    /// leaving out spaces and '#'; for example, 3 of 5 gives 0.6. If every theme is completed, both
    /// counts stay 0 and the result is NaN.
    /// </summary>
    public float GetCompletedPercent()
    {
        int needed = 0;
        int collected = 0;
        for (int i = 0; i < words.Count; i++)
        {
            if (!Data.themeLetters[i].completed)
            {
                for (int j = 0; j < Data.themeLetters[i].collected.Length; j++)
                {
                    if (!themeLettersList[i][j].ToString().Contains(" ") && !themeLettersList[i][j].ToString().Contains("#"))
                    { 
                        needed++;
                        if (Data.themeLetters[i].collected[j])
                        {
                            collected++;
                        }
                    }
                }
                break;
            }
        }
        return (float)collected/(float)needed;
    }

    /// <summary>
    /// Doplni prblesky, co maji byt jiz oznamene
    /// </summary>
    public void NotifyCollected()
    {
        // Marks collected letters as notified, theme by theme, stopping after the first theme not
        // yet completed, so later themes are left untouched.
        for (int i = 0; i < words.Count; i++)
        {
            for (int j = 0; j < Data.themeLetters[i].collected.Length; j++)
            {
                if (Data.themeLetters[i].collected[j])
                {
                    Data.themeLetters[i].notified[j] = true;
                }
            }
            if (!Data.themeLetters[i].completed)
            {
                break;
            }
        }
    }

    public void Collect(char c)
    {
        if (selectedIndex != -1)
        {
            // Marks the first uncollected occurrence of c in the active theme, so a letter that
            // appears twice needs two collects. When no letter is selected, nothing is marked, but
            // completion is still checked and a new letter is chosen.
            for (int i = 0; i < themeLettersList[selectedTheme].Length; i++)
            {
                if (themeLettersList[selectedTheme][i].Equals(c))
                {
                    if (!Data.themeLetters[selectedTheme].collected[i])
                    {
                        Data.themeLetters[selectedTheme].collected[i] = true;
                        break;
                    }
                }
            }
        }
        Check();
        GenerateRandomCharacter();
    }

    public char GetCharacter()
    {
        // '*' signals that no letter is selected, which happens once every theme is completed.
        if (selectedIndex != -1)
            return themeLettersList[selectedTheme][selectedIndex];
        else
            return '*';
    }

    public void GenerateRandomCharacter()
    {
        selectedIndex = -1;
        for (int i = 0; i < words.Count; i++)
        {
            if (!Data.themeLetters[i].completed)
            {
                List<int> list = new List<int>();

                for (int j = 0; j < Data.themeLetters[i].collected.Length; j++)
                {
                    if (!Data.themeLetters[i].collected[j])
                    {
                        list.Add(j);
                    }
                }
                selectedTheme = i;
                // For example, uncollected positions {0, 2, 5} give selectedIndex 0, 2 or 5 with
                // equal chance.
                selectedIndex = list[Random.Range(0, list.Count)];
                break;
            }
        }
    }

    void Check()
    {
        // completed is set once and never reset, but the loop breaks after the first theme not yet
        // completed, so only that theme is tested.
        bool completed = true;
        for (int i = 0; i < words.Count; i++)
        {
            if (!Data.themeLetters[i].completed)
            {
                for (int j = 0; j < Data.themeLetters[i].collected.Length; j++)
                {
                    if (!Data.themeLetters[i].collected[j])
                    {
                        completed = false;
                    }

                }
                if (completed)
                {
                    Singleton<UiManager>.Instance.screenGame.uiGameNotification.ActivateNewTheme(ThemeType.Desert);
                    Data.themeLetters[i].completed = true;
                    // Capped at words.Count - 1; for example, with 3 words this never raises
                    // completedThemes past 2.
                    if (completedThemes + 1 < words.Count)
                        completedThemes++;
                }
                break;
            }
        }
        if (Singleton<GameSettings>.Instance.unlockedAllTheme)
            completedThemes = 2;
    }
    
}
