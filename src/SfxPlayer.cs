using UnityEngine;


/// <summary>
/// Wraps the AudioSource on the same GameObject and routes play and stop through BackSoundManager
/// so channel counting stays right.
/// </summary>
public class SfxPlayer : MonoBehaviour
{


    protected AudioSource _audio;
    
    void Awake()
    {
        AudioSource a = GetComponent<AudioSource>();
        _audio = a;
    }

    public AudioSource Audio
    {
        get
        {
            return _audio;
        }
    }

    public void Play()
    {
        BackSoundManager.Instant.Play(this);
    }

    public void PlayWithID(SoundNameID id)
    {

        SoundIDMap map = BackSoundManager.Instant.SoundMap;
        // No bounds check here; an id outside SfxList throws.
        _audio.clip = map.SfxList[(int)id];
        BackSoundManager.Instant.Play(this);
    }
    

    public void Stop()
    {
        BackSoundManager.Instant.Stop(this);
    }

    /// <summary>
    /// The manager may already be gone during shutdown, so the null check is needed.
    /// </summary>
    void OnDestroy()
    {
        if (BackSoundManager.Instant != null)
        {
            BackSoundManager.Instant.Stop(this);
        }
    }
}
