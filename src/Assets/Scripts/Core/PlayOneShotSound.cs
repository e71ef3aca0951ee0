/*
 * Forwards one-shot game and UI sound requests to the shared AudioManager. Requests are ignored
 * while this component is disabled.
 */
using UnityEngine;

public class PlayOneShotSound : MonoBehaviour
{
	public void PlayGameSound(AudioManager.SoundType type)
    {
        if (enabled)
        {
        	Singleton<AudioManager>.Instance.PlayOneShotSound(type, 0f, 0f);
        }
	}

	public void PlayUiSound(AudioManager.SoundType type)
	{
		if (enabled)
		{
			Singleton<AudioManager>.Instance.PlayUiOneShotSound(type, 0f, 0f);
		}
	}
}
