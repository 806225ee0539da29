/*
 * In Awake, applies sortMode to the Camera on this object. Without a camera it does nothing.
 */
using UnityEngine;

[AddComponentMenu("Renderlab/Set camera transparency sort mode")]
[System.Serializable]
public class SetCameraTransparencySortMode : MonoBehaviour {
    public TransparencySortMode sortMode;
    
    public SetCameraTransparencySortMode() {
    }
    
    public virtual void Awake() {
        if (camera) camera.transparencySortMode = sortMode; //sets the camera's transparency sort mode
    }
}
