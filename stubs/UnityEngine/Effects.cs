// Stand-in for the Unity engine: ParticleSystem. Nothing is simulated; it holds whether it plays.

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        bool playing;
        public bool playOnAwake = true;
        public bool isPlaying => playing;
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

        /// <summary>Plays when its object becomes active (if playOnAwake); stops when it goes inactive.</summary>
        internal override void OnActiveChanged() => playing = !destroyed && gameObject.activeInHierarchy && playOnAwake;

        /// <summary>Play and Stop act on the child systems too, as Unity's do by default.</summary>
        public void Play() { foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = true; }
        public void Stop() { foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = false; }
    }
}
