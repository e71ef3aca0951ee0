/*
 * Alternates movement between the tweens of two ObjectGeneration objects so that only one is
 * enabled at a time. Update fetches each actualTweenPos until it is found, starting with the
 * second one disabled. Once the active tween has moved and both have stopped, control passes to
 * the other one. If both are found disabled, the first is re-enabled.
 */
using UnityEngine;

public class Switch : MonoBehaviour {

    public ObjectGeneration first;
    public ObjectGeneration second;

    public TweenPosition firstTween;
    public TweenPosition secondTween;

    bool firstActive = true;
    bool actualMoved;

    int switchCount = 3;
    int count;
    void Start () {
	
	}

    // Update is called once per frame
    void Update()
    {
        if (firstTween == null)
        {
            firstTween = first.actualTweenPos;
        }
        if (secondTween == null)
        {
            secondTween = second.actualTweenPos;
            if (secondTween != null)
                secondTween.enabled = false;
        }

        if (firstTween != null && secondTween != null)
        {
            if (!firstTween.enabled && !secondTween.enabled)
            {
                firstTween.enabled = true;
                secondTween.enabled = false;
            }
            if (firstActive && !firstTween.isMoving && !secondTween.isMoving && actualMoved)
            {
                firstActive = false;
                actualMoved = false;
                firstTween.enabled = false;
                secondTween.enabled = true;
            }
            else if (!firstActive && !firstTween.isMoving && !secondTween.isMoving && actualMoved)
            {
                firstActive = true;
                actualMoved = false;
                firstTween.enabled = true;
                secondTween.enabled = false;
            }

            // actualMoved is latched here, after the switch test, so the hand-over happens on a
            // frame after the active tween stops and never while it is moving.
            if (firstActive && firstTween.isMoving)
                actualMoved = true;
            if (!firstActive &&  secondTween.isMoving)
                actualMoved = true;
        }

    }
}
