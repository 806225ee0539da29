using System;
using UnityEngine;

[Serializable]
public class SkinStruct {
	public string prefix = string.Empty;
	public Font fontRegular;
}

// The skin service (k.skinManager): the current skin's GUI skin and its assets, from the Resources' skin folder.
public partial class kSkinManager : kAsset {
	public static SkinStruct skin = new SkinStruct();
	GUISkin guiSkin;

	public override void Initialize() {
		guiSkin = LoadAsset(skin.prefix + "GUISkin", typeof(GUISkin)) as GUISkin;
		skin.fontRegular = LoadAsset(skin.prefix + "Font Regular", typeof(Font)) as Font;
		initialized = true;
	}

	public virtual bool IsInitialized() {
		return initialized;
	}

	public virtual GUISkin GetCurrentGUISkin() {
		return guiSkin;
	}

	public virtual UnityEngine.Object LoadAsset(string name, Type type) {
		return Resources.Load(kConstants.SKIN_FOLDER + name, type);
	}
}
