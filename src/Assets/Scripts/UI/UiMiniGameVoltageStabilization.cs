/*
 * Runs two meters whose pointers rise while their button is held and fall otherwise, and fills a
 * progress bar while every pointer stays inside its band. Generate loads settings and builds a
 * VoltageMeter model plus an instantiated UiVoltageMeter view for each meter. The two settings
 * entries go in random order, each band at a random height. While active, Update reads controller
 * buttons when Controller.Count is above zero and advances both models. It copies the pointers to
 * the views and moves voltageProgress down if any meter is bad, up otherwise. A full bar calls
 * Succeed. OnHide destroys the views.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiMiniGameVoltageStabilization : MiniGame
{
    public Transform container;
    public GameObject voltageMeterPrefab;
    public Image voltageBarPositive;
    public RectTransform backgroundRT;

    public Transform[] placeholders;

    private List<UiVoltageMeter> uiVoltageMeters;
    private List<VoltageMeter> voltageMeters;
    /// <summary>
    /// Fill of the bar from 0 to 1; Activate starts it at 0.5.
    /// </summary>
    private float voltageProgress;

    public MGVoltageStabilizationPreferences.Settings settings { get; set; }

    public override void Activate()
    {
        base.Activate();
        voltageProgress = 0.5f;
    }

    public override void Generate()
    {
        settings = Singleton<MGVoltageStabilizationPreferences>.Instance.GenerateSettings();
        uiVoltageMeters = new List<UiVoltageMeter>();
        voltageMeters = new List<VoltageMeter>();

        // One random value decides whether voltageMeters[0] or [1] takes placeholder 0; the other
        // takes placeholder 1.
        float order = Random.value;
        for (int i = 0; i < 2; i++)
        {
            MGVoltageStabilizationPreferences.VoltageMeterSettings vms;
            if (i == 0)
            {
                if (order >= 0.5f)
                {
                    vms = settings.voltageMeters[0];
                }
                else
                {
                    vms = settings.voltageMeters[1];
                }
            }
            else
            {
                if (order >= 0.5f)
                {
                    vms = settings.voltageMeters[1];
                }
                else
                {
                    vms = settings.voltageMeters[0];
                }
            }

            float barMedian = Random.Range(0.2f, 0.8f);
            // The band's low edge is (1 - barSize) * barMedian. barSize 0.3 with barMedian 0.5
            // gives 0.35 to 0.65. A median between 0.2 and 0.8 keeps the band off both ends unless
            // barSize is 1.
            float currentMin = (1.0f - vms.barSize) * barMedian;
            float currentMax = currentMin + vms.barSize;

            voltageMeters.Add(new VoltageMeter(currentMin, currentMax, vms.pointerSpeedUp, vms.pointerSpeedDown));

            GameObject go = Instantiate(voltageMeterPrefab, container);

            Vector2 imageResolution = backgroundRT.sizeDelta;
            if (imageResolution.x < 950)
            {
                //background narrower than desired, adjust scale
                go.transform.localScale = new Vector3(0.9f, 0.9f, 1);
            }
            else if (backgroundRT.sizeDelta.x > 980)
            {
                //background wider than desired, adjust scale
                go.transform.localScale = new Vector3(1.1f, 1.1f, 1);
            }
            else
            {
                go.transform.localScale = new Vector3(1, 1, 1);
            }

            // Placeholder i positions meter i, so at least two placeholders are needed.
            go.transform.localPosition = placeholders[i].localPosition;

            UiVoltageMeter uiVoltageMeter = go.GetComponent<UiVoltageMeter>();
            uiVoltageMeter.Init(vms.barSize, barMedian, i);
            uiVoltageMeters.Add(uiVoltageMeter);

        }

        time = settings.time;
        timeMax = settings.time;
    }

    protected override void Update()
    {
        base.Update();

        if (isActive)
        {

            //Check buttons;
            if (Controller.Count > 0)
            {

                // On iOS and tvOS the triggers are read as buttons, elsewhere as axes pressed at
                // least halfway; ButtonX drives meter 1 only on iOS and tvOS.
                if (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.IOS ||
                    Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.tvOS)
                {
                    // Each meter is set every frame, rising while any listed input is held and
                    // falling once all are released.
                    if (Input.GetButton("LB") || Input.GetButton("LT") || Input.GetButton("ButtonA"))
                    {
                        OnVoltageMeterButtonDown(0);
                    }
                    else
                    {
                        OnVoltageMeterButtonUp(0);
                    }

                    if (Input.GetButton("RB") || Input.GetButton("RT") || Input.GetButton("ButtonX") || Input.GetButton("ButtonB"))
                    {
                        OnVoltageMeterButtonDown(1);
                    }
                    else
                    {
                        OnVoltageMeterButtonUp(1);
                    }
                }
                else
                {
                    if (Input.GetButton("LB") || Input.GetAxis("LT") >= 0.5f || Input.GetButton("ButtonA"))
                    {
                        OnVoltageMeterButtonDown(0);
                    }
                    else
                    {
                        OnVoltageMeterButtonUp(0);
                    }

                    if (Input.GetButton("RB") || Input.GetAxis("RT") >= 0.5f || Input.GetButton("ButtonB"))
                    {
                        OnVoltageMeterButtonDown(1);
                    }
                    else
                    {
                        OnVoltageMeterButtonUp(1);
                    }

                }

            }

            // One bad meter is enough to make the whole frame count as bad.
            bool currentVoltageIsBad = false;
            for (int i = 0; i < uiVoltageMeters.Count; i++)
            {
                voltageMeters[i].Update();
                uiVoltageMeters[i].SetPointer(voltageMeters[i].currentVoltage);
                if (voltageMeters[i].isBadVoltage)
                {
                    currentVoltageIsBad = true;
                }
            }

            if (currentVoltageIsBad)
            {
                // Both directions scale with frame time. With barSpeedDown 0.2, a bar at 0.5
                // empties after 2.5 seconds of bad voltage. Reaching 0 does nothing in this class
                // beyond the clamp.
                voltageProgress -= Time.deltaTime * settings.barSpeedDown;
            }
            else
            {
                voltageProgress += Time.deltaTime * settings.barSpeedUp;
            }

            voltageProgress = Mathf.Clamp(voltageProgress, 0, 1f);
            voltageBarPositive.fillAmount = voltageProgress;
            // Succeed is called once the clamped bar reaches full.
            if (voltageProgress >= 1.0f)
            {
                Succeed();
            }

        }
    }

    public void OnVoltageMeterButtonUp(int index)
    {
        voltageMeters[index].SetIncreasing(false);
    }

    public void OnVoltageMeterButtonDown(int index)
    {
        voltageMeters[index].SetIncreasing(true);
    }

    public override void OnHide()
    {
        Clear();
    }

    /// <summary>
    /// Destroys the view objects and empties both lists, keeping index i aligned across them.
    /// </summary>
    void Clear()
    {
        for (int i = 0; i < uiVoltageMeters.Count; i++)
        {
            Destroy(uiVoltageMeters[i].gameObject);
        }
        uiVoltageMeters.Clear();
        voltageMeters.Clear();
    }

    /// <summary>
    /// Model of one pointer. It starts at its band's low edge, so it begins in range, and it moves
    /// at separate speeds up and down.
    /// </summary>
    class VoltageMeter
    {
        public float min;
        public float max;
        public float increaseSpeed;
        public float decreaseSpeed;
        public float currentVoltage;
        public bool increasing;
        public float outOfRangeTime;
        public VoltageMeter(float min, float max, float increaseSpeed, float decreaseSpeed)
        {
            this.min = min;
            this.max = max;
            this.increaseSpeed = increaseSpeed;
            this.decreaseSpeed = decreaseSpeed;
            currentVoltage = min;
            outOfRangeTime = 0;
            increasing = false;
        }

        public void Update()
        {
            if (increasing)
            {
                currentVoltage += increaseSpeed * Time.deltaTime;
            }
            else
            {
                currentVoltage -= decreaseSpeed * Time.deltaTime;
            }
            // The pointer stays within 0 to 1 however long a button is held.
            currentVoltage = Mathf.Clamp01(currentVoltage);
            // Accumulates continuous time outside the band; a single in-range frame resets it to
            // zero.
            if (currentVoltage < min || currentVoltage > max)
            {
                outOfRangeTime += Time.deltaTime;
            }
            else
            {
                outOfRangeTime = 0f;
            }

        }

        /// <summary>
        /// A meter counts as bad only after 0.1 seconds out of range in a row, so brief overshoots
        /// are tolerated.
        /// </summary>
        public bool isBadVoltage { get { return outOfRangeTime >= 0.1f; } }

        public void SetIncreasing(bool value)
        {
            increasing = value;
        }
    }
}
