/*
 * Serves as the central audio singleton: it plays sound effects, UI clicks and character voice
 * lines from Sound arrays filled in the inspector, and sets volumes on exposed mixer parameters.
 * Each enum value's integer is used as the index into its array, so enum order and array order
 * must match; None (-1) fails the bounds check and plays nothing. Update keeps the defusing loop
 * going while canPlayDefusingSound is true and advances the voice timer during active, unpaused
 * play. PlayCharacterSound uses that timer to keep voice lines at least 5 seconds apart unless the
 * caller opts out, then plays the line after an optional delay through a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;

public class AudioManager : Singleton<AudioManager> {

    /// <summary>
    /// Each value is an index into sounds; inserting a value shifts every later index and must be
    /// mirrored in the array.
    /// </summary>
    public enum SoundType
    {
        None = -1,
        Click,
        CollectCoin,
        CollectTime,
        AirplanePassing,
        Buy,
        JumpBarel,
        JumpWater,
        CarHit,
        BombDefused,
        BombDefusing,
        Emp,
        Gate_Close,
        Jump01,
        Jump02,
        Jump03,
        Jump04,
        Jump05,
        Jump06,
        Claim,
        FlashGrenade,
        BoxReward,
        Wrong,
        CodeLockBeep,
        FuseGrab,
        FuceClick,
        Positive,
        CollectMagnet,
        CheckpointSuccess,
        RankUp,
        GameOver,
        Slide,
        ZoomIn,
        Fireworks,
        CardHide,
        CardMix,
        CardMoveToLoot,
        CardShow,
        CardTwistLong,
        CardTwistShort,
        CollectGrenade,
        CollectLetter,
        AddedStar
    }

    /// <summary>
    /// Each value is an index into characterSounds, with the same ordering rule as SoundType.
    /// </summary>
    public enum CharacterSoundType
    {
        None = -1,
        ReadyForAction,     //A
        Smell,              //smell         0
        Waiting,            //Jsem na steril.   
        Waiting2,           //wait 1
        BetterSuit,         //Lepší oblek.
        Waiting3,           //Pouštím se do nich, časovač!
        TickTack,           //tick_tack     3
        Defusing,           //defusing      4
        Traffic,            //traffic_1     5
        Medic,              //B medic
        Boat,               //boat_1        6
        Boat3,              //boat_3 
        Poh,                //poh_1         9
        Poh2,               //Poh2
        Waiting5,           // wait_5       12
        Grenade,            //bright flash  13
        Easy,               //E easy 
        Close,              //F close   
        DearGod,            //M
        Help,               //Help!         
        GoodTeam,           //Dobrá parta!
        ReadyForAction2,    //Am to serveš.
        Noo,                //Š výkoj                  
        Traffic2,           //traffic_2     23
        Highscore,          //highscore_1   24
        Highscore2,         //highscore_2   
        LevelUp,            //levelUp       26
        Hit,                //hit_1         27
        Hit2,               //hit_2         28
        Hit3,               //hit_3         29
        Noo2,               //noo           30
        Imgood,             //imGood        31
        GoAhead,            //goAhead       32
        Backtowork,         //backTowork    33
        Iloveit,            //ILoveIt       34
        ProceedWithcaution, //PROCEEDWithCaution    35
        Ilovebombs,         //ILoveBombsI   36
        BombEnthusiast,     //BombEnthusiast    37
        UNUSED,             //uzNenije....38
        WeDidIt,            //WeDidIt       39
        Finally,            //finally       40
        WhatYouGot,         //whatYouGot    41
        MoveAlongPeople,    //MoveAlongPeople...42
    }

    //References.

    public bool canPlayDefusingSound { get; set; }

    /// <summary>
    /// masterMixer exposes the "Music" and "Sounds" parameters and soundMixer exposes "Game"; 0
    /// leaves a group at full level, and -80 is the mixer's floor, which mutes it.
    /// </summary>
    public UnityEngine.Audio.AudioMixer masterMixer;
    public UnityEngine.Audio.AudioMixer soundMixer;

   

    public AudioSource soundAudioSource;            //Sound Channel for the Sound Effects.
    public AudioSource voiceoverAudioSource;

    public AudioSource soundAudioSourceRiver;       //Sound Channel for the Sound Effects.
    /// <summary>
    /// Played and stopped only by Update, through a PlaySound component that must be on the same
    /// object.
    /// </summary>
    public AudioSource soundAudioSourceDefusing;    //Sound Channel for the Sound Effects.

    public AudioSource soundAudioSourceAmbient01;   //Sound Ambient 1 Channel for the Sound Effects.
    
    public AudioSource musicAudioSource;            //Audio Source For the Music Channel !
    public AudioSource uiAudioSource;              //AudioSource Channel for the UI Buttons Sounds.

    /// <summary>
    /// Sound entries may be null; every play method skips a null entry instead of throwing.
    /// </summary>
    public Sound[] sounds;                          //Array of All Sounds Available.
    public Sound[] characterSounds;                 //Array of All Character Voice Sounds Available.
    //Class Sounds Properties.

    float timeBetweenVoice = 10.0f;

    [Serializable]
   public class Sound
    {
        public AudioClip audioClip;
        /// <summary>
        /// A caller-passed volume of 0 means "use this value" in every play method.
        /// </summary>
        [Range(0.0f, 1.0f)] public float volume = 1.0f;
    }

     void Awake()
    {
        soundAudioSource.playOnAwake = false;
        voiceoverAudioSource.playOnAwake = false;
        // The ambient channel starts as soon as the manager wakes, while the other two sources are
        // kept from auto-playing.
        soundAudioSourceAmbient01.Play();
    }

	void Start() {
        // Applies the saved music and sound options once at startup; after the options change,
        // SetMusic or SetSounds must be called again.
        SetMusic();
        SetSounds();
    }

    void Update()
    {
        // Whenever the defusing channel goes silent while the flag is set, a new random clip
        // starts, so the sound loops from varied clips; clearing the flag stops it on the next
        // frame.
        if (canPlayDefusingSound)
        {
            if (!soundAudioSourceDefusing.isPlaying)
            {
                soundAudioSourceDefusing.GetComponent<PlaySound>().PlayRandom();
            }
        }
        else
        {
            if (soundAudioSourceDefusing.isPlaying)
            {
                soundAudioSourceDefusing.Stop();
            }
        }


        // The voice timer runs only while a GameMaster exists, the game has not ended and play is
        // not paused; it starts at 10, so the first voice line is not held back.
        if (Singleton<GameMaster>.Instance!=null && !Singleton<GameMaster>.Instance.isGameEnded && GameStateManager.isPaused == false)
        {
            timeBetweenVoice += Time.deltaTime;
        }
    }

    public void SetMusic()
    {
        // An option of true maps to 0 and false to -80.
        masterMixer.SetFloat("Music", Singleton<GameSettings>.Instance.data.options.music == true ? 0 : -80);
    }

    public void SetSounds()
    {
        masterMixer.SetFloat("Sounds", Singleton<GameSettings>.Instance.data.options.sound == true ? 0 : -80);
    }


    public void MuteSounds()
    {
        // Mutes regardless of the saved option; SetSounds brings back the saved state.
        masterMixer.SetFloat("Sounds", -80);
    }

    public void MuteMusic()
    {
        masterMixer.SetFloat("Music", -80);
    }

    public void UnMuteGame()
    {
        soundMixer.SetFloat("Game", 0);
    }

    public void MuteGame()
    {
        soundMixer.SetFloat("Game", -80);
    }

    public void FadeGameVolume()
    {
        // Lowers the game group to -12 rather than muting it; UnMuteGame returns it to 0.
        soundMixer.SetFloat("Game", -12);
    }

    /// <summary>
    /// /Plays Audio Clip Sound not overlaping it.
    /// </summary>
    public void PlayOneShotSound(AudioSource aSource, SoundType type, float atTime = 0, float volume = 0)
    {
        // Out-of-range or null entries play nothing; a volume of 0 falls back to the entry's own
        // volume, so passing 0 never plays silently.
        if ((int)type >= 0 && (int)type < sounds.Length)
        {
            if (sounds[(int)type] != null)
            {
                float soundVolume = 1.0f;
                if (volume == 0)
                {
                    soundVolume = sounds[(int)type].volume;
                }
                else
                {
                    soundVolume = volume;
                }
                aSource.PlayOneShot(sounds[(int)type].audioClip, soundVolume);
            }
        }
        // Moves the given source's playback position whether or not a clip was started above.
        if (atTime > 0)
        {
            aSource.time = atTime;
        }
    }

    /// <summary>
    /// Same rules as the source-taking overload, always on the UI channel.
    /// </summary>
    public void PlayUiOneShotSound(SoundType type, float atTime = 0, float volume = 0)
    {
        if ((int)type >= 0 && (int)type < sounds.Length)
        {
            if (sounds[(int)type] != null)
            {
                float soundVolume = 1.0f;
                if (volume == 0)
                {
                    soundVolume = sounds[(int)type].volume;
                }
                else
                {
                    soundVolume = volume;
                }
                uiAudioSource.PlayOneShot(sounds[(int)type].audioClip, soundVolume);
            }
        }
        if (atTime > 0)
        {
            uiAudioSource.time = atTime;
        }
    }

    /// <summary>
    /// Same rules again, always on the main sound channel.
    /// </summary>
    public void PlayOneShotSound(SoundType type, float atTime = 0, float volume = 0)
    {
        if ((int)type >= 0 && (int)type < sounds.Length)
        {
            if (sounds[(int)type] != null)
            {
                float soundVolume = 1.0f;
                if (volume == 0)
                {
                    soundVolume = sounds[(int)type].volume;
                }
                else
                {
                    soundVolume = volume;
                }
                soundAudioSource.PlayOneShot(sounds[(int)type].audioClip, soundVolume);
            }
        }
        if (atTime > 0)
        {
            soundAudioSource.time = atTime;
        }
    }

        public void PlaySound(SoundType type, bool loop = false, float atTime = 0, float volume = 0)
    {
        // Stops the main channel first, so unlike the one-shot methods this replaces whatever was
        // playing; the loop setting stays on the source until the next PlaySound.
        soundAudioSource.Stop();
        if ((int)type >= 0 && (int)type < sounds.Length)
        {
            if (sounds[(int)type] != null)
            {
                if (volume == 0)
                {
                    soundAudioSource.volume = sounds[(int)type].volume;
                }
                else
                {
                    soundAudioSource.volume = volume;
                }
                soundAudioSource.loop = loop;
                soundAudioSource.clip = sounds[(int)type].audioClip;
                soundAudioSource.Play();
            }

        }
        if (atTime > 0)
        {
            soundAudioSource.time = atTime;
        }
    }

    public void PlayCharacterSound(CharacterSoundType type, float waiting = 0, bool acceptPause = true, bool acceptTimer = true)
    { 
        /* Przyklady uzycia */
        /* acceptPause : FALSE - if called from points panel */
        /* acceptTimer : FALSE - if in update */
        if (timeBetweenVoice < 5f)
        {
            // A line inside the 5-second gap is dropped only when acceptTimer is true; with
            // timeBetweenVoice at 3 and acceptTimer false, the call goes on.
            if (acceptTimer)
            {
                return;
            }

        }

        // A game that has ended, or a paused game, blocks the line only when acceptPause is true.
        if (Singleton<GameMaster>.Instance.isGameEnded)
        {
            if (acceptPause)
            {
                return;
            }
        }

        if (GameStateManager.isPaused)
        {
            if (acceptPause)
            {
                return;
            }
        }
        
        // A line already playing on the voice channel always wins, and the new request is dropped
        // with a log message.
        if (!voiceoverAudioSource.isPlaying )
        {
            // Reset here so another request in the meantime meets the gap check, and reset again
            // after the delay so the gap counts from when the line actually starts.
            timeBetweenVoice = 0;
            StartCoroutine(IE_PlayCharacterSound(type, waiting));
        }
        else
        {
            Debug.Log("uz hraju");
        }
    }

    IEnumerator IE_PlayCharacterSound(CharacterSoundType type, float waitingTime)
    {
        
        yield return new WaitForSeconds(waitingTime);

        timeBetweenVoice = 0;

        if ((int)type >= 0 && (int)type < characterSounds.Length)
        {
            if (characterSounds[(int)type] != null)
            {
                float soundVolume = 1.0f;
                
                soundVolume = characterSounds[(int)type].volume;
                // Voice lines always use the entry's configured volume; no caller volume applies.
                voiceoverAudioSource.PlayOneShot(characterSounds[(int)type].audioClip, soundVolume);
            }
        }       
    }

    #region funcTemplate

    public void PlayUiClick()
    {
        // Plays Click on the UI channel at the entry's configured volume.
        PlayUiOneShotSound(SoundType.Click);
    }


    #endregion
}
