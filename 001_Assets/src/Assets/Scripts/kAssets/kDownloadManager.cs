/*
 * Builds and tracks download requests for the player. CreateDownload normalises a URL by adding a
 * protocol, forcing http behind a proxy or https otherwise, and collapsing doubled slashes, then
 * returns either a matching live entry from downloads or a new DownloadStruct for callers to
 * register with AddDownload. Update polls registered UnityWWW downloads each frame, and
 * ClearDownloads and RemoveDownload prune the list. Request headers, the user agent, proxy objects
 * and CDN rewriting of non-API URLs share this instance's state.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using LitJson;
[System.Serializable]
[AddComponentMenu("Teltatix Assets NG/Utils/DownloadManager")]
public class kDownloadManager : kAsset {
	/// <summary>
	/// Only AddDownload, RemoveDownload and ClearDownloads change this, each by building a new
	/// array.
	/// </summary>
	public DownloadStruct[] downloads;
	public bool useProxy;
	public EditorProxySettingsStruct editorProxySettings;
	/// <summary>
	/// With useCdn on, RedirectToCdnIfPossible swaps the base domain in non-API URLs for cdnUrl,
	/// which SetCdnUrl stores without leading or trailing slashes.
	/// </summary>
	private bool useCdn;
	private string cdnUrl;
	private string downloadDirectory;
	private System.Net.ICredentials credentials;
	private System.Net.WebProxy proxy;
	/// <summary>
	/// True from the constructor; while the proxy is off, CreateDownload upgrades URLs to the
	/// secure protocol.
	/// </summary>
	private bool forceSecureProtocol;
	private bool cacheMaintenanceNeeded;
	public kDownloadManager() {
		downloads = new DownloadStruct[0];
		editorProxySettings = new EditorProxySettingsStruct();
		cdnUrl = String.Empty;
		downloadDirectory = String.Empty;
		forceSecureProtocol = true;
		cacheMaintenanceNeeded = true;
	}
	public override void SetCacheMaintenanceNeeded(bool b) {
		cacheMaintenanceNeeded = b;
	}
	public override void Start() {
		// Set only here, so GetDownloadDirectory returns an empty string until Start has run.
		downloadDirectory = Application.persistentDataPath + "/TempDownloadFiles/";
		// Editor proxy settings apply only when a server is given.
		if (!kUtils.StringEmpty(editorProxySettings.server)) SetProxySettings(editorProxySettings.server, editorProxySettings.username, editorProxySettings.password);
	}
	public override void Update() {
		foreach (DownloadStruct download in downloads) {
			if (download.GetDownloadMethod() == DownloadMethod.UnityWWW) download.UpdateFromWWW();
		}
	}
	public override string GetDownloadDirectory() {
		return downloadDirectory;
	}
    public override void RequestNewMwId() {
        StartCoroutine(GetNewMwId());
    }
    /// <summary>
    /// Coroutine that stores a new id on the render player only when the JSON reply holds an mwid
    /// key. The download is read-only so ClearDownloads keeps it.
    /// </summary>
    public override IEnumerator GetNewMwId() {
        string _mwid = String.Empty;
		DownloadStruct mwidwww = CreateDownload(RenderPlayer.renderPlayer.GetBaseUrl() + kConstants.GALVODEX_MWID_REQUEST_API_URL);
		mwidwww.SetReadOnly(true);
		yield return StartCoroutine(mwidwww.WaitForDownload());
		JsonData mwidJson = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(mwidwww.text));
		if (kJson.JsonContainsKey(mwidJson, "mwid")) {
			_mwid = kJson.JsonToString(mwidJson["mwid"]);
			RenderPlayer.renderPlayer.SetMwId(_mwid);
        } else {
            Debug.Log("Nem kaptunk új ID-t");
        }
    }
    public override Dictionary<string, string> GetRequestHeader(string _mwid) {
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("User-Agent", AssembleUserAgent(_mwid, "UnityPlayer"));
		headers.Add("Accept", "*/*");
		// An empty id still yields the User-Agent and Accept headers.
		if (!String.IsNullOrEmpty(_mwid)) {
			headers.Add("mwid", _mwid);
		}
		return headers;
	}
	/// <summary>
	/// With prefix 1, version 4, build 20, info UnityPlayer and device model DeviceX this returns
	/// M3D_ANDROID/1.4.20 (UnityPlayer DeviceX).
	/// </summary>
	public override string AssembleUserAgent(string _mwid, string customUserAgentInfo) {
		string platformSpec = String.Empty;
		platformSpec = "M3D_ANDROID";
		string versionNumber = String.Empty;
		versionNumber = RenderPlayer.renderPlayer.versionNumberPrefix + "." + RenderPlayer.renderPlayer.versionNumber + "." + RenderPlayer.renderPlayer.buildNumber;
		string client = customUserAgentInfo + " " + SystemInfo.deviceModel;
		return platformSpec + "/" + versionNumber + " (" + client + ")";
	}
	public override bool UseProxy() {
        return useProxy;
    }


	/// <summary>
	/// Local addresses containing localhost: skip the proxy; a null URL counts as proxied.
	/// </summary>
	public override bool UseProxy(string _url) {
		return useProxy && (_url == null || _url != null && _url.IndexOf("localhost:") < 0);
	}

	public override System.Net.IWebProxy GetProxy() {
		return proxy;
	}
	public override void SetProxySettings(string _server, string _username, string _password) {
		Debug.Log(_server + " " + _username);
		// The true argument bypasses the proxy for local addresses; credentials are attached when
		// either username or password is set.
		if (kUtils.StringEmpty(_username) && kUtils.StringEmpty(_password)) proxy = new System.Net.WebProxy(_server, true);
		else {
			credentials = new System.Net.NetworkCredential( _username, _password );
			proxy = new System.Net.WebProxy(_server, true, null, credentials);
		}
		// Once on, CreateDownload rewrites URLs to the non-secure protocol.
		useProxy = true;
		UnityEngine.Debug.Log(">>> Using proxy...");
	}
	public override DownloadStruct CreateDownload(string _url) {return CreateDownload(_url, true);}
	public override DownloadStruct CreateDownload(string _url, string[] _downloadsToWait) {return CreateDownload(_url, true, _downloadsToWait);}
	public override DownloadStruct CreateDownload(string _url, bool _useExisting) {return CreateDownload(_url, _useExisting, new string[0]);}
	public override DownloadStruct CreateDownload(string _url, bool _useExisting, string[] _downloadsToWait) {return CreateDownload(_url, _useExisting, _downloadsToWait, DownloadMethod.UnityWWW);}
	public override DownloadStruct CreateDownload(string _url, bool _useExisting, DownloadMethod _method) {return CreateDownload(_url, _useExisting, new string[0], _method);}
	/// <summary>
	/// With the proxy off, UseProxy(_url) is false, so forceSecureProtocol alone decides the https
	/// upgrade; protocolSwitch records whether the URL changed and is handed to the new download.
	/// </summary>
	public override DownloadStruct CreateDownload(string _url, bool _useExisting, string[] _downloadsToWait, DownloadMethod _method) {
		DownloadStruct d;
        bool protocolSwitch = false;
		_url = kUtils.AddHttpProtocol(_url);
        if (UseProxy()) _url = kUtils.ForceNonSecureProtocol(_url);
        else if (forceSecureProtocol && !UseProxy(_url)) {
            if(!kUtils.StringsEqual(_url, kUtils.ForceSecureProtocol(_url))) protocolSwitch = true;
            _url = kUtils.ForceSecureProtocol(_url);
        }
		_url = RemoveDoubleSlashInUrl(_url);
		
		// Reuse needs the same normalised URL, no abort and no error. A new download is returned
		// unregistered, so Update polls it only after AddDownload.
		if (_useExisting) {
			for (int a = 0; a < downloads.Length; a++) {
				if (downloads[a].url == _url && !downloads[a].GetIsAborted() && String.IsNullOrEmpty(downloads[a].error)) {
					return downloads[a];
				} 
			}
		}
        d = new DownloadStruct(_url, _downloadsToWait, _method);
        d.SetForceSecureProtocol(protocolSwitch);
		return d;
	}
	public override DownloadStruct CreateDownload(string _url, int _version, int _crc) {return CreateDownload(_url, _version, _crc, new string[0]);}
	/// <summary>
	/// Same normalisation as the other overload, but a matching live download is always reused; the
	/// version and CRC only reach a new entry.
	/// </summary>
	public override DownloadStruct CreateDownload(string _url, int _version, int _crc, string[] _downloadsToWait) {
		DownloadStruct d;
        bool protocolSwitch = false;
		_url = kUtils.AddHttpProtocol(_url);
        if (UseProxy()) _url = kUtils.ForceNonSecureProtocol(_url);
        else if (forceSecureProtocol && !UseProxy(_url)) {
            if(!kUtils.StringsEqual(_url, kUtils.ForceSecureProtocol(_url))) protocolSwitch = true;
            _url = kUtils.ForceSecureProtocol(_url);
        }
		_url = RemoveDoubleSlashInUrl(_url);

		for (int a = 0; a < downloads.Length; a++) {
			if (downloads[a].url == _url && !downloads[a].GetIsAborted() && String.IsNullOrEmpty(downloads[a].error)) return downloads[a];
		}
        d = new DownloadStruct(_url, _version, _crc, _downloadsToWait);
        d.SetForceSecureProtocol(protocolSwitch);
		return d;
	}
	public override string RemoveDoubleSlashInUrl(string _url) {
		_url = _url.Replace("://", ":::");
		_url = _url.Replace("//", "/");
		_url = _url.Replace(":::", "://");
		return _url;
	}
	public override void AddDownload(DownloadStruct _download) {
		bool downloadExists = false;
		foreach (DownloadStruct download in downloads) {
			if (download == _download) downloadExists = true;
		}
		// Entries already present by == are not added twice.
		if (!downloadExists) downloads = downloads.Concat(new DownloadStruct[] { _download }).ToArray();
	}
	public override void RemoveDownload(DownloadStruct _download) {
		DownloadStruct[] newDownloads = new DownloadStruct[0];
		for (int a = 0; a < downloads.Length; a++) {
			if (downloads[a] != _download) newDownloads = newDownloads.Concat(new DownloadStruct[] { downloads[a] }).ToArray();
		}
		downloads = newDownloads;
	}
	public override void ClearDownloads() {
		DownloadStruct[] newDownloads = new DownloadStruct[0];
		for (int a = 0; a < downloads.Length; a++) {
            if(downloads[a].IsReadOnly()) {
                newDownloads = newDownloads.Concat(new DownloadStruct[] { downloads[a] }).ToArray();
            }
		}
		downloads = newDownloads;
		Resources.UnloadUnusedAssets();
	}
    public override void DeleteDownloadedFiles() {
        if (Directory.Exists(downloadDirectory)) {
            // Only top-level files are deleted; subfolders stay.
            string[] filesToDelete = Directory.GetFiles(downloadDirectory);
            foreach (string file in filesToDelete) {
                if (File.Exists(file)) File.Delete(file);
            }
        }
    }
	public override void SetSecureProtocolForcing(bool _state){
        forceSecureProtocol = _state;
	}
	public override void SetCdnUrl(string _cdnUrl) {
		// Trimming lets host/ and host give the same cdnUrl, matching the trimmed base domain in
		// RedirectToCdnIfPossible.
		cdnUrl = _cdnUrl.Trim(new char[] { '/', '\\' });
	}
	public override string GetCdnUrl() {
		return cdnUrl;
	}
	public override void SetCdnEnabled(bool _enabled) {
		useCdn = _enabled;
	}
	/// <summary>
	/// Substring matches, so any URL containing one of these paths stays on the original server.
	/// </summary>
	public override bool IsApiCall(string _url) {
		return (_url.Contains(kConstants.GALVODEX_SCENE_ACCESS_API_URL) ||
				_url.Contains(kConstants.GALVODEX_LOG_OPEN_EVENT_URL) ||
                _url.Contains(kConstants.GALVODEX_INIT_M3D_APP_URL) ||
                _url.Contains(kConstants.GALVODEX_DATE_TIME_API_URL) ||
                _url.Contains(kConstants.GALVODEX_AUTHORIZATION_URL) ||
                _url.Contains(kConstants.GALVODEX_USER_REGISTRATION_URL) ||
                _url.Contains(kConstants.GALVODEX_USER_LOGIN_URL) ||
                _url.Contains("lexikon.php")
                );
	}
	public override string RedirectToCdnIfPossible(string _url) {
        string url = _url;
		// Both replacements start from _url, so when the secure form of the base domain is present
		// the second result wins.
		if (!IsApiCall(_url) && useCdn) {
			string targetDomain = String.Empty;
            targetDomain = RenderPlayer.renderPlayer.GetBaseUrl();
            targetDomain = targetDomain.Trim(new char[] { '/', '\\' });
			if (_url.Contains(targetDomain)) url = _url.Replace(targetDomain, cdnUrl);
			if (_url.Contains(kUtils.ForceSecureProtocol(targetDomain))) url = _url.Replace(kUtils.ForceSecureProtocol(targetDomain), kUtils.ForceSecureProtocol(cdnUrl));
            Debug.Log("Harmadik lehetőség!");
		}
		return url;
	}
	public override void Main() {}
}
