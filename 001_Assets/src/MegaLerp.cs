/*
 * Blends between consecutive textures of a sequence on this renderer's shared material, using
 * lerpPhase as a 1-based position. ExecuteInEditMode makes it update in the editor as well.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode()]
public class MegaLerp : MonoBehaviour {
    public float lerpPhase;
    public bool useNormalMaps;
    public Texture2D[] diffuseMaps;
    public Texture2D[] normalMaps;
    
    public MegaLerp(){
        lerpPhase = 1f;
    }
    
    public virtual void  Update (){
        if (diffuseMaps.Length == 0) return;
        // Clamping keeps both indices inside diffuseMaps. With four maps, 2.3 gives basePhase 1,
        // nextPhase 2 and _Blend 0.3, while a whole 3 gives indices 2 and 2 with _Blend 0.
        lerpPhase = Mathf.Clamp(lerpPhase, 1, diffuseMaps.Length);
        var basePhase = (int)Mathf.Floor(lerpPhase-1);
        var nextPhase = (int)Mathf.Ceil(lerpPhase-1);
        // sharedMaterial is the material shared by every renderer that uses it, so all of them
        // change.
        GetComponent<Renderer>().sharedMaterial.SetTexture ("_Texture1", diffuseMaps[basePhase]);
        GetComponent<Renderer>().sharedMaterial.SetTexture ("_Texture2", diffuseMaps[nextPhase]);
        GetComponent<Renderer>().sharedMaterial.SetFloat ("_Blend", lerpPhase-Mathf.Floor(lerpPhase));
        if (useNormalMaps){
            // Uses the same indices as the diffuse maps, so normalMaps needs as many entries as
            // diffuseMaps.
            GetComponent<Renderer>().sharedMaterial.SetTexture ("_BumpMap1", normalMaps[basePhase]);
            GetComponent<Renderer>().sharedMaterial.SetTexture ("_BumpMap2", normalMaps[nextPhase]);
        }
    }
}
