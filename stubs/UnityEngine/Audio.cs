// Stand-in for the Unity engine: audio. Nothing is heard; sources hold their clip and settings
// and count as playing for the clip's length.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here; in Unity, length is the clip's real duration.
        /// </summary>
        public float length = 1f;
    }

    public partial class AudioSource : Behaviour
    {
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        float playingUntil = -1f;
        public bool isPlaying => playingUntil >= 0f && (loop || Time.unscaledTime < playingUntil);
        public void Play() => playingUntil = Time.unscaledTime + (clip == null ? 0f : clip.length);
        public void Stop() => playingUntil = -1f;
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f) =>
            playingUntil = Mathf.Max(playingUntil, Time.unscaledTime + (oneShot == null ? 0f : oneShot.length));
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }

    public partial class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Always true here; Unity returns false for a name that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
