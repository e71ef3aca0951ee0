/*
 * Tweens the color of an Image, a Text or both with Color.Lerp between from and to, writing to
 * each target that is set. Reading value prefers the Image and falls back to white when neither is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Tweens/Color")]
public class TweenColor : Tween
{
    [Space(10)]
    [Header("TWEEN COLOR")]
    public Image currentImage = null;
    public Text currentText = null;

	public Color from = Color.white;
	public Color to = Color.white;

    public Color value
    {
        get
        {
            if (currentImage != null)
            {
                return currentImage.color;
            }
            else if (currentText != null)
            {
                return currentText.color;
            }
            else
            {
                return Color.white;
            }
        }
        set
        {
            if (currentImage != null)
            {
                currentImage.color = value;
            }

            if (currentText != null)
            {
                currentText.color = value;
            }
        }
    }

    protected override void OnUpdate (float curveValue)
    {
		// Color.Lerp clamps its factor to 0..1, so curve overshoot is cut off at from or to.
		value = Color.Lerp (from, to, curveValue);
    }

    protected override void OnReset()
    {
        // Each target is looked up separately when empty. When both are found, the second capture
        // reads value again, which still returns the Image color, so the Text's own color is not
        // captured into from and to.
        if (currentImage == null)
        {
            currentImage = GetComponent<Image>();
            if (currentImage != null)
            {
                from = to = value;
            }
        }
        if (currentText == null)
        {
            currentText = GetComponent<Text>();
            if (currentText != null)
            {
                from = to = value;
            }
        }
    }
}
