/*
 * Plays game audio through four child AudioSources, routed to the BGM, SFX, Voice and UI groups of
 * a mixer loaded in Awake, plus short-lived objects for one-shot clips. Volume and Volume_BGM
 * resolve the player's settings when read, from PlayerPrefs or, after login, from server-side
 * client data, and the category factors come from the game constant table. One-shot clips are
 * looked up by name across several resource folders and cached. Background music is chosen from
 * the active scene name and is swapped only when the chosen track differs from the current one.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class SoundEffectManager : SingletonAsComponent<SoundEffectManager>
{
	public static SoundEffectManager Instance
    {
		get
        {
			return (SoundEffectManager)_Instance;
		}
	}
    #region SoundVolume

    /// <summary>
    /// Both stay 0 until CheckClientVolume fills them through the property getters.
    /// </summary>
    float volume;
    float volume_bgm;
    /// <summary>
    /// Category multipliers applied on top of the player volume; InitVolumeConst may replace them
    /// once, after login.
    /// </summary>
    public float BGMVolumeFactor = 0.5f;
	public float SFXVolumeFactor = 0.4f;
	public float VoiceVolumeFactor = 0.9f;
	public float UIVolumeFactor = 0.9f;
    /// <summary>
    /// Used when neither PlayerPrefs nor the client data supply a value.
    /// </summary>
    float DefaultVolume = 0.8f;

    public float Volume
    {
        get
        {
            CheckClientVolume(true);
            return volume;
        }
        set
        {
            volume = value;
        }
    }

    public float Volume_BGM
    {
        get
        {
            CheckClientVolume(false);
            return volume_bgm;
        }
        set
        {
            volume_bgm = value;
        }
    }

    Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
    /// <summary>
    /// Tries the UI, Hero, Monster, Voice and STCard folders in that order and caches the first
    /// hit, so a name present in several folders resolves to the earliest folder. Misses are not
    /// cached and return null, so an unknown name repeats all five loads on every call.
    /// </summary>
    private AudioClip this[string key]
    {
        get
        {
            if (_clips.ContainsKey(key))
                return _clips[key];

            AudioClip clip = ResourceWrapper.Load<AudioClip>("SFX/UI/" + key);
            if (clip != null)
            {
                _clips.Add(key, clip);
                return clip;
            }
            
            clip = ResourceWrapper.Load<AudioClip>("SFX/Hero/" + key);
            if (clip != null)
            {
                _clips.Add(key, clip);
                return clip;
            }

            clip = ResourceWrapper.Load<AudioClip>("SFX/Monster/" + key);
            if (clip != null)
            {
                _clips.Add(key, clip);
                return clip;
            }

            clip = ResourceWrapper.Load<AudioClip>("SFX/Voice/" + key);
            if (clip != null)
            {
                _clips.Add(key, clip);
                return clip;
            }

            clip = ResourceWrapper.Load<AudioClip>("SFX/STCard/" + key);
            if (clip != null)
            {
                _clips.Add(key, clip);
                return clip;
            }
                        
            return null;
        }
    }


    AudioMixer audioMixer;
    private AudioMixer AudioMixer
    {
        get
        {
            return audioMixer;
        }
    }

    GameObject bgmSource;
    GameObject sfxSource;
    GameObject voiceSource;
    GameObject uiSource;

    // Use this for initialization
    void Awake()
    {
        audioMixer = ResourceWrapper.Load("SFX/FMAudioMixer") as AudioMixer;

        // find bgm source
        if (!bgmSource)
        {
            bgmSource = new GameObject();
            bgmSource.name = "BGMSource";
            bgmSource.AddComponent<AudioSource>();
            // FindMatchingGroups returns an array and [0] takes the first group that matches; the
            // mixer must have loaded and contain such a group, or Awake throws here, and the same
            // holds for the three sources below.
            bgmSource.GetComponent<AudioSource>().outputAudioMixerGroup = audioMixer.FindMatchingGroups("BGM")[0];
            bgmSource.transform.parent = this.gameObject.transform;
        }

        // find sfx source
        if (!sfxSource)
        {
            sfxSource = new GameObject();
            sfxSource.name = "SFXSource";
            sfxSource.AddComponent<AudioSource>();
            sfxSource.GetComponent<AudioSource>().outputAudioMixerGroup = audioMixer.FindMatchingGroups("SFX")[0];
            sfxSource.transform.parent = this.gameObject.transform;
        }

        // find voice source
        if(!voiceSource)
        {
            voiceSource = new GameObject();
            voiceSource.name = "VoiceSource";
            voiceSource.AddComponent<AudioSource>();
            voiceSource.GetComponent<AudioSource>().outputAudioMixerGroup = audioMixer.FindMatchingGroups("Voice")[0];
            voiceSource.transform.parent = this.gameObject.transform;
        }

        // find ui source
        if (!uiSource)
        {
            uiSource = new GameObject();
            uiSource.name = "UISource";
            uiSource.AddComponent<AudioSource>();
            uiSource.GetComponent<AudioSource>().outputAudioMixerGroup = audioMixer.FindMatchingGroups("UI")[0];
            uiSource.transform.parent = this.gameObject.transform;
        }
    }

    bool VolumeConstLoaded = false;
    /// <summary>
    /// Runs its lookups at most once: the flag is set even when none of the four keys parse, and a
    /// key that is empty or unparsable keeps its field's current value. These TryParse calls use
    /// the current culture, unlike the invariant-culture parse of client data in CheckClientVolume.
    /// </summary>
    void InitVolumeConst()
    {
        if (VolumeConstLoaded)
        {
            return;
        }

        float vol = 0f;
        string s = string.Empty;

        s = GameConstantSQLiteRepository.Instance.GetString("BGMVolumeFactor");
        if (!string.IsNullOrEmpty(s) && float.TryParse(s, out vol))
        {
            BGMVolumeFactor = vol;
        }

        s = GameConstantSQLiteRepository.Instance.GetString("SFXVolumeFactor");
        if (!string.IsNullOrEmpty(s) && float.TryParse(s, out vol))
        {
            SFXVolumeFactor = vol;
        }

        s = GameConstantSQLiteRepository.Instance.GetString("VoiceVolumeFactor");
        if (!string.IsNullOrEmpty(s) && float.TryParse(s, out vol))
        {
            VoiceVolumeFactor = vol;
        }

        s = GameConstantSQLiteRepository.Instance.GetString("UIVolumeFactor");
        if (!string.IsNullOrEmpty(s) && float.TryParse(s, out vol))
        {
            UIVolumeFactor = vol;
        }

        VolumeConstLoaded = true;
    }

    bool ClientVolumeChecked = false;
    bool ClientVolumeChecked_BGM = false;
    /// <summary>
    /// checkFX selects the effect volume (true) or the BGM volume (false), each with its own done
    /// flag. After login the value comes from PlayerPrefs if the key exists; otherwise it comes
    /// from the player's client data, is written to PlayerPrefs, and the flag is set. Before login
    /// it reads PlayerPrefs or the default without setting the flag, so every property read repeats
    /// the check until login.
    /// </summary>
    void CheckClientVolume(bool checkFX)
    {
        if (checkFX)
        {
            if (ClientVolumeChecked)
            {
                return;
            }
        }
        else
        {
            if(ClientVolumeChecked_BGM)
            {
                return;
            }
        }

        if(CommunicationManager.Instance.IsLogin)
        {
            // init volume const
            InitVolumeConst();

            // play key
            string kPlayerPrefs = checkFX ? "volume_sound" : "volume_bgm";

            // from playerprefs
            if (!PlayerPrefs.HasKey(kPlayerPrefs))
            {
                if (checkFX)
                {
                    // Sound Volume
                    string vol = GamePlayer.Instance.GetClientStringData("volume");
                    // A value that does not parse as an invariant-culture float falls back to the default.
                    float parsedVol;
                    Volume = (!string.IsNullOrEmpty(vol) && float.TryParse(vol, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedVol)) ? parsedVol : DefaultVolume;
                    ClientVolumeChecked = true;
                }
                else
                {
                    //BGM Volume
                    string vol_bgm = GamePlayer.Instance.GetClientStringData("volume_bgm");
                    float parsedBgm;
                    Volume_BGM = (!string.IsNullOrEmpty(vol_bgm) && float.TryParse(vol_bgm, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedBgm)) ? parsedBgm : DefaultVolume;
                    ClientVolumeChecked_BGM = true;
                }
                // The done flag was set just above, so reading Volume or Volume_BGM here returns
                // the stored value without re-entering this method.
                PlayerPrefs.SetFloat(kPlayerPrefs, checkFX ? Volume : Volume_BGM);
            }
            //Load Sound From Local
            else
            {
                float vol = PlayerPrefs.GetFloat(kPlayerPrefs);
                if (checkFX)
                {
                    Volume = vol;
                    ClientVolumeChecked = true;
                }
                else
                {
                    Volume_BGM = vol;
                    ClientVolumeChecked_BGM = true;
                }
            }
        }
        else
        {
            if(checkFX)
            {
                Volume = PlayerPrefs.HasKey("volume_sound") ? PlayerPrefs.GetFloat("volume_sound") : DefaultVolume;
            }
            else
            {
                Volume_BGM = PlayerPrefs.HasKey("volume_bgm") ? PlayerPrefs.GetFloat("volume_bgm") : DefaultVolume;
            }
        }
    }
    public void ChangeBGMVolume()
    {
        // Reapplies the current BGM level to the source; for example, Volume_BGM 0.8 times factor
        // 0.5 gives 0.4.
        bgmSource.GetComponent<AudioSource>().volume = Instance.Volume_BGM * Instance.BGMVolumeFactor;
    }

    #endregion

    public void ReleaseAll()
    {
        // Only empties the name cache; clips are loaded again on their next lookup.
        if(_clips != null)
        {
            _clips.Clear();
        }
    }

    #region Sound Effect Functions

    public void PlayClip(string audioName, bool bUI = true)
    {
        // Plays centered, at full volume and normal pitch; bUI picks UIVolumeFactor over
        // SFXVolumeFactor.
        PlayClipAtPoint(audioName, 0.0f, 1f, 1f, false, false, bUI);
    }

    public void PlayClipAtPoint(string audioName, float panning, float volume = 1, float pitch = 1, bool bDuckSound = false, bool bVoice = false , bool bUI = false)
    {
        if (audioName == null || audioName.Length == 0) return;

        AudioClip sourceAudioClip = this[audioName];

        // Nothing plays when the player volume is 0.01 or lower. Each play gets its own object
        // that survives scene loads and is destroyed by DestroyAudioSourceWhenFinished after the
        // clip's length.
        if (sourceAudioClip != null && Volume > 0.01f)
        {
            GameObject effectSoundGameObject = new GameObject();
            DontDestroyOnLoad(effectSoundGameObject);
            effectSoundGameObject.name = "EffectSound:" + audioName;

            AudioSource audioSource = effectSoundGameObject.AddComponent<AudioSource>() as AudioSource;
            audioSource.clip = sourceAudioClip;
            // Voice takes precedence over UI, then SFX. Example: Volume 0.8, SFXVolumeFactor 0.4
            // and volume 1 give 0.32.
            audioSource.volume = Volume * (bVoice ? VoiceVolumeFactor : (bUI ? UIVolumeFactor : SFXVolumeFactor)) * volume;
            audioSource.playOnAwake = false;
            audioSource.panStereo = panning;
            // Scales the new source's starting pitch, which is 1 for a fresh AudioSource.
            audioSource.pitch *= pitch;

            effectSoundGameObject.transform.position = Vector3.zero;
            audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
            audioSource.Play();

            StartCoroutine(DestroyAudioSourceWhenFinished(audioSource));
        }
    }

    IEnumerator DestroyAudioSourceWhenFinished(AudioSource source)
    {
        yield return new WaitForSeconds(source.clip.length);

        Destroy(source.gameObject);
    }

    #endregion

    #region BGM Functions
    string currentBGMName;

    public void PlayBGM()
    {
        bool bLoop = true;
        // Random.Range with int bounds excludes the upper bound, so this picks 1 or 2 for an even
        // chance of either main theme. The main theme stays for any scene not matched below.
        string bgmName = "Music/bgm_main" + ((UnityEngine.Random.Range(1,3)==1) ? string.Empty : "_2");
        string curScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // Exact names are tested before the Contains("SceneBattle") catch-all, so these battle
        // scenes never get the normal battle tracks.
        if (curScene.Equals("SceneBattleLeague") || curScene.Equals("SceneBattleTournament") || curScene.Equals("SceneBattleArena"))
        {
            bgmName = "Music/bgm_combat_league";
        }
        else if (curScene.Equals("SceneBattleProloguePvE"))
        {
            bgmName = "Music/bgm_combat_raid_2";
        }
        else if (curScene.Equals("SceneBattlePrologueRaid"))
        {
            bgmName = "Music/bgm_combat_raid_1";
        }
        else if (curScene.Equals("SceneBattleRaid"))
        {
            // Range(1, 3) yields raid track 1 or 2.
            bgmName = "Music/bgm_combat_raid_" + UnityEngine.Random.Range(1, 3);
        }
        else if (curScene.Equals("SceneAccountCreate"))
        {
            bgmName = "Music/bgm_combat_setting";
        }
        else if (curScene.Equals("ScenePrologue"))
        {
            bgmName = "Music/bgm_prologue";
            bLoop = false;
        }
        else if (curScene.StartsWith("SceneExplore") || curScene.StartsWith("SceneLeague") ||
                 curScene.StartsWith("SceneRaid") || curScene.StartsWith("SceneTournament") ||
                 curScene.StartsWith("SceneArena") || curScene.StartsWith("SceneSpecterChase"))
        {
            bgmName = "Music/bgm_combat_setting";
        }
        else if (curScene.Contains("SceneBattle"))
        {
            if (GamePlayer.Instance.PVEComponent.ShowSpecialFirst)
            {
                bgmName = "Music/bgm_combat_jeweldungeon";
            }
            else
            {
                // Range(1, 5) yields normal battle track 1, 2, 3 or 4.
                bgmName = "Music/bgm_combat_normal_" + UnityEngine.Random.Range(1, 5);
            }
        }
        else if (curScene.Equals("SceneShop"))
        {
            bgmName = "Music/bgm_shop";
        }

        // A playing source is replaced only when the chosen name differs; the same name leaves it
        // untouched. Because the main-theme variant is re-rolled on each call, a repeat call in an
        // unmatched scene can switch between the two variants.
        if (bgmSource.GetComponent<AudioSource>().isPlaying)
        {
            // 현재 바뀌는 배경음과 같지 않으면 Replace BGM 호출
            if (currentBGMName != bgmName)
            {
                StartCoroutine(ReplaceBGM(bgmName));
            }
        }
        else
        {
            PlayBGM(bgmName, bLoop);
        }
    }

    IEnumerator ReplaceBGM(string bgmName)
    {
        // The new track starts only after FadeOutBGM has finished, and it always loops, so the
        // prologue's non-looping choice takes effect only when nothing was playing.
        yield return StartCoroutine(FadeOutBGM(false));

        bgmSource.GetComponent<AudioSource>().volume = 0;

        PlayBGM(bgmName, true);
        yield return true;
    }
    
    public void StopBGM()
    {
        StartCoroutine(FadeOutBGM());
    }

    IEnumerator FadeOutBGM(bool bIsCombat = true)
    {
        // Silences the source at once and clears the remembered name, so the next PlayBGM call
        // treats any track as different; the clip itself keeps playing at volume 0.
        bgmSource.GetComponent<AudioSource>().volume = 0;
        currentBGMName = string.Empty;
        yield return true;
    }

    void PlayBGM(string bgmName, bool bLoop)
    {
        bgmSource.GetComponent<AudioSource>().loop = bLoop;
        bgmSource.GetComponent<AudioSource>().clip = ResourceWrapper.Load(bgmName) as AudioClip;

        // StartCoroutine runs FadeInVolume up to its first yield immediately, so the target volume
        // is set within this call.
        bgmSource.GetComponent<AudioSource>().volume = 0;
        bgmSource.GetComponent<AudioSource>().Play();
        currentBGMName = bgmName;

        StartCoroutine(FadeInVolume());
    }

    IEnumerator FadeInVolume()
    {
        bgmSource.GetComponent<AudioSource>().volume = Instance.Volume_BGM * Instance.BGMVolumeFactor;
        yield return true;
    }
    #endregion

    #region Voice
    /// <summary>
    /// All voices share one source, so a new voice cuts off the one playing. The clip is loaded by
    /// its full resource path on each call, without going through the name cache.
    /// </summary>
    public void PlayVoice(string voiceName, float pan)
    {
        voiceSource.GetComponent<AudioSource>().loop = false;
        voiceSource.GetComponent<AudioSource>().panStereo = pan;
        voiceSource.GetComponent<AudioSource>().clip = ResourceWrapper.Load(voiceName) as AudioClip;

        // Voice도 BGM 재생이 Off가 되면 소리나지 않도록
        voiceSource.GetComponent<AudioSource>().volume = Instance.Volume_BGM * Instance.BGMVolumeFactor;
        voiceSource.GetComponent<AudioSource>().Play();
    }

    public void StopVoice()
    {
        voiceSource.GetComponent<AudioSource>().Stop();
    }
    #endregion

    /// <summary>
    /// Plays a battle sound effect given by number: the SFX clip stored under that number, at the
    /// SFX volume.
    /// </summary>
    public void PlaySfx(int sfxId)
    {
        PlayClip(sfxId.ToString(), false);
    }
}
