/*
 * Tweens the opacity of an Image, a Text and a CanvasGroup together, writing the lerped alpha to
 * every one of them that is set. Reading value uses the first one set, in that order, and gives 0
 * when none is set.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Tweens/Alpha")]
public class TweenAlpha : Tween
{
	[Space(10)]
	[Header("TWEEN ALPHA")]
	public Image currentImage = null;
	public Text currentText = null;
	public CanvasGroup currentCanvasGroup = null;

	[Range(0f,1f)]
	public float from = 1f;
	[Range(0f,1f)]
	public float to = 1f;

	public float value
	{
		get
		{
			if (currentImage != null)
			{
				return currentImage.color.a;
			}
			else if (currentText != null)
			{
				return currentText.color.a;
			}
			else if (currentCanvasGroup != null)
			{
				return currentCanvasGroup.alpha;
			}
			else
			{
				return 0;
			}
		}
		set
		{
			if (currentImage != null)
			{
				// The color is rebuilt so that only the alpha changes and red, green and blue are
				// kept.
				currentImage.color = new Color(currentImage.color.r, currentImage.color.g, currentImage.color.b, value);
			}
			if (currentText != null)
			{
				currentText.color = new Color(currentText.color.r, currentText.color.g, currentText.color.b, value);
			}
			if (currentCanvasGroup != null)
			{
				currentCanvasGroup.alpha = value;
			}
		}
	}

	/// <summary>
	/// Mathf.Lerp clamps the curve value to 0..1, so overshooting curves stop at from or to.
	/// </summary>
	protected override void OnUpdate (float curveValue)
	{
		value = Mathf.Lerp (from, to, curveValue);
	}

	protected override void OnReset ()
	{
		// Targets are looked up on this object only when none is assigned, and from and to are
		// both set to the current alpha, so the tween does nothing visible until they are edited.
		// Because the getter prefers the Image, then the Text, the captured alpha comes from the
		// first of those found.
		if (currentImage == null && currentText == null && currentCanvasGroup == null)
		{
			currentImage = GetComponent<Image>();
			if (currentImage != null)
			{
				from = to = this.value;
			}
			currentText = GetComponent<Text>();
			if (currentText != null)
			{
				from = to = this.value;
			}
			currentCanvasGroup = GetComponent<CanvasGroup>();
			if (currentCanvasGroup != null)
			{
				from = to = this.value;
			}
		}
	}
}
