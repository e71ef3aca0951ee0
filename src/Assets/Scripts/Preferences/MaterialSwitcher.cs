/*
 * Sets a renderer's material from an array, either by index or at random on enable when
 * playOnEnable is set.
 */
using UnityEngine;

public class MaterialSwitcher : MonoBehaviour {

	
	public MeshRenderer mesh;
	public Material[] materials;
	public bool playOnEnable;

	public void Switch(int index) {
		mesh.material = materials [index];
	}

	void OnEnable() {
		if (playOnEnable) {
			// Random.Range with ints excludes the max, so the index stays within the array.
			int random = Random.Range (0, materials.Length);
			mesh.material = materials [random];
		}
	}
}
