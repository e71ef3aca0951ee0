/*
 * Blends currentTransform's world position, local scale and world rotation toward the to
 * transform. The blend starts at the from transform, or, when from is empty, at a snapshot of the
 * object's own pose taken on the first OnUpdate.
 */
using UnityEngine;

/// <summary>
/// Tween the object's position, rotation and local scale.
/// </summary>

[AddComponentMenu("Tweens/Transform")]
public class TweenTransform : Tween
{
    [Space(10)]
    [Header("TWEEN TRANSFORM")]
    public Transform currentTransform = null;
    public Transform from;
    public Transform to;

    Transform mTrans;
    Vector3 mPos;
    Quaternion mRot;
    Vector3 mScale;

    protected override void OnUpdate(float curveValue)
    {
        // With to empty, the tween changes nothing.
        if (to != null)
        {
            // The snapshot is taken only while mTrans is null and is never cleared, so later plays
            // without from start from the pose captured on the first run. mTrans also keeps the
            // first currentTransform even if that field is changed afterwards.
            if (mTrans == null)
            {
                mTrans = currentTransform;
                mPos = mTrans.position;
                mRot = mTrans.rotation;
                mScale = mTrans.localScale;
            }

            if (from != null)
            {
                // Position and scale use unclamped linear blends, while Quaternion.Slerp clamps
                // its factor, so an overshooting curve overshoots position and scale but not
                // rotation.
                mTrans.position = (1f - curveValue) * from.position + curveValue * to.position;
                mTrans.localScale = (1f - curveValue) * from.localScale + curveValue * to.localScale;
                mTrans.rotation = Quaternion.Slerp(from.rotation, to.rotation, curveValue);
            }
            else
            {
                mTrans.position = (1f - curveValue) * mPos + curveValue * to.position;
                mTrans.localScale = (1f - curveValue) * mScale + curveValue * to.localScale;
                mTrans.rotation = Quaternion.Slerp(mRot, to.rotation, curveValue);
            }
        }
    }

    protected override void OnReset()
    {
        if (currentTransform == null)
        {
            currentTransform = currentObject.transform;
        }
    }
}
