using System;

// A related scene the scene links to (by its scene id).
[Serializable]
public class RelatedStruct {
	public string id = string.Empty;

	public RelatedStruct() {}
	public RelatedStruct(string _id) { id = _id; }
}

// How a scene is being opened: as the player's bundle, as a related scene, the 3D menu, or from the 3D menu.
public enum SceneOpenMode { Default, Related, Menu3D, FromMenu3D }
