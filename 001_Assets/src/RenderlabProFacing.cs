/*
 * Turns this object, or each object holding a renderer under it (this one included), toward a
 * camera position. In play, Update uses the camera from k.cameraManager.GetCurrentCamera(). In the
 * editor, OnDrawGizmos uses Camera.current and first refreshes the renderer list, because Awake
 * builds that list only once.
 */
using UnityEngine;

[AddComponentMenu("Renderlab/Pro Facing")]
[System.Serializable]
public class RenderlabProFacing : MonoBehaviour {
    private Renderer[] renderers;
    public bool enableFacing;
    public bool faceChildren;
    public Vector3 axisModifier;
    public bool lockXAxis;
    public bool lockYAxis;
    public bool lockZAxis;
    
    public RenderlabProFacing(){
        enableFacing = true;
        faceChildren = true;
        axisModifier = new Vector3(90,180,90);
    }
    
    
    public virtual void  Awake (){
        renderers = GetComponentsInChildren<Renderer>();
    }
    
    
    public virtual void  OnDrawGizmos (){
        renderers = GetComponentsInChildren<Renderer>();
        var cam = Camera.current;
        if (cam && enableFacing)DoFacing(cam.transform.position);
    }
    
    
    public virtual void  Update (){
        var currentCam = k.cameraManager ? k.cameraManager.GetCurrentCamera() : null;
        if (currentCam && enableFacing)DoFacing(currentCam.transform.position);
    }
    
    private void  DoFacing ( Vector3 lookAtTarget  ){
        if (faceChildren){
            for (var i = 0; i < renderers.Length; i++) {
                FaceObject(lookAtTarget, renderers[i].transform);
            }
        }else{
            FaceObject(lookAtTarget, transform);
        }
    }

    public virtual void  FaceObject ( Vector3 lookAtTarget , Transform transform ){
        // Locking an axis copies the object's own coordinate into the target, so the look
        // direction has no component along that axis. For example, lockYAxis keeps the target at
        // the object's height, so LookAt turns the object without pitching it.
        if (lockXAxis)lookAtTarget.x = transform.position.x;
        if (lockYAxis)lookAtTarget.y = transform.position.y;
        if (lockZAxis)lookAtTarget.z = transform.position.z;
        transform.LookAt(lookAtTarget);
        // After LookAt points +Z at the target, the result is turned further by axisModifier
        // degrees in local Euler angles (default 90, 180, 90).
        transform.localEulerAngles += axisModifier;
    }
}
