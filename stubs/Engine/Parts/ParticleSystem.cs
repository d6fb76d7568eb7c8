// Plain stand-in for the engine's particle system (UnityEngine.ParticleSystem), written from the
// scripts' calls. Nothing is emitted or simulated: the system holds its playing state, its main
// module settings and the particles set on it.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool playing;
        private Color mainStartColor = Color.white;
        private Particle[] particles = new Particle[0];

        public struct Particle
        {
            public float remainingLifetime;
            public float startLifetime;
        }

        /// <summary>A view of the system's main settings; its setters write through to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Color startColor
            {
                get { return system.mainStartColor; }
                set { system.mainStartColor = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public int particleCount
        {
            get { return particles.Length; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, this.particles.Length);
            Array.Copy(this.particles, particles, count);
            return count;
        }

        /// <summary>Keeps the first size particles; those whose remaining lifetime is over are gone.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            Particle[] kept = new Particle[Math.Min(size, particles.Length)];
            Array.Copy(particles, kept, kept.Length);
            this.particles = Array.FindAll(kept, p => p.remainingLifetime > 0f);
        }
    }
}
