/*
 * Drives a grenade-throwing enemy. Each frame it turns toward the player. When the player is
 * between 1.5 and 3.5 units away and shells remain, it sets the animator's Shoot flag and stores a
 * grid-snapped target. The throw itself happens in ShootEvent, reached through GrenadierEvent: it
 * places a bomb via ExplosionManager, records the target and spends a shell. At zero shells the
 * Reload trigger fires, and ReloadCompleteEvent refills the magazine. Init must run before each
 * use to reset the stars, the pause state and the level-scaled magazine size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Grenadier : BaseUnit {

	private int minShells = 2;
	private int maxShells = 10;

	/// <summary>
	/// shells is the magazine size set by Init; currentShells counts down with each throw and is
	/// refilled from shells on reload.
	/// </summary>
	public int shells = 2, currentShells;
	public float currentReloadTime;

	Player player;
	Transform playerTransform;
	Transform mTransform;
	
	public GameObject rotatingObject, grenadePrefab;
	public Transform grenadeInitPos;
	public Light muzzleLight;
	public ParticleSystem flashParticle;
	public AudioSource audioSource, audioSourceVoice;
	public Animator animator;

	public AudioClip[] ACBeforeFire;
	public AudioClip[] ACRandom;
	
	public bool paused;
	public GameObject stars;

	private ExplosionManager eManager;

	private float timeToHideMuzzleFlash;

	private int level;
	private bool metPlayer;

	public bool onlyUpThrow;

	/// <summary>
	/// Seconds until the next chance of a random voice line; it only counts down while the player
	/// is within 6.2 units.
	/// </summary>
	private float timeToDoVoice = 6;

	/// <summary>
	/// Countdown used by Unpause: while paused, Update lowers it and clears paused once it has
	/// reached zero and unpause is set.
	/// </summary>
	private float unpauseTime = -1;
	private bool unpause;

	// should tell us where Grenadier decide to throw
	private Vector3 grenadePosition;

	/// <summary>
	/// Keeps track of the grenades placed on the field
	/// </summary>

	private List<GrenadeItem> grenades = new List<GrenadeItem>();

	/// <summary>
	/// Target of a thrown grenade; timeToRelease is how many seconds it keeps blocking new throws
	/// at that cell before Update drops it.
	/// </summary>
	public class GrenadeItem {
		public Vector3 position;
		public float timeToRelease = 4;

		public GrenadeItem(Vector3 position) {
			this.position = position;
		}
	}

	void Start () {
		
		player = GameMaster.Instance.player;
		playerTransform = player.playerPos;
		mTransform = transform;
		eManager = ExplosionManager.Instance;
	}

	public void Init(int lvl, bool upOnly = false) {
		
		// only for init purposes
		Init();
		stars.SetActive(false);
		metPlayer = false;

		level = lvl;
		if(level > 15)
			level = 15;

		// Grows from minShells toward maxShells with level, reduced by the slowdown power-up, and
		// the whole product is truncated. With a power-up value of 0, level 0 gives 2, level 7
		// gives 2 + (int)(8 / 15 * 7 = 3.73) = 5, and level 15 gives 10.
		shells = minShells + (int)(((float)(maxShells-minShells)
			- PowerUpManager.Instance.GetPowerUpValue(PowerUp.GrenadierSlowdown))/ 15.0f * level);

		currentShells = shells;

		onlyUpThrow = upOnly;

		paused = false;
		unpauseTime = 0;
		unpause = false;
	}
	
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
		base.Update();

		// Paused, globally paused or stunned units neither turn, age their grenades nor pick
		// targets this frame.
		if(GameStateManager.isPaused || paused || isStunned)
			return;		
			
		Rotate();
		//	remove old grenades
		for(int i = 0; i < grenades.Count; i++) {
			grenades[i].timeToRelease -= Time.deltaTime;
			if(grenades[i].timeToRelease <= 0) {
				// Stepping i back after RemoveAt keeps the following item from being skipped.
				grenades.RemoveAt(i);
				i--;
			}
		}	

		float distnace = Vector3.Distance(playerTransform.position, mTransform.position);
		// Counts this unit toward the met-grenadiers quest once per Init.
		if(distnace < 5.0f && metPlayer == false) {
			metPlayer = true;
			QuestManager.Instance.IncreaseValue(Quest.Type.MetGrenadiers, 1);
		}

		if(distnace <= 3.5f && distnace > 1.5f
			&& currentShells > 0) {

			// A throw is held back while any live grenade sits in the same ExplosionManager grid
			// cell as the player.
			bool playerIsInsideExplosion = false;
			for(int i = 0; i < grenades.Count; i++) {

				if(eManager.GetGridValue(grenades[i].position.x, 0.5f) == eManager.GetGridValue(playerTransform.position.x, 0.5f) 
					&& eManager.GetGridValue(grenades[i].position.z) == eManager.GetGridValue(playerTransform.position.z)) {

					playerIsInsideExplosion = true;
					break;
				}			
			}
			
			// forward/right shot
			float posXRightForward = Mathf.Round(playerTransform.position.x + 0.5f);
			float posXLeftForward = playerTransform.position.x + 0.5f;
			float posForward = Mathf.Round(playerTransform.position.z);
			float posZ = playerTransform.position.z;

			if(playerIsInsideExplosion == false) {

				// check if PLayer is not above
				if(onlyUpThrow) {
					// With onlyUpThrow, it only aims while the player's z is at or beyond the
					// unit's own z.
					if(posZ >= mTransform.position.z) {
						animator.SetBool("Shoot", true);
						// Snaps the target to a cell: x goes to the nearest half, e.g. 2.3 →
						// round(2.8) − 0.5 = 2.5, and z goes to the nearest whole number.
						grenadePosition = new Vector3(Mathf.Round(playerTransform.position.x + 0.5f) - 0.5f, 0.03f, Mathf.Round(playerTransform.position.z));
					}
					else
						animator.SetBool("Shoot", false);
				}
				else {
					animator.SetBool("Shoot", true);
					grenadePosition = new Vector3(Mathf.Round(playerTransform.position.x + 0.5f) - 0.5f, 0.03f, Mathf.Round(playerTransform.position.z));
				}
			}
			else
				animator.SetBool("Shoot", false);
		}
		else if(currentShells > 0)
			animator.SetBool("Shoot", false);
		
		if(timeToHideMuzzleFlash > 0) {
			timeToHideMuzzleFlash -= Time.deltaTime;
			if(timeToHideMuzzleFlash <= 0) {
				muzzleLight.enabled = false;
			}
		}


		if(Vector3.Distance(playerTransform.position, transform.position) <= 6.2f) {
			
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

	public void ShootEvent() {		

		// Nothing is thrown while paused or stunned, or while the player's
		// showSplashParticleForTime is running.
		if(GameStateManager.isPaused || paused || player.showSplashParticleForTime > 0 || isStunned)
			return;

		// should tell us where Grenadier decide to throw
		Vector3 grenadePosition = this.grenadePosition;

		// check if Hero is not near water. so grenadier will be able to throw grenade
		string tile = eManager.DetectObjectExceptPlayer(grenadePosition);

		// could not throw over the pool or MovingBridge (over pool might be bug)
		if(tile.Equals("MovingBridge") || tile.Equals("Water"))
			return;
		
		// A shell is spent only when ExplosionManager accepts the cell.
		if(ExplosionManager.Instance.CanCreateExplosion(grenadePosition)) {
			ExplosionManager.Instance.GenerateBombToPosition(grenadePosition);
			grenades.Add(new GrenadeItem(grenadePosition));
			currentShells--;

			if(currentShells <= 0) {
				// Empty magazine; ReloadCompleteEvent, reached through GrenadierEvent, later
				// restores currentShells.
				animator.SetTrigger("Reload");
				Debug.Log("Reload");
			}

			// The pooled grenade is only the visible projectile flying from grenadeInitPos to the
			// target; the bomb was already placed above.
			GameObject go = ObjectPoolManager.Instance.grenadePool.Get();
			go.SetActive(true);
			go.transform.position = grenadeInitPos.position;
			go.GetComponent<Grenade>().Init(grenadeInitPos.position, grenadePosition);

			timeToHideMuzzleFlash = 0.1f;
			muzzleLight.enabled = true;
			flashParticle.Play();
			audioSource.Play();

			if (Random.value <= 0.2f)
				audioSourceVoice.PlayOneShot(ACBeforeFire[Random.Range(0, ACBeforeFire.Length)]);
		}
	}

	public void ReloadCompleteEvent() {

		currentShells = shells;
	}

	
	public void Rotate() {
		Quaternion roto = Quaternion.LookRotation(GameMaster.Instance.player.transform.position - rotatingObject.transform.position);
		// Eases toward the player by deltaTime × 5 each frame instead of snapping.
		rotatingObject.transform.rotation = Quaternion.Slerp(rotatingObject.transform.rotation, roto, Time.deltaTime * 5);
	}

	public void Pause() {

		paused = true;
		animator.SetBool("Shoot", false);
	}

	public void Unpause(float time = 0) {

		// Unpause(0) lets the next Update clear paused; a positive time delays that by as many
		// seconds.
		unpauseTime = time;
		unpause = true;
	}

	public override void Stun(float duration) {

		base.Stun(duration);
		stars.SetActive(true);				
		animator.SetBool("Shoot", false);
		// Started by name so that OnEndOfStun can stop it with StopCoroutine(string).
		StartCoroutine ("IE_StarBlinking");
	}

	protected override void OnEndOfStun() {
		
		StopCoroutine ("IE_StarBlinking");
		stars.SetActive(false);
	}
	
	/// <summary>
	/// Once stunTime is below 3, the stars go off for 0.1 and on for 0.2 of stunTime in turn. For
	/// example, at 2.79 they go off and stopBlinking becomes 2.69; at 2.68 they come back and
	/// beginBlinking becomes 2.48.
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
