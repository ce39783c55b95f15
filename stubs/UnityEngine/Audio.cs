// Stands in for the Unity engine's audio and particles: playback state and timing only, nothing is heard or drawn.
using System;

namespace UnityEngine
{
    public enum AudioType { MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public sealed class AudioClip : Object
    {
        public int samples, channels, frequency;
        public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }
        /// <summary>
        /// stream is ignored and no sample data is kept; only the sizes that give length are
        /// stored.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing, paused;
        float _time;

        public bool isPlaying { get { return playing && !paused; } }
        public float time { get { return _time; } set { _time = clip == null ? 0 : Mathf.Clamp(value, 0, clip.length); } }
        public void Play()
        {
            if (clip == null) return;
            if (!paused) _time = 0;
            playing = true;
            paused = false;
        }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
        public void Stop() { playing = paused = false; _time = 0; }
        void OnDisable() { Stop(); }

        internal void Advance(float dt)
        {
            if (!isPlaying) return;
            if (clip == null) { Stop(); return; }
            _time += dt;
            if (_time < clip.length) return;
            if (loop && clip.length > 0) _time %= clip.length;
            else Stop();
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleEmitter : Component
    {
        public void Emit() { }
    }
}
