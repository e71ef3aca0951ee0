/*
 * Hands this object's Button to the Controller singleton as its trigger once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class AutosetButtonTrigger : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
        Singleton<Controller>.Instance.SetButtonTrigger(this.GetComponent<Button>());
	}
}
