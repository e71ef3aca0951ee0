/*
 * Drives the player character: it spawns the chosen model, reacts to trigger contacts with cars,
 * pickups and bombs, and turns each injury type into sounds, animation, quest counts and armor
 * loss through GameMaster. Update runs per-frame timers for the delayed water splash, the hit
 * blink and the magnet pickup. A hit that leaves spare health makes the player immortal for 2.5 s
 * behind a blinking shader, while a last hit plays a fall. Freezing shows stars and pauses
 * defusing of the held bomb until thawed.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{
    /// <summary>
    /// The model is picked by using the value from SkinPreferences as an array index. skinType is
    /// not consulted here.
    /// </summary>
    [System.Serializable]
    public struct SkinStruct
    {
        public SkinPreferences.SkinType skinType;
        public GameObject model;
    }

    public AnimationController animationController;

    public GameObject empBombAnimationPrefab;
    /// <summary>
    /// Created from the prefab on the first EMP animation and reused after that.
    /// </summary>
    private GameObject empBombAnimationObject;

    public Transform playerPos;
    public TweenPosition playerPosTo;

    public GameObject splashParticleObject;
    public ParticleWaterSplash splashParticle;

    public GameObject[] playerModel;
    public SkinStruct[] playerSkinModel;

    /// <summary>
    /// Countdown in seconds until the water splash shows. Any value at or below zero means no
    /// splash is pending.
    /// </summary>
    public float showSplashParticleForTime = -1f;

    private BombManager bombManager;
        
    public Shader blinkingShader;
    public Shader basicShader;

    public Material blinkingMaterial;
    /// <summary>
    /// Current and target values of the "_Blink" material property. Blink eases the current value
    /// toward the target and swaps the target between 0 and 1.
    /// </summary>
    private float BlinkTo = 0f;
    private float actualBlink = 1f;

    /// <summary>
    /// Seconds to wait before blinking starts. IE_StopBlinking and CharacterReset set it back to
    /// 0.5.
    /// </summary>
    public float blinkDelay = 0.5f;
    public bool canMove = true;
    /// <summary>
    /// While true, every injury except water is ignored by SetInjure.
    /// </summary>
    public bool immortal = false;
    public float magnetTime = 0f;
    public ParticleSystem magnetParticle;
    public ParticleSystem dropRewardParticle;
    public ParticleSystem hitParticle;

    public GameObject stars;
    public bool frozen = false;

    public bool death;


    /// <summary>
    /// The bomb whose trigger the player entered most recently. This class is subscribed to its
    /// defuse and explode events.
    /// </summary>
    BaseBomb defusingBomb;

    void Start()
    {
        bombManager = Singleton<BombManager>.Instance;

        GameObject skinInstance;
        // Model choice order: a character being tried out wins, then an equipped skin, then the
        // equipped character from saved settings. ResetCharacterModel repeats the same choice.
        if (Singleton<CharacterPreferences>.Instance.tryingIndex >= 0)
        {
            skinInstance = Instantiate(playerModel[Singleton<CharacterPreferences>.Instance.tryingIndex], transform, false);
        }
        else if (Singleton<SkinPreferences>.Instance.IsSkinEquipped())
        {
            skinInstance = Instantiate(playerSkinModel[Singleton<SkinPreferences>.Instance.GetEquippedSkin()].model, transform, false);
        }
        else
        {
            skinInstance = Instantiate(playerModel[(int) Singleton<GameSettings>.Instance.data.characterEquipped], transform, false);
        }
		// The animation controller drives the Animator on the spawned model, so it must be rebound
		// whenever the model is replaced.
		animationController.pyrotechnist = skinInstance.GetComponent<Animator>();            
    }
   
    void Update()
    {
        // The defusing animation follows BombManager's flag, but it is always off once death is
        // set.
        if (bombManager.isDefusing && !death)
        {
            animationController.Defusing = true;
        }
        else
        {
            animationController.Defusing = false;
        }

        // FellIntoWater sets this countdown. When it crosses zero, the splash fires once, and the
        // value stays non-positive until it is set again.
        if (showSplashParticleForTime > 0f)
        {
            showSplashParticleForTime -= Time.deltaTime;
            if (showSplashParticleForTime <= 0f)
            {
                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.JumpWater, 0f, 0f);
                // The splash is placed at the player's x and z, at a fixed height of -0.172.
                splashParticleObject.transform.position = new Vector3(playerPos.position.x, -0.172f, playerPos.position.z);
                // Deactivating and then activating the object restarts whatever runs on enable, so
                // the effect replays even if it was already active.
                splashParticleObject.SetActive(false);
                splashParticleObject.SetActive(true);   
            }
        }      

        Blink();

        if(!GameStateManager.isPaused)
        {
            // Counting stops once the value is negative, so it ends slightly below zero. The
            // magnet particles stop half a second before the time runs out.
            if(magnetTime >= 0)
                magnetTime -= Time.deltaTime;
            if(magnetTime < 0.5f && magnetParticle.isPlaying)
                magnetParticle.Stop();
        }
    }
    
    void OnTriggerEnter(Collider col)
    {
        // The car's facing comes from the sign of its x scale. Positive gives a RIGHT knockback;
        // zero or negative gives LEFT.
        if (col.tag.Equals("Car"))
        {
            bool carRight = false;
            if (col.gameObject.transform.localScale.x > 0f)
                carRight = true;

            if (carRight)
                SetInjure(Bounce.Direction.RIGHT, InjureType.car);
            else
                SetInjure(Bounce.Direction.LEFT, InjureType.car);
        }
        else if (col.tag.Equals("Coin") ||
                 col.tag.Equals("Time") ||
                 col.tag.Equals("Magnet") ||
                 col.tag.Equals("FBBox") ||
                 col.tag.Equals("Letter") ||
                 col.tag.Equals("Flash") ||
        	     col.tag.Equals("Emp"))
        {
        	Collectable collectable = col.GetComponent<Collectable>();
			// Collectables whose isActive is false are ignored.
			if (collectable.isActive)
			{
        		collectable.Collect();
        	}
        }
        else if (col.tag.Equals("Bomb"))
        {
        	// Entering a bomb starts defusing and subscribes to its events. Entering a second bomb
        	// replaces defusingBomb, while the first stays subscribed until its own exit or event.
        	BaseBomb bomb = col.GetComponent<BaseBomb>();
            bomb.StartDefusing();
            defusingBomb = bomb;
            bomb.onDefuseEvent += OnDefuseBomb;
            bomb.onExplodeEvent += OnExplodeBomb;
        }
    }

    void OnTriggerExit(Collider col)
    {
        // Exit stops defusing and unsubscribes even if this bomb is no longer the one held.
        // Removing a handler that is not attached does nothing.
        if (col.tag.Equals("Bomb"))
        {
            BaseBomb bomb = col.GetComponent<BaseBomb>();
            bomb.StopDefusing();
            if (defusingBomb == bomb)
                defusingBomb = null;
            bomb.onDefuseEvent -= OnDefuseBomb;
            bomb.onExplodeEvent -= OnExplodeBomb;
        }
    }	

    public void FellIntoWater(Material waterMaterial, bool fromStep = false)
    {
    	// Movement is blocked at once. The splash waits 0.9 s when fromStep is true and 0.7 s
    	// otherwise.
    	canMove = false;    	

        splashParticle.ChangeColor(waterMaterial);
        
        if (fromStep)
        {
            showSplashParticleForTime = 0.9f;
        }
        else
        {
            showSplashParticleForTime = 0.7f;
        }

        animationController.JumpToWater();
        
        // Water injuries bypass the immortality check in SetInjure, so falling in costs armor even
        // while the player is blinking after a hit.
        SetInjure(Bounce.Direction.NONE, InjureType.water);

        Debug.Log("FellIntoWater");
    }

    public void SetDeath(DeathType deathType)
    {
        // death is set first so Update turns the defusing animation off from the next frame.
        death = true;
        switch (deathType)
        {
            case DeathType.none:                
                Debug.Log("Death-Quick");
                break;

            case DeathType.water:
                animationController.JumpToWater();                
                Debug.Log("Death-Water");
                break;
        }

        string roadSectionName = string.Empty;
        RaycastHit hit;
        // Casts straight up from x = -15.5, y = -10 at the player's z, then one unit further along
        // z if nothing was hit. It keeps the name of the hit collider's parent.
        if (Physics.Raycast(new Vector3(-15.5f, -10f, gameObject.transform.position.z), new Vector3(0, 1, 0), out hit))
        {
            roadSectionName = ((hit.collider.transform.parent).name).ToString();
        }
        else if (Physics.Raycast(new Vector3(-15.5f, -10f, gameObject.transform.position.z + 1f), new Vector3(0, 1, 0), out hit))
        {
            roadSectionName = ((hit.collider.transform.parent).name).ToString();
        }

        if (magnetParticle.isPlaying)
            magnetParticle.Stop();

        // The defusing sound is stopped directly on AudioManager's source.
        Singleton<AudioManager>.Instance.soundAudioSourceDefusing.Stop();

        Analytics.Instance.logDeathEvent(deathType.ToString());
    	canMove = false;        

        // Once the tutorial is done, death opens GameMaster's last-save dialog. During the
        // tutorial the game ends at once.
        if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done)
        {
            Singleton<GameMaster>.Instance.LastSaveDialog(false);
        }
        else
        {
            Singleton<GameMaster>.Instance.EndGame(false);
        }
    }

    public void SetAlive()
    {        

    }

    public void SetInjure(Bounce.Direction direction = Bounce.Direction.DOWN, InjureType type = InjureType.none, bool ignorePause = false)
    {
		int randomSound;

	    // Nothing happens after the game has ended or once health has run out, so later hits do
	    // not remove more armor.
	    if (Singleton<GameMaster>.Instance.health <= 0 || Singleton<GameMaster>.Instance.isGameEnded)
	    	return;

        // Survival is judged on health before RemoveArmor. With health 2 the hit path runs and the
        // player turns immortal; with health 1 the fall path runs.
        bool haveMoreHealth = false;
        if (Singleton<GameMaster>.Instance.health > 1)
            haveMoreHealth = true;

        // The injury is logged before the pause and immortality checks, so it is recorded even
        // when those checks then skip every effect.
        Analytics.Instance.logInjureEvent(type.ToString());

        // Injuries while paused are dropped unless ignorePause is set. Injuries while immortal are
        // dropped unless the type is water.
        if ((!GameStateManager.isPaused || ignorePause) && (!immortal || type == InjureType.water))
        {        	        	
            switch (type)
            {
                case InjureType.car:

                    Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.CarHit, 0f, 0f);
                    Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.CarHit, 1);

                    if (haveMoreHealth)
                    {
                        immortal = true;
                        blinkingMaterial.shader = blinkingShader;

                        animationController.Hit(direction);
                        StartCoroutine(IE_StopBlinking());

                        // With int arguments Range excludes the upper bound, so 0..4 picks one of
                        // five voice lines with equal chance. The fall path uses 0..2 and three
                        // lines.
                        randomSound = Random.Range(0, 5);
                        if (randomSound == 0)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f, true, true);
                        else if (randomSound == 1)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f, true, true);
                        else if (randomSound == 2)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f, true, true);
                        else if (randomSound == 3)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Medic, 0.5f, true, true);
                        else if (randomSound == 4)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Help, 0.5f, true, true);
                    }
                    else
                    {
                        animationController.Fall(direction);

                        randomSound = Random.Range(0, 3);
                        if (randomSound == 0)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f, true, true);
                        else if (randomSound == 1)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f, true, true);
                        else if (randomSound == 2)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f, true, true);
                    }

                    // Armor is removed after the animation is chosen. The DeathType passed along
                    // names the cause.
                    Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.car);

                    hitParticle.Play();
                    Singleton<GameMaster>.Instance.cameraShake.Shake(0.5f, new Vector3(0.25f, 0.25f, 0));
                    break;

                case InjureType.explosion:

                    // Explosion and drone hits both count toward the ExplosionHit quest and play
                    // no voice line. They differ only in the DeathType and the strength of the
                    // camera shake.
                    Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.ExplosionHit, 1);

                    if (haveMoreHealth)
                    {
                        immortal = true;
						blinkingMaterial.shader = blinkingShader;

                        animationController.Hit(direction);                       
                        StartCoroutine(IE_StopBlinking());                     
                    }
                    else
                    {
                        animationController.Fall(direction);                        
                    }                                        

                    Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.explosion);

                    hitParticle.Play();
                    Singleton<GameMaster>.Instance.cameraShake.Shake(0.8f, new Vector3(0.35f, 0.35f, 0));
                    break;

                case InjureType.drone:

                    Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.ExplosionHit, 1);

                    if (haveMoreHealth)
                    {
                        immortal = true;
						blinkingMaterial.shader = blinkingShader;

                        animationController.Hit(direction);                       
                        StartCoroutine(IE_StopBlinking());                     
                    }
                    else
                    {
                        animationController.Fall(direction);
                    }                                        

                    Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.drone);

                    hitParticle.Play();
                    Singleton<GameMaster>.Instance.cameraShake.Shake(0.5f, new Vector3(0.15f, 0.15f, 0));
                    break;


                case InjureType.sniper:

                    // Sniper hits follow the car path, but without the impact sound.
                    Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SniperHit, 1);

                    if (haveMoreHealth)
                    {
                        immortal = true;
						blinkingMaterial.shader = blinkingShader;

                        animationController.Hit(direction);                       
                        StartCoroutine(IE_StopBlinking());

                        randomSound = Random.Range(0, 5);
                        if (randomSound == 0)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f, true, true);
                        else if (randomSound == 1)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f, true, true);
                        else if (randomSound == 2)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f, true, true);
                        else if (randomSound == 3)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Medic, 0.5f, true, true);
                        else if (randomSound == 4)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Help, 0.5f, true, true);                        
                    }
                    else
                    {
                        animationController.Fall(direction);

                        randomSound = Random.Range(0, 3);
                        if (randomSound == 0)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit, 0.5f, true, true);
                        else if (randomSound == 1)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit2, 0.5f, true, true);
                        else if (randomSound == 2)
                            Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Hit3, 0.5f, true, true);
                    }

                    Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.sniper);

                    hitParticle.Play();
                    Singleton<GameMaster>.Instance.cameraShake.Shake(0.5f, new Vector3(0.15f, 0.15f, 0));
                    break;

                // Water only counts the quest and removes armor. FellIntoWater has already started
                // the jump animation and the splash.
                case InjureType.water:
                    Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.WaterHit, 1);

                    Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.water);

                    break;

                case InjureType.minigame:

					// Minigame injuries always play a voice line first. A survivable one blinks
					// without a hit animation.
					randomSound = Random.Range(0, 3);
                    if (randomSound == 0)
                        Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Noo, 0.5f, true, true);
                    else if (randomSound == 1)
                        Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.Noo2, 0.5f, true, true);
                    else if (randomSound == 2)
                        Singleton<AudioManager>.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.DearGod, 0.5f, true, true);

                    if (haveMoreHealth)
                    {
                        immortal = true;
						blinkingMaterial.shader = blinkingShader;
						
						StartCoroutine(IE_StopBlinking()); 						
                    }
                    else
                    {
                        animationController.Fall(direction);
                    }                  

                    Singleton<GameMaster>.Instance.RemoveArmor(1, DeathType.minigame);

                    hitParticle.Play();
                    break;


                default:
                    break;
            }

            // After a hit that leaves no spare health, any freeze is cleared and defusing resumes
            // if a bomb is held. This also runs for types handled by the default case.
            if (!haveMoreHealth)
            {
                UnFroze();
            }
        }
    }
    
    public void SetForNewGame()
    {
        // Detaches from a bomb left over from the previous run so its events no longer reach this
        // player.
        if (defusingBomb != null)
        {        
            defusingBomb.onDefuseEvent -= OnDefuseBomb;
            defusingBomb.onExplodeEvent -= OnExplodeBomb;
        }

        defusingBomb = null;
    }  

    public void ResetCharacterModel()
    {
        // Destroy takes effect at the end of the frame, so the old models still exist alongside
        // the new one until then.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        GameObject skinInstance;
        if (Singleton<CharacterPreferences>.Instance.tryingIndex >= 0)
        {
            skinInstance = Instantiate(playerModel[Singleton<CharacterPreferences>.Instance.tryingIndex], transform, false);
        }
        else if (Singleton<SkinPreferences>.Instance.IsSkinEquipped())
        {
            skinInstance = Instantiate(playerSkinModel[Singleton<SkinPreferences>.Instance.GetEquippedSkin()].model, transform, false);
        }
        else
        {
            skinInstance = Instantiate(playerModel[(int) Singleton<GameSettings>.Instance.data.characterEquipped], transform, false);
        }
		animationController.pyrotechnist = skinInstance.GetComponent<Animator>();   
    }

    public void CharacterReset()
    {
        ResetCharacterModel();    

        canMove = true;
        immortal = false;
        // Restores everything a hit, freeze or magnet may have changed, including the blinking
        // material's shader and "_Blink" value.
        blinkingMaterial.shader = basicShader;
        blinkingMaterial.SetFloat("_Blink", 1f);
        blinkDelay = 0.5f;
        magnetTime = 0;
        magnetParticle.Stop();    

        animationController.Defusing = false;
        animationController.Reset();

        splashParticleObject.SetActive(false);
        stars.SetActive (false);
        frozen = false;
    }        

    public void StartEmpBombAnimation()
    {
        StartCoroutine(IE_EmpBombAnimation());
    }

    IEnumerator IE_EmpBombAnimation()
    {
        // The effect object is built once and reused. Each run moves it to the player and restarts
        // both tweens from their start.
        if (empBombAnimationObject == null)
        {
            empBombAnimationObject = Instantiate(empBombAnimationPrefab);
        }
        empBombAnimationObject.transform.position = transform.position;
        empBombAnimationObject.SetActive(true);
        empBombAnimationObject.GetComponent<TweenScale>().ResetToStart();
        empBombAnimationObject.GetComponent<TweenScale>().PlayForward();
        empBombAnimationObject.GetComponent<TweenTextureOffset>().ResetToStart();
        empBombAnimationObject.GetComponent<TweenTextureOffset>().PlayForward();
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Emp, 0f, 0f);

        Material empMaterial = empBombAnimationObject.GetComponent<MeshRenderer>().material;
        Color c = Color.white;
        // Alpha starts at 0.8 and holds for one second. It then drops 5 per second inside a 0.5 s
        // loop, reaching zero after about 0.16 s, and the object is hidden afterwards.
        c.a = 0.8f;
        empMaterial.SetColor("_TintColor", c);

        float time = 0.5f;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        yield return new WaitForSeconds(1f);

        while (time > 0f)
        {
            time -= Time.deltaTime;
            c.a -= Time.deltaTime * 5f;
            empMaterial.SetColor("_TintColor", c);
            yield return wait;
        }

        empBombAnimationObject.SetActive(false);
    }

    public IEnumerator IE_StopBlinking()
    {
        yield return new WaitForSeconds(2.5f);
        // Runs 2.5 s after a survivable hit. A second hit starts another copy, and the first copy
        // to finish ends immortality.
        immortal = false;
        blinkingMaterial.shader = basicShader;
        blinkingMaterial.SetFloat("_Blink", 1f);
        blinkDelay = 0.5f;      
    }

    public void Froze(float time = 2f)
    {
        frozen = true;
        stars.SetActive(true);

        // Range excludes 5, so the hit animation gets direction value 2, 3 or 4.
        int animation = Random.Range(2, 5);
        animationController.Hit ((Bounce.Direction)animation);

        Singleton<GameMaster>.Instance.cameraShake.Shake(0.5f, new Vector3(0.15f, 0.15f, 0));
        // Coroutines started by name can be stopped by name, so freezing again restarts the timer
        // instead of letting an earlier one thaw early.
        StopCoroutine("IE_StopStars");
        StartCoroutine("IE_StopStars", time);

        // Defusing is paused while frozen. UnFroze restarts it on the same bomb.
        if (defusingBomb != null)
        {
            defusingBomb.StopDefusing();
        }
    }

    public void UnFroze()
    {
        frozen = false;
        stars.SetActive(false);

        if (defusingBomb != null)
        {
            defusingBomb.StartDefusing();
        }
    }

    public IEnumerator IE_StopStars(float delay)
    {
        yield return new WaitForSeconds(delay);
        UnFroze();
    }

    public void Blink()
    {
        // Blinking runs only while immortal and not paused. After blinkDelay runs out, the value
        // moves a quarter of the way to the target each frame. From 1 toward 0 it takes nine
        // frames (1, 0.75, 0.56 … 0.10, 0.075) to get within 0.1, and then the target flips.
        if (!GameStateManager.isPaused && immortal)
        {
            if (blinkDelay > 0f)
            {
                blinkDelay -= Time.deltaTime;
            }
            else
            {
                if (Mathf.Abs(actualBlink - BlinkTo) > 0.1)
                {
                    actualBlink = Mathf.Lerp(actualBlink, BlinkTo, 0.25f);
                    blinkingMaterial.SetFloat("_Blink", actualBlink);
                }
                else
                {
                    if (BlinkTo == 0f)
                    {
                        BlinkTo = 1f;
                    }
                    else
                    {
                        BlinkTo = 0f;                
                    }
                }
            }
        }
    }

    public void DropRewards()
    {
        dropRewardParticle.Play();
    }

    void OnDefuseBomb()
    {
        // Defuse and explode end the same way: unsubscribe from the bomb and forget it.
        if (defusingBomb != null)
        {
            defusingBomb.onDefuseEvent -= OnDefuseBomb;
            defusingBomb.onExplodeEvent -= OnExplodeBomb;
        }

        defusingBomb = null;
    }

    void OnExplodeBomb()
    {
        if (defusingBomb != null)
        {
            defusingBomb.onDefuseEvent -= OnDefuseBomb;
            defusingBomb.onExplodeEvent -= OnExplodeBomb;
        }

        defusingBomb = null;
    }
}
