/*
 * Gates the opening of scenes, related content and the 3D menu behind a remote access check, and
 * reports scene opens to an authentication service. Each Request coroutine stores an id in the
 * shared sceneId field and runs GetSceneAccess, which fetches the access JSON and parses it into
 * galvoDexSceneAccessData. HasSceneAccess then either shows a limit, premium or registration
 * dialog and refuses, or lets the caller go on with its open action. Requests carry a
 * Base64-encoded JSON object in the query string. OnReady starts LogOpenEvent, which retries the
 * open report and stops the game clock if no valid answer comes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class GalvoDexSceneAccessManager : MonoBehaviour  {
	/// <summary>
	/// GetSceneAccess replaces this with a new instance on every call and fills it, and
	/// HasSceneAccess reads it, so results from an earlier scene do not carry over into a later
	/// check.
	/// </summary>
	private GalvoDexSceneAccessDataStruct galvoDexSceneAccessData;
	private string lexikonId;
	private string loginToken;
	private string sessionId;
	/// <summary>
	/// Set by each Request coroutine before GetSceneAccess runs; GetSceneAccess then cuts it at the
	/// first '#'.
	/// </summary>
	private string sceneId;
	private bool useGalvodexApi;
	/// <summary>
	/// Defaults leave the API enabled until Awake overwrites the flag with the render player's
	/// setting.
	/// </summary>
	public GalvoDexSceneAccessManager()
	{
		galvoDexSceneAccessData = new GalvoDexSceneAccessDataStruct();
		lexikonId = string.Empty;
		loginToken = string.Empty;
		sessionId = string.Empty;
		sceneId = string.Empty;
		useGalvodexApi = true;
	}
	public virtual void  Awake (){
		useGalvodexApi = RenderPlayer.renderPlayer.GetUsingGalvodexApi();
	}
	public static  bool  IsUrlExcluded ( string _url  ){
		int i = 0;
		bool excluded = false;
		if(_url.IndexOf("http://") > -1 || _url.IndexOf("https://") > -1){
			for( i = 0; i < kConstants.GALVODEX_API_URL_EXCLUSIONS.Length; i++){
				if(_url.IndexOf(kConstants.GALVODEX_API_URL_EXCLUSIONS[i]) > -1){
					excluded = true;
					break;
				}
				if(_url.IndexOf(kConstants.GALVODEX_API_URL_EXCLUSIONS[i].Replace("//", "//www.")) > -1){
					excluded = true;
					break;
				}
			}
		}
		else{
			excluded = true;
		}
		return excluded;
	}
	public virtual  bool  GetUsingGalvodexApi (){
		return useGalvodexApi;
	}
	public virtual  void  SetUsingGalvodexApi ( bool _state  ){
		useGalvodexApi = _state;
	}
	/// <summary>
	/// Overload for message-style calls: only the first array element is read, and it is unboxed as
	/// a bool.
	/// </summary>
	public virtual  void  SetUsingGalvodexApi ( object[] _params  ){
		var state = RuntimeServices.UnboxBoolean(_params[0]);
		useGalvodexApi = state;
	}
	public virtual  void  SetLoginToken ( string _loginToken  ){
		loginToken = _loginToken;
	}
	public virtual  void  SetLexikonId ( string _lexikonId  ){
		lexikonId = _lexikonId;
	}
	public virtual  void  SetSessionId ( string _sessionId  ){
		sessionId = _sessionId;
	}
	/// <summary>
	/// Returns the scene id unchanged.
	/// </summary>
	public virtual  string  GetLexikonIdBySceneId ( string _sceneId  ){
		return _sceneId;
	}
	public virtual  IEnumerator  LogOpenEvent (){
		var _response = false;
		var _premiumType = string.Empty;
		var _accessReason = string.Empty;
		JsonData _json = null;
		// Each failed attempt (network error, unparsable body, or no "ret" key) moves to the next
		// try; the loop ends early only once a "ret" value is read.
		for( var i = 0; i < kConstants.GALVODEX_LOG_OPEN_EVENT_RETRY_COUNT; i++){
			// Re-read on every attempt, so a session or token that arrives while the retries run
			// is used in the next request.
			sessionId = RenderPlayer.renderPlayer.GetSessionID();
			loginToken = RenderPlayer.renderPlayer.GetLoginToken();
			// With a token this builds {"session_id":"S","login_token":"T","scene_id":"X"}, and
			// without one {"session_id":"S","scene_id":"X"}.
			var _wwwUrlParams = "{" +
				(!string.IsNullOrEmpty(loginToken) ? "\"session_id\":\"" + sessionId + "\",\"login_token\":\"" + loginToken : "\"session_id\":\"" + sessionId) +
				"\",\"scene_id\":\"" + kData.sceneId + "\"}";
			var _mwid = RenderPlayer.renderPlayer.GetMwId();
			if(!string.IsNullOrEmpty(_mwid)){
				// A non-empty mwid replaces the whole payload, dropping the session and token
				// fields.
				_wwwUrlParams = "{" +
								"\"mwid\":\"" + _mwid +
								"\",\"scene_id\":\"" + kData.sceneId + "\"}";
			}
			var _wwwLoadTime = RenderPlayer.renderPlayer.GetWwwLoadTime();
			var _bundleLoadTime = RenderPlayer.renderPlayer.GetBundleLoadTime();
			if(_wwwLoadTime > 0 && _bundleLoadTime > 0){
				// Splices the timings in before the closing brace, e.g.
				// ...,"scene_id":"X","download_time":2.5,"bundle_load_time":0.3}; invariant
				// culture keeps '.' as the decimal separator whatever the locale.
				_wwwUrlParams = _wwwUrlParams.Replace("\"}", "\",\"download_time\":" + Convert.ToString(_wwwLoadTime, CultureInfo.InvariantCulture) + ",\"bundle_load_time\":" + Convert.ToString(_bundleLoadTime, CultureInfo.InvariantCulture) + "}");
			}
			var _www = k.downloadManager.CreateDownload(k.dataSource.GetAuthBaseUrl() +
				kConstants.GALVODEX_LOG_OPEN_EVENT_URL +
				"?" +
				kConverter.EncodeBase64(_wwwUrlParams), false);
			// For this host the loop stops before any download is awaited, and the same check
			// after the loop skips all result handling, so no dialog or freeze follows.
			if(k.dataSource.GetBaseUrl().Contains("learningportal.example")) {
				Debug.Log("HUUUUUUUUUUU");
				break;
			}
			else {
				yield return StartCoroutine(_www.WaitForDownload());
			}
			if(string.IsNullOrEmpty(_www.error)){
				UnityEngine.Debug.Log("\n******************************** LOG EVENT *******************************\n" +
										"Request:\n" +
										k.dataSource.GetAuthBaseUrl() +
										kConstants.GALVODEX_LOG_OPEN_EVENT_URL +
										"\n***************************************************************************\n" +
										"Response:\n" +
										_www.text +
										"\n***************************************************************************\n");
				try{
					_json = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(_www.text));
					// Reason and premium type are kept even when "ret" is missing, so a later
					// attempt can overwrite them.
					if(kJson.JsonContainsKey(_json, "access/reason")){
						_accessReason = kJson.JsonToString(kJson.JsonGetData(_json, "access/reason"));
					}
					if(kJson.JsonContainsKey(_json, "access/premium_type")){
						_premiumType = kJson.JsonToString(kJson.JsonGetData(_json, "access/premium_type"));
					}
					if(kJson.JsonContainsKey(_json, "ret")){
						_response = kJson.JsonToBoolean(kJson.JsonGetData(_json, "ret"));
						break;
					}
				}
				catch (Exception _e) {
					UnityEngine.Debug.Log (_e);
				}
			}
		}
		if (!k.dataSource.GetBaseUrl ().Contains ("learningportal.example")) {
			// An empty premium type becomes the literal "null", so the free-user branch below also
			// catches users without any premium type.
			if (kUtils.StringEmpty (_premiumType))
				_premiumType = "null";
			if (_response) {
				// Big-screen dialogs appear only when access was granted, the premium type is none
				// of the teacher or old premium kinds, and the reason is not "demo"; if no inner
				// branch matches, nothing is shown.
				if (k.screen.HasBigScreen () &&
				    !kUtils.StringsEqual (_premiumType, "teacher_premium") &&
				    !kUtils.StringsEqual(_premiumType, "teacher_premium_pack") &&
				    !kUtils.StringsEqual(_premiumType, "old_premium") &&
				    !kUtils.StringsEqual(_premiumType, "old_premium_pack") &&
				    !kUtils.StringsEqual(_accessReason, "demo")) {
					if (kUtils.StringsEqual(_premiumType, "student_premium") ||
					   kUtils.StringsEqual(_premiumType, "student_premium_pack")) {
						k.windowDialogManager.ShowBigScreenStudentDialog ();
					} else if (kUtils.StringsEqual (_accessReason, "book_licence")) {
						k.windowDialogManager.ShowBigScreenBookLicenceDialog ();
					} else if (kUtils.StringsEqual (_accessReason, "force") ||
					          kUtils.StringsEqual (_accessReason, "session") ||
						        kUtils.StringsEqual (_premiumType, "null")) {
						k.windowDialogManager.ShowBigScreenFreeUserDialog ();
					}
				}
			} else {
				// With no "ret" (or "ret" false) after all attempts, the forbidden dialog is
				// shown, and after one second timeScale 0 halts every time-scaled update.
				UnityEngine.Debug.Log ("################################## NO RESPONSE - EXITING... ##################################");
				k.windowDialogManager.ShowAccessForbiddenDialog ();
				yield return new WaitForSeconds (1.0f);
				Time.timeScale = 0;
		}
		}
	}
	public virtual  IEnumerator  RequestOpenBundle ( object[] _params  ){
		// Element 1 holds the scene id; a non-string value is coerced. On success the whole array
		// is forwarded unchanged to the render player's LoadBundle.
		if( _params.GetValue(1) is string){
			this.sceneId = (string) _params.GetValue(1);
		}
		else {
			this.sceneId = (string) RuntimeServices.Coerce( _params.GetValue(1), typeof(string));
		}
		yield return StartCoroutine(GetSceneAccess());
		if(HasSceneAccess(_params, SceneOpenMode.Default)){
			k.service.SendMessageToRenderPlayer("LoadBundle", _params);
		}
	}
	public virtual  IEnumerator  RequestOpenRelated ( object[] _params  ){
		RelatedStruct _related;
		string _quizCompleted;
		// Element 0 must coerce to RelatedStruct, whose id is checked; element 1, if present, is
		// the quiz-completed value passed on to the related event.
		_related = (RelatedStruct) RuntimeServices.Coerce( _params.GetValue(0) , typeof(RelatedStruct));
		_quizCompleted = string.Empty;
		if( _params.Length > 1 ){
			_quizCompleted = (string) RuntimeServices.Coerce( _params.GetValue(1) , typeof(string));
		}
		this.sceneId = _related.id;
		yield return StartCoroutine(GetSceneAccess());
		if(HasSceneAccess(_params, SceneOpenMode.Related)){
			if(kUtils.StringEmpty(_quizCompleted)){
				k.events.DoExecuteRelated( _related );
			}
			else {
				k.events.DoExecuteRelated( _related, _quizCompleted );
			}
		}
	}
	public virtual  IEnumerator  RequestOpen3DMenu ( object[] _params  ){
		// The 3D menu is checked as a scene with the fixed id "3dmenu".
		this.sceneId = "3dmenu";
		yield return StartCoroutine(GetSceneAccess());
		if(HasSceneAccess(_params, SceneOpenMode.Menu3D)){
			k.windowDialogManager.ShowNavigateToMenu3DDialog();
		}
	}
	public virtual  IEnumerator  RequestOpenFrom3DMenu ( object[] _params  ){
		string _mainCategory;
		string _subCategory;
		_mainCategory = (string) RuntimeServices.Coerce( _params.GetValue(0) , typeof(string));
		_subCategory = (string) RuntimeServices.Coerce( _params.GetValue(1) , typeof(string));
		// Element 2 is the scene id checked; on success the whole array goes to the
		// OnHasAccessToScene custom event.
		this.sceneId = (string) RuntimeServices.Coerce( _params.GetValue(2) , typeof(string));
		yield return StartCoroutine(GetSceneAccess());
		if(HasSceneAccess(_params, SceneOpenMode.FromMenu3D)){
			k.events.DoCustomEvent("OnHasAccessToScene", _params);
		}
	}
	/// <summary>
	/// Returns true only when the response was valid and did not trip either limit rule below;
	/// every refusal shows exactly one dialog first.
	/// </summary>
	public virtual  bool  HasSceneAccess ( object[] _params , SceneOpenMode _sceneOpenMode  ){
		if(RuntimeServices.EqualityOperator(galvoDexSceneAccessData, null)){
			return false;
		}
		if(galvoDexSceneAccessData.valid){
			// Free access by force or session with views left asks the user to confirm spending
			// one, passing the params and mode so the dialog can resume the open.
			if(kUtils.StringsEqual(galvoDexSceneAccessData.accessReason, "force") || kUtils.StringsEqual(galvoDexSceneAccessData.accessReason, "session")){
				if(galvoDexSceneAccessData.limitRemaining > 0){
					k.windowDialogManager.ShowGalvodexOpenPremiumContentDialog(_params, galvoDexSceneAccessData.limitRemaining, galvoDexSceneAccessData.shopUrl, _sceneOpenMode, galvoDexSceneAccessData.lexikon_id);
					return false;
				}
			}
			if(kUtils.StringsEqual(galvoDexSceneAccessData.accessReason, "force") || kUtils.StringsEqual(galvoDexSceneAccessData.accessReason, "session")){
				// Only exactly zero counts as reached; a negative count with a valid response
				// falls through to true.
				if(galvoDexSceneAccessData.limitRemaining == 0){
					k.windowDialogManager.ShowGalvodexFreeLimitReachedDialog(galvoDexSceneAccessData.limitResetDate, galvoDexSceneAccessData.shopUrl, galvoDexSceneAccessData.lexikon_id);
					return false;
				}
			}
		}
		else{
			// Invalid responses show the limit dialog when the demo limit or the free weekly limit
			// is used up, and the registration dialog otherwise.
			if(kUtils.StringsEqual(galvoDexSceneAccessData.accessReason, "demo_limit_reached") ||
				((kUtils.StringsEqual(galvoDexSceneAccessData.accessReason, "force") || kUtils.StringsEqual(galvoDexSceneAccessData.accessReason, "session")) && galvoDexSceneAccessData.limitRemaining == 0)){
				k.windowDialogManager.ShowGalvodexFreeLimitReachedDialog(galvoDexSceneAccessData.limitResetDate, galvoDexSceneAccessData.shopUrl, galvoDexSceneAccessData.lexikon_id);
			}
			else{
				k.windowDialogManager.ShowGalvodexRegisterNewAccountDialog(_params, _sceneOpenMode, galvoDexSceneAccessData.lexikon_id);
			}
			return false;
		}
		return true;
	}
	public virtual  IEnumerator  GetSceneAccess (){
		JsonData _json = null;
		galvoDexSceneAccessData = new GalvoDexSceneAccessDataStruct();
		// Cuts the id at the first '#', e.g. "scene42#part" becomes "scene42".
		if (this.sceneId != null) this.sceneId = this.sceneId.Split(new char[]{"#"[0]})[0];
		if((this.sceneId != null) && !kUtils.StringEmpty(this.sceneId)){
			// Only the token is refreshed here; sessionId is the value last given to SetSessionId
			// or read by LogOpenEvent.
			loginToken = RenderPlayer.renderPlayer.GetLoginToken();
			var _lexikonWWW = k.downloadManager.CreateDownload(k.dataSource.GetAuthBaseUrl() +
				kConstants.GALVODEX_SCENE_ACCESS_API_URL +
				"?" +
				kConverter.EncodeBase64("{" +
				                        (!string.IsNullOrEmpty(loginToken) ? "\"session_id\":\"" + sessionId + "\",\"login_token\":\"" + loginToken : "\"session_id\":\"" + sessionId) +
				                        "\",\"scene_id\":\"" + this.sceneId + "\"}"), false);
			yield return StartCoroutine(_lexikonWWW.WaitForDownload());
			if(string.IsNullOrEmpty(_lexikonWWW.error)){
				UnityEngine.Debug.Log("\n********************************* OPEN 3D *********************************\n" +
										"Request:\n" +
										k.dataSource.GetAuthBaseUrl() +
										kConstants.GALVODEX_SCENE_ACCESS_API_URL +
										"\n***************************************************************************\n" +
									  "Response:\n" +
										_lexikonWWW.text +
										"\n***************************************************************************\n");
				// Missing keys keep the defaults of the freshly created struct, and a parse
				// exception leaves whatever keys were already read.
				try{
					_json = JsonMapper.ToObject<JsonData>(kJson.CleanJsonDataString(_lexikonWWW.text));
					if(kJson.JsonContainsKey(_json, "valid")){
						galvoDexSceneAccessData.valid = kJson.JsonToBoolean(kJson.JsonGetData(_json, "valid"));
					}
					if(kJson.JsonContainsKey(_json, "access/show_dialog")){
						galvoDexSceneAccessData.showDialog = kJson.JsonToBoolean(kJson.JsonGetData(_json, "access/show_dialog"));
					}
					if(kJson.JsonContainsKey(_json, "access/reason")){
						galvoDexSceneAccessData.accessReason = kJson.JsonToString(kJson.JsonGetData(_json, "access/reason"));
					}
					if(kJson.JsonContainsKey(_json, "weekly_limit/remaining")){
						galvoDexSceneAccessData.limitRemaining = kJson.JsonToInt(kJson.JsonGetData(_json, "weekly_limit/remaining"));
					}
					if(kJson.JsonContainsKey(_json, "weekly_limit/reset_date")){
						galvoDexSceneAccessData.limitResetDate = kJson.JsonToString(kJson.JsonGetData(_json, "weekly_limit/reset_date"));
					}
					if(kJson.JsonContainsKey(_json, "weekly_limit/shop_link")){
						galvoDexSceneAccessData.shopUrl = kJson.JsonToString(kJson.JsonGetData(_json, "weekly_limit/shop_link"));
					}
					if(kJson.JsonContainsKey(_json, "username")){
						galvoDexSceneAccessData.username = kJson.JsonToString(kJson.JsonGetData(_json, "username"));
					}
					if(kJson.JsonContainsKey(_json, "lexikon_id")){
						galvoDexSceneAccessData.lexikon_id = kJson.JsonToString(kJson.JsonGetData(_json, "lexikon_id"));
					}
				}
				catch (Exception _e) {
					UnityEngine.Debug.Log (_e);
				}
			}
			else{
				// On a download error only a log line is written, and the default data decides
				// access.
				UnityEngine.Debug.Log("Hiba történt a hozzáférési adatok letöltése közben.");
			}
		}
	}
	/// <summary>
	/// The open event is logged only when mozabook mode is off, the API is enabled, and offline
	/// mode is not active.
	/// </summary>
	public virtual  void  OnReady (){
		if(!kGlobals.mozabook && useGalvodexApi && !kGlobals.offlineModeActive){
			StartCoroutine(LogOpenEvent());
		}
	}
}
