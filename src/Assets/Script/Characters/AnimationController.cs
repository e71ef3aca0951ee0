/*
 * Drives the character's Animator through named triggers and turns the player object between four
 * facing directions with a TweenRotation. Hit(direction) opens a one-second window in which
 * isRunningHit stays true, Update counts that window down, and ShortStep uses the flag to fire an
 * idle-from-hit trigger before the next step. Hit and Fall turn a world-relative source direction
 * into a model-relative one through GetAnimationDirection, which adds the player's current yaw.
 * Start must run before Rotate or Reset, since both read twRot.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

	public GameObject upDirection; //Direction Reference To Rotate The Model Right !? 

	//Animations
	public Animator pyrotechnist;


	/// <summary>
	/// Flips on every ShortStep so the leg triggers alternate; it starts false, so the first step
	/// uses the right leg.
	/// </summary>
	private bool shouldUseLeftLeg = false;


	//Rotation Properties.
	TweenRotation twRot;
	/// <summary>
	/// Rotate and GetAnimationDirection read this object's rotation, not the rotation of this
	/// component's own object.
	/// </summary>
	public GameObject playerObject;
    /// <summary>
    /// True from Hit(direction) until the reset timer runs out, ShortStep is called or Reset is
    /// called.
    /// </summary>
    private bool isRunningHit = false;

    /// <summary>
    /// Seconds left before isRunningHit clears; zero or below means no countdown is active.
    /// </summary>
    private float timeForResetHit = 0f;

    // Use this for initialization
    void Start()
    {
        twRot = GetComponent<TweenRotation>();
    }

    void Update()
    {
        // Counts down only while positive, so the flag clears once, on the frame the value crosses
        // zero; set to 1.0 at 60 fps, it clears after about 60 frames.
        if (timeForResetHit > 0f )
        {
            timeForResetHit -= Time.deltaTime;
            if (timeForResetHit <= 0f)
            {
                isRunningHit = false;
            }
        }
    }



    public void Rotate(Bounce.Direction direction)
    {
        // Requests that arrive while a turn is still playing are dropped, not queued.
        if (twRot.isRunning == false)
        {
            

            if (direction.Equals(Bounce.Direction.RIGHT))
            {
                // The start angles come from eulerAngles, and any component equal to 270 is
                // rewritten as the same angle, -90, before tweening.
                twRot.from = playerObject.transform.rotation.eulerAngles;
                twRot.to = new Vector3(0, 90, 0);
                

                if (twRot.from.x == 270)
                    twRot.from.x = -90;

                if (twRot.from.y == 270)
                    twRot.from.y = -90;

                if (twRot.from.z == 270)
                    twRot.from.z = -90;

               
                // An exact Vector3 comparison; the tween plays only if the object is not already
                // at the target angles.
                if (playerObject.transform.rotation.eulerAngles != twRot.to)
                {
                    twRot.PlayForward();
                }
            }

            if (direction.Equals(Bounce.Direction.LEFT))
            {
                twRot.from = playerObject.transform.rotation.eulerAngles;

                // Both targets mean the same heading; when facing 0 or 90 the tween runs to -90,
                // otherwise to 270, which sets the numeric range the tween covers (90 to -90, or
                // 180 to 270).
                if (twRot.from.y == 0 || twRot.from.y == 90)
                {
                    twRot.to = new Vector3(0, -90, 0);
                }
                else
                {
                    twRot.to = new Vector3(0, 270, 0);
                }

                // Skips the tween when the yaw already reads as left under either value.
                if (playerObject.transform.rotation.eulerAngles.y != -90 && playerObject.transform.rotation.eulerAngles.y != 270)
                {
                    twRot.PlayForward();
                }
            }

            if (direction.Equals(Bounce.Direction.UP))
            {
                twRot.from = playerObject.transform.rotation.eulerAngles;


                if (twRot.from.x == 270)
                    twRot.from.x = -90;

                if (twRot.from.y == 270)
                    twRot.from.y = -90;

                if (twRot.from.z == 270)
                    twRot.from.z = -90;



                // UP is the zero rotation; the same 270-to-minus-90 rewrite as RIGHT is applied to
                // the start angles first.
                twRot.to = new Vector3(0, 0, 0);

                if (playerObject.transform.rotation.eulerAngles != twRot.to)
                {
                    twRot.PlayForward();
                }
            }

            if (direction.Equals(Bounce.Direction.DOWN))
            {
                twRot.from = playerObject.transform.rotation.eulerAngles;
                // DOWN targets a yaw of 180 and, unlike RIGHT and UP, does not rewrite 270
                // components.
                twRot.to = new Vector3(0, 180, 0);

                if (playerObject.transform.rotation.eulerAngles != twRot.to)
                {
                    twRot.PlayForward();
                }
            }
        }
    }

	public void ShortStep ()
	{
        // If a hit reaction is still inside its window, the IdleFromHit trigger fires first; the
        // step then clears the hit flag and the Defusing animator bool before choosing a leg.
        if (isRunningHit) pyrotechnist.SetTrigger("IdleFromHit");

        isRunningHit = false;
        this.Defusing = false;

		if (shouldUseLeftLeg == true) {
			
			pyrotechnist.SetTrigger("LeftLeg");
			shouldUseLeftLeg = false;
		}
		else {
			
			pyrotechnist.SetTrigger("RightLeg");
			shouldUseLeftLeg = true;
		}


	}

	public void SmallJump ()
	{
			pyrotechnist.SetTrigger ("SmallJump");
	
	}

	public void JumpToWater ()
	{
		pyrotechnist.SetTrigger ("JumpToWater");
	}

	public void CatchingHead ()
	{
		// Catching the head is suppressed while layer 0 is in, or moving into, the JumpToWater
		// state.
		if (pyrotechnist.GetCurrentAnimatorStateInfo(0).IsName ("JumpToWater"))
			return;

		if(pyrotechnist.GetNextAnimatorStateInfo(0).IsName("JumpToWater"))
			return;

		pyrotechnist.SetTrigger("CatchingHead");
	}

	public void Hit ()
	{
		pyrotechnist.SetTrigger ("Hit");
	}

	public void Hit (Bounce.Direction hitFromDirection)
	{
        isRunningHit = true;
        // Starts the one-second window that Update counts down and ShortStep reads.
        timeForResetHit = 1.0f;

        Debug.Log("HIT From Direction" + hitFromDirection);
        // The direction is model-relative after conversion: LEFT plays HitLeft, RIGHT HitRight, UP
        // HitFront, DOWN HitBack.
        switch (GetAnimationDirection(hitFromDirection)) {
		case Bounce.Direction.LEFT:
			pyrotechnist.SetTrigger("HitLeft");
			break;
		case Bounce.Direction.RIGHT:
			pyrotechnist.SetTrigger("HitRight");
			break;
		case Bounce.Direction.UP:
			pyrotechnist.SetTrigger("HitFront");
			break;
		case Bounce.Direction.DOWN:
			pyrotechnist.SetTrigger("HitBack");
			break;
		default:
			break;
		}
	}

	public void Fall (Bounce.Direction fallFromDirection)
	{
		// The fall goes to the side opposite the hit; for example, a model-relative RIGHT plays
		// FallToLeft and DOWN plays FallToFront.
		switch (GetAnimationDirection(fallFromDirection)) {
		case Bounce.Direction.RIGHT:
			pyrotechnist.SetTrigger("FallToLeft");
			break;
		case Bounce.Direction.LEFT:
			pyrotechnist.SetTrigger("FallToRight");
			break;
		case Bounce.Direction.DOWN:
			pyrotechnist.SetTrigger("FallToFront");
			break;
		case Bounce.Direction.UP:
			pyrotechnist.SetTrigger("FallToBack");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Maps the source to a base angle (LEFT 270, RIGHT 90, UP 180, DOWN 0), adds the local yaw and
	/// matches the sum within 5 degrees of a cardinal angle; source RIGHT (90) with yaw 180 gives
	/// 270, so LEFT.
	/// </summary>
	Bounce.Direction GetAnimationDirection (Bounce.Direction fromDirection)
	{
		float playerRotationY;
		playerRotationY = playerObject.transform.localRotation.eulerAngles.y;
		float angle = 0;
		switch (fromDirection) {
		case Bounce.Direction.LEFT:
			angle = 270;
			break;
		case Bounce.Direction.RIGHT:
			angle = 90;
			break;
		case Bounce.Direction.UP:
			angle = 180;
			break;
		case Bounce.Direction.DOWN:
			angle = 0;
			break;
		default:
			break;
		}

		float value = angle + playerRotationY;
		// One subtraction is enough, since the base angle is at most 270 and the yaw is below 360;
		// 270 + 180 = 450 becomes 90, so RIGHT.
		if (value >= 360)
			value = value - 360;
		
		if (value < 5 || value > 355)
			return Bounce.Direction.DOWN;

		if (value < 95 && value > 85)
			return Bounce.Direction.RIGHT;
		
		if (value < 185 && value > 175)
			return Bounce.Direction.UP;
		
		if (value < 275 && value > 265)
			return Bounce.Direction.LEFT;

		// Any sum outside all four 10-degree windows, such as 45, falls back to LEFT.
		return Bounce.Direction.LEFT;
	}

	public void Reset ()
	{
		// The turn to UP is skipped if a tween is already running; the Idle trigger and the
		// hit-state clearing still happen.
		Rotate(Bounce.Direction.UP);
	    pyrotechnist.SetTrigger("Idle");
        timeForResetHit = 0;
        isRunningHit = false;
    }

	//PUBLIC PROPERTIES
	public bool Defusing { 
		 // Write-only; the value goes straight to the Animator's Defusing bool and is not stored
		 // here.
		 set{
			 pyrotechnist.SetBool("Defusing",value);
            }
	}

    //DEBUG PROPERTIES
    [ContextMenu("DebugAnimInjureUp")]
    public void DebugAnimInjureUp()
    {
        // Editor context-menu helpers that injure the player through GameMaster from the UP or
        // DOWN side, with the sniper injury type, so the injury animations can be tested.
        Singleton<GameMaster>.Instance.player.SetInjure(Bounce.Direction.UP, InjureType.sniper, false);
    }

    [ContextMenu("DebugAnimInjureDown")]
    public void DebugAnimInjureDown()
    {
        Singleton<GameMaster>.Instance.player.SetInjure(Bounce.Direction.DOWN, InjureType.sniper, false);
    }
}
