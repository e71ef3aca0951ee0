using UnityEngine;

/// <summary>
/// Start is empty, so this component has no runtime behaviour.
/// </summary>
public class CombineMesh : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
}
