/*
 * Each frame, draws particleMesh with meshMaterial at every particle of the object's legacy
 * particle emitter. This replaces the ParticleRenderer, which is switched off while this component
 * is enabled and back on when it is disabled.
 */
using UnityEngine;

[AddComponentMenu("Renderlab/Mesh Particles")]
[ExecuteInEditMode()]
[System.Serializable]
public class RenderlabMeshParticles : MonoBehaviour {
    public Mesh particleMesh;
    public Material meshMaterial;
    public Vector3 meshScale;
    
    private Matrix4x4 meshMatrix;
    private Particle[] particles;
    private ParticleRenderer particleRenderer;

    public RenderlabMeshParticles(){
        meshScale = new Vector3(1,1,1);
    }

    public virtual void  Start (){
        particleRenderer = GetComponent<ParticleRenderer>();
        if (particleRenderer)particleRenderer.enabled = false;
    }
    
    public virtual void  Update ()
    {
        particles = particleEmitter.particles;
        for (var i = 0; i < particles.Length; i++)
        {
            // The particle's single rotation value is used as the angle on all three axes, and
            // meshScale is multiplied by the particle size.
            meshMatrix.SetTRS(particles[i].position, Quaternion.Euler(particles[i].rotation, particles[i].rotation, particles[i].rotation), meshScale * particles[i].size);
            Graphics.DrawMesh(particleMesh, meshMatrix, meshMaterial, gameObject.layer);
        }       
    }

    /// <summary>
    /// On the first enable this runs before Start, so particleRenderer is still null here and Start
    /// does the disabling.
    /// </summary>
    public virtual void  OnEnable (){
        if (particleRenderer)particleRenderer.enabled = false;
    }

    public virtual void  OnDisable (){
        if (particleRenderer)particleRenderer.enabled = true;
    }
}
