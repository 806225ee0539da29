/*
 * Blends colorA toward colorB according to how far apart transformA and transformB are. The color
 * goes to every material on this object's renderer, or on all renderers beneath it when
 * includeChildren is set. Nothing happens unless both transforms are assigned.
 */
using UnityEngine;

[System.Serializable]
public class LerpColorByObjectsDistance : MonoBehaviour {
    public float minDistance;
    public float maxDistance;
    public float currentDistance;
    public Transform transformA;
    public Transform transformB;
    public Color32 colorA;
    public Color32 colorB;
    public string colorPropertyName;
    public bool includeChildren;
    private Renderer[] renderers;
    private float dis;
    private float lerp;
    
    public LerpColorByObjectsDistance(){
        minDistance = 1f;
        maxDistance = 100.0f;
        colorA = Color.black;
        colorB = Color.white;
        colorPropertyName = "_Color";
    }
    
    /// <summary>
    /// Runs only while the object is selected in the editor and writes the distance into
    /// currentDistance. Update does not set that field.
    /// </summary>
    public virtual void  OnDrawGizmosSelected (){
        if (transformA && transformB){
            currentDistance = dis = Vector3.Distance(transformA.position, transformB.position);
        }
    }

    public virtual void  Update (){
        if (transformA && transformB){
            dis = Vector3.Distance(transformA.position, transformB.position);
            // Maps minDistance..maxDistance onto 0..1. With the defaults 1 and 100, a distance of
            // 50.5 gives 0.5. Color.Lerp clamps, so anything nearer than minDistance gives colorA
            // and anything beyond maxDistance gives colorB.
            lerp = ((dis - minDistance) / (maxDistance - minDistance));
            // Renderers are looked up again every frame, so children added later are included.
            if (includeChildren){
                renderers = GetComponentsInChildren<Renderer>();
            }else{
                renderers = new Renderer[]{GetComponent<Renderer>()};
            }
            
            for (var i = 0; i < renderers.Length; i++) {
                for (var m = 0; m < renderers[i].materials.Length; m++) {
                    renderers[i].materials[m].SetColor(colorPropertyName, Color.Lerp(colorA, colorB, lerp));
                }
            }
        }
    }
}
