/*
 * Scrolls texture offsets over time on this object's renderer. Each Update, ScrollTexture calls
 * DoScroll once for each ticked map: _MainTex, _BumpMap, _LightMap and _Cube. DoScroll moves the
 * offset by offset_U and offset_V per second, on the one material chosen by material_ID or on all
 * of them when all_ID is set.
 */
using UnityEngine;

[AddComponentMenu("Renderlab/TextureScroll")]
[System.Serializable]
public class RenderlabTexScroll : MonoBehaviour {
    
    public int material_ID;
    public bool all_ID;
    public bool diffuse;
    public bool normalmap;
    public bool lightmap;
    public bool cubemap;
    public float offset_U;
    public float offset_V;
    
    // use shared material (as opposed to the material instance resulting from referencing renderer.materials[])
    public bool useSharedMaterials;
    
    public RenderlabTexScroll() {
        offset_U = 0.1f;
        offset_V = 0.1f;
    }

    public virtual void Update()
    {
        ScrollTexture();
    }
    
    public virtual void ScrollTexture() {
        if (diffuse)
            DoScroll("_MainTex");
        
        if (normalmap)
            DoScroll("_BumpMap");
            
        if (lightmap)
            DoScroll("_LightMap");
            
        if (cubemap)
            DoScroll("_Cube");
    }
    
    public virtual void DoScroll(string prop) {
        Material[] mats = null;
        // Shared materials are used by every renderer that has them, so scrolling them moves those
        // renderers too. Renderer.materials gives this renderer its own instances.
        if (useSharedMaterials) mats = renderer.sharedMaterials;
        else mats = renderer.materials;
        
        // Scaling by deltaTime makes offset_U and offset_V units per second, whatever the frame
        // rate.
        var offX = Time.deltaTime * offset_U;
        var offY = Time.deltaTime * offset_V;
        Vector2 materialOffset;

        float finalX = 0f;
        float finalY = 0f;
        
        if (all_ID) {
            for (int m = 0; m < mats.Length; m++) {
                // Materials whose shader lacks the property are skipped.
                if (mats[m].HasProperty(prop)) {
                    materialOffset = mats[m].GetTextureOffset(prop);
                    // Subtracting the floor wraps the offset into [0, 1). For example, 0.98 plus
                    // 0.05 becomes 0.03, and -0.02 becomes 0.98.
                    finalX = (materialOffset.x + offX) - Mathf.Floor(materialOffset.x + offX);
                    finalY = (materialOffset.y + offY) - Mathf.Floor(materialOffset.y + offY);
                    mats[m].SetTextureOffset(prop, new Vector2(finalX, finalY));
                }
            }
        }else{
            // material_ID must be a valid index into mats.
            if (mats[material_ID].HasProperty(prop)) {
                materialOffset = mats[material_ID].GetTextureOffset(prop);
                finalX = (materialOffset.x + offX) - Mathf.Floor(materialOffset.x + offX);
                finalY = (materialOffset.y + offY) - Mathf.Floor(materialOffset.y + offY);
                mats[material_ID].SetTextureOffset(prop, new Vector2(finalX, finalY));
            }
        }
    }
}
