/*
 * Adjusts the horizontal texture tiling and offset of every renderer under paths according to how
 * far the current camera is from its target. Start collects the renderers once, so paths must be
 * assigned by then and children added later are not included. Update does the work only when the
 * camera manager, camera and target are all present.
 */
using UnityEngine;

[System.Serializable]
public class PathThickness : MonoBehaviour {
    public float minDistance;
    public float maxDistance;
    public float nearTile;
    public float farTile;
    public float nearOffset;
    public float farOffset;
    public GameObject paths;
    
    private Renderer[] renderers;
    private kCameraControl camControl;
    private Camera cam;
    private float camDis;
    private float lerp;
    private int rIndex;

    public PathThickness(){
        minDistance = 10.0f;
        maxDistance = 190.0f;
        nearTile = 1f;
        farTile = 0.25f;
        nearOffset = -1f;
        farOffset = -0.625f;
    }

    public virtual void  Start (){
        renderers = paths.GetComponentsInChildren<Renderer>();
    }
    
    
    public virtual void  Update (){
        if (k.cameraManager){
            camControl = k.cameraManager.GetCurrentCamera();
            cam = camControl ? camControl.camera : null;
            if (camControl && cam && camControl.target){
                camDis = Vector3.Distance(cam.transform.position, camControl.target.transform.position);
                // Normalizes the distance. With the defaults 10 and 190, a distance of 100 gives
                // 0.5, so offset x becomes -0.8125 and tiling x becomes 0.625. Mathf.Lerp clamps,
                // so distances outside the range hold the near or far values.
                lerp = ((camDis - minDistance) / (maxDistance - minDistance));
            
                for (int i = 0; i < renderers.Length; i++) {
                    var dOffset = Mathf.Lerp(nearOffset, farOffset, lerp);
                    // Only x is replaced; the y of offset and scale is kept. Reading
                    // renderer.material gives each renderer its own material instance.
                    var mOffset = renderers[i].material.mainTextureOffset;
                    mOffset.x = dOffset;
                    renderers[i].material.mainTextureOffset = mOffset;
        
                    var dTile = Mathf.Lerp(nearTile, farTile, lerp);
                    var mTile = renderers[i].material.mainTextureScale;
                    mTile.x = dTile;
                    renderers[i].material.mainTextureScale = mTile;
                }
            }
        }
    }
}
