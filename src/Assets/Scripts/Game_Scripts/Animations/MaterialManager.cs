/*
 * Assigns the given material to the referenced MeshRenderer's material slot.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour {

	public MeshRenderer mat;

	public void SwitchMaterial(Material material) {
		mat.material = material;
	}

}
