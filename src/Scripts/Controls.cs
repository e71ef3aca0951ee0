/// <summary>
/// Input schemes kept in SL_Options; none, with value 0, is the default.
/// </summary>
public enum Controls
{
    none,
    swipe,
    dpad_right,
    dpad_left,
    joystick
}
