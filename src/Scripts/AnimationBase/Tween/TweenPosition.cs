/*
 * Tweens a transform's position, local or world according to localSpace, with an unclamped linear
 * blend from from to to.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Position")]
public class TweenPosition : Tween
{
    [Space(10)]
    [Header("TWEEN Position")]
    public Transform currentTransform = null;

    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    [Tooltip("Using local position.")]
    public bool localSpace = true;

    public Vector3 value
    {
        get {
            if (localSpace)
            {
                return currentTransform.localPosition;
            }
            else
            {
                return currentTransform.position;
            }
        }
        set {            
            if (localSpace)
            {
                currentTransform.localPosition = value;
            }
            else
            {
                currentTransform.position = value;
            }
        }
    }

    protected override void OnUpdate (float curveValue)
    {
        // Example: curve value 0.25, from (0,0,0) and to (4,0,0) give (1,0,0).
        value = from * (1f - curveValue) +
                				to * curveValue;
    }

    protected override void OnReset()
    {
        // Only when currentTransform is empty does it take currentObject's transform and set both
        // ends to its current position in the chosen space. Changing localSpace afterwards does
        // not convert from and to.
        if (currentTransform == null)
        {
            currentTransform = currentObject.transform;
            if (localSpace)
            {
                from = to = currentTransform.localPosition;
            }
            else
            {
                from = to = currentTransform.position;
            }
        }
    }
}
