/*
 * Tracks the current tutorial step and shows or hides the tutorial UI for it; the step is read
 * from and written to the game settings data, not stored on this object. Activate logs the step
 * first. On Android console and tvOS platform settings, steps before DefuseBomb are only recorded
 * and nothing is shown. Otherwise, when a UiManager exists, Activate hides any current panel
 * through Deactivate, stores the step and shows the panel for it. Deactivate hides the panel only
 * while activated is set, and turns a BuyCharacter step into Done.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    // ENUMS
    public enum State
    {
        None,
        Start,
        SlideHorizontal,
        SlideVertical,
        DefuseBomb,
        Promotion,
        BombExploded,
        SwitchToCharacters,
        BuyCharacter,
        Boost,
        BombEmp,
        Done
    };

    // VARIABLES
    public bool activated;

    private float hideDelay = 0f;

    // PROPERTIES
    public State state { get { return Singleton<GameSettings>.Instance.data.tutorialState; }
        set { Singleton<GameSettings>.Instance.data.tutorialState = value; } }

    public void Activate(State state)
    {
        Analytics.Instance.logTutorialEvent(state);

        print("Tutorial Activate:" + state);

        if (Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.AndroidConsole ||
            Singleton<BuildPreferences>.Instance.platformSettingsType == BuildPreferences.PlatformSettingsType.tvOS)
        {
            // This relies on enum order: None, Start, SlideHorizontal and SlideVertical compare
            // below DefuseBomb, so reordering the enum changes which steps skip the UI on these
            // platforms.
            if (state < State.DefuseBomb)
            {
                this.state = state;
                return;
            }
        }

        UiManager uiManager = Singleton<UiManager>.Instance;

        if (uiManager != null)
        {
            UiTutorial uiTutorial = Singleton<UiManager>.Instance.tutorial;

            // Deactivate runs before the new step is stored, so its BuyCharacter-to-Done change is
            // overwritten by the step passed in here.
            Deactivate();

            this.state = state;

            uiTutorial.Show(state);
            activated = true;
        }
        else
        {
            // With no UiManager the step is still recorded and activated is set, so a later
            // Deactivate call, made once a UiManager exists, will hide the panel.
            this.state = state;
            activated = true;
        }

    }

    public void Deactivate(float delay = 0f)
    {
        UiManager uiManager = Singleton<UiManager>.Instance;

        if (uiManager != null)
        {
            UiTutorial uiTutorial = Singleton<UiManager>.Instance.tutorial;

            if (activated)
            {
                activated = false;
                uiTutorial.Hide(false);
            }

            if (state == State.BuyCharacter)
                state = State.Done;
        }

    }
}
