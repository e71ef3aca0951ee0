/*
 * Drives a sniper that swings between the yaw angles in directions via tweenRotation, with its
 * vision plane off while turning. When the player enters its fire vision, reported through the
 * overridden OnPlayer…FireVision callbacks, it counts down a level-scaled first-shot delay. It
 * then fires every firerate seconds, injuring the player in a direction chosen from their relative
 * positions. Init must run before use, and Pause, Unpause and Stun suspend turning and firing.
 */
using UnityEngine;
using System.Collections;

public class Sniper : Unit {

	public Transform sniper;
	public TweenRotation tweenRotation;
	public GameObject muzzleFlash;
	public Animator animator;
	public AudioSource audioSource, audioSourceVoice;
	public float[] directions;

	public bool leftDirection;
	public float firerate = 2.0f;
	public float firerateFirstShot;
	public float waitTimeBeforeRotation = 2.0f;
	public GameObject stars;
	public AudioClip[] ACBeforeFire;
	public AudioClip[] ACRandom;

	private float maxFirerateFirstShot = 1.5f;
	private float minFirerateFirstShot = 0.1f;
	
	/// <summary>
	/// Countdowns in seconds to the next shot, the next turn and hiding the muzzle flash.
	/// </summary>
	private float timeToFire, timeToRotate, timeToHideMuzzleFlash;
	/// <summary>
	/// Index into directions for the current facing; it wraps at both ends.
	/// </summary>
	private int direction;
	
	private bool isPlayerAtRange;
	/// <summary>
	/// flashNoticed is not reset by Init, so each instance shows the flash tutorial at most once.
	/// </summary>
	private bool flashNoticed, metPlayer;

	private int level;

	private Transform playerTransform;

	public bool paused;

	private float timeToDoVoice = 6;

	void Start() {
		
		playerTransform = GameMaster.Instance.player.playerPos;
	}
	
	public void Init(int lvl) {

		// only for init purposes
		Init();
		stars.SetActive(false);
		metPlayer = false;
		
		level = lvl;
		if(level > 15)
			level = 15;

		// With a power-up value of 1, level 0 gives 1.5 seconds and level 15 gives 1.5 − 1.4 =
		// 0.1; the power-up scales only the 1.5 term.
		firerateFirstShot = maxFirerateFirstShot * PowerUpManager.Instance.GetPowerUpValue(PowerUp.SniperSlowdown) - ((maxFirerateFirstShot - minFirerateFirstShot) / 15.0f * level);

		//first shot can be rotated
		if(Random.Range(0, 2) == 0)
			leftDirection = true;
		else 
			leftDirection = false;
		timeToFire = firerate;
		// Spreads the first turn over waitTimeBeforeRotation ± 2 seconds.
		timeToRotate = waitTimeBeforeRotation + Random.Range(-2.0f, 2.0f);
		isPlayerAtRange = false;
		muzzleFlash.SetActive(false);

		playerTransform = GameMaster.Instance.player.playerPos;

		paused = false;
		unpauseTime = 0;
		unpause = false;
	}
	
	float unpauseTime = -1;
	bool unpause;

	public void Pause() {

		paused = true;
		animator.SetBool("Shoot", false);
		print ("Pause level:" + level);
	}
	
	public void Unpause(float time = 0) {

		print ("Unpause level:" + level);
		unpauseTime = time;
		unpause = true;
	}


	protected override void Update () {

		if(paused) {
			if(unpauseTime > 0) {
				unpauseTime -= Time.deltaTime;
			}
			else if(unpauseTime <= 0 && unpause == true) {
				paused = false;
				unpause = false;
				print ("Unpaused");
				
			}
		}

		base.Update ();
		
		if(isStunned) {
			isVisionPlaneActive = false;
		}

		
		if(isStunned == false) {

			if(paused == false) {

				changingFireDirection = tweenRotation.isRunning;
				isVisionPlaneActive = !changingFireDirection;
				
				// The turn timer only runs while no turn is in progress and the player isn't in
				// fire vision.
				if(timeToRotate > 0 && !tweenRotation.isRunning && !isPlayerAtRange) {
					timeToRotate -= Time.deltaTime;
					if(timeToRotate <= 0) {
						// From game level 5, each turn picks a random way; below that, the sniper
						// keeps turning the way Init chose.
						if(GameMaster.Instance.level >= 5) {
							if(Random.Range(0, 2) == 0) {
								leftDirection = true;
								direction++;
							}
							else {
								leftDirection = false;
								direction--;
							}
						}
						else {
							if(leftDirection)
								direction ++;
							else
								direction --;
						}
						// The left way steps the index up and wraps past the end to 0; the other
						// way wraps below 0 to the last entry. For example, with 4 directions,
						// index 3 going left becomes 0.
						if(tweenRotation != null && leftDirection && direction >= directions.Length)
							direction = 0;
						if(tweenRotation != null && !leftDirection && direction < 0)
							direction = directions.Length - 1;
						timeToRotate = waitTimeBeforeRotation;
						tweenRotation.from = sniper.localRotation.eulerAngles;
						// Only the yaw changes; x and z rotation are kept from the current pose.
						tweenRotation.to = new Vector3(tweenRotation.from.x, directions[direction], tweenRotation.from.z);
						tweenRotation.PlayForward();
					}
				}

				if(timeToHideMuzzleFlash > 0) {
					timeToHideMuzzleFlash -= Time.deltaTime;
					if(timeToHideMuzzleFlash <= 0) {
						muzzleFlash.SetActive(false);
					}
				}
		
				// Cleared every unpaused frame; it only stays true while OnPlayerStayAtFireVision
				// keeps setting it, and that is what holds the turn timer.
				isPlayerAtRange = false;
				
				float distnace = Vector3.Distance(playerTransform.position, sniper.position);
				if(distnace < 5.0f && metPlayer == false) {
					metPlayer = true;
					QuestManager.Instance.IncreaseValue(Quest.Type.MetSnipers, 1);
				}

				// Shows the flash tutorial only to players who hold flashes but have never used
				// one, and hides it after 3 seconds.
				if(distnace < 5.0f && GameSettings.Instance.data.usedFlash == 0 && GameSettings.Instance.data.flashCount > 0 && flashNoticed == false) {
					UiManager.Instance.screenGame.ActivateTutorialFlash();
					flashNoticed = true;

					StartCoroutine("IE_DeactivateTutorialFlash");
				}
			}

			if(paused == false && GameStateManager.isPaused == false)
				if(Vector3.Distance(playerTransform.position, sniper.position) <= 6.2f) {
			
					if(timeToDoVoice > 0) {
						timeToDoVoice -= Time.deltaTime;

						if(timeToDoVoice <= 0) {
							timeToDoVoice = 6;

							if(Random.value <= 0.3f)
								audioSourceVoice.PlayOneShot(ACRandom[Random.Range(0, ACRandom.Length)]);
						}
					}
				}
		}
	}
	
	IEnumerator IE_DeactivateTutorialFlash() {
		
		yield return new WaitForSeconds(3);
		
		UiManager.Instance.screenGame.DeactivateTutorialFlash();
	}

	protected override void OnPlayerEnterToFireVision() {
		// Each entry into vision restarts the countdown at the first-shot delay, and a 20% roll
		// decides whether a warning line plays.
		timeToFire = firerateFirstShot;
		shouldSayFire = Random.value <= 0.2f;
	}

	bool shouldSayFire = false;

	protected override void OnPlayerStayAtFireVision() {
		isPlayerAtRange = true;
		if(timeToFire > 0 && GameMaster.Instance.health > 0 && isStunned == false && paused == false) {
			timeToFire -= Time.deltaTime;
			// The warning line plays once, 0.2 seconds before the shot.
			if(timeToFire <= 0.2 && shouldSayFire) {
				shouldSayFire = false;
				audioSourceVoice.PlayOneShot(ACBeforeFire[0]);
			}
			if(timeToFire <= 0) {
				Fire();
			}

		}
	}

	protected override void OnPlayerExitToFireVision() {
	}

	private void Fire() {
		
		// Rearming with firerate makes follow-up shots come every firerate seconds while the
		// player stays in view.
		timeToFire = firerate;

		Vector3 unitPos = gameObject.transform.position;
		Vector3 playerPos = GameMaster.Instance.player.gameObject.transform.position;

		//check if player is in horizontal of Z and behind Sniper by X
		if(Mathf.Abs(unitPos.z - playerPos.z) < 0.1f) {
			if(unitPos.x > playerPos.x) {
				GameMaster.Instance.player.SetInjure(Bounce.Direction.RIGHT, InjureType.sniper, false);
			}
			else if(unitPos.x < playerPos.x) {
				GameMaster.Instance.player.SetInjure(Bounce.Direction.LEFT, InjureType.sniper, false);
			}
		}
		//check if player is at the bottom of Sniper by Z
		else if(unitPos.z > playerPos.z) {
			GameMaster.Instance.player.SetInjure(Bounce.Direction.UP, InjureType.sniper, false);
		}
		//check if player is at the top of Sniper by Z
		else if(unitPos.z < playerPos.z) {
			GameMaster.Instance.player.SetInjure(Bounce.Direction.DOWN, InjureType.sniper, false);
		}
		
		Debug.Log("Sniper - Fire");
		audioSource.Play();
		muzzleFlash.SetActive(true);
		// A random roll around the barrel; Update hides the flash again after 0.1 seconds.
		muzzleFlash.transform.localRotation = Quaternion.Euler(0, 90, Random.Range(0, 355));
		timeToHideMuzzleFlash = 0.1f;
		animator.SetTrigger("Shot");
	}

	public override void Stun(float duration) {

		base.Stun(duration);
		stars.SetActive(true);
		StartCoroutine ("IE_StarBlinking");
	}

	protected override void OnEndOfStun() {
		
		StopCoroutine ("IE_StarBlinking");
		stars.SetActive(false);
	}
	
	/// <summary>
	/// Alternates the stars off for 0.1 and on for 0.2 of stunTime once it is below 3, until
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
}
