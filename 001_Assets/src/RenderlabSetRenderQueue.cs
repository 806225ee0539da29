/*
 * Sets the render queue of the materials on this object's renderer and, unless onlyThisRenderer is
 * set, on every renderer beneath it. Awake turns the chosen RenderQ into a queue number, and the
 * first Update applies it once. Changes to setQueue after that are not applied.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Renderlab/Set Render Queue")]
[System.Serializable]
public class RenderlabSetRenderQueue : MonoBehaviour {
    
    [System.Serializable]
    public enum RenderQ {
        First,
        EarlyGeometry,
        Geometry,
        LateGeometry,
        EarlyAlphatest,
        Alphatest,
        LateAlphatest,
        EarlyTransparent,
        Transparent,
        LateTransparent,
        EarlyParticle,
        Particle,
        LateParticle,
        EarlyText,
        Text,
        LateText,
        Last
    }
    
    public RenderQ setQueue;
    private int queue;
    private bool done; //used to verify we've set the render queue
    public bool onlyThisRenderer; //disable this to set the render queue on all child objects
    
    public RenderlabSetRenderQueue() {
        setQueue = RenderQ.Geometry;
        // 2000 matches the default Geometry choice.
        queue = 2000;
    }

    public virtual void Awake()
    {
        if (setQueue == RenderQ.First) {queue = 1000;}
        else if (setQueue == RenderQ.EarlyGeometry) {queue = 1950;}
        else if (setQueue == RenderQ.Geometry) {queue = 2000;}
        else if (setQueue == RenderQ.LateGeometry) {queue = 2050;}
        else if (setQueue == RenderQ.EarlyAlphatest) {queue = 2400;}
        else if (setQueue == RenderQ.Alphatest) {queue = 2450;}
        else if (setQueue == RenderQ.LateAlphatest) {queue = 2500;}
        else if (setQueue == RenderQ.EarlyTransparent) {queue = 2950;}
        else if (setQueue == RenderQ.Transparent) {queue = 3000;}
        else if (setQueue == RenderQ.LateTransparent) {queue = 3050;}
        else if (setQueue == RenderQ.EarlyParticle) {queue = 3250;}
        else if (setQueue == RenderQ.Particle) {queue = 3300;}
        else if (setQueue == RenderQ.LateParticle) {queue = 3350;}
        else if (setQueue == RenderQ.EarlyText) {queue = 3650;}
        else if (setQueue == RenderQ.Text) {queue = 3700;}
        else if (setQueue == RenderQ.LateText) {queue = 3750;}
        else if (setQueue == RenderQ.Last) {queue = 4000;}
    }
        
    public virtual void Update()
    {
        // The done flag limits the work to the first Update. Renderer.materials returns
        // per-renderer instances, so the materials those instances came from keep their queue.
        if (!done) {
            done = true;
            if (gameObject.GetComponent(typeof(Renderer))){
                for (int m = 0; m < gameObject.renderer.materials.Length; m++) {
                    gameObject.renderer.materials[m].renderQueue = queue;
                }
            }
            
            if (!onlyThisRenderer) {
                // GetComponentsInChildren also returns this object's own renderer, so its
                // materials are set again with the same value.
                Component[] childrenRenderers = GetComponentsInChildren(typeof(Renderer));
                for (int i = 0; i < childrenRenderers.Length; i++) {
                    var r = childrenRenderers[i] as Renderer;
                    for (int m = 0; m < r.materials.Length; m++) {
                        r.materials[m].renderQueue = queue;
                    }
                }
            }
        }
    }
}
