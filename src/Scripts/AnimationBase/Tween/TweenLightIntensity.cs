/*
 * Tweens the intensity of a Light found on currentObject, blending linearly from from to to.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Tweens/Light Intensity")]
public class TweenLightIntensity : Tween
{
    [Space(10)]
    [Header("TWEEN Light Intensity")]
    public Transform currentTransform = null;
    public Light currentLight = null;

    public float from = 0f;
    public float to = 0f;
    

    public float value
    {
        get
        {
            return currentLight.intensity;
        }
        set
        {
            currentLight.intensity = value;
        }
    }

    protected override void OnUpdate (float curveValue)
    {
        // This blend is unclamped: a curve value of 1.2 with from 0 and to 1 gives intensity 1.2.
        value = from * (1f - curveValue) +
                       to * curveValue;
    }

    protected override void OnReset()
    {
        // When no transform is set, the Light comes from currentObject and both ends take its
        // current intensity; when a transform is assigned but no Light, the Light is fetched from
        // that transform below.
        if (currentTransform == null)
        {
            currentTransform = currentObject.transform;
            currentLight = currentTransform.GetComponent<Light>();
            from = to = value;
        }
        if (currentLight == null)
        {
            currentLight = currentTransform.GetComponent<Light>();
        }
    }
}
