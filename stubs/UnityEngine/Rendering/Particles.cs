// Stand-in for Unity's legacy particle components (ParticleEmitter, EllipsoidParticleEmitter, ParticleAnimator, ParticleRenderer,
// Particle; Unity's engine is not available here): they keep their values and particles; nothing is simulated or drawn.
namespace UnityEngine
{
    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public float energy { get; set; }
        public float startEnergy { get; set; }
        public float size { get; set; }
        public float rotation { get; set; }
        public float angularVelocity { get; set; }
        public Color color { get; set; }
    }

    public class ParticleEmitter : Component
    {
        Particle[] particleArray = new Particle[0];
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 5f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public bool useWorldSpace { get; set; } = true;
        public Particle[] particles { get { return (Particle[])particleArray.Clone(); } set { particleArray = value == null ? new Particle[0] : (Particle[])value.Clone(); } }
        public int particleCount { get { return particleArray.Length; } }
        public void ClearParticles() { particleArray = new Particle[0]; }
        internal override string Shown() { return particleArray.Length + " particles" + (enabled ? "" : " (disabled)"); }
    }

    public class EllipsoidParticleEmitter : ParticleEmitter
    {
        public Vector3 ellipsoid { get; set; } = Vector3.one;
        public float minEmitterRange { get; set; }
    }

    public class ParticleAnimator : Component
    {
        public bool doesAnimateColor { get; set; } = true;
        public bool autodestruct { get; set; }
        public Vector3 force { get; set; }
        public float damping { get; set; } = 1f;
        public Color[] colorAnimation { get; set; } = new Color[5];
    }

    public class ParticleRenderer : Renderer { }
}
