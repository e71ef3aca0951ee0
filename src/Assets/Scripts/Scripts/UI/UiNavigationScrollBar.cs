/*
 * Lets a move leave a scrolled area only when its scrollbar sits at a given value. Each entry
 * pairs a direction with that value and a target, plus fallbacks tried in order when the target
 * can't be selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiNavigationScrollBar : MonoBehaviour, IMoveHandler
{
    [System.Serializable]
    public class SelectObjectOnDirection
    {
        public MoveDirection moveDirection;
        public float scrollLimitValue;
        public Selectable selectObject;

        public Selectable[] failedSelectOnObject;
    }

    public Scrollbar scrollbar;
    [Space]
    public SelectObjectOnDirection[] selectObjectOnDirection;
    
    public void OnMove(AxisEventData data)
    {
        if (selectObjectOnDirection != null)
        {
            // Every entry is checked, so if several match, the last one that selects something
            // wins.
            for (int i = 0; i < selectObjectOnDirection.Length; i++)
            {
                if (data.moveDir == selectObjectOnDirection[i].moveDirection)
                {
                    // Exact float equality, so the scrollbar must sit exactly at scrollLimitValue,
                    // such as 0 or 1 at an end, not just near it.
                    if (scrollbar.value == selectObjectOnDirection[i].scrollLimitValue)
                    {
                        if (isSelectable(selectObjectOnDirection[i].selectObject) == true)
                        {
                            Controller.SelectedGameObject = selectObjectOnDirection[i].selectObject.gameObject;
                        }
                        else if (selectObjectOnDirection[i].failedSelectOnObject != null)
                        {
                            // The first fallback that passes is selected. If none passes, the
                            // selection is left unchanged.
                            for (int j = 0; j < selectObjectOnDirection[i].failedSelectOnObject.Length; j++)
                            {
                                if (isSelectable(selectObjectOnDirection[i].failedSelectOnObject[j]) == true)
                                {
                                    Controller.SelectedGameObject = selectObjectOnDirection[i].failedSelectOnObject[j].gameObject;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
	
	/// <summary>
	/// Requires the selectable to be non-null, active in the hierarchy, enabled and interactable.
	/// </summary>
	private bool isSelectable(Selectable selectable)
	{
		if (selectable != null && selectable.gameObject.activeInHierarchy == true &&
            selectable.enabled == true && selectable.interactable == true)
		{
			return true;
		}
		return false;
	}
}
