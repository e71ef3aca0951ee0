/*
 * Keeps one RectTransform's size equal to another's plus fixed width and height offsets. It
 * resizes at start and whenever the mirrored size changes.
 */
using UnityEngine;

public class UiRectSizeChanger : MonoBehaviour
{
    public RectTransform rect;
    public RectTransform mirroredRect;
    public float relativeWidth;
    public float relativeHeight;

    Vector2 lastSize;

    void Start()
    {
        Resize();
    }

    void Update()
    {
        if (lastSize != mirroredRect.sizeDelta) Resize();
    }

    [ContextMenu("Resize")]
    public void Resize()
    {
        // Example: a mirrored size of 200x100 with offsets 20 and -10 gives 220x90.
        rect.sizeDelta = new Vector2(mirroredRect.sizeDelta.x + relativeWidth, mirroredRect.sizeDelta.y + relativeHeight);
        lastSize = mirroredRect.sizeDelta;
        Debug.Log("UiRectSizeChanger - Resize");
    }
}
