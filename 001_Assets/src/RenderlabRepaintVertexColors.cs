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
        var newColors = new Color[0]; //blank color array
    
        if (gameObject.GetComponent(typeof(MeshFilter))){
            newColors = new Color[((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.vertices.Length]; //resize color array to match new vert count
            for(int i = 0; i < newColors.Length; i++){
                newColors[i] = newColor;
            }
            ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh.colors = newColors;
        }
        
        if (!onlyThisMesh){
            MeshFilter[] childMeshFilts = (MeshFilter[])GetComponentsInChildren(typeof(MeshFilter));
            for (int i = 0; i < childMeshFilts.Length; i++){
                newColors = new Color[childMeshFilts[i].mesh.vertices.Length]; //resize color array to match new vert count
                for (int v = 0; v < newColors.Length; v++){
                    newColors[v] = newColor;
                }
                childMeshFilts[i].mesh.colors = newColors;
            }
        }
        
        if (gameObject.GetComponent(typeof(SkinnedMeshRenderer))){
            newColors = new Color[((SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer))).sharedMesh.vertices.Length]; //resize color array to match new vert count
            for(int i = 0; i < newColors.Length; i++){
                newColors[i] = newColor;
            }
            ((SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer))).sharedMesh.colors = newColors;
        }
        
        if (!onlyThisMesh){
            SkinnedMeshRenderer[] childSkinnedRenders = (SkinnedMeshRenderer[])GetComponentsInChildren(typeof(SkinnedMeshRenderer));
            for (int i = 0; i < childSkinnedRenders.Length; i++){
                newColors = new Color[childSkinnedRenders[i].sharedMesh.vertices.Length]; //resize color array to match new vert count
                for (int v = 0; v < newColors.Length; v++){
                    newColors[v] = newColor;
                }
                childSkinnedRenders[i].sharedMesh.colors = newColors;
            }
        }
    }
}
