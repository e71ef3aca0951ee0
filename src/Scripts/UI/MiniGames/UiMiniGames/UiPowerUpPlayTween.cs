/*
 * Helpers for UI events: for the power-up at the given index in powerUps, they play the tween
 * forward or play a card sound, but only while that power-up is not bought; the index must lie
 * within the array.
 */
using UnityEngine;

public class UiPowerUpPlayTween : MonoBehaviour
{
    public UiSubPowerUp[] powerUps;
    public Tween tween;

    public void PlayTween(int powerUpIndex)
    {
        if (!powerUps[powerUpIndex].isBought)
        {
            tween.PlayForward();
        }
    }

    public void PlaySound(int powerUpIndex)
    {
        if (!powerUps[powerUpIndex].isBought)
        {
            Singleton<AudioManager>.Instance.PlayUiOneShotSound(AudioManager.SoundType.CardMoveToLoot, 0, 0);
        }
    }
}
