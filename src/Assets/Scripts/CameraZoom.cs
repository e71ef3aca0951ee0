/*
 * Each frame eases the camera's orthographic size toward zoom by the fraction speed *
 * Time.deltaTime of the remaining gap.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour 
{
	public float speed;
	public float zoom;

	Camera currentCamera;

	void Start()
	{
		currentCamera = GetComponent<Camera>();
	}

	// Update is called once per frame
	void Update () 
	{
		currentCamera.orthographicSize = Mathf.Lerp(
			currentCamera.orthographicSize,
			zoom,
			speed * Time.deltaTime
			);
	}
}
