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
