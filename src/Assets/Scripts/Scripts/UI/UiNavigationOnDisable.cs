/*
 * Watches a button each frame. On the frame it turns non-interactable while this object is
 * selected, the selection moves to selectObjectOnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNavigationOnDisable : MonoBehaviour
{
	public Button button;
	public Selectable selectObjectOnDisable;
	
	/// <summary>
	/// The previous frame's interactable state, so that only the change triggers the move.
	/// </summary>
	private bool mInteractable;
	
    void Start()
    {
		if (button == null)
		{
			button = GetComponent<Button>();
		}
		mInteractable = button.interactable;
	}
	void Update()
	{
		if (selectObjectOnDisable != null && button != null)
		{
			if (button.interactable == false && button.interactable != mInteractable && Controller.SelectedGameObject == gameObject)
			{
				Controller.SelectedGameObject = selectObjectOnDisable.gameObject;
			}
			if (mInteractable != button.interactable)
			{
				mInteractable = button.interactable;
				Debug.Log("UiNavigationOnDisable");
			}
		}
	}
}
