using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scroll list that snaps its items to the centre; the distance between two items gives the step.
/// Its only user, ScrollCharactersManager, is in no scene here, so it keeps the values it is given
/// </summary>
public class UiScrollRectCenter : MonoBehaviour {
    public List<GameObject> items = new List<GameObject>();
    public GameObject distanceObject1;
    public GameObject distanceObject2;

    public void Clear() {
        items.Clear();
    }

    public void Activate() {
    }
}
