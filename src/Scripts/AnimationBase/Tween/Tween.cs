/*
 * Abstract base for time-driven animations: subclasses get a curve-mapped progress value through
 * OnUpdate and pick their own targets in OnReset. UpdateMe, an override of the base class,
 * advances time by scaled or unscaled delta. It first waits out playOnStartDelay, then delay, then
 * moves time between 0 and duration, forward or backward. The Play methods call Reset, which fills
 * currentObject and runs OnReset, before setting the direction, so subclasses have their targets
 * before the first OnUpdate. When a run ends, Loop restarts in the same direction and PingPong in
 * the opposite one.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Tween : OverridableMonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void onFinished();

	public GameObject currentObject;

	public Style style = Style.Once;
	public bool isRunning
	{
		get;
		private set;
	}
	public bool isMoving
	{
		get;
		private set;
	}
	/// <summary>
	/// The default curve goes from 0 at time 0 to 1 at time 1, so OnUpdate gets values from 0 to 1
	/// unless the curve is edited to overshoot.
	/// </summary>
	public AnimationCurve curve = new AnimationCurve(new Keyframe (0f, 0f, 0f, 1f), new Keyframe (1f, 1f, 1f, 0f));
	public float duration = 1f;

    /// <summary>
    /// TweenPlayer starts, stops and resets only the tweens whose group matches the number it is
    /// given.
    /// </summary>
    public int group = 0;
    public bool playOnStart = false;
    public float playOnStartDelay = 0;

    protected bool forward = true;
	private float time = 0.0f;
    private float mDelay  = 0.0f;
    /// <summary>
    /// This counter is reset only by the FromStart methods, so the start delay is waited out once
    /// and not again on plain PlayForward, PlayReverse or later loops.
    /// </summary>
    private float mPlayOnStartDelay  = 0.0f;
    public float delay = 0;
    public bool ignoreTimeScale = false;

    private void Start()
    {
        isMoving = false;
        if (playOnStart)
            PlayForwardFromStart();
    }

    public override void UpdateMe()
    {
        if (isRunning && enabled)
        {
            float deltaTime = Time.deltaTime;
            if (ignoreTimeScale)
            {
                deltaTime = Time.unscaledDeltaTime;
            }
            if (forward)
            {
                if (mPlayOnStartDelay < playOnStartDelay)
                {
                    mPlayOnStartDelay += deltaTime;
                    return;
                }
                else if (mDelay < delay)
                {
                    // BeginForward and BeginReverse reset mDelay, so this delay is waited out
                    // again at the start of every loop or ping-pong leg; the frame that uses it up
                    // does not advance time.
                    mDelay += deltaTime;
                }
                else if (time <= duration)
                {
                    isMoving = true;

                    // Example: duration 1, time 0.9 and deltaTime 0.3 give 1.2, which is clamped
                    // to 1 and ends the run, so the last OnUpdate still gets the curve value at
                    // exactly 1.
                    time += deltaTime;;

                    if (time >= duration)
                    {
                        time = duration;
                        isRunning = false;
                        isMoving = false;
                    }

                    OnUpdate(curve.Evaluate(time / duration));

                    if (!isRunning)
                    {
                        if (style == Style.Loop) BeginForward();
                        else if (style == Style.PingPong) BeginReverse();
                    }
                }
            }
            else
            {
                if (mPlayOnStartDelay < playOnStartDelay)
                {
                    mPlayOnStartDelay += deltaTime;
                    return;
                }
                else if (mDelay < delay)
                {
                    mDelay += deltaTime;
                }
                else if (time > 0)
                {
                    // Reverse mirrors forward: time counts down from duration, and reaching 0 ends
                    // the run, with the curve evaluated at exactly 0.
                    time -= deltaTime;
                    isMoving = true;

                    if (time <= 0)
                    {
                        time = 0f;
                        isRunning = false;
                        isMoving = false;
                    }

                    OnUpdate(curve.Evaluate(time / duration));

                    if (!isRunning)
                    {
                        if (style == Style.Loop) BeginReverse();
                        else if (style == Style.PingPong) BeginForward();
                    }
                }
            }
        }
    }

	void BeginForward()
	{
        forward = true;
		isRunning = true;
		time = 0;

        mDelay = 0;
	}
	void BeginReverse()
	{
        forward = false;
		isRunning = true;
		time = duration;

        mDelay = 0;
	}

	/// <summary>
	/// Applies the start pose and rewinds to time 0, forward, without changing isRunning, so a
	/// running tween carries on from the start.
	/// </summary>
	public void ResetTime()
	{
		OnUpdate(curve.Evaluate (0));
		time = 0;

        mDelay = 0;
        forward = true;
	}

	/// <summary>
	/// Unity also calls a method named Reset when the component is added or reset in the editor, so
	/// currentObject and the subclass targets get filled in there.
	/// </summary>
	[ContextMenu("Reset")]public void Reset()
	{
		isMoving = false;
		isRunning = false;

		if (currentObject == null)
		{
			currentObject = gameObject;
		}

		OnReset();
	}
    [ContextMenu("ResetToStart")]
    public void ResetToStart()
    {
        // Only the pose changes, not time, so a later Play resumes from the old time and the pose
        // jumps back on the next update.
        OnUpdate(curve.Evaluate(0));
        Stop();
    }
    [ContextMenu("ResetToEnd")]
    public void ResetToEnd()
    {
        OnUpdate(curve.Evaluate(1));
        Stop();
    }

    [ContextMenu("PlayForward")]
    public void PlayForward()
    {
        Reset ();
        BeginForward ();
    }
    [ContextMenu("PlayReverse")]
    public void PlayReverse()
    {
        Reset();
        BeginReverse();
    }
    [ContextMenu("PlayForwardFromStart")]
    public void PlayForwardFromStart()
    {
        // Clearing the counter makes playOnStartDelay apply again before this run.
        mPlayOnStartDelay = 0;
        Reset();
        BeginForward();
    }
    [ContextMenu("PlayReverseFromEnd")]
    public void PlayReverseFromEnd()
    {
        mPlayOnStartDelay = 0;
        Reset();
        BeginReverse();
    }
    [ContextMenu("Play")]
    public void Play()
    {
        // Resumes without resetting time, direction or delays.
        isRunning = true;
    }
    [ContextMenu("Stop")]
    public void Stop()
    {
        isRunning = false;
    }

    // If delay == 0!!
    [ContextMenu("SetTime")]
    public void SetTime(float m_time)
    {
        // m_time counts from the start, playOnStartDelay included, and OnUpdate is not called, so
        // the pose updates on the next running frame. Example: playOnStartDelay 0.5 and m_time 1.2
        // give time 0.7 and clear the start delay; m_time 0.2 instead lowers the public
        // playOnStartDelay to 0.3.
        if (delay == 0)
        {
            float time = m_time - playOnStartDelay;

            if (time > 0)
            {
                if (!forward)
                {
                    // In reverse, elapsed time is counted back from duration.
                    this.time = duration - time;
                    playOnStartDelay = 0;
                }
                else
                {
                    this.time = time;
                    playOnStartDelay = 0;
                }
            }
            else
            {
                playOnStartDelay -= m_time;
            }
         }
     }

    protected abstract void OnUpdate(float curveValue);
    protected abstract void OnReset();
}
