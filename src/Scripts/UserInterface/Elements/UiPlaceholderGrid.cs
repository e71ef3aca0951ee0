/*
 * Lays out a list of UI items on preset anchor slots chosen by item count and screen orientation.
 * Add keeps GameObjects and RectTransforms in two parallel lists at matching indices.
 * GetPlaceholders picks the slot array for the current count from the landscape (Width) or
 * portrait (Height) set. The Reposition methods copy each slot's anchors and anchored position,
 * plus an offset, onto the item at the same index. The offset last given to RepositionAll is kept
 * so that orientation changes can lay items out again after rescaling them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiPlaceholderGrid : DeviceOrientation
{
    /// <summary>
    /// Landscape slot arrays, one for each item count from 1 to 8. The array used for N items needs
    /// at least N entries, because slot i is read for item i and a shorter array makes the indexing
    /// throw.
    /// </summary>
    public RectTransform[] placeholdersInWidth1p;
    public RectTransform[] placeholdersInWidth2p;
    public RectTransform[] placeholdersInWidth3p;
    public RectTransform[] placeholdersInWidth4p;
    public RectTransform[] placeholdersInWidth5p;
    public RectTransform[] placeholdersInWidth6p;
    public RectTransform[] placeholdersInWidth7p;
    public RectTransform[] placeholdersInWidth8p;

    /// <summary>
    /// Portrait counterparts of the Width arrays, with the same size rule.
    /// </summary>
    public RectTransform[] placeholdersInHeight1p;
    public RectTransform[] placeholdersInHeight2p;
    public RectTransform[] placeholdersInHeight3p;
    public RectTransform[] placeholdersInHeight4p;
    public RectTransform[] placeholdersInHeight5p;
    public RectTransform[] placeholdersInHeight6p;
    public RectTransform[] placeholdersInHeight7p;
    public RectTransform[] placeholdersInHeight8p;

    /// <summary>
    /// Local scales applied to every registered item when the orientation switches. Items added
    /// later keep their own scale until the next switch.
    /// </summary>
    public Vector3 portraitScale = Vector3.one;
    public Vector3 landscapeScale = Vector3.one;

    /// <summary>
    /// Parallel lists: index i in items and itemsRT refers to the same object, and Add, Remove and
    /// Clear change both together.
    /// </summary>
    List<GameObject> items = new List<GameObject>();
    List<RectTransform> itemsRT = new List<RectTransform>();

    Vector2 offset = Vector2.zero;

    public int count { get { return items.Count; } }

    public void Add(RectTransform objectRT) { items.Add(objectRT.gameObject); itemsRT.Add(objectRT); }
    /// <summary>
    /// Removes only the first matching entry from both lists, and an unregistered object is
    /// ignored. Later items shift down one index, so they take new slots at the next relayout.
    /// </summary>
    public void Remove(RectTransform objectRT)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (itemsRT[i] == objectRT)
            {
                items.RemoveAt(i);
                itemsRT.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so edits by the caller change the grid's contents and
    /// order.
    /// </summary>
    public List<RectTransform> GetRTItems() { return itemsRT; }

    /// <summary>
    /// With hide true, each item's GameObject is deactivated before the lists are emptied. With
    /// false, the objects are only forgotten and stay as they are.
    /// </summary>
    public void Clear(bool hide = true)
    {
        if (hide)
        {
            for (int i = 0; i < items.Count; i++) items[i].SetActive(false);
        }
        items.Clear();
        itemsRT.Clear();
    }

    /// <summary>
    /// Moves just the given item to its slot, using the stored offset. An object that is not in the
    /// list is not moved.
    /// </summary>
    public void RepositionObjectInList(RectTransform rt)
    {
        RectTransform[] placeholders = GetPlaceholders(itemsRT.Count);
        if (placeholders != null && placeholders.Length > 0)
        {
            for (int i = 0; i < itemsRT.Count; i++)
            {
                if (rt == itemsRT[i])
                {
                    itemsRT[i].anchorMax = placeholders[i].anchorMax;
                    itemsRT[i].anchorMin = placeholders[i].anchorMin;
                    itemsRT[i].anchoredPosition = placeholders[i].anchoredPosition + offset;
                }
            }
        }
    }

    public void RepositionAll(Vector2 offset)
    {
        // Stored before layout so that OnLandscape and OnPortrait apply the same shift. Example: a
        // slot at (100, 50) with offset (0, -20) puts the item at (100, 30).
        this.offset = offset;

        RectTransform[] placeholders = GetPlaceholders(itemsRT.Count);
        if (placeholders != null && placeholders.Length > 0)
        {
            for (int i = 0; i < itemsRT.Count; i++)
            {
                itemsRT[i].anchorMax = placeholders[i].anchorMax;
                itemsRT[i].anchorMin = placeholders[i].anchorMin;
                itemsRT[i].anchoredPosition = placeholders[i].anchoredPosition + offset;
            }
        }
    }

    public void RepositionAll()
    {
        // Resets the stored offset, so later orientation changes also lay items out with no shift.
        offset = Vector2.zero;

        RectTransform[] placeholders = GetPlaceholders(itemsRT.Count);
        if (placeholders != null && placeholders.Length > 0)
        {
            for (int i = 0; i < itemsRT.Count; i++)
            {
                itemsRT[i].anchorMax = placeholders[i].anchorMax;
                itemsRT[i].anchorMin = placeholders[i].anchorMin;
                itemsRT[i].anchoredPosition = placeholders[i].anchoredPosition;
            }
        }
    }

    public RectTransform[] GetPlaceholders(int objectsCount)
    {
        RectTransform[] ps = null;

        // Counts of 0 or above 8 match no case and return null. Every Reposition method checks for
        // this and then leaves positions unchanged.
        if (isLandscape)
        {
            switch (objectsCount)
            {
                case 1: { ps = placeholdersInWidth1p; } break;
                case 2: { ps = placeholdersInWidth2p; } break;
                case 3: { ps = placeholdersInWidth3p; } break;
                case 4: { ps = placeholdersInWidth4p; } break;
                case 5: { ps = placeholdersInWidth5p; } break;
                case 6: { ps = placeholdersInWidth6p; } break;
                case 7: { ps = placeholdersInWidth7p; } break;
                case 8: { ps = placeholdersInWidth8p; } break;
            }
        }
        else
        {
            switch (objectsCount)
            {
                case 1: { ps = placeholdersInHeight1p; } break;
                case 2: { ps = placeholdersInHeight2p; } break;
                case 3: { ps = placeholdersInHeight3p; } break;
                case 4: { ps = placeholdersInHeight4p; } break;
                case 5: { ps = placeholdersInHeight5p; } break;
                case 6: { ps = placeholdersInHeight6p; } break;
                case 7: { ps = placeholdersInHeight7p; } break;
                case 8: { ps = placeholdersInHeight8p; } break;
            }
        }

        return ps;
    }


    /// <summary>
    /// Lays out an outside list with this grid's slots, without registering those objects or
    /// changing the stored offset.
    /// </summary>
    public void Reposition(List<RectTransform> objects, Vector2 offset)
    {
        RectTransform[] placeholders = GetPlaceholders(objects.Count);
        if (placeholders != null && placeholders.Length > 0)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                objects[i].anchorMax = placeholders[i].anchorMax;
                objects[i].anchorMin = placeholders[i].anchorMin;
                objects[i].anchoredPosition = placeholders[i].anchoredPosition + offset;
            }
        }
    }

    /// <summary>
    /// Base-class orientation hooks: they rescale the registered items first, then lay them out
    /// again with the stored offset.
    /// </summary>
    protected override void OnLandscape()
    {
        SetTransformsScale(landscapeScale);
        RepositionAll(offset);
    }

    protected override void OnPortrait()
    {
        SetTransformsScale(portraitScale);
        RepositionAll(offset);
    }

    void SetTransformsScale(Vector3 scale)
    {
        for (int i = 0; i < itemsRT.Count; i++) itemsRT[i].transform.localScale = scale;
    }
}
