/*
 * Drives a dial-style meter for the voltage stabilization mini-game. Init sizes and rotates a
 * green arc, stores the meter's index and labels it A or B, and SetPointer turns the needle.
 * Button presses are passed to the mini-game together with the index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiVoltageMeter : MonoBehaviour
{
    public Transform greenBar;
    public Transform pointer;
    public Text text1;
    public Text text2;

    public int index { get; set; }

    // INIT

    public void Init(float sizePercent, float shiftPercent, int index)
    {
        this.index = index;

        greenBar.GetComponent<Image>().fillAmount = sizePercent * 0.75f; // 1 = 270°
        // Rotates the arc across the unfilled part of the 270° dial. For example, sizePercent 0.5
        // and shiftPercent 1 give |135 - 270| × 1 = 135°, so the arc ends at the dial's end.
        float degrees = Mathf.Abs((sizePercent * 270f) - 270f) * shiftPercent; // 1 = 270°
        greenBar.localRotation = Quaternion.Euler(0, 0, -degrees);

        // Index 0 gets "A" and any other index gets "B".
        if (index == 0)
        {
            text1.text = text2.text = "A";
        }
        else
        {
            text1.text = text2.text = "B";
        }
    }

    public void SetPointer(float valuePercent)
    {
        // Negative Z turns the needle clockwise: 0 is the start of the dial and 1 is -270°.
        pointer.localRotation = Quaternion.Euler(0, 0, -270 * valuePercent);
    }

    // ON INPUT (from button down/up)

    public void OnVoltageMeterButtonUp()
    {
        Singleton<UiManager>.Instance.screenMiniGames.miniGameVoltageStabilization.OnVoltageMeterButtonUp(index);
    }

    public void OnVoltageMeterButtonDown()
    {
        Singleton<UiManager>.Instance.screenMiniGames.miniGameVoltageStabilization.OnVoltageMeterButtonDown(index);
    }
}
