/*
 * Keeps a stun countdown for a unit: Stun sets it, Update drains it while the game isn't paused,
 * and OnEndOfStun lets subclasses react when it runs out.
 */
using UnityEngine;

public class BaseUnit : MonoBehaviour 
{
    #region PRIVATE_VARIABLES

    protected float stunTime;

    #endregion

    #region PROPERTY

    public bool isStunned
    {
        get
        {
            return stunTime > 0;
        }
    }

    #endregion

    #region PUBLIC_METHOD

    public virtual void Init()
    {
        stunTime = 0F;
    }

    public virtual void Stun(float duration)
    {
        stunTime = duration;
    }

    #endregion

    #region PROTECTED_METHOD

    protected virtual void Update()
    {
        if (! GameStateManager.isPaused)
        {
            if (stunTime > 0F)
            {
                stunTime -= Time.deltaTime;
                // Runs once, on the frame the timer crosses zero; a Stun of 0 or less never
                // reaches it.
                if (stunTime <= 0F)
                {
                    OnEndOfStun();
                }
            }
        }
    }

    protected virtual void OnEndOfStun()
    {
        
    }

    #endregion
}
