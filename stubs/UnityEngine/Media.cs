// Stand-in for the engine's animation, audio and particles: property holders with time. A clip,
// sound or particle system plays for its length (set by the scene builder from data, or 1 s) and
// then stops, so isPlaying, IsAlive and AnimationState.time change as frames pass. WWW reads a
// local file. No sound is heard.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        internal float _time, _stamp;
        internal bool _playing;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed = 1f;
        public WrapMode wrapMode;
        public bool enabled { get { return _playing; } set { _playing = value; _stamp = Time.time; } }
        public float length { get { return clip.length; } }

        bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }

        public float time
        {
            get
            {
                if (!_playing) return _time;
                float t = _time + (Time.time - _stamp) * speed;
                return Loops || t < length ? t : length;
            }
            set { _time = value; _stamp = Time.time; }
        }
        internal bool IsPlaying { get { return _playing && (Loops || time < length); } }
    }

    public class Animation : Behaviour
    {
        [SerializeField] internal List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] internal List<string> m_ClipNames = new List<string>();
        [SerializeField] internal AnimationClip m_Clip;
        public WrapMode wrapMode;
        Dictionary<string, AnimationState> _states;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (_states == null)
                {
                    _states = new Dictionary<string, AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++)
                        _states[m_ClipNames[i]] = new AnimationState { name = m_ClipNames[i], clip = m_Clips[i], wrapMode = m_Clips[i].wrapMode != WrapMode.Default ? m_Clips[i].wrapMode : wrapMode };
                }
                return _states;
            }
        }

        public void AddClip(AnimationClip c, string name)
        {
            m_Clips.Add(c);
            m_ClipNames.Add(name);
            if (m_Clip == null) m_Clip = c;
            _states = null;
        }

        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
        public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }

        public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.IsPlaying) return true; return false; } }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.IsPlaying; }

        public bool Play() { int i = m_Clips.IndexOf(m_Clip); return i >= 0 && Play(m_ClipNames[i]); }
        public bool Play(string name)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            foreach (AnimationState o in States.Values) o._playing = false;
            s.time = 0;
            s._playing = true;
            return true;
        }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        public void Stop() { foreach (AnimationState s in States.Values) { s._playing = false; s._time = 0; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s._playing = false; s._time = 0; } }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum AudioType { UNKNOWN = 0, OGGVORBIS = 14, MPEG = 13, WAV = 20 }

    public class AudioClip : Object
    {
        public float length = 1f;
        public bool isReadyToPlay = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        public int priority = 128;
        bool _playing;
        float _start;

        public bool isPlaying { get { return _playing && clip != null && (loop || Time.time - _start < clip.length); } }
        public float time { get { return isPlaying ? (Time.time - _start) % clip.length : 0f; } }
        public void Play() { _playing = true; _start = Time.time; }
        public void Stop() { _playing = false; }
        public void Pause() { _playing = false; }
    }

    /// <summary>Reads a local file, all at once; a missing file reports an error.</summary>
    public class WWW : IDisposable
    {
        readonly string _path;
        public string url { get { return _path; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public WWW(string url)
        {
            _path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(_path)) bytes = File.ReadAllBytes(_path);
            else error = "Couldn't open file " + _path;
        }

        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type)
        {
            // The threeD, stream and type arguments are ignored and no audio is decoded. The clip
            // keeps the default length of 1 s whatever the file holds, while Unity builds the clip
            // from the loaded audio data.
            return new AudioClip { name = Path.GetFileNameWithoutExtension(_path), isReadyToPlay = error == null };
        }

        public void Dispose() { }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        bool _playing;
        float _elapsed, _stamp;

        float Elapsed { get { return _elapsed + (_playing ? Time.time - _stamp : 0); } }
        public bool isPlaying { get { return _playing && (loop || Elapsed < duration); } }
        public float time { get { return Elapsed; } }

        public void Play() { if (!isPlaying) { _elapsed = _playing ? 0 : _elapsed; _playing = true; _stamp = Time.time; } }
        public void Pause() { _elapsed = Elapsed; _playing = false; }
        public void Stop() { _elapsed = 0; _playing = false; }
        /// <summary>
        /// Clear does nothing here; in Unity it removes all particles currently in the system.
        /// </summary>
        public void Clear() { }
        public bool IsAlive() { return isPlaying; }
    }
}
