/*
 * RectTransform form of the placeholder approach. On each orientation change it scales the object
 * and copies the landscape or portrait placeholder's position and, optionally, its size.
 */
using UnityEngine;

public class UiPlaceholder : DeviceOrientation
{
    public bool changeRectSize;
    public RectTransform currentObject;
    public RectTransform placeholderInWidth;
    public RectTransform placeholderInHeight;
    public bool changeScale = true;
    public Vector2 portraitScale = Vector2.one;
    public Vector2 landscapeScale = Vector2.one;
    public bool localPosition = true;

    public void RepositionAll()
    {
        RectTransform placeholder = null;

        if (isLandscape)
        {
            placeholder = placeholderInWidth;
        }
        else
        {
            placeholder = placeholderInHeight;
        }

        if (placeholder != null && currentObject != null)
        {

            // Copying anchoredPosition matches on screen only when both rects share anchors and a
            // parent. Otherwise the world position is copied.
            if (localPosition == true)
            {
                currentObject.anchoredPosition = placeholder.anchoredPosition;
            }
            else
            {
                currentObject.transform.position = placeholder.transform.position;
            }

            if (changeRectSize == true)
            {
                // sizeDelta is copied as it stands, so the sizes match only when the anchors
                // match.
                currentObject.sizeDelta = placeholder.sizeDelta;
            }
        }
    }

    protected override void OnLandscape()
    {
        SetTransformsScale(landscapeScale);
        RepositionAll();
    }

    protected override void OnPortrait()
    {
        SetTransformsScale(portraitScale);
        RepositionAll();
    }
	
	void SetTransformsScale(Vector2 scale)
	{
		if (changeScale == true && currentObject != null)
		{
			// Only x and y change. z keeps its current value.
			currentObject.transform.localScale = new Vector3(scale.x, scale.y, currentObject.transform.localScale.z);
		}
	}
}
