/*
 * Moves and rescales a Transform to match a placeholder chosen by the orientation from the
 * DeviceOrientation base: placeholderInWidth in landscape, placeholderInHeight in portrait.
 */
using UnityEngine;

public class UiObjectPlaceholder : DeviceOrientation
{
    public Transform currentObject;
    public Transform placeholderInWidth;
    public Transform placeholderInHeight;
    public bool changeScale = true;
    public Vector3 portraitScale = Vector3.one;
    public Vector3 landscapeScale = Vector3.one;
    /// <summary>
    /// When true, local positions are copied, which line up only if object and placeholder share a
    /// parent space. When false, world positions are copied.
    /// </summary>
    public bool localPosition = true;

    public void RepositionAll()
    {
        Transform placeholder = null;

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
            if (localPosition == true)
            {
                currentObject.localPosition = placeholder.localPosition;
            }
            else
            {
                currentObject.position = placeholder.position;
            }
        }
    }

    /// <summary>
    /// The scale is set before repositioning, so a missing placeholder still lets the scale change.
    /// </summary>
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
	
	void SetTransformsScale(Vector3 scale)
	{
		if (changeScale == true && currentObject != null)
		{
            currentObject.localScale = scale;
		}
	}
}
