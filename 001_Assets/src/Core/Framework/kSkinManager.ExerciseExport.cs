using UnityEngine;

// A texture of the current skin by name.
public partial class kSkinManager {
	public virtual Texture2D LoadTextureFromSkin(string name) {
		return LoadAsset(skin.prefix + name, typeof(Texture2D)) as Texture2D;
	}
}
