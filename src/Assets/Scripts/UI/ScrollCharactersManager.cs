/*
 * Refills a centred scroll view whenever the device orientation changes: landscape shows every
 * item, portrait only the first half, and both use the first two items to measure spacing before
 * reactivating the scroll.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollCharactersManager : DeviceOrientation {
    public UiScrollRectCenter scroll;
    public List<GameObject> items = new List<GameObject>();

    protected override void OnLandscape() {
        scroll.Clear();
        for (int i = 0; i < items.Count; i++) {
            scroll.items.Add(items[i]);
        }
        scroll.distanceObject1 = items[0];
        scroll.distanceObject2 = items[1];
        scroll.Activate();
    }

    protected override void OnPortrait() {
        scroll.Clear();
        for (int i = 0; i < items.Count; i++) {
            // Integer division picks the first half, e.g. 5 items give 5/2 = 2, so items 0 and 1.
            // Both handlers read items[0] and items[1], so the list needs at least two entries.
            if (i < items.Count / 2)
                scroll.items.Add(items[i]);
        }
        scroll.distanceObject1 = items[0];
        scroll.distanceObject2 = items[1];
        scroll.Activate();
    }
}
