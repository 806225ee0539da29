using System.Collections;
using System.Collections.Generic;

// The download manager's members on the k-component base.
public partial class kAsset {
	public virtual void SetCacheMaintenanceNeeded(bool b) {}
	public virtual string GetDownloadDirectory() { return string.Empty; }
	public virtual void RequestNewMwId() {}
	public virtual IEnumerator GetNewMwId() { yield break; }
	public virtual Dictionary<string, string> GetRequestHeader(string _mwid) { return new Dictionary<string, string>(); }
	public virtual string AssembleUserAgent(string _mwid, string customUserAgentInfo) { return string.Empty; }
	public virtual bool UseProxy() { return false; }
	public virtual bool UseProxy(string _url) { return false; }
	public virtual System.Net.IWebProxy GetProxy() { return null; }
	public virtual void SetProxySettings(string _server, string _username, string _password) {}
	public virtual DownloadStruct CreateDownload(string _url) { return null; }
	public virtual DownloadStruct CreateDownload(string _url, string[] _downloadsToWait) { return null; }
	public virtual DownloadStruct CreateDownload(string _url, bool _useExisting) { return null; }
	public virtual DownloadStruct CreateDownload(string _url, bool _useExisting, string[] _downloadsToWait) { return null; }
	public virtual DownloadStruct CreateDownload(string _url, bool _useExisting, DownloadMethod _method) { return null; }
	public virtual DownloadStruct CreateDownload(string _url, bool _useExisting, string[] _downloadsToWait, DownloadMethod _method) { return null; }
	public virtual DownloadStruct CreateDownload(string _url, int _version, int _crc) { return null; }
	public virtual DownloadStruct CreateDownload(string _url, int _version, int _crc, string[] _downloadsToWait) { return null; }
	public virtual string RemoveDoubleSlashInUrl(string _url) { return _url; }
	public virtual void AddDownload(DownloadStruct _download) {}
	public virtual void RemoveDownload(DownloadStruct _download) {}
	public virtual void ClearDownloads() {}
	public virtual void DeleteDownloadedFiles() {}
	public virtual void SetSecureProtocolForcing(bool _state) {}
	public virtual void SetCdnUrl(string _cdnUrl) {}
	public virtual string GetCdnUrl() { return string.Empty; }
	public virtual void SetCdnEnabled(bool _enabled) {}
	public virtual bool IsApiCall(string _url) { return false; }
	public virtual string RedirectToCdnIfPossible(string _url) { return _url; }
}
