using UnityEngine;

// The UI item being dragged right now (set by UiDragable while it is dragged, read by the drop target).
public static class DragHandeler
{
    public static GameObject itemBeingDragged;
}
