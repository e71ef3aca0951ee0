using UnityEngine;

// An enemy that watches a line of fire: its vision trigger (a collider on the unit or a child, under the unit's
// kinematic Rigidbody) reports the player entering, staying in and leaving it while the vision plane is active.
public class Unit : BaseUnit
{
    [HideInInspector]
    public bool isVisionPlaneActive = true;
    [HideInInspector]
    public bool changingFireDirection;

    private bool playerInVision;

    public override void Init()
    {
        base.Init();
        playerInVision = false;
    }

    protected virtual void OnPlayerEnterToFireVision()
    {
    }

    protected virtual void OnPlayerStayAtFireVision()
    {
    }

    protected virtual void OnPlayerExitToFireVision()
    {
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player") && isVisionPlaneActive && !playerInVision)
        {
            playerInVision = true;
            OnPlayerEnterToFireVision();
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (!col.CompareTag("Player"))
            return;

        if (!isVisionPlaneActive)
        {
            OnTriggerExit(col);
            return;
        }

        OnTriggerEnter(col);
        OnPlayerStayAtFireVision();
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Player") && playerInVision)
        {
            playerInVision = false;
            OnPlayerExitToFireVision();
        }
    }
}
