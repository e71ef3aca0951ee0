/*
 * Moves a top-down camera after the player each frame, easing its position with Lerp and holding
 * its height fixed. Update first decides landscape or portrait (screen width against height in the
 * editor, Screen.orientation on a device). When autosetCameraSize is on, it sets the orthographic
 * size for that layout. It then picks a target from one of three modes: a fixed followedPosition,
 * the player centred, or the player with its x clamped to a band. FollowToPosition switches to the
 * first mode, GetPresetCameraSize repeats the size rule for callers, and ResetCamera snaps to the
 * origin. uiManager, set in Start, must exist before Update or GetPresetCameraSize runs.
 */
using UnityEngine;

public class CameraFollow : Singleton<CameraFollow> {

	public GameObject player;
	public Camera camera;
	public float cameraSpeed = 3.0f;
	public bool autosetCameraSize = true;
	public bool followToCenter;
	public bool followToPosition;

	/// <summary>
	/// shouldPos carries the eased position from whichever branch computes it to the final
	/// assignment; its y is never used.
	/// </summary>
	Vector3 player_position, shouldPos;

	/// <summary>
	/// Fixed camera height; the targets also subtract it (halved on x, whole on z), so the camera
	/// sits back and to the side of the point it looks at.
	/// </summary>
	private float offsetCameraHeight = 30.0f;

	private Transform m_transform;

	private UiManager uiManager;

    /// <summary>
    /// Target used only while followToPosition is true; set by FollowToPosition.
    /// </summary>
    private Vector3 followedPosition;

	void Start()
	{
		m_transform = transform;
		uiManager = Singleton<UiManager>.Instance;
		// Called once here, before any Update or GetPresetCameraSize divides by
		// uiManager.gameAspectRatioFloat.
		uiManager.DetectScreenAspectRatio ();
	}

	void Update () {

		player_position = player.transform.position;

		// The editor has no device orientation, so landscape means width greater than height
		// there. On a device Screen.orientation decides, and every non-portrait value takes the
		// landscape rules.
		if(Application.isEditor){

			if(Screen.width>Screen.height){

				if(autosetCameraSize){
					// Landscape divides the portrait size 6.2 by the aspect ratio; a ratio of 2,
					// for instance, would give 3.1.
					camera.orthographicSize = 6.2f/uiManager.gameAspectRatioFloat;
				}

                // Mode priority: followToPosition wins over followToCenter, which wins over the
                // clamped player follow.
                if (followToPosition) {
                    // Lerp moves the fraction Time.deltaTime * cameraSpeed of the gap each frame;
                    // at 0.02 s and speed 3 that is 6 %, and Lerp clamps the fraction at 1 on long
                    // frames.
                    shouldPos = Vector3.Lerp(m_transform.position, new Vector3(followedPosition.x - offsetCameraHeight / 2, followedPosition.y, followedPosition.z - offsetCameraHeight - 1.0f), Time.deltaTime * cameraSpeed);
                }
                else if (followToCenter) {
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x - offsetCameraHeight / 2 + 0.5f, player_position.y, player_position.z - offsetCameraHeight - 1.2f - 1.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x < -3.5f) {
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(-3.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 1.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x > 2.5f) {
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(4.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 1.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else{
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x + 1.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 1.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				
			}
			else{

				if(autosetCameraSize){
					camera.orthographicSize = 6.2f;
				}

                if (followToPosition) {
                    shouldPos = Vector3.Lerp(m_transform.position, new Vector3(followedPosition.x - offsetCameraHeight / 2, followedPosition.y, followedPosition.z - offsetCameraHeight - 1.0f), Time.deltaTime * cameraSpeed);
                }
                else if (followToCenter) {
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x - offsetCameraHeight / 2 + 0.5f, player_position.y, player_position.z - offsetCameraHeight - 1.2f - 1.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x<-6.5f){
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(-5.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 2.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x>5.5f){
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(7.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 2.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else{
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x + 1.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 2.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
			}
		}
		else{
			if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown){

				if(autosetCameraSize){
					camera.orthographicSize = 6.2f;
				}

                if (followToPosition) {
                    shouldPos = Vector3.Lerp(m_transform.position, new Vector3(followedPosition.x - offsetCameraHeight / 2, followedPosition.y, followedPosition.z - offsetCameraHeight - 1.0f), Time.deltaTime * cameraSpeed);
                }
                else if (followToCenter) {
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x - offsetCameraHeight / 2 + 0.5f, player_position.y, player_position.z - offsetCameraHeight - 1.2f - 1.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x<-5.5f){
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(-5.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 2.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x>5.5f){
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(7.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 2.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else{
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x + 1.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 2.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
			}
			else{

				if(autosetCameraSize){
					camera.orthographicSize = 6.2f / uiManager.gameAspectRatioFloat;
				}

                if (followToPosition) {
                    shouldPos = Vector3.Lerp(m_transform.position, new Vector3(followedPosition.x - offsetCameraHeight / 2, followedPosition.y, followedPosition.z - offsetCameraHeight - 1.0f), Time.deltaTime * cameraSpeed);
                }
                else if (followToCenter) {
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x - offsetCameraHeight / 2 + 0.5f, player_position.y, player_position.z - offsetCameraHeight - 1.2f - 1.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x < -3.5f){
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(-3.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 1.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else if(player_position.x > 2.5f){
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(4.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 1.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
				else{
					shouldPos = Vector3.Lerp(m_transform.position, new Vector3(player_position.x + 1.0f - offsetCameraHeight / 2, player_position.y, player_position.z + 1.0f - offsetCameraHeight - 2.0f), Time.deltaTime * cameraSpeed);
				}
			}
		}

		// Only x and z of the eased result are kept; y is always reset to offsetCameraHeight, so
		// player height never moves the camera.
		transform.position = new Vector3(shouldPos.x, offsetCameraHeight, shouldPos.z);
	}

    /// <summary>
    /// Also turns off autosetCameraSize and followToCenter. Nothing in this class sets
    /// followToPosition back to false, so the camera keeps tracking this point until another script
    /// changes the public flags.
    /// </summary>
    public void FollowToPosition(Vector3 position) {
        followedPosition = position;

        followToCenter = false;
        autosetCameraSize = false;
        followToPosition = true;
    }

    /// <summary>
    /// Snaps to the origin and clears shouldPos; the next Update eases from there toward the
    /// current target, with y put back to the camera height.
    /// </summary>
    public void ResetCamera() {
        transform.position = Vector3.zero;
        shouldPos = Vector3.zero;
    }

    /// <summary>
    /// Returns the size Update would set with autosetCameraSize on, for the current layout; it
    /// reads uiManager, which Start sets.
    /// </summary>
    public float GetPresetCameraSize() {
        if (Application.isEditor) {
            if (Screen.width > Screen.height) {
                return 6.2f / uiManager.gameAspectRatioFloat;
            }
            else {
                return 6.2f;
            }
        }
        else {
            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
                return 6.2f;
            }
            else {
                return 6.2f / uiManager.gameAspectRatioFloat;
            }
        }
    }
}
