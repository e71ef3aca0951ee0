/*
 * Runs a pointer that sweeps sideways over a grid of switches and drops onto it on a tap or
 * Submit. The switch under the pointer is turned off if it is active. Generate instantiates
 * settings.chipCount switches and marks settings.activeChipCount of them Active at shuffled
 * positions. It also sets the sweep duration. Activate starts the sweep, resets the drop tween and
 * allows strikes. IE_Destroying works out the hit, then lifts the pointer and resumes the sweep,
 * or calls Succeed once no active switch is left. OnHide destroys the instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiMiniGameDestroyChip : MiniGame
{
    public Transform mainSpace;
    public GameObject switchPrefab;
    public Transform gridTransform;
    public TweenPosition sdAxisX, sdAxisY;
    public Transform sdTransform;

    private List<UiSwitch> chips;
    /// <summary>
    /// Blocks new strikes while IE_Destroying runs; it is set back to true only at the end of that
    /// coroutine.
    /// </summary>
    private bool canDestroy;

    public MGDestroyChipPreferences.Settings settings { get; set; }

    public override void Activate()
    {
        base.Activate();
        // The sweep speed comes from Generate's sdAxisX.duration, so Generate must run first for
        // the settings to apply.
        sdAxisX.PlayForward();
        sdAxisY.ResetToStart();
        canDestroy = true;
    }

    public override void Generate()
    {
        settings = Singleton<MGDestroyChipPreferences>.Instance.GenerateSettings();
        Debug.Log("MiniGameDestroyChipSettings: chips:" + settings.chipCount + " active chips:" + settings.activeChipCount + " speed:" + settings.speed + " time:" + settings.time);

        time = settings.time;
        timeMax = settings.time;
        sdAxisX.duration = settings.speed;

        chips = new List<UiSwitch>();
        for (int i = 0; i < settings.chipCount; i++)
        {
            GameObject c = Instantiate(switchPrefab, gridTransform);
            c.transform.localScale = Vector3.one;
            c.transform.localPosition = Vector3.zero;
            chips.Add(c.GetComponent<UiSwitch>());
            chips[chips.Count-1].SetState(UiSwitch.State.None);
        }

        // The first activeChipCount entries are true and the rest false; chipCount 6 with 2 active
        // gives T,T,F,F,F,F before mixing.
        int activeChipCount = 0;
        List<bool> gridStatus = new List<bool>();
        for (int i = 0; i < settings.chipCount; i++)
        {
            if (activeChipCount < settings.activeChipCount)
            {
                gridStatus.Add(true);
                activeChipCount++;
            }
            else
            {
                gridStatus.Add(false);
            }
        }
        // Ten random moves to the end, spreading the true entries over the grid.
        for (int i = 0; i < 10; i++)
        {
            int r = Random.Range(0, gridStatus.Count);
            bool tempStatus = gridStatus[r];
            gridStatus.RemoveAt(r);
            gridStatus.Add(tempStatus);
        }

        // gridStatus[i] maps to chips[i]; switches left false stay in State.None.
        for (int i = 0; i < gridStatus.Count; i++)
        {
            if (gridStatus[i])
            {
                chips[i].SetState(UiSwitch.State.Active);
            }
        }
    }


    protected override void Update()
    {
        base.Update();
        if (isActive)
        {
            if (Input.touchCount > 0)
            {
                // Only the first touch counts, and only in the frame it begins.
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    OnTouch();
                }
            }
            if (Input.GetButtonDown("Submit"))
            {
                OnTouch();
            }
        }
    }

    public void OnTouch()
    {
        if (canDestroy)
        {
            // Stopping the sweep fixes the pointer's x, which the coroutine reads after its short
            // wait.
            sdAxisX.Stop();
            sdAxisY.PlayForward();
            canDestroy = false;
            StartCoroutine(IE_Destroying());
        }
    }

    public override void OnHide()
    {
        Clear();
    }

    /// <summary>
    /// Destroys every instantiated switch and empties the list; Generate builds a fresh list
    /// anyway.
    /// </summary>
    void Clear()
    {
        for (int i = 0; i < chips.Count; i++)
        {
            Destroy(chips[i].gameObject);
        }
        chips.Clear();
    }

    IEnumerator IE_Destroying()
    {
        yield return new WaitForSeconds(0.1f);
        if (!isActive) yield break;   // the timer failed the game meanwhile

        for (int i = 0; i < chips.Count; i++)
        {
            // Both positions are converted into mainSpace's local space so they share coordinates.
            // A switch is hit when the pointer's x lies within half of its size from the switch's
            // centre.
            Vector3 sdPos = mainSpace.InverseTransformPoint(sdTransform.position);
            Vector3 chipPos = mainSpace.InverseTransformPoint(chips[i].transform.position);
            if (sdPos.x > chipPos.x - chips[i].size / 2f && sdPos.x < chipPos.x + chips[i].size / 2f)
            {
                if (chips[i].state == UiSwitch.State.Active)
                {
                    chips[i].SetState(UiSwitch.State.Deactivated);
                    Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.FuceClick, 0, 0);
                    if (IsAllChipsDestroyed())
                    {
                        // Clearing isActive stops Update from taking more taps during the
                        // 0.4-second pause before Succeed.
                        isActive = false;
                        yield return new WaitForSeconds(0.4f);
                        Succeed();
                        yield break;
                    }
                }
                print("Chip hitted " + i);
                // The loop stops at the first switch in x range, active or not, so one strike
                // changes at most one switch.
                break;
            }
        }

        // Lift after 0.4 seconds, resume the sweep 0.2 seconds later; strikes are re-enabled only
        // then.
        yield return new WaitForSeconds(0.4f);
        sdAxisY.PlayReverse();
        yield return new WaitForSeconds(0.2f);

        sdAxisX.Play();
        canDestroy = true;
    }

    /// <summary>
    /// True when no switch is Active, which also holds at once if none was made active.
    /// </summary>
    bool IsAllChipsDestroyed()
    {
        for (int i = 0; i < chips.Count; i++)
        {
            if (chips[i].state == UiSwitch.State.Active)
            {
                return false;
            }
        }
        return true;
    }

}
