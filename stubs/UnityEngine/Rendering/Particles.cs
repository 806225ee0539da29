// Stand-in for Unity's legacy particle components (ParticleEmitter, EllipsoidParticleEmitter, ParticleAnimator, ParticleRenderer,
// Particle; Unity's engine is not available here): they keep their particles; nothing is simulated or drawn.
namespace UnityEngine
{
    public struct Particle
    {
        public Vector3 position { get; set; }
        public float size { get; set; }
        public float rotation { get; set; }
    }

    public class ParticleEmitter : Component
    {
        Particle[] particleArray = new Particle[0];
        public bool enabled { get; set; } = true;
        public Particle[] particles { get { return (Particle[])particleArray.Clone(); } set { particleArray = value == null ? new Particle[0] : (Particle[])value.Clone(); } }
        internal override string Shown() { return particleArray.Length + " particles" + (enabled ? "" : " (disabled)"); }
    }

    public class EllipsoidParticleEmitter : ParticleEmitter { }

    public class ParticleAnimator : Component { }

    public class ParticleRenderer : Renderer { }
}
