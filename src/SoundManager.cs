/*
 * Plays background music streamed from the streaming assets folder and short effects from a pool
 * of AudioSources, as a singleton kept across scene loads. Effects are looked up by trimmed name
 * in a dictionary built at Start. Each one goes to a channel already holding its clip, a free
 * channel, or the busy channel with the largest priority value. Music requests pass through
 * PlayBGMWithFade, which either starts StreamPlay at once or sets a fade-out that Update finishes
 * before streaming the next track. StreamPlay then begins a fade-in. _loadingMusicName is the
 * wanted track, _currentMusicName the one actually started, and _isLoadingBGMusic keeps loads from
 * overlapping.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    //Attributes
    #region Attributes
    public SoundClipList _backgroundMusicList;
    public SoundClipList _battleMusicList;
    public SoundClipList _peaceMusicList;
    public SoundClipList _soundClipList;
    public float _sfxVolume = 1;
    public float _bgmVolume = 1;

    private Dictionary<string, SoundClip> _dictionarySoundClip;
    private AudioSource _bgmSource;
    private AudioSource[] _sfxChannel;

    private static SoundManager _instance;
    /// <summary>
    /// Static, so these flags are shared by every instance; the EnableBGM property also stops or
    /// replays music, while writing the fields directly does not.
    /// </summary>
    static public  bool _enableBGM = true;
    static public  bool _enableSFX = true;
    /// <summary>
    /// Default pool size; Start may lower it on low-detail devices before the channels are created.
    /// </summary>
    private int _sfxChannelsNumber = 20;

	/// <summary>
	/// Last name given to PlayBGM, replayed when music is switched back on.
	/// </summary>
	private string _lastMusicName;
    /// <summary>
    /// Track currently wanted. A newer request overwrites it during a load or fade, and StreamPlay
    /// plays its clip only if the name still matches.
    /// </summary>
    private string _loadingMusicName;
	/// <summary>
	/// Set only once a streamed clip really starts, and cleared when a load begins or music stops;
	/// PlayBGMWithFade ignores requests for this name.
	/// </summary>
	private string _currentMusicName;
    private bool _isLoadingBGMusic;

    private FadeMode _fadeMode;
    private float _fadeTime;
    private float _fadeTimer;
    private float _bgMusicFadeTime;
    #endregion

    //Methods
    #region Methods
    private enum FadeMode
    {
        None,
        FadeIn,
        FadeOut
    }

    /// <summary>
    /// Get instance of SoundManager
    /// </summary>
    static public SoundManager Instance
    {
        get { return _instance; }
    }

    public bool EnableSFX
    {
        get { return _enableSFX; }
        set { _enableSFX = value; }
    }

    public bool EnableBGM
    {
        get { return _enableBGM; }
        set {

            // Switching music off stops it at once with no fade, and forgets the current name so
            // that a later request for the same track plays again.
            if (_enableBGM && !value)
            {
                if (_bgmSource != null && _bgmSource.isPlaying)
                {
                    _bgmSource.Stop();
                }
                _currentMusicName = null;
            }
            else if(!_enableBGM && value)
            {
                if (_bgmSource != null && _lastMusicName != null)
                {
					PlayBGMWithFade(_lastMusicName, 0.1f);
                }
            }
            _enableBGM = value; 
        }
    }

    public void ClearSoundClipResource()
    {
        // Dropping cached clips makes SoundClip.Clip resolve them again on next use. Emptying each
        // channel makes the pool search skip them.
        foreach (string name in _dictionarySoundClip.Keys)
        {
            SoundClip soundClip = _dictionarySoundClip[name];
            soundClip._clip = null;
        }

        for (int i = 0; i < _sfxChannelsNumber; i++)
        {
            _sfxChannel[i].clip = null;
        }
    }

    void Awake()
    {
        if (_instance == null || _instance == false)
        {
            _instance = this;
        }

        // Every copy's GameObject is kept across loads, including a copy that did not become the
        // instance.
        DontDestroyOnLoad(this.transform.gameObject);
    }

    void Start()
    {
        // The pool shrinks on devices at or below the low-detail level; this must come before the
        // channels are created, because _sfxChannelsNumber bounds every loop over _sfxChannel.
        if (GameManager.Instance.LodLevel <= GameManager.Instance._gameConst.LowerDeviceLodLevel)
        {
            this._sfxChannelsNumber = GameManager.Instance._gameConst.LowerDeviceMaxSoundClip;
        }

        _sfxChannel = new AudioSource[_sfxChannelsNumber];
        for (int i = 0; i < _sfxChannelsNumber; ++i)
        {
            _sfxChannel[i] = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
            _sfxChannel[i].volume = _sfxVolume;

            _sfxChannel[i].priority = 128;
        }

        // The music source does not loop; the periodic check in UpdateBGMusic streams the wanted
        // track again after it ends.
        _bgmSource = this.gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        _bgmSource.loop = false;
        _bgmSource.volume = _bgmVolume;
        _bgmSource.playOnAwake = false;

        // Unity treats a lower priority value as more important, so music is favoured over effect
        // channels left at the default 128.
        _bgmSource.priority = 100;
        BuildDictionary();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void BuildDictionary()
    {
        _dictionarySoundClip = new Dictionary<string, SoundClip>();
        foreach (SoundClip soundClip in _soundClipList._soundList)
        {
            // Entries without a name are logged and left out of the dictionary.
            if (soundClip._name == null)
            {
                Debug.LogError("sound clip list");
                continue;
            }

            // Add throws on a repeated key, so the first entry with a given trimmed name wins and
            // later ones are only logged.
            try
            {
                _dictionarySoundClip.Add(soundClip._name.Trim(), soundClip);
            }
            catch
            {
                Debug.LogError("Duplicated sound name: " + soundClip._name);
            }
        }
    }

    public void PlayBGM(string clipName, float fadeTime)
    {
        if (AppManager._isStageBuild)
        {
            Debug.Log("PlayBGM: [" + clipName + "]");
        }

		// Recorded before the null check; EnableBGM does not replay a null name.
		_lastMusicName = clipName;

        if (clipName == null)
        {
            Debug.LogError("PlayBGM name is null");
            return;
        }

        if (_enableBGM)
        {
            PlayBGMWithFade(clipName, fadeTime);
        }
        else
        {
            // With music off the request is only remembered; clearing the pending name keeps the
            // periodic restart in UpdateBGMusic from starting it.
            this._bgmSource.clip = null;
            this._loadingMusicName = null;
            this._isLoadingBGMusic = false;
        }
    }

    public void StopBGM(float fadeTime)
    {
        if (_enableBGM)
        {
            StartCoroutine(StopBGMWithFade(fadeTime));
        }
    }

    IEnumerator StopBGMWithFade(float fadeTime)
    {
        if (_bgmSource.isPlaying)
        {
            // Volume falls linearly toward zero: with fadeTime 2 and _bgmVolume 1, when time
            // reaches 1.5 the volume is 0.75. A fadeTime of zero skips the loop and stops at once.
            float time = fadeTime;
            while (time > 0)
            {
                _bgmSource.volume = time / fadeTime * _bgmVolume;
                time -= Time.deltaTime;
                yield return null;
            }
            
            _bgmSource.Stop();
        }

        // With no pending name, UpdateBGMusic no longer streams the track again.
        this._loadingMusicName = null;
        this._currentMusicName = null;
    }

    /// <summary>
    /// Play music with fade effect
    /// </summary>
    /// <param name="clipName">music name, or "battle" / "peace" to pick one from those lists</param>
    /// <param name="fadeTime">duration time to fade music</param>
    private void PlayBGMWithFade(string clipName, float fadeTime)
    {
        string name = null;

        SoundClipList soundClipList = null;
        // battle and peace pick a random entry from that list; an unassigned or empty list leaves
        // name null, and the request is dropped.
        if (clipName.Equals("battle"))
        {
            soundClipList = this._battleMusicList;
        }
        else if (clipName.Equals("peace"))
        {
            soundClipList = this._peaceMusicList;
        }
        else
        {
            name = clipName;
        }

        if (soundClipList != null)
        {
            int count = soundClipList._soundList.Length;
            if (count > 0)
            {
                // The int overload of Random.Range excludes the maximum, so index runs from 0 to
                // count - 1.
                int index = UnityEngine.Random.Range(0, count);
                name = soundClipList._soundList[index]._name;
            }
        }

        if (name == null)
        {
            return;
        }

		// Asking for the track already playing does nothing, whatever the fade time.
		if(name == this._currentMusicName)
		{
			return;
		}
		
        // Set before the loading check, so a request made during a load replaces the target;
        // StreamPlay then does not play the old clip, and UpdateBGMusic later streams the newer
        // name.
        this._loadingMusicName = name;
        if (_isLoadingBGMusic)
        {
            return;
        }

        // If music is audible, UpdateBGMusic fades it out over fadeTime and then streams the new
        // track; otherwise streaming starts now and fadeTime is kept for the fade-in.
        if (_bgmSource.isPlaying)
        {
            _fadeMode = FadeMode.FadeOut;
            _fadeTime = fadeTime;
            _fadeTimer = 0;
        }
        else
        {
            _fadeTime = fadeTime;
            StartCoroutine(StreamPlay(this._loadingMusicName));
        }
    }

    private IEnumerator StreamPlay(string musicName)
    {
        // musicName is used as a file name inside the streaming assets folder.
        string filePath = Path.Combine(Application.streamingAssetsPath, musicName);
        this._currentMusicName = null;
        _isLoadingBGMusic = true;

        using (WWW www = new WWW(filePath))
        {
            // Requests a 2D clip, streamed and decoded as MPEG audio.
            _bgmSource.clip = www.GetAudioClip(false, true, UnityEngine.AudioType.MPEG);

            // Polls every half second until the clip can play; a download error ends the load
            // without playing and leaves the fade state alone.
            while (!_bgmSource.clip.isReadyToPlay)
            {
                if (!String.IsNullOrEmpty(www.error))
                {
                    _isLoadingBGMusic = false;
                    yield break;
                }
                yield return new WaitForSeconds(0.5f);
            }

            _isLoadingBGMusic = false;
            // A newer request made during the load changed _loadingMusicName, so this clip is not
            // played.
            if (this._loadingMusicName == musicName)
            {
                _bgmSource.Play();
                this._currentMusicName = musicName;
                // UpdateBGMusic now raises volume from near zero to _bgmVolume over _fadeTime.
                _fadeMode = FadeMode.FadeIn;
                _fadeTimer = 0;
            }            
        }
    }

    /// <summary>
    /// Stop sound effect which is now playing
    /// </summary>
    /// <param name="name">sound name which has been passed to PlaySoundEffect</param>
    public void StopSoundEffect(string name)
    {
        SoundClip clip;
        // TryGetValue leaves clip null when the name is missing. The name is not trimmed here,
        // unlike in PlaySoundEffect.
        _dictionarySoundClip.TryGetValue(name, out clip);

        if (clip == null)
        {
            Debug.LogError("StopSoundEffect clip is null");
            return;
        }

        StopSoundEffect(clip);
    }

    private void StopSoundEffect(SoundClip audioToStop)
    {
        for (int i = 0; i < _sfxChannelsNumber; ++i)
        {
            // Matches by AudioClip reference, so every channel holding that clip is stopped;
            // reading Clip may first resolve it.
            if (_sfxChannel[i].clip == audioToStop.Clip)
            {
                _sfxChannel[i].Stop();
            }
        }
    }
	public AudioSource PlaySoundEffect(string name, Vector3 pos)
	{
		float volume = 1.0f;
		if(CombatController.Instance != null)
		{
			Vector3 cameraPos = Camera.mainCamera.gameObject.transform.position;
			// Heights are zeroed so only horizontal distance from the main camera counts, and only
			// while a CombatController exists.
			cameraPos.y = 0;
			pos.y = 0;
			float dis = Vector3.Distance(cameraPos, pos);
			
			{
				// Volume stays 1 up to 15 units, then drops by 0.1 per unit, with 0.3 as the
				// floor. At 20 units it is 1 - 5 * 0.1 = 0.5, and from 22 units on it is 0.3.
				volume = 1 - (dis - 15) * 0.1f;
				if(volume < 0.3f)
				{
					volume = 0.3f;
				}
				else if(volume > 1.0f)
				{
					volume = 1.0f;
				}
			}
		}
		return PlaySoundEffect(name, false, volume);
	}
	
	
    public AudioSource PlaySoundEffect(string name)
    {
        return this.PlaySoundEffect(name, false, 1);
    }

    public AudioSource PlaySoundEffect(string name, bool loop)
    {
        return this.PlaySoundEffect(name, loop, 1);
    }

    public AudioSource PlaySoundEffect(string name, bool loop, float volume)
    {
		if(!_enableSFX)
		{
			return null;
		}
		
        if (name == null)
        {
            Debug.LogError("PlaySoundEffect name is null");
            return null;
        }

        name = name.Trim();
        if (!_dictionarySoundClip.ContainsKey(name))
        {
            Debug.LogError("PlaySoundEffect can not found name: " + name);
            return null;
        }

        SoundClip clip = _dictionarySoundClip[name];

        // _rate is a percent chance. Range(0, 100) gives 0 to 99, and the sound is skipped when
        // the draw exceeds _rate: with _rate 30, draws 0 to 30 play, so 31 of 100 succeed.
        if (clip._rate != 100)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand > clip._rate)
            {
                return null;
            }
        }

        return PlaySoundEffect(clip, loop, volume);
    }

    private AudioSource PlaySoundEffect(SoundClip soundClip, bool loop, float volume)
    {
        if (_enableSFX && soundClip.Clip)
        {
            // The first pass looks for a channel whose clip has the same name. With _repeate 0 the
            // sound never overlaps itself: that channel is restarted only if idle and is returned
            // either way. With a nonzero _repeate only an idle match is reused, and a busy one
            // moves the search on.
            int i = 0;
            int j = 0;
            while (i < _sfxChannelsNumber)
            {
                if (_sfxChannel[i].clip == null)
                {
                    ++i;
                    continue;
                }

                if (_sfxChannel[i].clip.name == soundClip.Clip.name)
                {
                    if (soundClip._repeate == 0)
                    {
                        if (!_sfxChannel[i].isPlaying)
                        {
                            _sfxChannel[i].volume = volume;
                            _sfxChannel[i].loop = loop;
                            _sfxChannel[i].Play();
                        }
                        return _sfxChannel[i];
                    }
                    else
                    {
                        if (!_sfxChannel[i].isPlaying)
                        {
                            _sfxChannel[i].volume = volume;
                            _sfxChannel[i].loop = loop;
                            _sfxChannel[i].Play();
                            return _sfxChannel[i];
                        }
                    }
                }
                ++i;
            }

            i = 0;

            // The second pass takes the first idle channel. While it walks past busy ones, j
            // tracks the busy channel with the largest priority value, which Unity treats as least
            // important.
            while (i < _sfxChannelsNumber)
            {
                if (!_sfxChannel[i].isPlaying)
                {
                    _sfxChannel[i].clip = soundClip.Clip;
                    _sfxChannel[i].loop = loop;
                    _sfxChannel[i].priority = soundClip._priority;
                    _sfxChannel[i].volume = volume;

                    _sfxChannel[i].Play();
                    return _sfxChannel[i];
                }

                if (_sfxChannel[j].priority < _sfxChannel[i].priority)
                {
                    j = i;
                }

                ++i;
            }

            // Reached only when every channel is busy; channel j is cut off and reused, regardless
            // of the new sound's own priority.
            if (i == _sfxChannelsNumber)
            {
                _sfxChannel[j].Stop();

                _sfxChannel[j].clip = soundClip.Clip;
                _sfxChannel[j].loop = loop;
                _sfxChannel[j].priority = soundClip._priority;
                _sfxChannel[j].volume = volume;

                _sfxChannel[j].Play();
                return _sfxChannel[j];
            }
        }

        return null; ;
    }

    private bool _closeMusicForTapjoy = false;
    /// <summary>
    /// Turns music off while PluginManager reports IsTapJoyOpen and back on once it closes;
    /// _closeMusicForTapjoy ensures music is only turned back on when this method turned it off.
    /// </summary>
    void Update()
    {
        if (PluginManager.Instance != null)
        {
            if (PluginManager.Instance.IsTapJoyOpen() && EnableBGM)
            {
                EnableBGM = false;
                _closeMusicForTapjoy = true;
            }

            if (_closeMusicForTapjoy && !PluginManager.Instance.IsTapJoyOpen() && !EnableBGM)
            {
                EnableBGM = true;
                _closeMusicForTapjoy = false;
            }
        }

        UpdateBGMusic();
    }

    void UpdateBGMusic()
    {
        if (_fadeMode == FadeMode.FadeOut)
        {
            _fadeTimer += Time.deltaTime;
            // Volume falls from _bgmVolume to zero as _fadeTimer reaches _fadeTime; with the 0.1 s
            // fade used by EnableBGM, it is silent after about 0.1 s.
            _bgmSource.volume = (1 - _fadeTimer / _fadeTime) * _bgmVolume;

            if (_fadeTimer >= _fadeTime)
            {
                _fadeMode = FadeMode.None;
                _fadeTimer = 0;
                this._bgmSource.Stop();
                // The finished clip is destroyed before the next one streams; _loadingMusicName
                // was set by PlayBGMWithFade.
                Destroy(this._bgmSource.clip);
                this._bgmSource.clip = null;

                if (_loadingMusicName != null)
                {
                    StartCoroutine(StreamPlay(_loadingMusicName));
                }
            }
        }
        else if (_fadeMode == FadeMode.FadeIn)
        {
            _fadeTimer += Time.deltaTime;
            _bgmSource.volume = _fadeTimer / _fadeTime * _bgmVolume;

            if (_fadeTimer >= _fadeTime)
            {
                _fadeMode = FadeMode.None;
                _fadeTimer = 0;
            }
        }
        else if (Mathf.FloorToInt(Time.realtimeSinceStartup) % 5 == 0)
        {
            if (_enableBGM
                && this._loadingMusicName != null
                && !this._isLoadingBGMusic
                && !_bgmSource.isPlaying)
            {
                _bgmSource.Stop();
                Destroy(this._bgmSource.clip);
                this._bgmSource.clip = null;
                _bgmSource.volume = 0;
                StartCoroutine(StreamPlay(this._loadingMusicName));
            }
        }
    }
    #endregion

}
