/*
 * A drone moves by animation and zaps the player when its grid-snapped ground marker is within one
 * unit of them. Each frame Update snaps the marker under the drone and hides it over obstacles. It
 * calls Fire when the drone isn't firing, stunned or paused. Fire injures the player and freezes
 * movement until a coroutine restores it 4.5 s later. Pause/Unpause and Stun/OnEndOfStun each
 * switch the move animator and marker off and back on.
 */
using UnityEngine;
using System.Collections;

public class DronePilot : BaseUnit 
{
    #region PUBLIC_VARIABLES

    public Transform droneTransform;
    public bool paused;
    public GameObject stars;
    public Animator animator;
    public Animator droneMoveAnimator;
    public GameObject droneGO;
    public Transform explosionSquare;
    public Vector3 lastExplosionSquarePosition;
    public ParticleSystem lightning;

    #endregion

    #region PRIVATE_VARIABLES
    
    private bool isFiring;
    private Player player;
    private Transform playerTransform;
    /// <summary>
    /// Counts down in Update while paused; paused only clears once it is at or below zero and an
    /// Unpause is pending.
    /// </summary>
    private float unpauseTime = -1;
    private bool unpause;
    public AudioSource audioSource;
    ExplosionManager eManager;

    #endregion

    #region UNITY_CALLBACK

    void Start()
    {
        player = Singleton<GameMaster>.Instance.player;
        playerTransform = player.playerPos;
        eManager = Singleton<ExplosionManager>.Instance;

        explosionSquare.position = droneGO.transform.position;
        lastExplosionSquarePosition = explosionSquare.position;
        Init();
    }

    private void OnEnable()
    {
        // Picks move pattern 1, 2 or 3, because the integer Random.Range excludes the upper bound
        // 4.
        droneMoveAnimator.SetInteger("MoveID", UnityEngine.Random.Range(1, 4));
    }

    public override void Init ()
    {
        base.Init();

        stars.SetActive(false);
        droneMoveAnimator.SetInteger("MoveID", UnityEngine.Random.Range(1, 4));
        paused = false;
        unpauseTime = 0F;
        unpause = false;
        droneMoveAnimator.enabled = true;
        explosionSquare.gameObject.SetActive(true);
    }

    protected override void Update()
    {
        if (paused)
        {
            if (unpauseTime > 0F)
            {
                unpauseTime -= Time.deltaTime;
            }
            else if (unpauseTime <= 0F && unpause)
            {
                paused = false;
                unpause = false;
            }
        }

        // Snaps to the grid: x rounds to a half cell, z to a whole cell, y is pinned to 0.
        // Example: drone x 2.3 gives Round(2.8) - 0.5 = 2.5, and z 4.6 gives 5.
        explosionSquare.position = new Vector3(Mathf.Round(droneGO.transform.position.x + 0.5F) - 0.5F, 0F, Mathf.Round(droneGO.transform.position.z));
        // The obstacle lookup runs only on frames where the marker jumped to another cell.
        if (Vector3.Distance(explosionSquare.position,lastExplosionSquarePosition) > 0.5F)
        {
            string type = eManager.DetectObjectExceptPlayer(explosionSquare.position);
            if (type.Equals("Obstacle"))
            {
                explosionSquare.gameObject.SetActive(false);
            }
            else
            {
                explosionSquare.gameObject.SetActive(true);
            }
        }
        lastExplosionSquarePosition = explosionSquare.position;

        // isFiring stays true for the whole 4.5 s coroutine, so one pass over the player causes
        // one hit, not one per frame.
        if (Vector3.Distance(explosionSquare.position, player.transform.position) < 1F && !isFiring && !isStunned && !paused)
        {
           Fire(); 
        }

        base.Update();
    }

    #endregion

    #region PUBLIC_METHOD

    public void Fire()
    {
        if (!GameStateManager.isPaused)
        {
            player.SetInjure(Bounce.Direction.NONE, InjureType.drone, false);
            audioSource.Play();
            isFiring = true;
            lightning.Play();
            droneMoveAnimator.enabled = false;
            StartCoroutine("IE_StopShooting");
        }
    }

    IEnumerator IE_StopShooting()
    {
        yield return new WaitForSeconds(1.5F);
        lightning.Stop();
        yield return new WaitForSeconds(3F);
        isFiring = false;
        // If a stun began during the cooldown, the animator stays off and OnEndOfStun turns it
        // back on instead.
        droneMoveAnimator.enabled = !isStunned;
    }

    public void Pause()
    {
        paused = true;
        animator.SetBool("Shoot", false);
        droneMoveAnimator.enabled = false;
        explosionSquare.gameObject.SetActive(false);
    }

    IEnumerator IE_UnpauseMove(float time = 0F)
    {
        yield return new WaitForSeconds(time);
        droneMoveAnimator.enabled = true;
        explosionSquare.gameObject.SetActive(true);
    }

    public void Unpause(float time = 0F)
    {
        unpauseTime = time;
        unpause = true;
        // A coroutine can't start on an inactive object, so then only the pending-unpause flags
        // are set and the animator and marker stay off.
        if (gameObject.activeSelf)
        {
            StartCoroutine(IE_UnpauseMove(time));
        }
    }

    public override void Stun(float duration)
    {
        base.Stun(duration);
        stars.SetActive(true);
        animator.SetBool("Shoot", false);
        droneMoveAnimator.enabled = false;
        StartCoroutine("IE_StarBlinking");
        explosionSquare.gameObject.SetActive(false);
    }

    protected override void OnEndOfStun()
    {
        StopCoroutine("IE_StarBlinking");
        stars.SetActive(false);
        droneMoveAnimator.enabled = true;
        explosionSquare.gameObject.SetActive(true);
    }

    /// <summary>
    /// Blinks the stars in the last 3 s of a stun by leapfrogging two thresholds: hide, show 0.1 s
    /// later, hide 0.2 s after that. Example: at 2.79 the stars hide and the show threshold becomes
    /// 2.69; at 2.68 they show and the hide threshold becomes 2.48. Loops until OnEndOfStun stops
    /// it by name.
    /// </summary>
    IEnumerator IE_StarBlinking()
    {
        WaitForEndOfFrame wfef = new WaitForEndOfFrame();
        float blinkingSweetSpot1 = 2.8F;
        float blinkingSweetSpot2 = 2.7F;

        while (true)
        {
            if (stunTime < 3F)
            {
                if (stunTime < blinkingSweetSpot1)
                {
                    stars.SetActive(false);
                    blinkingSweetSpot2 = stunTime - 0.1F;
                    blinkingSweetSpot1 = 0F;
                }
                if (stunTime < blinkingSweetSpot2)
                {
                    stars.SetActive(true);
                    blinkingSweetSpot1 = stunTime - 0.2F;
                    blinkingSweetSpot2 = 0F;
                }
            }

            yield return wfef;
        }
    }

    #endregion
}
