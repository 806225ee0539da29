using LitJson;

// The scene's infos (k.infos): the texts of the language data's "infos", by id.
public class kInfos : kAsset {
	public virtual JsonData GetInfo(string infoId) {
		return string.IsNullOrEmpty(infoId) ? null : kJson.JsonGetData(kJson.JsonGetData(kData.language.dbinit, "infos"), infoId);
	}
}
