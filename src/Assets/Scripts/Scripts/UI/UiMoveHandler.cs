/*
 * Forwards move events received while Controller is enabled to two delegates, the second also
 * given returnObject. Both start as empty delegates, so they can be invoked without null checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiMoveHandler : MonoBehaviour, IMoveHandler
{
    public GameObject returnObject;
    public delegate void OnMoveHandler(AxisEventData eventData);
    public delegate void OnMoveGameObjectHandler(AxisEventData eventData, GameObject go);
    public OnMoveHandler onMoveEvent = delegate { };
    public OnMoveGameObjectHandler onMoveGameObjectEvent = delegate { };
	
	public void OnMove(AxisEventData eventData)
	{
        if (Singleton<Controller>.Instance.IsEnabled == true)
        {
            onMoveEvent(eventData);
            onMoveGameObjectEvent(eventData, returnObject);
        }
    }
}
