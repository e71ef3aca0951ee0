/*
 * Plays one sound picked at random from a list through its AudioSource, using that sound's own
 * volume. This happens on every enable unless playOnEnable is off.
 */
using UnityEngine;
using System;

public class PlaySound : MonoBehaviour
{
	public AudioSource audioSource;
	public AudioManager.Sound[] sounds;
	public bool playOnEnable = true;

	void OnEnable()
	{
		if (playOnEnable)
		{
			PlayRandom();
		}
	}

	public void PlayRandom()
	{
		// The int version of Range excludes the upper bound, so index runs from 0 to Length - 1.
		int index = UnityEngine.Random.Range(0, sounds.Length);

		audioSource.volume = sounds[index].volume;
		audioSource.clip = sounds[index].audioClip;
		audioSource.Play();
	}
}
