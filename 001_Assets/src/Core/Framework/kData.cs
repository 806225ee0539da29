using System;
using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;

// One language's data of the scene: its texts (dbinit, service), the data XML and its flags.
[Serializable]
public class kLanguageData {
	public string id = string.Empty;
	public JsonData dbinit;
	public JsonData service;
	public XMLNode dataXML;
	public kLanguageFlags flags = new kLanguageFlags();
}

[Serializable]
public class kLanguageFlags {
	public Texture2D small;
	public Texture2D large;
}

// The scene's data, loaded by the service from the data folder (or base URL): static for the scene, the component as k.data.
public partial class kData : MonoBehaviour {
	public static string sceneId = string.Empty;
	public static JsonData dbinit;
	public static JsonData service;
	public static kLanguageData language = new kLanguageData();
	public static kLanguageData secondaryLanguage = new kLanguageData();

	// The languages shown; when not set, dbinit's "language" and "secondaryLanguage" (the primary one by default).
	public string languageId = string.Empty;
	public string secondaryLanguageId = string.Empty;
	[NonSerialized]
	public string error;

	public virtual bool IsRightToLeft() {
		return Array.IndexOf(kConstants.RTL_LANGUAGES, languageId) >= 0;
	}

	public virtual IEnumerator Load(string folder) {
		error = null;
		string url = folder.Contains("://") ? folder.TrimEnd('/') : "file://" + Path.GetFullPath(folder);
		object[] result = new object[1];
		yield return StartCoroutine(LoadFile(url, kConstants.DATA_DBINIT_FILE, result));
		if (error != null) yield break;
		dbinit = (JsonData)result[0];
		yield return StartCoroutine(LoadFile(url, kConstants.DATA_SERVICE_FILE, result));
		if (error != null) yield break;
		service = (JsonData)result[0];
		sceneId = kJson.JsonToString(kJson.JsonGetData(dbinit, "sceneId"));
		if (kUtils.StringEmpty(languageId)) {
			if (!kJson.JsonContainsKey(dbinit, "language")) {
				Fail(kLogMessages.ERR_DATA_MISSINGKEY_DBINIT + "language");
				yield break;
			}
			languageId = kJson.JsonToString(dbinit["language"]);
		}
		if (kUtils.StringEmpty(secondaryLanguageId))
			secondaryLanguageId = kJson.JsonContainsKey(dbinit, "secondaryLanguage") ? kJson.JsonToString(dbinit["secondaryLanguage"]) : languageId;
		kGlobals.languageId = languageId;
		kLanguageData primary = new kLanguageData();
		yield return StartCoroutine(LoadLanguage(url, languageId, primary));
		if (error != null) yield break;
		language = primary;
		secondaryLanguage = primary;
		if (secondaryLanguageId != languageId) {
			kLanguageData secondary = new kLanguageData();
			yield return StartCoroutine(LoadLanguage(url, secondaryLanguageId, secondary));
			if (error != null) yield break;
			secondaryLanguage = secondary;
		}
	}

	IEnumerator LoadLanguage(string url, string id, kLanguageData lang) {
		object[] result = new object[1];
		string[] files = { kConstants.DATA_DBINIT_FILE, kConstants.DATA_SERVICE_FILE, kConstants.DATA_XML_FILE };
		for (int i = 0; i < files.Length && error == null; i++) {
			yield return StartCoroutine(LoadFile(url, id + "/" + files[i], result));
			if (i == 0) lang.dbinit = (JsonData)result[0];
			if (i == 1) lang.service = (JsonData)result[0];
			if (i == 2) lang.dataXML = (XMLNode)result[0];
		}
		lang.id = id;
		lang.flags.small = (Texture2D)Resources.Load(kConstants.FLAGS_FOLDER + id + kConstants.FLAG_SMALL, typeof(Texture2D));
		lang.flags.large = (Texture2D)Resources.Load(kConstants.FLAGS_FOLDER + id + kConstants.FLAG_LARGE, typeof(Texture2D));
	}

	// Downloads one data file and parses it (JSON, or XML for .xml files) into result[0].
	IEnumerator LoadFile(string url, string file, object[] result) {
		result[0] = null;
		WWW www = new WWW(url + "/" + file);
		yield return www;
		if (!kUtils.StringEmpty(www.error)) {
			Fail(kLogMessages.ERR_DATA_LOAD_FAILED + file + " (" + www.error + ")");
			www.Dispose();
			yield break;
		}
		try {
			if (file.EndsWith(".xml")) result[0] = XMLNode.Parse(www.text);
			else result[0] = JsonMapper.ToObject(kJson.CleanJsonDataString(www.text));
		}
		catch (Exception e) {
			Fail(kLogMessages.ERR_DATA_PARSE_FAILED + file + " (" + e.Message + ")");
		}
		www.Dispose();
	}

	void Fail(string message) {
		error = message;
		UnityEngine.Debug.LogError(message, this);
	}
}
