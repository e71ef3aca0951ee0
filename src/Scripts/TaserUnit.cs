/*
 * Drives a taser enemy that aims when the player comes within detectDistance, fires one second
 * later and then reloads. Update turns distance checks into enter, stay and exit events. A shot
 * freezes the player only if they are still in range when it goes off. Aiming and reloading
 * exclude each other: the reload countdown only runs while no shot is pending.
 */
using UnityEngine;
using System.Collections;

public class TaserUnit : BaseUnit {

	public Animator animator;
	public GameObject crosses;
	public TweenScale weaponParticleTween;
	public ParticleSystem weaponShotParticle;
	public ParticleSystem waveParticle;

	public AudioSource audioFire;
	public AudioSource audioStartFire;
	public GameObject stars;

	public float detectDistance;
	public float reloadingTime;
	public float playerStunDuration;

	private Player player;
	private Transform playerTransform;
	private Transform thisTransform;

	private bool mIsPlayerInZone;
	private float timeToFire;
	private float mReloadingTime;
	
	public void Init(int lvl) {

		// only for init purposes
		Init();

		// The player and transforms are cached on the first Init only.
		if(player == null) {
			player = GameMaster.Instance.player;
			playerTransform = player.playerPos;
			thisTransform = transform;
		}

		stars.SetActive(false);
		crosses.SetActive(false);
		timeToFire = 0;
		mIsPlayerInZone = false;
		
		playerTransform = GameMaster.Instance.player.playerPos;

		paused = false;
		unpauseTime = 0;
		unpause = false;

		weaponParticleTween.ResetToEnd();
	}
	
	float unpauseTime = -1;
	bool unpause;
	bool paused;

	protected override void Update () {

		if(paused) {
			if(unpauseTime > 0) {
				unpauseTime -= Time.deltaTime;
			}
			else if(unpauseTime <= 0 && unpause == true) {
				paused = false;
				unpause = false;
			}
		}

		base.Update ();

		if(isStunned == false && GameStateManager.isPaused == false && paused == false) {

			if(IsPlayerInZone()) {
				// OnPlayerEnterToZone runs once per entry and OnPlayerStayInZone runs every frame.
				// On the entry frame both check for PrepareForFire, but the second sees timeToFire
				// = 1 and skips.
				if(mIsPlayerInZone == false) {
					OnPlayerEnterToZone();
					mIsPlayerInZone = true;
				}
				OnPlayerStayInZone();
			}
			else if(mIsPlayerInZone == true) {
				OnPlayerExitFromZone();
				mIsPlayerInZone = false;
			}
			
			if(timeToFire > 0) {
				timeToFire -= Time.deltaTime;
				if(timeToFire <= 0) {

					Fire();
					
				}
			}
			else if(mReloadingTime > 0) {
				mReloadingTime -= Time.deltaTime;

				// The end of a reload returns the animator to Idle, and the next frame in the zone
				// can aim again.
				if(mReloadingTime <= 0) {

					animator.SetTrigger("Idle");
				}
			}
		}
	}

	bool IsPlayerInZone() {

		if(Vector3.Distance(playerTransform.position, thisTransform.position) <= detectDistance) {
			return true;
		}
		
		return false;
	}
	
	void OnPlayerEnterToZone() {
		print ("Enter to fire vision");
		if(timeToFire <= 0 && mReloadingTime <= 0) {
			
			PrepareForFire();
		}
	}
	
	void OnPlayerStayInZone() {
		if(timeToFire <= 0 && mReloadingTime <= 0) {

			PrepareForFire();
		}
	}
	
	void OnPlayerExitFromZone() {
		print ("Exit from fire vision"); 
	}

	void Fire() {

		crosses.SetActive(false);

		// The player is frozen only if still within detectDistance when the one-second aim ends.
		if(IsPlayerInZone())
			player.Froze(playerStunDuration);

		mReloadingTime = reloadingTime;
		// The tween length is set to reloadingTime so that its playback spans the reload.
		weaponParticleTween.duration = reloadingTime;
		weaponParticleTween.PlayForward();

		animator.SetTrigger("Shot");
		weaponShotParticle.Play();
		waveParticle.Play();

		audioFire.Play();

		Debug.Log("Taser - Fire");
	}

	void PrepareForFire() {

		animator.SetTrigger("Aim");
		// Fires one second after aiming; Update counts this down.
		timeToFire = 1;
		crosses.SetActive(true);
		crosses.GetComponent<TweenPlayer>().Play();
		audioStartFire.Play();
	}
	
	public override void Stun(float duration) {

		base.Stun(duration);
		stars.SetActive(true);
		StartCoroutine ("IE_StarBlinking");
		animator.SetTrigger("Idle");
		crosses.SetActive(false);
		// Stun cancels any pending shot and sets a full reload. That reload doesn't tick while
		// stunned, so it must run out after the stun before the unit can aim again.
		mReloadingTime = reloadingTime;
		timeToFire = 0;
	}
	protected override void OnEndOfStun() {
		
		StopCoroutine ("IE_StarBlinking");
		stars.SetActive(false);
		animator.SetTrigger("Reload");
	}
	
	/// <summary>
	/// Blinks the stars off for 0.1 and on for 0.2 of stunTime once it is below 3, until
	/// OnEndOfStun stops it.
	/// </summary>
	IEnumerator IE_StarBlinking() {
		
		var delay = new WaitForEndOfFrame();
		float beginBlinking = 2.8f;
		float stopBlinking = 2.7f;
		
		while(true) {
			
			if(stunTime < 3) {
				
				if(stunTime < beginBlinking) {
					stars.SetActive(false);
					stopBlinking = stunTime - 0.1f;
					beginBlinking = 0;
				}
				
				if(stunTime < stopBlinking) {
					stars.SetActive(true);
					beginBlinking = stunTime - 0.2f;
					stopBlinking = 0;
				}
			}
			
			yield return delay;
		}
	}

	public void Pause() {
		
		paused = true;
		animator.SetBool("Shoot", false);
	}
	
	public void Unpause(float time = 0) {
		
		unpauseTime = time;
		unpause = true;
	}
}
