// The tool bar (k.toolBar): the scene's title, from the language data.
public class kToolBar : kAsset {
	public virtual string GetTitleRawText() {
		return kJson.JsonToString(kJson.JsonGetData(kData.language.dbinit, "title"));
	}
}
