/*
 * Forwards animation events to its Grenadier; on each shoot event it also plays one of three
 * character sounds, each with a 1-in-10 chance.
 */
using UnityEngine;

public class GrenadierEvent : MonoBehaviour {

	public Grenadier g;

	public void ShootEvent() {
		g.ShootEvent();

		int rand = Random.Range(0, 10);
		if(rand == 0)
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Grenade);
		else if(rand == 1)
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Smell);
		else if(rand == 2)
			Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.BetterSuit);
	}

	public void ReloadCompleteEvent() {
		g.ReloadCompleteEvent();
	}
}
