using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scroll list that snaps its items to the centre; the distance between two items gives the step
/// </summary>
public class UiScrollRectCenter : MonoBehaviour {
    public List<GameObject> items = new List<GameObject>();
    public GameObject distanceObject1;
    public GameObject distanceObject2;

    public float distance { get; private set; }
    public bool isActive { get; private set; }

    public void Clear() {
        items.Clear();
        isActive = false;
    }

    public void Activate() {
        if (distanceObject1 != null && distanceObject2 != null) {
            distance = Vector3.Distance(distanceObject1.transform.localPosition, distanceObject2.transform.localPosition);
        }
        isActive = true;
    }
}
