/*
 * Wraps the AudioSource on the same GameObject and sends each play and stop through the
 * BackSoundManager singleton, so the manager can track and cap active effects; on destruction the
 * player asks the manager to drop it.
 */
using UnityEngine;


public class SfxPlayer : MonoBehaviour
{


    protected AudioSource _audio;
    
    void Awake()
    {
        _audio = GetComponent<AudioSource>();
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
        BackSoundManager.Instance.Play(this);
    }

    public void PlayWithID(SoundNameID id)
    {

        SoundIDMap map = BackSoundManager.Instance.SoundMap;
        _audio.clip = map.SfxList[(int)id];
        BackSoundManager.Instance.Play(this);
    }
    

    public void Stop()
    {
        BackSoundManager.Instance.Stop(this);
    }

    void OnDestroy()
    {
        if (BackSoundManager.Instance != null)
        {
            BackSoundManager.Instance.Stop(this);
        }
    }
}
