/*
 * Mirrors a Toggle's on/off state onto other UI by showing or hiding game objects and by setting
 * text colors, image colors and sprites from the set configured for that state. Start finds the
 * toggle and applies its state once, and later changes take effect only when OnValueChanged is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Toggle Graphics", 60)]
public class UiToggle : MonoBehaviour {
    public Toggle toggle;
	public GameObject[] visibleAtToggleOn;
	public GameObject[] visibleAtToggleOff;
    public ToggleText[] textAtToggleOn;
    public ToggleText[] textAtToggleOff;
    public ToggleImage[] imageAtToggleOn;
    public ToggleImage[] imageAtToggleOff;
    [System.Serializable]
    public class ToggleText {
        public Text text;
        public Color color = Color.white;
    }
    [System.Serializable]
    public class ToggleImage {
        public Image image;
        public Sprite sprite;
		public Color color = Color.white;
    }
    private void Start() {
        // Falls back to a Toggle on the same game object when none was assigned in the inspector.
        if (toggle == null) { toggle = GetComponent<Toggle>(); }
        OnValueChanged();
    }
    public void OnValueChanged() {
        // Does nothing when no toggle was assigned or found.
        if (toggle != null) {
			if (visibleAtToggleOn != null) { for (int i = 0; i < visibleAtToggleOn.Length; i++ ) { visibleAtToggleOn[i].SetActive(toggle.isOn); } }
			if (visibleAtToggleOff != null) { for (int i = 0; i < visibleAtToggleOff.Length; i++ ) { visibleAtToggleOff[i].SetActive(!toggle.isOn); } }
			
			// Only the set for the current state is applied, so entries in the other set keep
			// whatever values were last written to them.
			if (toggle.isOn) {
				if ( textAtToggleOn != null ) { for (int i = 0; i < textAtToggleOn.Length; i++) { textAtToggleOn[i].text.color = textAtToggleOn[i].color; } }
			} else {
				if ( textAtToggleOff != null ) { for (int i = 0; i < textAtToggleOff.Length; i++) { textAtToggleOff[i].text.color = textAtToggleOff[i].color; } }
			}
			
			if (toggle.isOn) {
				if ( imageAtToggleOn != null ) { for (int i = 0; i < imageAtToggleOn.Length; i++) {
					imageAtToggleOn[i].image.color = imageAtToggleOn[i].color;
					// A null sprite leaves the image's current sprite in place, so an entry can
					// change just the color.
					if (imageAtToggleOn[i].sprite != null) {
						imageAtToggleOn[i].image.sprite = imageAtToggleOn[i].sprite;
					}
				} }
			} else {
				if ( imageAtToggleOff != null ) { for (int i = 0; i < imageAtToggleOff.Length; i++) {
					imageAtToggleOff[i].image.color = imageAtToggleOff[i].color;
					if (imageAtToggleOff[i].sprite != null) {
						imageAtToggleOff[i].image.sprite = imageAtToggleOff[i].sprite;
					}
				} }
			}
        }
    }
}
