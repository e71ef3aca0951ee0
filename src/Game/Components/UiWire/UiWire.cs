/*
 * A cuttable wire button. Init resets it, recolors it and makes it clickable again. ExecuteButton
 * asks the cut-wire mini-game to cut this index. Only if the mini-game accepts does the wire fade
 * out and stop taking input.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiWire : MonoBehaviour
{

    /// <summary>
    /// Set once a cut has been accepted, so the same wire is never cut twice.
    /// </summary>
    private bool used;

    public int index { get; private set; }

    // INIT

    public void Init(int index, Color color)
    {
        used = false;
        this.index = index;
        SetColor(color);
        GetComponent<TweenAlpha>().ResetToStart();
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        GetComponent<CanvasGroup>().interactable = true;
    }

    // ON INPUT

    public void ExecuteButton()
    {
        print(gameObject.name);
        // The check is short-circuited, so once the wire is used, CutWire is no longer called.
        if (!used && Singleton<UiManager>.Instance.screenMiniGames.miniGameCutWire.CutWire(index))
        {
            used = true;
            GetComponent<TweenAlpha>().PlayForward();
            GetComponent<CanvasGroup>().blocksRaycasts = false;
            GetComponent<CanvasGroup>().interactable = false;
        }
    }

    // SET

    private void SetColor(Color color)
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            Transform component = transform.GetChild(i);
            // Only direct children whose names contain "Wire" and that have an Image are tinted.
            // Other children keep their colors.
            if (component.name.Contains("Wire"))
            {
                if (component.GetComponent<Image>() != null)
                {
                    component.GetComponent<Image>().color = color;
                }
            }
        }
    }
}
