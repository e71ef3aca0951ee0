/*
 * Holds a switch state and updates switchImage to match. Active and Wrong show spriteOn,
 * Deactivated shows spriteOff, and None leaves the current sprite. The chip game reads size as the
 * switch's hit width.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSwitch : MonoBehaviour
{
    public int size;
    public Image switchImage;
    public Sprite spriteOn, spriteOff;

    public enum State
    {
        None, Active, Deactivated, Wrong
    };

    public State state { get; set; }

    public void SetState(State state)
    {
        this.state = state;
        switch (state)
        {
            case State.Active:
                switchImage.sprite = spriteOn;
                break;
            case State.None:
                break;
            case State.Deactivated:
                switchImage.sprite = spriteOff;
                break;
            case State.Wrong:
                switchImage.sprite = spriteOn;
                break;

        }
    }

}
