/*
 * Plays the assigned tween player each time this object becomes enabled.
 */
using UnityEngine;

public class Reward3D : MonoBehaviour
{

	public TweenPlayer player;

	void OnEnable()
	{
		player.Play();
	}
}
