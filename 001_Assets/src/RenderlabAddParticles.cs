/*
 * On its first Update, which can also run in edit mode, adds a legacy ellipsoid particle emitter,
 * animator and renderer to the object. It then destroys itself so this happens once.
 */
using UnityEngine;

[AddComponentMenu("Effects/Legacy Ellipsoid Particles")]
[ExecuteInEditMode()]
[System.Serializable]
public class RenderlabAddParticles : MonoBehaviour {
    public RenderlabAddParticles() {
    }

    public virtual void Update()
    {
        gameObject.AddComponent("EllipsoidParticleEmitter");
        gameObject.AddComponent(typeof(ParticleAnimator));
        gameObject.AddComponent(typeof(ParticleRenderer));
        DestroyImmediate(this);
    }
}
