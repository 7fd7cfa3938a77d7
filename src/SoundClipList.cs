/*
 * Describes named sound entries with a play chance out of 100, a repeat setting and a priority.
 * The AudioClip is resolved from _clipId the first time Clip is read, then cached in _clip.
 * SoundClipList holds an array of them as an asset.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SoundClip
{
    public string _name;
    [LateAttribute]
    public AudioClip _clip;
    [HideInInspector]
    public string _clipId;
    public int _repeate;
    public int _rate  = 100; // 多少概率会播放
    public int _priority = 128;

    public AudioClip Clip
    {
        get
        {
            if (_clip != null)
            {
                return _clip;
            }

            _clip = AssetId.Resolve<AudioClip>(_clip, _clipId);

            return _clip;
        }
    }
}

public class SoundClipList : ScriptableObject
{
    public SoundClip[] _soundList;
}
