/*
 * Lets a UI element be dragged with the pointer: Start caches canvas data, drag start turns off
 * raycast blocking, each drag event moves objectTransform to the pointer and clamps it, and drag
 * end or Reset turns blocking back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiDragable : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public Transform objectTransform;
	public Canvas parentCanvas;
	public RectTransform parentRT;

	private Camera canvasCamera;
	private RectTransform canvasRT;
	private Transform canvasTransform;

	private RectTransform objectRT;

	void Start()
	{
		canvasCamera = parentCanvas.worldCamera;

		canvasRT = parentCanvas.transform as RectTransform;
		canvasTransform = parentCanvas.transform;

		objectRT = GetComponent<RectTransform>();
	}

	#region IBeginDragHandler implementation
	void IBeginDragHandler.OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		// With raycasts passing through, objects under the dragged element can receive pointer
		// events during the drag.
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.FuseGrab);
	}
	#endregion

	#region IDragHandler implementation
	void IDragHandler.OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		Vector2 localPoint;

		// The screen point is mapped into canvas-local space with the canvas camera, then back to
		// world space for the position.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRT, eventData.position, canvasCamera, out localPoint);
		objectTransform.position = canvasTransform.TransformPoint(localPoint);
		Functions.ScreenEdgeLimiter(parentRT.sizeDelta.x, parentRT.sizeDelta.y, objectRT, 0, 0, 0, 0);

        DragHandeler.itemBeingDragged = this.gameObject;
    }
	#endregion

	#region IEndDragHandler implementation
	void IEndDragHandler.OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
	{
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}
	#endregion

	public void Reset()
	{
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}
}
