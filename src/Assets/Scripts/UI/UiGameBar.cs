/*
 * Drives the in-game bar: heart icons for health with loss animations, an armor warning tween, and
 * the defused-bomb counter.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the in-game bar elements and their visual animations.
/// This script is used to ease visual customization when the UI show hearts / health on top-left
/// </summary>
public class UiGameBar : MonoBehaviour {
	public UiCanvasGroupFader fader;
	public Text bombRemained;
	public Text defusedBombs;
	public TweenColor armorWarningTween;
    public TweenScale tweenScaleDefusedBombs;
	public TweenPlayer[] hearts;

	private int lastArmorCount;

	public void SetHealth(int value, bool animation = false)
	{
		for(int i = 0; i < hearts.Length; i++)
		{
			if(animation == true)
			{
				// With animation, hearts below the new value snap full, hearts between it and the
				// previous value play their loss tween (or snap empty while the bar is inactive),
				// and the rest snap empty. Example: going from 3 to 1 keeps heart 0 full and
				// animates hearts 1 and 2.
				if(i < value)
				{
                    hearts[i].ResetToStartAllGroups();
				}
				else if (i < lastArmorCount)
				{
					if(gameObject.activeInHierarchy == false)
					{
						hearts[i].ResetToEndAllGroups();
					}
					else
					{
						hearts[i].Play();
					}
				}
				else if(i >= lastArmorCount)
				{
					hearts[i].ResetToEndAllGroups();
				}
			}
			else
			{
				if(i < value)
				{
					hearts[i].ResetToStartAllGroups();
				}
				else
				{
					hearts[i].ResetToEndAllGroups();
				}
			}
		}

		if(value < lastArmorCount)
		{
			armorWarningTween.PlayForward();
		}

		// Recorded even without animation, so the next call compares against it.
		lastArmorCount = value;
	}

	public void SetMaxHealth(int value)
	{
		for(int i = 0; i < hearts.Length; i++)
		{
			hearts[i].gameObject.SetActive(i < value);
		}
	}

    public void AnimateIncreasingDefusedBombs()
    {
        tweenScaleDefusedBombs.PlayForward();
        defusedBombs.text = Singleton<GameMaster>.Instance.totalDefusedBombs.ToString();
    }
}
