/*
 * Tweens the localScale of currentObject's transform with an unclamped linear blend. Both ends are
 * set to the current scale when Reset finds no transform assigned, so from or to must be edited
 * before the tween has a visible effect.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Scale")]
public class TweenScale : Tween
{
    [Space(10)]
    [Header("TWEEN SCALE")]
    public Transform currentTransform = null;
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get {
            return currentTransform.localScale;
        }
        set {
            currentTransform.localScale = value;
        }
    }

    protected override void OnUpdate (float curveValue)
    {
        value = from * (1f - curveValue) +
                				to * curveValue;
    }

    protected override void OnReset()
    {
        if (currentTransform == null)
        {
            currentTransform = currentObject.transform;
            from = to = currentTransform.localScale;
        }
    }
}
