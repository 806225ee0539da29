/*
 * Drives material properties from thirty-two Vector4 values. UpdateMaterialPropertyArray copies
 * the per-slot fields AniMatCurve00 to AniMatCurve31 into AniMatCurveArray. UpdatePropertyValues
 * then walks the MaterialPropertyControlItem list, and each item takes one slot by curveID and
 * writes it into a named property of one of the renderer's materials. Every Update runs both steps
 * in that order. OnDrawGizmos also runs both while the component is enabled, so drawing the scene
 * view in the editor refreshes the materials too. Awake and OnEnable only refresh the array.
 */
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class MaterialPropertyControlItem {
    public int curveID;
    public int materialID;
    public string AniMatCurveComment;
    public string materialPropertyName;
    /// <summary>
    /// UpdatePropertyValues skips items whose flag is false.
    /// </summary>
    public bool AniMatCurveEnabled;
    public string materialPropertyType;
    public int materialPropertyPropActiveItem;
    public int materialPropertyTypeActiveItem;
    
    /// <summary>
    /// New items start enabled with empty strings, so an item takes effect as soon as its property
    /// name and indices are set.
    /// </summary>
    public MaterialPropertyControlItem(){
        AniMatCurveComment = string.Empty;
        materialPropertyName = string.Empty;
        AniMatCurveEnabled = true;
        materialPropertyType = string.Empty;
    }
}

[System.Serializable]
public class AniMat : MonoBehaviour {

    public Vector4 AniMatCurve00;
    public Vector4 AniMatCurve01;
    public Vector4 AniMatCurve02;
    public Vector4 AniMatCurve03;
    public Vector4 AniMatCurve04;
    public Vector4 AniMatCurve05;
    public Vector4 AniMatCurve06;
    public Vector4 AniMatCurve07;
    public Vector4 AniMatCurve08;
    public Vector4 AniMatCurve09;
    public Vector4 AniMatCurve10;
    public Vector4 AniMatCurve11;
    public Vector4 AniMatCurve12;
    public Vector4 AniMatCurve13;
    public Vector4 AniMatCurve14;
    public Vector4 AniMatCurve15;
    public Vector4 AniMatCurve16;
    public Vector4 AniMatCurve17;
    public Vector4 AniMatCurve18;
    public Vector4 AniMatCurve19;
    public Vector4 AniMatCurve20;
    public Vector4 AniMatCurve21;
    public Vector4 AniMatCurve22;
    public Vector4 AniMatCurve23;
    public Vector4 AniMatCurve24;
    public Vector4 AniMatCurve25;
    public Vector4 AniMatCurve26;
    public Vector4 AniMatCurve27;
    public Vector4 AniMatCurve28;
    public Vector4 AniMatCurve29;
    public Vector4 AniMatCurve30;
    public Vector4 AniMatCurve31;
    
    /// <summary>
    /// Indexed by curveID. UpdateMaterialPropertyArray writes indices 0 to 31, so the array must
    /// keep at least 32 entries.
    /// </summary>
    public Vector4[] AniMatCurveArray =  new Vector4[32];
    
    
    public int AniMatCurveCount = 32;
    
    
    /// <summary>
    /// Starts empty, so nothing is written to materials until items are added.
    /// </summary>
    public MaterialPropertyControlItem[] AniMatCurveControlItems = new MaterialPropertyControlItem[0];
    
    
    public virtual void  Awake (){
        UpdateMaterialPropertyArray();
    }

    public virtual void  OnEnable (){
        UpdateMaterialPropertyArray();
    }

    /// <summary>
    /// The array is refreshed before it is applied, so materials get this frame's field values.
    /// </summary>
    public virtual void  Update (){
        UpdateMaterialPropertyArray();
        UpdatePropertyValues();
    }

    /// <summary>
    /// Runs in the editor whenever gizmos are drawn. The enabled check stops a disabled component
    /// from changing materials there.
    /// </summary>
    public virtual void  OnDrawGizmos (){
        if (enabled == true){
            UpdateMaterialPropertyArray();
            UpdatePropertyValues();
        }
    }

    public virtual void  UpdatePropertyValues (){
        // Renderer.materials returns this renderer's own material instances. Each item's
        // materialID must be a valid index into this array.
        var materialsToUpdate = gameObject.GetComponent<Renderer>().materials;
        var materialPropertyColor = default(Color);
        
        for (var i = 0; i < AniMatCurveControlItems.Length; i++) {
            if (AniMatCurveControlItems[i].AniMatCurveEnabled){
                var controlItemCurveID = AniMatCurveControlItems[i].curveID;
                var controlItemTypeActiveItem = AniMatCurveControlItems[i].materialPropertyTypeActiveItem;
                // Mode 0 writes the whole Vector4 as RGBA, x to r through w to a.
                if (controlItemTypeActiveItem == 0){
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetColor(AniMatCurveControlItems[i].materialPropertyName, new Color(AniMatCurveArray[controlItemCurveID].x,AniMatCurveArray[controlItemCurveID].y,AniMatCurveArray[controlItemCurveID].z,AniMatCurveArray[controlItemCurveID].w));
                }else if (controlItemTypeActiveItem == 1){
                    // Mode 1 replaces RGB from x, y, z and keeps the material's current alpha. For
                    // example, slot (0.5, 0.2, 1, 0.3) over a color with alpha 0.8 gives (0.5,
                    // 0.2, 1, 0.8).
                    materialPropertyColor = materialsToUpdate[AniMatCurveControlItems[i].materialID].GetColor(AniMatCurveControlItems[i].materialPropertyName);
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetColor(AniMatCurveControlItems[i].materialPropertyName, new Color(AniMatCurveArray[controlItemCurveID].x,AniMatCurveArray[controlItemCurveID].y,AniMatCurveArray[controlItemCurveID].z,materialPropertyColor.a));
                }else if (controlItemTypeActiveItem == 2){
                    // Mode 2 is the reverse: only alpha comes from w, and RGB is read back from
                    // the material.
                    materialPropertyColor = materialsToUpdate[AniMatCurveControlItems[i].materialID].GetColor(AniMatCurveControlItems[i].materialPropertyName);
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetColor(AniMatCurveControlItems[i].materialPropertyName, new Color(materialPropertyColor.r,materialPropertyColor.g,materialPropertyColor.b,AniMatCurveArray[controlItemCurveID].w));
                }else if (controlItemTypeActiveItem == 3){
                    // Mode 3 treats the Vector4 as tiling in x, y and offset in z, w. Modes 4 and
                    // 5 each write only one of those halves.
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetTextureScale(AniMatCurveControlItems[i].materialPropertyName, new Vector2(AniMatCurveArray[controlItemCurveID].x,AniMatCurveArray[controlItemCurveID].y));
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetTextureOffset(AniMatCurveControlItems[i].materialPropertyName, new Vector2(AniMatCurveArray[controlItemCurveID].z,AniMatCurveArray[controlItemCurveID].w));
                }else if (controlItemTypeActiveItem == 4){
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetTextureScale(AniMatCurveControlItems[i].materialPropertyName, new Vector2(AniMatCurveArray[controlItemCurveID].x,AniMatCurveArray[controlItemCurveID].y));
                }else if (controlItemTypeActiveItem == 5){
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetTextureOffset(AniMatCurveControlItems[i].materialPropertyName, new Vector2(AniMatCurveArray[controlItemCurveID].z,AniMatCurveArray[controlItemCurveID].w));
                }else if (controlItemTypeActiveItem == 6){
                    // Mode 6 writes x as a float. A type value outside 0 to 6 leaves the material
                    // untouched.
                    materialsToUpdate[AniMatCurveControlItems[i].materialID].SetFloat(AniMatCurveControlItems[i].materialPropertyName, AniMatCurveArray[controlItemCurveID].x);
                }
            }
        }
    }

    /// <summary>
    /// Copies each field into the array slot with the same number, which lets a control item
    /// address a field by curveID.
    /// </summary>
    public virtual void  UpdateMaterialPropertyArray (){
        AniMatCurveArray[0] = AniMatCurve00;
        AniMatCurveArray[1] = AniMatCurve01;
        AniMatCurveArray[2] = AniMatCurve02;
        AniMatCurveArray[3] = AniMatCurve03;
        AniMatCurveArray[4] = AniMatCurve04;
        AniMatCurveArray[5] = AniMatCurve05;
        AniMatCurveArray[6] = AniMatCurve06;
        AniMatCurveArray[7] = AniMatCurve07;
        AniMatCurveArray[8] = AniMatCurve08;
        AniMatCurveArray[9] = AniMatCurve09;
        AniMatCurveArray[10] = AniMatCurve10;
        AniMatCurveArray[11] = AniMatCurve11;
        AniMatCurveArray[12] = AniMatCurve12;
        AniMatCurveArray[13] = AniMatCurve13;
        AniMatCurveArray[14] = AniMatCurve14;
        AniMatCurveArray[15] = AniMatCurve15;
        AniMatCurveArray[16] = AniMatCurve16;
        AniMatCurveArray[17] = AniMatCurve17;
        AniMatCurveArray[18] = AniMatCurve18;
        AniMatCurveArray[19] = AniMatCurve19;
        AniMatCurveArray[20] = AniMatCurve20;
        AniMatCurveArray[21] = AniMatCurve21;
        AniMatCurveArray[22] = AniMatCurve22;
        AniMatCurveArray[23] = AniMatCurve23;
        AniMatCurveArray[24] = AniMatCurve24;
        AniMatCurveArray[25] = AniMatCurve25;
        AniMatCurveArray[26] = AniMatCurve26;
        AniMatCurveArray[27] = AniMatCurve27;
        AniMatCurveArray[28] = AniMatCurve28;
        AniMatCurveArray[29] = AniMatCurve29;
        AniMatCurveArray[30] = AniMatCurve30;
        AniMatCurveArray[31] = AniMatCurve31;
    }

    /// <summary>
    /// Rebuilds the list without the item at index i and keeps the others in order. For example,
    /// four items with i = 1 leave items 0, 2 and 3. An i outside the range removes nothing, and
    /// the result is always a new array.
    /// </summary>
    public virtual void  RemoveItemFromList ( int i  ){
        var tempMatCurveArray = new MaterialPropertyControlItem[0];
        for (var j = 0; j < AniMatCurveControlItems.Length; j++) {
            if (j != i){
                tempMatCurveArray = tempMatCurveArray.Concat(new MaterialPropertyControlItem[]{ AniMatCurveControlItems[j] }).ToArray();
            }
        }
        AniMatCurveControlItems = tempMatCurveArray;
    }
}
