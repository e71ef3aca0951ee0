/*
 * Starts the bomb tutorial step when an object tagged Player enters this trigger collider. Only
 * the TUTORIAL_BOMB action has behaviour; the other actions fall through the switch and do
 * nothing.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{

    public enum TriggerAction
    {
        NONE = 1,
        TUTORIAL_HORIZONTAL,
        TUTORIAL_VERTICAL,
        TUTORIAL_BOMB
    }

    public TriggerAction action = TriggerAction.NONE;
    private TutorialManager tutorialManager;

    // Use this for initialization
    private void Start()
    {
        tutorialManager = Singleton<TutorialManager>.Instance;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag.Equals("Player"))
        {
            switch (action)
            {
                case TriggerAction.TUTORIAL_BOMB:
                    // The check keeps a repeated entry from re-running the bomb recalculation, the
                    // activation and the leaderboard request while the step is already DefuseBomb.
                    if (tutorialManager.state != TutorialManager.State.DefuseBomb)
                    {
                        Singleton<BombManager>.Instance.RecalculateBombs(0);

                        tutorialManager.Activate(TutorialManager.State.DefuseBomb);

                        StartCoroutine (Singleton<DatabaseHandler>.Instance.IE_RequestLeaderboard ());
                    }
                break;
            }
        }
    }
}
