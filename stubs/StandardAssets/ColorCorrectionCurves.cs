// Stands in for Unity Standard Assets' ColorCorrectionCurves image effect: a component that is only switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ColorCorrectionCurves : MonoBehaviour
	{
	}
}
