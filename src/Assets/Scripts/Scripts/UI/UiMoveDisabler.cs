/*
 * Blocks navigation out of a button in chosen directions. A move in a blocked direction sets the
 * button's navigation mode to None for 0.1 seconds, and Update then restores the mode it had
 * before.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiMoveDisabler : MonoBehaviour, IMoveHandler
{
    public bool DisableDirectionUp;
	public bool DisableDirectionDown;
	public bool DisableDirectionLeft;
	public bool DisableDirectionRight;
	public Button button;
    /// <summary>
    /// Seconds left in the current block. Unscaled time is used, so the block still runs out while
    /// Time.timeScale is 0.
    /// </summary>
    private float time = 0f;
    private Navigation.Mode lastNavigationMode;

    void Update()
    {
        if (time > 0)
        {
            time -= Time.unscaledDeltaTime;
            if (time <= 0)
            {
                Controller.ChangeNavigationMode(button, lastNavigationMode);
            }
        }
    }
	
	public void OnMove(AxisEventData eventData)
	{
        if (Singleton<Controller>.Instance.IsEnabled == true && enabled == true)
        {
            // Each branch saves the mode only when no block is running. Otherwise a repeat move
            // inside the window would save None, and the button would never get its mode back.
            if (eventData.moveDir == MoveDirection.Up && DisableDirectionUp == true)
            {
                lastNavigationMode = time > 0f ? lastNavigationMode : button.navigation.mode;
                Controller.ChangeNavigationMode(button, Navigation.Mode.None);
                time = 0.1f;
            }
            else if (eventData.moveDir == MoveDirection.Down && DisableDirectionDown == true)
            {
                lastNavigationMode = time > 0f ? lastNavigationMode : button.navigation.mode;
                Controller.ChangeNavigationMode(button, Navigation.Mode.None);
                time = 0.1f;
            }
            else if (eventData.moveDir == MoveDirection.Left && DisableDirectionLeft == true)
            {
                lastNavigationMode = time > 0f ? lastNavigationMode : button.navigation.mode;
                Controller.ChangeNavigationMode(button, Navigation.Mode.None);
                time = 0.1f;
            }
            else if (eventData.moveDir == MoveDirection.Right && DisableDirectionRight == true)
            {
                lastNavigationMode = time > 0f ? lastNavigationMode : button.navigation.mode;
                Controller.ChangeNavigationMode(button, Navigation.Mode.None);
                time = 0.1f;
            }
        }
    }
	
	/// <summary>
	/// Editor Reset callback that fills button from the same object.
	/// </summary>
	void Reset()
	{
		button = GetComponent<Button>();
	}
}
