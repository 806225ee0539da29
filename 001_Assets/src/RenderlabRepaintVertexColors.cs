using UnityEngine;

/*  Repaints the vertex color channel on any MeshFilter and/or SkinnedMeshRenderer mesh component belonging to this game object.
        Optionally, you can repaint all meshes belonging to all child objects as well, which is useful for object-wide vertex color animations.
*/

[AddComponentMenu("Renderlab/Repaint Vertex Colors")]
[System.Serializable]
public class RenderlabRepaintVertexColors : MonoBehaviour {
    public Color32 newColor;
    public bool onlyThisMesh; //disable this to repaint all child objects' vert colors as well
    
    public RenderlabRepaintVertexColors() {
    }
    
    public virtual void Start()
    {
        DoPaint();
    }
    
    public virtual void  DoPaint() {
        var newMat = new Color[0]; //blank color array
    
        if (gameObject.GetComponent(typeof(MeshFilter))){
            newMat = new Color[((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.vertices.Length]; //resize color array to match new vert count
            for(int i = 0; i < newMat.Length; i++){
                newMat[i] = newColor;
            }
            ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.colors = newMat;
        }
        
        if (!onlyThisMesh){
            MeshFilter[] childMeshFilts = (MeshFilter[])GetComponentsInChildren(typeof(MeshFilter));
            for (int i = 0; i < childMeshFilts.Length; i++){
                newMat = new Color[childMeshFilts[i].mesh.vertices.Length]; //resize color array to match new vert count
                for (int v = 0; v < newMat.Length; v++){
                    newMat[v] = newColor;
                }
                childMeshFilts[i].mesh.colors = newMat;
            }
        }
        
        if (gameObject.GetComponent(typeof(SkinnedMeshRenderer))){
            newMat = new Color[((SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer))).sharedMesh.vertices.Length]; //resize color array to match new vert count
            for(int i = 0; i < newMat.Length; i++){
                newMat[i] = newColor;
            }
            ((SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer))).sharedMesh.colors = newMat;
        }
        
        if (!onlyThisMesh){
            SkinnedMeshRenderer[] childSkinnedRenders = (SkinnedMeshRenderer[])GetComponentsInChildren(typeof(SkinnedMeshRenderer));
            for (int i = 0; i < childSkinnedRenders.Length; i++){
                newMat = new Color[childSkinnedRenders[i].sharedMesh.vertices.Length]; //resize color array to match new vert count
                for (int v = 0; v < newMat.Length; v++){
                    newMat[v] = newColor;
                }
                childSkinnedRenders[i].sharedMesh.colors = newMat;
            }
        }
    }
}
