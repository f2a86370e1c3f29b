// Stand-in for UnityEngine.ParticleSystem and its modules (Unity engine): no particles; it holds its play state and settings.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// The duration is fixed at five seconds here, while in Unity it is main.duration and can
        /// be set.
        /// </summary>
        private const float Duration = 5f;

        private bool playing;
        private float playStart;
        private bool looping = true;
        private MinMaxCurve emissionRate = new MinMaxCurve(10f, 10f);
        private Burst[] bursts = new Burst[0];

        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;

        // A system that does not loop stops after its duration (five seconds, Unity's default).
        public bool isPlaying
        {
            get { return playing && (looping || Time.time - playStart < Duration); }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                if (!system.isPlaying)
                {
                    system.playing = true;
                    system.playStart = Time.time;
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Family(withChildren))
            {
                system.playing = false;
            }
        }

        private ParticleSystem[] Family(bool withChildren)
        {
            return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        // The modules are views onto their system, as in Unity: setting through a copy changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool loop
            {
                get { return system.looping; }
                set { system.looping = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return system.emissionRate; }
                set { system.emissionRate = value; }
            }

            public void SetBursts(Burst[] bursts)
            {
                system.bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone();
            }
        }

        /// <summary>
        /// Only two constants are kept here, while Unity's MinMaxCurve also has a mode and can hold
        /// curves.
        /// </summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constantMin { get; set; }
            public float constantMax { get; set; }
        }

        /// <summary>
        /// This Burst is empty, while Unity's Burst carries a time and a count of particles.
        /// </summary>
        public struct Burst
        {
        }
    }
}
