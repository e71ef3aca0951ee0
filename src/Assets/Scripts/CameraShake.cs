/*
 * Shakes the camera by moving its local position toward random offsets for a set time, then eases
 * it back toward zero. Shake sets the duration and per-axis intensity. Update counts the time
 * down, asks DoShake for a new offset about every 0.01 s and lerps toward it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraShake : MonoBehaviour 
{
    Camera mCamera;
    Transform mTransform;

    /// <summary>
    /// Seconds of shaking left; zero or below means idle.
    /// </summary>
    float time = 0;
    Vector3 intensity = Vector3.one;
    float timeToNextShake = 0.0f;

    Vector3 shakePosition = Vector3.zero;

    /// <summary>
    /// Safe to call more than once; Shake calls it too, so a shake requested before Start still has
    /// the camera and transform.
    /// </summary>
    void Init() {
		if(mCamera == null) {
			mCamera = GetComponent<Camera>();
			mTransform = transform;
		}
	}

    void Start() {
        Init();
    }

    void Update() {
        if (time > 0) {
            time -= Time.deltaTime;

            // When the time runs out the target returns to zero, and the easing below keeps moving
            // toward it.
            if (time <= 0) {
				shakePosition = Vector3.zero;
            }
            else if(timeToNextShake > 0){
                timeToNextShake -= Time.deltaTime;
            }
            else {
             
                DoShake();
                
            }

            mTransform.localPosition =  Vector3.Lerp(mTransform.localPosition, shakePosition, Time.deltaTime * 15);
            
        }

		// Runs even when idle, so after a shake the camera keeps closing on shakePosition (zero)
		// until it is within 0.1 units of the origin.
		if(Vector3.Distance(mTransform.localPosition, Vector3.zero) > 0.1f) {
			mTransform.localPosition =  Vector3.Lerp(mTransform.localPosition, shakePosition, Time.deltaTime * 15);
		}
    }

    void DoShake() {
        // Each axis gets a random sign, so Random.Range draws between 0 and ±intensity; an x
        // intensity of 0.5 with sign -1 yields an offset in [-0.5, 0].
        float x = Random.value > 0.5f ? -1.0f : 1.0f;
        float y = Random.value > 0.5f ? -1.0f : 1.0f;
        float z = Random.value > 0.5f ? -1.0f : 1.0f;

        shakePosition = new Vector3( Random.Range(0, intensity.x * x),
            Random.Range(0, intensity.y * y),
            Random.Range(0, intensity.z * z));
        timeToNextShake = 0.01f;
    }

    public void Shake(float duration, Vector3 intensity) {
        Init();
        time = duration;
        this.intensity = intensity;
    }
}
