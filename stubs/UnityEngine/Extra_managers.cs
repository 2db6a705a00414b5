// Stand-in for the Unity engine: members the core managers use (AudioManager routes its sources
// through the mixer groups whose volumes the options set; VFXManager thins its line effects).
namespace UnityEngine
{
    public partial class AudioSource
    {
        public Audio.AudioMixerGroup outputAudioMixerGroup;
    }

    public partial class LineRenderer
    {
        public float widthMultiplier = 1f;
    }
}

namespace UnityEngine.Audio
{
    public partial class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
