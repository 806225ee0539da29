using System;
using System.Security.Cryptography.X509Certificates;
using Boo.Lang;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Net;
using System.Net.Security;
using System.Text;
using UnityEngine;

/// <summary>
/// Serializable so Unity can show the public result fields in the inspector; the HideInInspector
/// fields stay public but are not shown.
/// </summary>
[System.Serializable()]
public class DownloadStruct {

	[HideInInspector()]
	public string name;
	public AssetBundle assetBundle;
	public AudioClip audioClip;
	[HideInInspector()]
    public byte[] bytes;
	/// <summary>
	/// Holds the WWW error, an exception string or "Aborted"; UpdateFromWWW treats null or empty as
	/// success.
	/// </summary>
	public string error;
	/// <summary>
	/// Set once the transfer has ended, whether it succeeded or not; WaitForDownload spins on it.
	/// </summary>
	public bool isDone;
	public System.Object movie;
	/// <summary>
	/// Runs from 0 to 1, taken from WWW or from the WebClient byte ratio, and forced to 1 on most
	/// completion paths.
	/// </summary>
	public float progress;
	[HideInInspector()]
	public string text;
	public Texture2D texture;

	public string url;
	/// <summary>
	/// The URL as passed to Initialize before CDN redirection, used by the single retry in
	/// UpdateFromWWW.
	/// </summary>
	protected string fallbackUrl;
	/// <summary>
	/// Can change after construction: using a proxy forces UnityWebClient, and a finished file
	/// download switches it to UnityWWW.
	/// </summary>
	protected DownloadMethod downloadMethod = DownloadMethod.UnityWWW;
	protected float startTime;
	protected float timeTaken;
	protected DownloadType downloadType = DownloadType.Text;
    protected kDownloadManager downloadManager;
    protected string localFilePath = string.Empty;
	protected bool readOnly;
	protected bool fileDownloaded;
	/// <summary>
	/// Marks a request that carried account parameters, so the session cookie from its response is
	/// captured even when a session postfix already exists.
	/// </summary>
	protected bool useSpecialAccount;
	protected string[] downloadsToWait = new string[0];
	protected bool forceSecureProtocol = true;
	protected bool useCache;
    /// <summary>
    /// Set before the retry so that Initialize skips the CDN redirect and a second failure is
    /// reported instead of retried again.
    /// </summary>
    protected bool isFallback;

    protected WWW www;
    protected int cacheVersion;
    protected int cacheCrc;
    protected WebClient client;
    protected bool isAborted;
	
	/// <summary>
	/// Constructors without a version and crc pass _fromCache false, so useCache stays off; the
	/// versioned ones pass true.
	/// </summary>
	public DownloadStruct( string _url ) : this( _url, DownloadMethod.UnityWWW ) {
	}

    public DownloadStruct( string _url, DownloadMethod downloadMethod ) {
        Initialize(_url, 0, 0, false, new string[0], downloadMethod);	
	}
	
	public DownloadStruct( string _url, string[] _downloadsToWait ) {
		Initialize( _url, 0, 0, false, _downloadsToWait, DownloadMethod.UnityWWW );
	}
	
	public DownloadStruct( string _url, string[] _downloadsToWait, DownloadMethod _method ) {
		Initialize( _url, 0, 0, false, _downloadsToWait, _method );
	}
	
	public DownloadStruct( string _url, int _version, int _crc ) {
        Initialize(_url, _version, _crc, true, new string[0], DownloadMethod.UnityWWW);
	}
	
	public DownloadStruct( string _url, int _version, int _crc, string[] _downloadsToWait ) {
		Initialize( _url, _version, _crc, true, _downloadsToWait, DownloadMethod.UnityWWW );
	}
	
	public DownloadStruct( string _url, int _version, int _crc, string[] _downloadsToWait, DownloadMethod downloadMethod) {
		Initialize( _url, _version, _crc, true, _downloadsToWait, downloadMethod );
	}
	
	public virtual bool GetIsAborted() {
		return this.isAborted;	
	}
	
	public virtual void SetIsAborted( bool isAborted ) {
		this.isAborted = isAborted;	
	}
	
	public virtual WWW GetWWW() {
		return this.www;	
	}
	
	public virtual void SetWWW( WWW www ) {
		this.www = www;	
	}

	public virtual DownloadType GetDownloadType() {
		return this.downloadType;
	}

	public virtual void SetDownloadType( DownloadType downloadType ) {
		this.downloadType = downloadType;
	}

	public virtual DownloadMethod GetDownloadMethod() {
		return this.downloadMethod;	
	}
	
	/// <summary>
	/// Measures Unity time elapsed since Initialize stored startTime; it runs on completion paths
	/// and on every unfinished UpdateFromWWW poll.
	/// </summary>
	public virtual void SetTime() {
		this.timeTaken = UnityEngine.Time.time - this.startTime;	
	}
	
    /// <summary>
    /// Fetched lazily from the static RenderPlayer field wherever the manager is needed and still
    /// null.
    /// </summary>
    public virtual void SetDownloadManager() {
        this.downloadManager = RenderPlayer.downloadManager;
    }

    /// <summary>
    /// Cuts everything from the first '?' so log lines carry no query, e.g. "a/b.xml?x=1" becomes
    /// "a/b.xml"; null or empty input is returned as is.
    /// </summary>
    protected static string UrlForLog( string _url ) {
        if ( string.IsNullOrEmpty(_url) ) return _url;
        int queryIndex = _url.IndexOf("?");
        return queryIndex > -1 ? _url.Substring(0, queryIndex) : _url;
    }

    public virtual void Initialize(string _url, int _version, int _crc, bool _fromCache, string[] _downloadsToWait, DownloadMethod downloadMethod)
    {
		
		// Reset here because the fallback retry calls Initialize again on the same object.
		isDone = false;

        if (downloadManager == null) SetDownloadManager();
		
		// Use cdn servers
        if (!isFallback)
        {
            // Skipped on the retry, so fallbackUrl keeps the first URL passed in.
            fallbackUrl = _url;
            _url = downloadManager.RedirectToCdnIfPossible(_url);
        }

        this.downloadMethod = downloadMethod;
		_url = _url.Replace("file://jar:", "jar:file://");
		
		// Drops any existing query and fragment, appends the account as query parameters, then
		// blanks the stored account so that only this request uses it.
		if ( RenderPlayer.renderPlayer.HasSpecialAccount() && _url.IndexOf("text2speech") == -1 ) {
			useSpecialAccount = true;
			string[] account = RenderPlayer.renderPlayer.GetSpecialAccount();
			if ( _url.IndexOf("?") > -1 ) _url = _url.Split(char.Parse("?"))[0];
			if ( _url.IndexOf("#") > -1 ) _url = _url.Split(char.Parse("#"))[0];
			_url = _url + "?loginname="+account[0]+"&password="+account[1];
			string[] tmpAccount = { string.Empty, string.Empty };
			RenderPlayer.renderPlayer.SetSpecialAccount( tmpAccount );
		} else if ( _url.IndexOf("PHPSESSID=")==-1 && _url.IndexOf("login_token=")==-1 && !IsSessionAlreadyEncoded(_url) && _url.IndexOf("text2speech") == -1 && _url.IndexOf(kConstants.PROTOCOL_FILE) == -1 && _url.IndexOf("localhost:") == -1 ) {
			if ( _url.IndexOf("?")==-1 ) _url = _url + RenderPlayer.renderPlayer.GetUrlSessionPostFix();
			else _url = _url+ RenderPlayer.renderPlayer.GetUrlSessionPostFix().Replace("?","&");
		}
		// Removes session parameters that have empty values, e.g. "?PHPSESSID=&SID=&v=1" becomes
		// "?SID=&v=1" and then "?v=1".
		_url = _url.Replace("PHPSESSID=&",string.Empty).Replace("SID=&",string.Empty).Replace("login_token=&", string.Empty);
		_url = kUtils.TrimEnd( _url, "PHPSESSID=" ); _url = kUtils.TrimEnd( _url, "SID=" ); _url = kUtils.TrimEnd( _url, "login_token=" );
		
		// Local file and localhost URLs lose their whole query.
		if ( _url.IndexOf(kConstants.PROTOCOL_FILE) > -1  || _url.IndexOf("localhost:") > -1 ) {
			if ( _url.IndexOf("?") > -1 ) _url = _url.Substring(0,_url.IndexOf("?"));
		}
		
		// The cache is used only for remote URLs created with a version and crc.
		useCache = ( _fromCache && _url.IndexOf(kConstants.PROTOCOL_FILE) == -1 && _url.IndexOf("localhost:") == -1 );
		cacheVersion = _version; cacheCrc = _crc;
		
		// The name comes from the URL without its parameters; it also names the local file and
		// selects the audio type and streaming.
		string tmpName = kUtils.ExtractFileName( kUtils.ClearUrlParameterListFromEnd(_url) );
		name = tmpName;
		// Extensions that are not listed leave downloadType unchanged, which is Text on a fresh
		// object.
		SetDownloadType( _url );
		
        if (downloadManager == null) SetDownloadManager();
        downloadManager.AddDownload(this);
		url = _url;
		string mwid = string.Empty;
		mwid = RenderPlayer.renderPlayer.GetMwId();
		string userAgentInfo = string.Empty;
		
		startTime = UnityEngine.Time.time;

        // Proxy use overrides whatever method the caller asked for.
        if (downloadManager.UseProxy(url) || downloadMethod == DownloadMethod.UnityWebClient)
        {
            this.downloadMethod = DownloadMethod.UnityWebClient;
            client = new WebClient();
            client.Encoding = System.Text.Encoding.UTF8;
			UnityEngine.Debug.Log(">>> Getting proxy: "+UrlForLog(url));
            if (downloadManager.UseProxy(_url))
            {
                client.Proxy = downloadManager.GetProxy();
                userAgentInfo = "UnityPlayer_Proxy";
                client.Headers[HttpRequestHeader.UserAgent] = downloadManager.AssembleUserAgent(mwid, userAgentInfo);
                client.Headers.Add("mwid", mwid);
            }
			// ServicePointManager's callback is static, so this assignment affects every later
			// HTTPS request in the process.
			ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
			// DownloadString blocks, and the download counts as done even when it throws; only
			// error tells failure apart.
			if ( downloadType == DownloadType.Text ) {
				try {
					text = client.DownloadString( _url );
				} catch ( System.Exception e ) {
					UnityEngine.Debug.LogError("************************** Download Exception **************************\n"+e+"\n************************************************************************");
					error = e.ToString();
				}
				isDone = true;
				SetTime();
				progress = 1f;
			} else {
				if ( !Directory.Exists(downloadManager.GetDownloadDirectory()) ) Directory.CreateDirectory(downloadManager.GetDownloadDirectory());
				try {
					localFilePath = downloadManager.GetDownloadDirectory() + tmpName;
					// Avoids overwriting an earlier file by appending "_" plus a counter from 1
					// upward before the extension, until File.Exists reports a free path.
					if ( File.Exists(localFilePath) ) {
						string pathWithoutExtension = downloadManager.GetDownloadDirectory() + kUtils.ExtractName(tmpName);
						string extension = kUtils.ExtractExtension(tmpName);
						int i = 1;
						while ( File.Exists(localFilePath) ) { localFilePath = pathWithoutExtension + "_" + i + "." + extension; i++; }
					}
					Uri uri = new Uri( _url );
					client.DownloadProgressChanged += DownloadProgressChanged;
					client.DownloadFileCompleted += DownloadFileCallback;
					// Runs asynchronously and isDone stays false; DownloadFileCallback and later
					// UpdateFromWWW calls complete it.
					client.DownloadFileAsync( uri, localFilePath );
				} catch ( System.Exception e ) {
					UnityEngine.Debug.LogError("************************** Download Exception **************************\n"+e+"\n************************************************************************");
					error = e.ToString();
					isDone = true;
					SetTime();
					progress = 1f;
				}
			}
        }
        else if (downloadMethod == DownloadMethod.UnityWWW)
        {
            // UpdateFromWWW is called once right away so that state is set even if the request has
            // already finished.
            www = new WWW(_url, null, downloadManager.GetRequestHeader(mwid));
            UpdateFromWWW();
        }
        else if (downloadMethod == DownloadMethod.WebRequest)
        {
            // This path is synchronous and supports text only.
            try {
                ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
                HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(url);
                webRequest.UserAgent = downloadManager.AssembleUserAgent(mwid, "UnityPlayer");
                webRequest.Accept = "*/*";
                using (HttpWebResponse webResponse = (HttpWebResponse) webRequest.GetResponse())
                if (downloadType == DownloadType.Text)
                {
                    using (StreamReader myReader = new StreamReader(webResponse.GetResponseStream()))
                        text = myReader.ReadToEnd();
                    isDone = true;
                    SetTime();
                    progress = 1f;
                }
                else
                {
                    // Non-text types finish immediately with an error and no data.
                    UnityEngine.Debug.LogWarning("A donwloadType nincs implementálva a WebRequest download methodhoz!");
                    error = "Not implemented for the WebRequest method: " + downloadType;
                    isDone = true;
                    SetTime();
                    progress = 1f;
                }
            } 
			catch ( WebException ex ) 
			{
                // On an HTTP error status the response body is still read into text, so callers
                // get both the body and error.
                if (ex.Response != null)
                {
                    using (WebResponse errorResponse = ex.Response)
                    using (StreamReader myReader = new StreamReader(errorResponse.GetResponseStream()))
                        text = myReader.ReadToEnd();
                }
                error = ex.ToString();
                isDone = true;
                SetTime();
                progress = 1f;
            }
        }
		// forceSecureProtocol only controls this log line here.
		if ( forceSecureProtocol ) UnityEngine.Debug.Log("Forcing secure protocol: "+UrlForLog(_url));
    }
    public virtual bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
		int n;
        bool isOk = true;
        if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None) return false;
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            for (n = 0; n < chain.ChainStatus.Length; n++) {
				if (chain.ChainStatus[n].Status == X509ChainStatusFlags.RevocationStatusUnknown) {
					continue;
				}
				
				chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
				chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
				chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
				chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
				if (!chain.Build((X509Certificate2)certificate)) {
					isOk = false;
					break;
				}
            }
        }
        return isOk;
    }

	/// <summary>
	/// Matching ignores case via ToLower, and an empty extension counts as Text, e.g.
	/// "scene.D3D?x=1" maps to Bundle.
	/// </summary>
	public virtual void SetDownloadType( string _url ) {
		string ext = kUtils.ExtractExtension( kUtils.ClearUrlParameterListFromEnd(_url) ).ToLower();
		if ( ext == "txt" || ext == "xml" || ext == "php" || ext == string.Empty ) downloadType = DownloadType.Text;
		else if ( ext == "png" || ext == "jpg" || ext == "jpeg" ) downloadType = DownloadType.Image;
		else if ( ext == "mpg" || ext == "mpeg" ) downloadType = DownloadType.Movie;
		else if ( ext == "ogg" || ext == "mp3" ) downloadType = DownloadType.Audio;
		else if ( ext == "zip" ) downloadType = DownloadType.Raw;
		else if ( ext == "d3d" || ext == "a3d" || ext == "i3d" || ext == "w3d" ) downloadType = DownloadType.Bundle;
	}

	/// <summary>
	/// Both counts are parsed as floats from their string form; progress stays unchanged while the
	/// total is zero or negative, e.g. 512 of 2048 bytes gives 0.25.
	/// </summary>
	public virtual void DownloadProgressChanged ( System.Object sender, DownloadProgressChangedEventArgs e ) {
		float bytesReceived; 
		float.TryParse( e.BytesReceived.ToString(), out bytesReceived );
		float totalBytesToReceive;
		float.TryParse( e.TotalBytesToReceive.ToString(), out totalBytesToReceive );
		if ( totalBytesToReceive > 0 ) progress = bytesReceived / totalBytesToReceive;
	}

	/// <summary>
	/// On success isDone stays false; switching to UnityWWW and setting fileDownloaded hands
	/// completion to UpdateFromWWW. A cancel returns early because Abort has already set isDone and
	/// error.
	/// </summary>
	public virtual void DownloadFileCallback( System.Object sender, AsyncCompletedEventArgs e ) {
		if ( e.Cancelled ) return;
		if ( e.Error != null ) { error = e.Error.ToString(); isDone = true; progress = 1f; return; }
		downloadMethod = DownloadMethod.UnityWWW;
		fileDownloaded = true;
	}

	/// <summary>
	/// A coroutine that yields once per frame; afterwards it deletes the temporary file of proxied
	/// non-text downloads.
	/// </summary>
	public virtual IEnumerator WaitForDownload(  ) {
		while ( !isDone )
			yield return null;
		if ( downloadManager.UseProxy(url) && downloadType != DownloadType.Text )
			DeleteLocalFile();
	}
	
	public virtual void DeleteLocalFile() {
		if (!kUtils.StringEmpty(localFilePath))
			if ( File.Exists(localFilePath) )
				File.Delete(localFilePath);
	}
	
	/// <summary>
	/// Unfinished downloads are aborted before the object is removed from the manager, so isDone
	/// and error are final.
	/// </summary>
	public virtual void Dispose() {
		if ( null == downloadManager ) SetDownloadManager();
		if ( !isDone ) Abort();
		downloadManager.RemoveDownload(this);
		if ( null != www ) www.Dispose();
		if ( null != client ) client.Dispose();
	}

	/// <summary>
	/// These overloads read from www directly, so they need the WWW path or a loaded local file; a
	/// null www throws NullReferenceException.
	/// </summary>
	public virtual AudioClip GetAudioClip ( bool _threeD )
	{
		return www.GetAudioClip( _threeD );
	}
	public virtual AudioClip GetAudioClip ( bool _threeD, bool _stream )
	{
		return www.GetAudioClip( _threeD, _stream );
	}
	public virtual AudioClip GetAudioClip ( bool _threeD, bool _stream, AudioType _audioType )
	{
		return www.GetAudioClip( _threeD, _stream, _audioType );
	}
	public virtual void LoadImageIntoTexture ( Texture2D _texture )
	{
		www.LoadImageIntoTexture(_texture);
	}
	/// <summary>
	/// Returns what UpdateFromWWW decoded, which is null for 8x8 images or before the download
	/// finishes.
	/// </summary>
	public virtual Texture2D GetTexture ()
	{
		return texture;
	}

    /// <summary>
    /// Reads the PHPSESSID cookie from the WWW response and returns an empty string when that
    /// cookie is absent.
    /// </summary>
    public virtual string GetSessionID() {
        string sessionID = "";
        if (downloadMethod == DownloadMethod.UnityWWW || downloadMethod == DownloadMethod.UnityWebClient) {
            Dictionary<string, string> cookies = UnityCookies.ParseCookies(www);
            if (cookies.ContainsKey("PHPSESSID")) sessionID = cookies["PHPSESSID"];           
        }

        return sessionID;
    }
	
	public virtual void SetReadOnly( bool _state ) {
		readOnly = _state;
	}

	public virtual bool IsReadOnly() {
		return readOnly;	
	}
	
	/// <summary>
	/// Initialize appends no session postfix to URLs that contain any of these three constants.
	/// </summary>
	public virtual bool IsSessionAlreadyEncoded( string _url ) {
		return ( _url.Contains(kConstants.GALVODEX_SCENE_ACCESS_API_URL) || _url.Contains(kConstants.GALVODEX_LOG_OPEN_EVENT_URL) || _url.Contains(kConstants.GALVODEX_INIT_M3D_APP_URL) );
	}
	
	public virtual void SetForceSecureProtocol( bool _state ) {
		forceSecureProtocol = _state;
	}
	
	public virtual bool GetForceSecureProtocol() {
		return forceSecureProtocol;
	}
	
	/// <summary>
	/// Cancels a pending WebClient transfer and marks the download done with error "Aborted";
	/// progress is left as it was.
	/// </summary>
	public virtual void Abort() {
		SetIsAborted(true);
		if ( null != client ) client.CancelAsync();
		error = "Aborted";
		isDone = true;
		SetTime();
		UnityEngine.Debug.Log("Download aborted.");
	}

	public virtual void UpdateFromWWW() {
		
		// After a file download, the saved file is reopened through WWW with the file protocol;
		// cached bundles go through LoadFromCacheOrDownload using the version and crc.
		if ( fileDownloaded && null == www ) {
			if (useCache && downloadType == DownloadType.Bundle)
                www = WWW.LoadFromCacheOrDownload(kConstants.PROTOCOL_FILE + "/" + WWW.UnEscapeURL(localFilePath), cacheVersion, (uint)cacheCrc);
            else
                www = new WWW(kConstants.PROTOCOL_FILE + "/" + WWW.UnEscapeURL(localFilePath));
        }
		
		if ( null != www ) {
			if ( !isDone ) {
				if ( www.isDone ) {
					url = www.url;
					error = www.error;
					// Captures the session cookie when the postfix has no session yet or after an
					// account request. A postfix that already contains "telrilia_query=" gets the
					// session and version appended; otherwise the postfix is replaced by a new
					// "?PHPSESSID=…" query.
					if (!RenderPlayer.renderPlayer.HasUrlSessionIdInPostFix() || useSpecialAccount) {
						string sessionId = GetSessionID();
                        if (!kUtils.StringEmpty(sessionId))
                        {
							RenderPlayer.renderPlayer.SetSessionID( sessionId );
							if ( RenderPlayer.renderPlayer.GetUrlSessionPostFix().IndexOf("telrilia_query=") > -1 ) RenderPlayer.renderPlayer.SetUrlSessionPostFix( RenderPlayer.renderPlayer.GetUrlSessionPostFix() + "&PHPSESSID="+sessionId+"&SID="+sessionId+"&"+kConstants.RENDERPLAYER_VERSION_ID+"="+RenderPlayer.renderPlayer.versionNumberPrefix+"."+RenderPlayer.renderPlayer.versionNumber );
							else RenderPlayer.renderPlayer.SetUrlSessionPostFix( "?PHPSESSID="+sessionId+"&SID="+sessionId+"&"+kConstants.RENDERPLAYER_VERSION_ID+"="+RenderPlayer.renderPlayer.versionNumberPrefix+"."+RenderPlayer.renderPlayer.versionNumber );
							useSpecialAccount = false;
						}
					}
					if ( string.IsNullOrEmpty(www.error) ) {
						// Bundles only get assetBundle, while every other type also keeps the raw
						// bytes.
						if ( downloadType != DownloadType.Bundle ) bytes = www.bytes;
						if ( downloadType == DownloadType.Bundle ) assetBundle = www.assetBundle;
						if ( downloadType == DownloadType.Text ) text = www.text;
						if ( downloadType == DownloadType.Image ) {
							// An 8x8 result leaves texture null; anything else is decoded into a
							// new texture, whose 4x4 size LoadImageIntoTexture replaces.
							if ( www.texture && www.texture.width == 8 && www.texture.height == 8 )
								texture = null;
							else {
								texture = new Texture2D(4, 4, TextureFormat.RGB24, false);
								www.LoadImageIntoTexture(texture);
							}
						}
						// Streams the clip when the name contains "music" and picks the audio type
						// from the name's extension.
						if ( downloadType == DownloadType.Audio ) audioClip = www.GetAudioClip(false,name.IndexOf("music")>-1,kExternalAudioTypeExtensions.GetAudioType(kUtils.ExtractExtension(name)));
					} else if ( !isFallback ) {                        
                        // Only the first failure retries. The old WWW is disposed and Initialize
                        // rebuilds all state from fallbackUrl, so this call returns early and
                        // skips the progress update.
                        isFallback = true;
                        url = fallbackUrl;
                        www.Dispose();
                        www = null;
                        Initialize(url, cacheVersion, cacheCrc, useCache, downloadsToWait, downloadMethod);
                        return;
                    }
				}
				if ( null == downloadManager ) SetDownloadManager();
				// Proxied downloads keep the byte ratio from WebClient rather than the WWW
				// progress of the local file.
				if ( !downloadManager.UseProxy(url) ) progress = www.progress;
				isDone = www.isDone;
				SetTime();
			}
		} 
	}

}
