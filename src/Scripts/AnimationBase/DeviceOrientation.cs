/*
 * ChangeLocalPosition moves its transform between two configured local positions by overriding the
 * orientation callbacks of DeviceOrientation. DeviceOrientation checks the screen orientation on
 * enable and on every LateUpdate. It calls exactly one of the two callbacks, and only when the
 * orientation differs from the last one it saw.
 */
using UnityEngine;

public class ChangeLocalPosition : DeviceOrientation
{
    public Vector3 position;
    public Vector3 portraitPosition;

    protected override void OnLandscape()
    {
        transform.localPosition = position;
    }

    protected override void OnPortrait()
    {
        transform.localPosition = portraitPosition;
    }
}

/// <summary>
/// Calls OnLandscape or OnPortrait when enabled and whenever the screen orientation changes
/// </summary>
public class DeviceOrientation : MonoBehaviour
{
    private bool mIsLandscape;
    private bool mIsSet = false;

    public bool isLandscape { get { return mIsLandscape; } }

    void OnEnable()
    {
        // Clearing mIsSet forces a callback on every enable, even when the orientation did not
        // change while the object was disabled.
        mIsSet = false;
        CheckOrientation();
    }

    void LateUpdate()
    {
        CheckOrientation();
    }

    void CheckOrientation()
    {
        // Any orientation type other than Portrait counts as landscape.
        bool landscape = Functions.GetScreenOrientation() != Functions.ScreenOrientationType.Portrait;
        if (mIsSet && landscape == mIsLandscape)
            return;

        mIsSet = true;
        mIsLandscape = landscape;
        if (landscape)
            OnLandscape();
        else
            OnPortrait();
    }

    protected virtual void OnLandscape()
    {
    }

    protected virtual void OnPortrait()
    {
    }
}
