/*
 * Keeps a fixed-size list of SfxPlayer components that are currently sounding, and also drives a
 * background player found on its own GameObject. It is a singleton that survives scene loads.
 * SfxPlayer.Play and Stop call into this manager, which adds a player at slot _activeCount or
 * removes it by moving the last live entry into its slot. Finished players are pruned lazily by
 * UpdateList before any lookup, stop or pause. Turning SoundEnable off stops all tracked effects
 * and the background clips.
 */
using UnityEngine;
using LitJson;


public class BackSoundManager : MonoBehaviour
{
    /// <summary>
    /// Only indices below _activeCount hold live players; slots past it may keep stale references
    /// and are not read.
    /// </summary>
    protected  SfxPlayer[] playingArray;
    protected int _activeCount;
    protected bool _isUpdated;
    protected bool _isPauced;


	public SoundIDMap SoundMap;

    protected SfxPlayer _bgPlayer;

    static public BackSoundManager Instance
    {
        get
        {
            return _instance;
        }
    }

    static BackSoundManager _instance = null;

    /// <summary>
    /// Used in Awake to size playingArray and in Play as the cap; once this many players are
    /// tracked, a new player is not started at all.
    /// </summary>
    public int channels = 20; 

    public bool _enable = true;
	
	public bool SoundEnable
	{
		get{
			return _enable;
		}
		set{
			// Only a change from enabled to disabled stops sound; enabling again restarts nothing.
			if(_enable != value && _enable)
			{
				StopAll();
				StopBGMusic();
			}
			
			_enable = value; 
		}
	}

    void Awake()
    {
        // The == false test uses Unity's overloaded comparison, so an instance whose object was
        // destroyed also counts as missing.
        if (_instance == null || _instance == false)
        {
            _instance = this;
            playingArray = new SfxPlayer[channels];

            for (int i = 0; i < channels; i++)
            {
                playingArray[i] = null;
            }
            _activeCount = 0;
            _isPauced = false;

            _bgPlayer = GetComponent<SfxPlayer>();
           
        }
        // A later copy skips setup but still marks the existing instance as kept across loads.
        DontDestroyOnLoad(_instance);
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void Play(SfxPlayer player)
    {
		if(SoundEnable)
		{
	        if (_isPauced)
	            player.Audio.Play();

	        // FindPlayerInList prunes finished players first, so a player whose clip has ended is
	        // not found and is added again as new.
	        int index = FindPlayerInList(ref player);
	        if (0 <= index && index < _activeCount)
	        {
	            // player.Stop goes through Stop below, which takes the player out of playingArray
	            // before its source plays again.
	            player.Stop();
	            player.Audio.Play();
	        }
	        else
	        {
	            if (_activeCount < channels)
	            {
	                playingArray[_activeCount] = player;
	                _activeCount++;
	                player.Audio.Play();
	            }
	        }
		}
    }

	
    protected  int FindPlayerInList(ref SfxPlayer player)
    {
        UpdateList();

        for (int i = 0; i < _activeCount; i++)
        {
            if (player == playingArray[i])
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Runs at most once per frame; _isUpdated is cleared in LateUpdate. Removal swaps the last
    /// live slot into the gap, so order is not kept. While paused nothing is removed, so ResumeAll
    /// finds the paused players.
    /// </summary>
    protected void UpdateList()
    {
        if (!_isUpdated && !_isPauced)
        {
            for (int i = _activeCount - 1; i >= 0; i--)
            {
                if (!playingArray[i].Audio.isPlaying)
                {
                    playingArray[i] = playingArray[_activeCount - 1];
                    _activeCount--;
                }
            }            
        }
        _isUpdated = true;
    }

    public void StopAll()
    {
        UpdateList();
        for (int i = 0; i < _activeCount; i++)
        {
            playingArray[i].Audio.Stop();
        }
        _activeCount = 0;
    }

    public  void PauseAll()
    {
        UpdateList();
        for (int i = 0; i < _activeCount; i++)
        {
            playingArray[i].Audio.Pause();
        }
        _isPauced = true;
    }

    /// <summary>
    /// Does not call UpdateList, so every player tracked when PauseAll ran is played again.
    /// </summary>
    public void ResumeAll()
    {
        for (int i = 0; i < _activeCount; i++)
        {
            
            playingArray[i].Audio.Play();
        }
        _isPauced = false;
    }

    public  void Stop(SfxPlayer player)
    {
        UpdateList();

        // Removal matches UpdateList: the last live entry fills the gap. The source is stopped
        // even if it was never tracked.
        for (int i = 0; i < _activeCount; i++)
        {
            if (playingArray[i] == player)
            {
                playingArray[i] = playingArray[_activeCount-1];
                _activeCount--;
                break;
            }
        }
        player.Audio.Stop();
    }

    void LateUpdate()
    {
        _isUpdated = false;
    }


    public void PlayBGMusic(BackgroundNameID id)
    {
        if (SoundEnable && SoundMap != null && SoundMap.BackgroundList != null)
        {
            // The enum value is used directly as an index into BackgroundList, so it must be below
            // that array's length.
            _bgPlayer.Audio.clip = SoundMap.BackgroundList[(int)id];
            _bgPlayer.Play();
        }
    }

    public void StopBGMusic()
    {
        // Assigns each background clip in turn to _bgPlayer and calls its Stop, which routes
        // through this manager's Stop for that player.
        if (SoundMap != null && SoundMap.BackgroundList != null)
        {
            for (int i = 0; i < SoundMap.BackgroundList.Length; i++)
            {
                _bgPlayer.Audio.clip = SoundMap.BackgroundList[i];
                _bgPlayer.Stop();
            }
        }
    }
}
