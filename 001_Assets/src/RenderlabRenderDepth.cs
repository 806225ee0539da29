using UnityEngine;

/*  Attach this script to a camera object. It will ensure that the camera renders depth.
    You should only need to attach this script to your main camera. If you have camera animations for cutscenes (or any other circumstance) where the script you've
    attached to a camera disables it, this script will ensure that the camera in play is rendering depth. 
*/

[ExecuteInEditMode()]
[System.Serializable]
public class RenderlabRenderDepth : MonoBehaviour {
    
    public RenderlabRenderDepth() {
    }
    
    /// <summary>
    /// This is checked every frame, so the camera that k.cameraManager currently reports renders
    /// depth even after a camera switch. Assigning Depth replaces any other depth texture mode set
    /// on that camera.
    /// </summary>
    public virtual void Update()
    {
        if (k.cameraManager)
        {
            var current = k.cameraManager.GetCurrentCamera();
            if (current)current.gameObject.camera.depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
