using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum ServiceQuitAction { ExternalApplicationQuitEvent, QuitImmediatelly }

public enum ApplicationQuitEvent { EscapeKeyCode, QuitDialogWindowYes, ToolBarExitButton }

// The service component that starts a scene, and the registry of the scene's services: its static fields are the services,
// reached as kService.X or k.X (the same fields). Services are added by declaring a static field of a component type.
public partial class kService : MonoBehaviour {
	public static kService service;
	public static kData data;
	public static kEvents events;
	public static kCameraManager cameraManager;
	public static kSkinManager skinManager;
	public static bool fromMenu3D;

	// The folder or base URL of the scene's data (dbinit, service and language files).
	public string dataFolder = "001_Assets/data/scene";
	public ServiceQuitAction quitAction = ServiceQuitAction.ExternalApplicationQuitEvent;
	[NonSerialized]
	public bool ready;

	public virtual void Awake() {
		service = this;
		foreach (FieldInfo field in typeof(kService).GetFields(BindingFlags.Public | BindingFlags.Static)) {
			if (!typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract || field.FieldType.IsAssignableFrom(GetType())) continue;
			UnityEngine.Object found = FindObjectOfType(field.FieldType);
			field.SetValue(null, found ? found : gameObject.AddComponent(field.FieldType));
		}
	}

	// Loads the scene's data; when it is in, initializes the k-components and sends them OnReady.
	public virtual IEnumerator Start() {
		yield return StartCoroutine(data.Load(dataFolder));
		if (data.error != null) yield break;
		ready = true;
		UnityEngine.Debug.Log("kService: scene " + kData.sceneId + " ready (" + data.languageId + ", " + data.secondaryLanguageId + ")");
		foreach (kAsset asset in FindObjectsOfType(typeof(kAsset))) asset.Initialize();
		events.DoReady();
	}

	public virtual IEnumerator ApplicationQuitRequest(ApplicationQuitEvent quitEvent) {
		yield return new WaitForEndOfFrame();
		if (quitEvent == ApplicationQuitEvent.EscapeKeyCode && windowDialogManager) windowDialogManager.ShowQuitWindowDialog();
		else if (quitAction == ServiceQuitAction.QuitImmediatelly) Application.Quit();
		else SendMessageToRenderPlayer("OnQuitToApp", new object[] { quitEvent, null, new KeyValuePair<string, string>(), string.Empty });
	}

	// A message to the player that opened the scene; without one, to the host program (written to the log).
	public virtual void SendMessageToRenderPlayer(string method, object[] _params) {
		GameObject player = GameObject.Find(kConstants.RENDERPLAYER_OBJECT);
		if (player) player.SendMessage(method, _params, SendMessageOptions.DontRequireReceiver);
		else UnityEngine.Debug.Log("Message to host: " + method + (_params != null && _params.Length > 0 ? " " + _params[0] : ""));
	}

	public virtual void SendMsgToTelriLia() {
		UnityEngine.Debug.Log("Message to TelriLia");
	}

	public virtual void SendMsgToValdatroBook() {
		UnityEngine.Debug.Log("Message to ValdatroBook");
	}
}

// The short name of the registry: k.X is kService.X.
public class k : kService {
}
