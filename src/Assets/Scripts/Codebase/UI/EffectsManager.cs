// The camera's image effects behind the menus: the blur switch and its quality. The effect itself is art of the
// camera, not rebuilt; the manager keeps the switch only.
public class EffectsManager : Singleton<EffectsManager>
{
    /// <summary>
    /// Only stored here; setting it triggers nothing in this class.
    /// </summary>
    public bool EnabledBlur { get; set; }

    public void SetBlurQuality(bool low)
    {
    }
}
