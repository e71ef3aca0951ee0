/*
 * When overscan is enabled, divides the manager's reference resolution by its width and height
 * fractions and sets the result on the canvas scaler.
 */
using UnityEngine.UI;
using UnityEngine;

public class OverscanCanvas : MonoBehaviour
{
	[SerializeField]
	private CanvasScaler canvasScaler;

	void Awake()
    {
	}

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (Singleton<OverscanManager>.Instance.isEnabled) {
			SetPercentReferenceResolution();
		}
	}

	public void SetReferenceResolution(float width, float height)
	{
		if (canvasScaler != null) {
			canvasScaler.referenceResolution = new Vector2(width, height);
		}
	}

	public void SetPercentReferenceResolution()
	{
		// Dividing by a fraction enlarges the reference, so a reference width of 1920 at 0.9
		// becomes about 2133.
		SetReferenceResolution(Singleton<OverscanManager>.Instance.referenceResolutionX / Singleton<OverscanManager>.Instance.percentWidth, Singleton<OverscanManager>.Instance.referenceResolutionY / Singleton<OverscanManager>.Instance.percentHeight);
	}

	public void SetCanvasScaler(CanvasScaler canvasScaler)
	{
		this.canvasScaler = canvasScaler;
	}
}
