/*
 * Copies the player's position onto a target transform each frame, for the axes that are switched
 * on. The other axes keep the target's own values.
 */
using UnityEngine;

public class PlayerFollower : MonoBehaviour
{
	public Transform currentObject;
	private Transform playerTransform;
	public bool axisX = true;
	public bool axisY = true;
	public bool axisZ = true;

	void Start()
	{
		playerTransform = Singleton<GameMaster>.Instance.player.transform;
	}

	void Update()
	{
		currentObject.position = new Vector3(
			axisX? playerTransform.position.x:currentObject.position.x,
			axisY? playerTransform.position.y:currentObject.position.y,
			axisZ? playerTransform.position.z:currentObject.position.z);
	}

	void Reset()
	{
		// The editor reset fills an empty target with this object's own transform.
		if (currentObject == null)
		{
			currentObject = transform;
		}
	}
}
