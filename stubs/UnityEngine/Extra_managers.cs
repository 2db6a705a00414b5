// Stand-in for the Unity engine: members the core managers use (AudioManager routes its sources
// through the mixer groups whose volumes the options set; VFXManager thins its line effects and
// returns an effect to the pool once its system's duration has passed, unless it loops).
namespace UnityEngine
{
    public partial class AudioSource
    {
        public Audio.AudioMixerGroup outputAudioMixerGroup;
    }

    public partial class ParticleSystem
    {
        public float duration = 5f;
        public bool loop = true;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get => system.duration; set => system.duration = value; }
            public bool loop { get => system.loop; set => system.loop = value; }
        }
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
