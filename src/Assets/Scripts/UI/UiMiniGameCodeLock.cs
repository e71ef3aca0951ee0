/*
 * Builds a random code from two pools of button symbols and checks presses against it one
 * character at a time. Generate loads settings and sets the timer. It drops random entries from
 * numbers and specials, partly shuffles the rest and joins them into code. Activate resets
 * codeIndex. Each PutCode sends its input to CheckCode, which compares it with the character at
 * codeIndex. A match advances the index; a miss sends it back to zero and clears the used buttons.
 * When the whole string is entered, input stops and Succeed runs 0.3 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiMiniGameCodeLock : MiniGame
{
    public GameObject selectedObject;
    public AudioSource aSource;
    public string code;
    public UiCodeButton[] codeButtons;
    public string[] numbers;
    public string[] specials;
    /// <summary>
    /// Position in code of the next expected symbol; Activate and every wrong press set it back to
    /// 0.
    /// </summary>
    private int codeIndex;
    private List<int> generatedNumbers;
    private List<int> generatedSpecials;
    private List<string> generatedCode;

    public MGCodeLockPreferences.Settings settings { get; set; }

    public override void Activate()
    {
        base.Activate();
        codeIndex = 0;
        Controller.SelectedGameObject = selectedObject;
    }

    public override void Generate()
    {
        settings = Singleton<MGCodeLockPreferences>.Instance.GenerateSettings();
        Debug.Log("MG CODE LOCK settings tutorial:" + settings.tutorial);
        // Example: settings.time 20 gives 30 seconds when Controller.Count is above zero,
        // otherwise 20.
        if (Controller.Count > 0)
            time = settings.time + settings.time * 0.5f;
        else
            time = settings.time;

        timeMax = time;
        generatedNumbers = new List<int>();
        for (int i = 0; i < numbers.Length; i++)
        {
            generatedNumbers.Add(i);
        }
        // Removes 10 minus numbersCount random indices, so the number kept equals numbersCount
        // only when numbers has ten entries; numbersCount 4 drops 6 of 10, and a count of 10 or
        // more removes nothing.
        for (int i = 0; i < 10 - settings.numbersCount; i++)
        {
            int r = Random.Range(0, generatedNumbers.Count);
            generatedNumbers.RemoveAt(r);
        }

        generatedSpecials = new List<int>();
        for (int i = 0; i < specials.Length; i++)
        {
            generatedSpecials.Add(i);
        }
        // Same scheme against six specials: specialCharCount 2 removes 4 random indices.
        for (int i = 0; i < 6 - settings.specialCharCount; i++)
        {
            int r = Random.Range(0, generatedSpecials.Count);
            generatedSpecials.RemoveAt(r);
        }

        generatedCode = new List<string>();
        for (int i = 0; i < generatedNumbers.Count; i++)
        {
            generatedCode.Add(numbers[generatedNumbers[i]]);
        }
        for (int i = 0; i < generatedSpecials.Count; i++)
        {
            generatedCode.Add(specials[generatedSpecials[i]]);
        }
        // Ten times moves a randomly chosen entry to the end, a partial shuffle that keeps the
        // length; without it every number would come before every special.
        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, generatedCode.Count);
            // This local shadows the field; the field code is only assigned after the loop.
            string code = generatedCode[r];
            generatedCode.RemoveAt(r);
            generatedCode.Add(code);
        }

        // Entries are joined with no separator, and CheckCode consumes one character per press, so
        // an entry longer than one character takes that many correct presses.
        code = string.Join(string.Empty, generatedCode.ToArray());
        Debug.Log("Generated Code " + code);
    }

    /// <summary>
    /// Besides the base failure, resets the colour of every used button with ClearColor(false), the
    /// same reset a wrong press does.
    /// </summary>
    public override void Fail()
    {
        base.Fail();
        for (int i = 0; i < codeButtons.Length; i++)
        {
            if (codeButtons[i].used)
            {
                codeButtons[i].ClearColor(false);
            }
        }
    }

    public bool CheckCode(string input)
    {
        // Only the first character of input is compared; an empty input has no element 0, so the
        // array index throws.
        char c = code.Substring(codeIndex, 1).ToCharArray()[0];

        if (c.Equals(input.ToCharArray()[0]))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void PutCode(string input)
    {
        // Presses are ignored while inactive, including during the 0.3-second wait after the last
        // correct symbol.
        if (!isActive)
            return;

        if (CheckCode(input))
        {
            Debug.Log("RightCode");
            codeIndex++;

            if (codeIndex >= code.Length)
            {
                for (int i = 0; i < codeButtons.Length; i++)
                {
                    if (codeButtons[i].used)
                    {
                        codeButtons[i].ClearColor(true);
                    }
                }
                // isActive is cleared before the delayed Succeed so extra presses during the wait
                // return early instead of reading past the end of code.
                isActive = false;
                StartCoroutine(IE_succeed());
            }
            // Every correct press, the final one included, plays aSource at a random pitch between
            // 0.8 and 1.2.
            aSource.pitch = Random.Range(0.8f, 1.2f);
            aSource.Play();
        }
        else
        {
            // A wrong press restarts entry from the first character, clears the used buttons with
            // ClearColor(false) and plays the Wrong sound.
            codeIndex = 0;
            for (int i = 0; i < codeButtons.Length; i++)
            {
                if (codeButtons[i].used)
                {
                    codeButtons[i].ClearColor(false);
                }
            }

            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Wrong, 0, 0);
        }
    }

    /// <summary>
    /// Waits 0.3 seconds before calling Succeed.
    /// </summary>
    IEnumerator IE_succeed()
    {
        yield return new WaitForSeconds(0.3f);
        Succeed();
    }
}
