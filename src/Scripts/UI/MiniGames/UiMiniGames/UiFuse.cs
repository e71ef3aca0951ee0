/*
 * A draggable fuse for the fuses mini-game. Init stores the color, colorIndex and letter that
 * sockets compare on drop, paints them, gives the fuse a random tilt and then calls Reset.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiFuse : UiDragable
{
    public Image bodyImage;
    public Text letterText;

    public Color color { get; set; }
    public string letter { get; set; }
    public int colorIndex { get; set; }

    public void Init(Color color, Color textColor, int colorIndex, string letter)
    {
        this.color = color;
        bodyImage.color = color;

        this.letter = letter;
        letterText.text = letter;
        letterText.color = textColor;

        this.colorIndex = colorIndex;

        // Random.Range with int arguments excludes the maximum, so the tilt is a whole number of
        // degrees from 0 to 354.
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 355)));

        Reset();
    }
}
