// Stand-in for Unity's audio (AudioSource, AudioClip): no sound; a source "plays" its clip for the clip's length
// (scaled by pitch, on unscaled time, looping if asked), so isPlaying and time behave as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }   // setter: stand-in only (the scene gives each clip its length)
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool mute, loop;
        public float time;
        bool playing;
        public int oneShotsPlayed;                    // stand-in only: count of PlayOneShot calls
        public AudioClip lastOneShot;                 // stand-in only: the last clip given to PlayOneShot
        public bool isPlaying => playing;

        public void Play()
        {
            if (clip == null) return;
            time = 0; playing = true;
            if (!sources.Contains(this)) sources.Add(this);
            EngineHost.Tick -= Step; EngineHost.Tick += Step;
        }
        public void Stop() { playing = false; time = 0; }
        public void PlayOneShot(AudioClip clip) { if (clip != null) { oneShotsPlayed++; lastOneShot = clip; } }

        static readonly List<AudioSource> sources = new List<AudioSource>();
        static void Step()
        {
            sources.RemoveAll(s => s == null || !s.playing);
            foreach (AudioSource s in sources.ToArray())
            {
                if (!s.isActiveAndEnabled || s.clip == null) continue;
                s.time += Time.unscaledDeltaTime * s.pitch;
                if (s.time < s.clip.length) continue;
                if (s.loop && s.clip.length > 0) s.time %= s.clip.length;
                else s.Stop();
            }
        }
    }
}
