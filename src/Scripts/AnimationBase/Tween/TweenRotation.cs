/*
 * Tweens a transform's localRotation between two sets of Euler angles, either angle by angle or
 * with a spherical blend.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Rotation")]
public class TweenRotation : Tween
{
    [Space(10)]
    [Header("TWEEN ROTATION")]
    public Transform currentTransform = null;
    public bool quaternionLerp = false;
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Quaternion value
    {
        get {
            return currentTransform.localRotation;
        }
        set {
            currentTransform.localRotation = value;
        }
    }

    protected override void OnUpdate (float curveValue)
    {
        if (!quaternionLerp)
        { 
            // The per-axis lerp follows the raw numbers: y from 0 to 270 turns 270 degrees through
            // 90 and 180, while the Slerp path turns the short way, 90 degrees backward.
            value = Quaternion.Euler (new Vector3 (Mathf.Lerp (from.x, to.x, curveValue), Mathf.Lerp (from.y, to.y, curveValue), Mathf.Lerp (from.z, to.z, curveValue)));
        }
        else
        {
            value = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), curveValue);
        }
    }

    protected override void OnReset()
    {
        if (currentTransform == null)
        {
            currentTransform = currentObject.transform;
            // eulerAngles gives values from 0 to 360, so captured ends are in that range whatever
            // angles produced the rotation.
            from = to = currentTransform.localRotation.eulerAngles;
        }
    }
}
