/*
 * Adds fallback targets to a Selectable's directional navigation. In a non-explicit mode, a move
 * tries the automaticSelectOn target for that direction. In explicit mode, it tests the explicit
 * neighbour in that direction and, if that fails, selects the failedSelectOn target. A second
 * UiNavigation can be linked through navigation. Its foundLastSelectable flag stops this one from
 * acting, and its failed targets can move where the explicit test starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiNavigation : MonoBehaviour, IMoveHandler
{
    public Selectable mainSelectable;
    public UiNavigation navigation;

    /// <summary>
    /// Set when this component selected an automatic target or deferred to the linked one. It is
    /// reset at the start of every OnMove and read by any UiNavigation linked to this one.
    /// </summary>
    public bool foundLastSelectable { get; private set; }

    [Space, Header("Try Select Before Automatic")]
    public Selectable automaticSelectOnUp;
    public Selectable automaticSelectOnDown;
    public Selectable automaticSelectOnLeft;
    public Selectable automaticSelectOnRight;

    [Space, Header("On Explicit Select Failed")]
    public Selectable failedSelectOnUp;
    public Selectable failedSelectOnDown;
    public Selectable failedSelectOnLeft;
    public Selectable failedSelectOnRight;

    void Start()
    {
        // OnMove reads mainSelectable without a null check, so either the field or a Selectable on
        // this object must exist.
        if (mainSelectable == null)
            mainSelectable = GetComponent<Selectable>();
    }
    public virtual void OnMove(AxisEventData eventData)
    {
        foundLastSelectable = false;
        Navigation mainNavigation = mainSelectable.navigation;
        if (mainNavigation.mode != Navigation.Mode.Explicit)
        {
            Selectable selectObject = null;
            // The linked flag is whatever that component's latest OnMove left, so it reflects this
            // move only if that component ran first.
            if (navigation != null && navigation.foundLastSelectable == true)
            {
                foundLastSelectable = true;
            }
            if (foundLastSelectable == false)
            {
                switch (eventData.moveDir)
                {
                    case MoveDirection.Down:
                        selectObject = automaticSelectOnDown;
                        break;
                    case MoveDirection.Up:
                        selectObject = automaticSelectOnUp;
                        break;
                    case MoveDirection.Left:
                        selectObject = automaticSelectOnLeft;
                        break;
                    case MoveDirection.Right:
                        selectObject = automaticSelectOnRight;
                        break;
                }
                // If the direction has no automatic target, selectObject is still null here and
                // the flag stays false.
                if (Controller.IsSelectable(selectObject))
                {
                    foundLastSelectable = true;
                    Controller.SelectedGameObject = selectObject.gameObject;
                }
            }
        }
        else
        {
            GameObject getSelectObject = null;
            // The explicit test starts from mainSelectable unless the linked component redirects
            // it below.
            Selectable selectObject = mainSelectable;
            // Redirects only when the linked failedSelectOn target and that target's explicit
            // neighbour in the same direction both pass. Example for Down: the linked
            // failedSelectOnDown is A and A's selectOnDown is B, so the test below looks at B's
            // selectOnDown.
            if (navigation != null)
            {
                switch (eventData.moveDir)
                {
                    case MoveDirection.Down:
                        if (Controller.IsSelectable(navigation.failedSelectOnDown))
                        {
                            Navigation navigationOther = navigation.failedSelectOnDown.navigation;
                            if (Controller.IsSelectable(navigationOther.selectOnDown))
                            {
                                navigationOther = navigation.failedSelectOnDown.navigation;
                                selectObject = navigationOther.selectOnDown;
                            }
                        }
                        break;
                    case MoveDirection.Up:
                        if (Controller.IsSelectable(navigation.failedSelectOnUp))
                        {
                            Navigation navigationOther = navigation.failedSelectOnUp.navigation;
                            if (Controller.IsSelectable(navigationOther.selectOnUp))
                            {
                                navigationOther = navigation.failedSelectOnUp.navigation;
                                selectObject = navigationOther.selectOnUp;
                            }
                        }
                        break;
                    case MoveDirection.Left:
                        if (Controller.IsSelectable(navigation.failedSelectOnLeft))
                        {
                            Navigation navigationOther = navigation.failedSelectOnLeft.navigation;
                            if (Controller.IsSelectable(navigationOther.selectOnLeft))
                            {
                                navigationOther = navigation.failedSelectOnLeft.navigation;
                                selectObject = navigationOther.selectOnLeft;
                            }
                        }
                        break;
                    case MoveDirection.Right:
                        if (Controller.IsSelectable(navigation.failedSelectOnRight))
                        {
                            Navigation navigationOther = navigation.failedSelectOnRight.navigation;
                            if (Controller.IsSelectable(navigationOther.selectOnRight))
                            {
                                navigationOther = navigation.failedSelectOnRight.navigation;
                                selectObject = navigationOther.selectOnRight;
                            }
                        }
                        break;
                }
            }
            // Finds the explicit neighbour of the starting point. It is only tested, never
            // selected here, so when it passes this method changes nothing.
            switch (eventData.moveDir)
            {
                case MoveDirection.Down:
                    if (Controller.IsSelectable(selectObject.navigation.selectOnDown))
                    {
                        getSelectObject = selectObject.navigation.selectOnDown.gameObject;
                    }
                    break;
                case MoveDirection.Up:
                    if (Controller.IsSelectable(selectObject.navigation.selectOnUp))
                    {
                        getSelectObject = selectObject.navigation.selectOnUp.gameObject;
                    }
                    break;
                case MoveDirection.Left:
                    if (Controller.IsSelectable(selectObject.navigation.selectOnLeft))
                    {
                        getSelectObject = selectObject.navigation.selectOnLeft.gameObject;
                    }
                    break;
                case MoveDirection.Right:
                    if (Controller.IsSelectable(selectObject.navigation.selectOnRight))
                    {
                        getSelectObject = selectObject.navigation.selectOnRight.gameObject;
                    }
                    break;
            }
            Selectable getSelectable = null;
            if (getSelectObject != null)
            {
                getSelectable = getSelectObject.GetComponent<Selectable>();
            }
            // Only this component's own failedSelectOn targets serve as the fallback. If that
            // target fails too, the selection stays as it was.
            if (Controller.IsSelectable(getSelectable) == false)
            {
                switch (eventData.moveDir)
                {
                    case MoveDirection.Down:
                        if (Controller.IsSelectable(failedSelectOnDown))
                        {
                            Controller.SelectedGameObject = failedSelectOnDown.gameObject;
                        }
                        break;
                    case MoveDirection.Up:
                        if (Controller.IsSelectable(failedSelectOnUp))
                        {
                            Controller.SelectedGameObject = failedSelectOnUp.gameObject;
                        }
                        break;
                    case MoveDirection.Left:
                        if (Controller.IsSelectable(failedSelectOnLeft))
                        {
                            Controller.SelectedGameObject = failedSelectOnLeft.gameObject;
                        }
                        break;
                    case MoveDirection.Right:
                        if (Controller.IsSelectable(failedSelectOnRight))
                        {
                            Controller.SelectedGameObject = failedSelectOnRight.gameObject;
                        }
                        break;
                }
            }
        }
    }
}
