/*
 * Recolours the particle systems of a water splash so they match the water material the player
 * landed in. It looks that material up in a table of per-level colour sets.
 */
using UnityEngine;

public class ParticleWaterSplash : MonoBehaviour 
{
	[System.Serializable]
	public class LevelColors 
	{
		public Material levelMaterial;
		public Color splashes;
		public Color splashCircle;
		public Color foam;
		public Color ripples;
	}

	public ParticleSystem splash1;
	public ParticleSystem splash2;
	public ParticleSystem splashCircle;
	public ParticleSystem foam;
	public ParticleSystem ripple1;
	public ParticleSystem ripple2;

	public LevelColors[] levelColor;

	public void ChangeColor(Material mat)
	{
		Debug.Log("mat:" + (mat != null ? mat.name : "null"));
		if (mat != null) 
		{
			for (int i = 0; i < levelColor.Length; ++i) 
			{
				// The first entry whose material equals mat wins. With no match, or a null mat,
				// the systems keep their current colours.
				if (mat.Equals (levelColor [i].levelMaterial)) 
				{
					splash1.startColor = splash2.startColor = levelColor [i].splashes;
					splashCircle.startColor = levelColor [i].splashCircle;
					foam.startColor = levelColor [i].foam;
					ripple1.startColor = ripple2.startColor = levelColor [i].ripples;
					break;
				}
			}
		}
	}
}
