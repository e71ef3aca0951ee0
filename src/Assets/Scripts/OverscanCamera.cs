/*
 * When overscan is enabled, shrinks the camera's viewport to a centred rectangle sized by the
 * overscan manager's width and height fractions.
 */
using UnityEngine;

public class OverscanCamera : MonoBehaviour
{
	[SerializeField]
	private Camera camera;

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
			SetPercentRect(Singleton<OverscanManager>.Instance.percentWidth, Singleton<OverscanManager>.Instance.percentHeight);
		}
	}

	public void SetPercentRect(float width, float height)
	{
		if (camera != null) {
			// This centres the rect; a width of 0.9 leaves 0.05 on each side.
			camera.rect = new Rect((1f - width) / 2f, (1f -  height) / 2f, width, height);
		}
	}

	public void SetCamera(Camera c)
	{
		this.camera = c;
	}

	public Camera GetCamera ()
	{
		return camera;
	}
}
