/*
 * Drives every Tween on a target object, or on it and its children, by group number: it plays them
 * forward or backward, stops them, or snaps them to their start or end pose. Each method looks the
 * tweens up again on the target, using this object when target is empty, so tweens added or
 * removed since the last call are included; the tweens field only keeps the most recent lookup.
 * Methods without a group argument use the group field, except Stop, whose default is group 0. The
 * AllGroups variants ignore groups.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Player")]
public class TweenPlayer : MonoBehaviour
{
    public GameObject target = null;
	public int group = 0;
    public bool includeChildren = false;

    private Tween[] tweens;

    public void Play(int group, bool forward = true)
    {
        GameObject target = this.target != null ? this.target : this.gameObject;
        if (includeChildren)
        {
            // GetComponentsInChildren without arguments skips components on inactive objects.
            tweens = target.GetComponentsInChildren<Tween>();
        }
        else
        {
            tweens = target.GetComponents<Tween>();
        }

        for(int a = 0, c = tweens.Length; a < c; a ++)
        {
            Tween tween = tweens[a];
            // Play skips tweens whose object is inactive in the hierarchy; Stop and the reset
            // methods do not check this.
            if (tween.group == group && tween.gameObject.activeInHierarchy)
            {
                if (forward)
                {
                    // PlayForward restarts from time 0 with the tween's per-run delay, but its
                    // playOnStartDelay counter is kept.
                    tween.PlayForward();
                }
                else
                {
                    tween.PlayReverse();
                }
            }
        }
    }
    [ContextMenu("Play")]
    public void Play()
    {
        this.Play(group);
    }
	public void Play(bool forward)
	{
		this.Play(group, forward);
	}

    /// <summary>
    /// The default here is group 0, not the group field: with group set to 2, Stop() stops only the
    /// group 0 tweens.
    /// </summary>
    public void Stop(int group = 0)
    {
        GameObject target = this.target != null ? this.target : this.gameObject;
        if (includeChildren)
        {
            tweens = target.GetComponentsInChildren<Tween>();
        }
        else
        {
            tweens = target.GetComponents<Tween>();
        }

        for (int a = 0, c = tweens.Length; a < c; a++)
        {
            Tween tween = tweens[a];
            if (tween.group == group)
            {
                // Stopping only clears isRunning, so time and pose stay and a later Play resumes
                // from there.
                tween.Stop();
            }
        }
    }
    public void StopAllGroups()
    {
        GameObject target = this.target != null ? this.target : this.gameObject;
        if (includeChildren)
        {
            tweens = target.GetComponentsInChildren<Tween>();
        }
        else
        {
            tweens = target.GetComponents<Tween>();
        }

        for (int a = 0, c = tweens.Length; a < c; a++)
        {
            Tween tween = tweens[a];
            tween.Stop();
        }
    }

    public void ResetToStart()
    {
       this.ResetToStart(group);
    }
    public void ResetToStart(int group)
    {
        GameObject target = this.target != null ? this.target : this.gameObject;
        if (includeChildren)
        {
            tweens = target.GetComponentsInChildren<Tween>();
        }
        else
        {
            tweens = target.GetComponents<Tween>();
        }

        for (int a = 0, c = tweens.Length; a < c; a++)
        {
            Tween tween = tweens[a];
            if (tween.group == group)
            {
                // Applies the curve value at 0 and stops, leaving the tween's time unchanged.
                tween.ResetToStart();
            }
        }
    }
    public void ResetToStartAllGroups()
    {
        GameObject target = this.target != null ? this.target : this.gameObject;
        if (includeChildren)
        {
            tweens = target.GetComponentsInChildren<Tween>();
        }
        else
        {
            tweens = target.GetComponents<Tween>();
        }

        for (int a = 0, c = tweens.Length; a < c; a++)
        {
            Tween tween = tweens[a];
            tween.ResetToStart();
        }
    }

    public void ResetToEnd()
    {
        this.ResetToEnd(group);
    }
    public void ResetToEnd(int group)
    {
        GameObject target = this.target != null ? this.target : this.gameObject;
        if (includeChildren)
        {
            tweens = target.GetComponentsInChildren<Tween>();
        }
        else
        {
            tweens = target.GetComponents<Tween>();
        }

        for (int a = 0, c = tweens.Length; a < c; a++)
        {
            Tween tween = tweens[a];
            if (tween.group == group)
            {
                tween.ResetToEnd();
            }
        }
    }
    public void ResetToEndAllGroups()
    {
        GameObject target = this.target != null ? this.target : this.gameObject;
        if (includeChildren)
        {
            tweens = target.GetComponentsInChildren<Tween>();
        }
        else
        {
            tweens = target.GetComponents<Tween>();
        }

        for (int a = 0, c = tweens.Length; a < c; a++)
        {
            Tween tween = tweens[a];
            tween.ResetToEnd();
        }
    }

    /// <summary>
    /// Unity calls this when the component is added or reset in the editor; it fills target with
    /// this object, which is the same fallback the other methods use.
    /// </summary>
    public void Reset()
    {
        if (this.target == null)
        {
            this.target = gameObject;
        }
    }
}
