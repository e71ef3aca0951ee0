using UnityEngine;

/// <summary>
/// Use to apply/change custom post-processing-stack levels
/// </summary>
public class PostProcessManager : MonoBehaviour
{
    /// <summary>
    /// Defaults are depth of field off, antialiasing on and colour grading on.
    /// </summary>
    private bool enabledDepthOfField = false, enabledAntialiasing = true, enabledColorGrading = true;

    public enum Type
    {
        Green,
        Desert,
        Wood,
        Meadow
    }

    public void SetProfile(Type type)
    {
    }

    /// <summary>
    /// Change bool if AA level is enabled or disabled and refresh profile
    /// </summary>
    public void ToggleAntialiasing()
    {
        enabledAntialiasing = !enabledAntialiasing;
        Refresh();
    }

    public void ToggleColorGrading()
    {
        enabledColorGrading = !enabledColorGrading;
        Refresh();
    }

    public void ToggleDepthOfField()
    {
        enabledDepthOfField = !enabledDepthOfField;
        Refresh();
    }

    void Refresh()
    {
        // Only the colour grading flag reaches a component; this fails if no ColorCorrectionCurves
        // is attached.
        GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>().enabled = enabledColorGrading;
    }
}
