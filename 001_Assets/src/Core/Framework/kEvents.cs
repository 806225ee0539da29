using UnityEngine;

// The events service (k.events): raises the framework's named events as messages to the scene's active objects.
public partial class kEvents : MonoBehaviour {
	public virtual void DoReady() {
		Send("OnReady", null);
	}

	public virtual void DoCustomEvent(string eventName, object[] _params) {
		Send(eventName, _params);
	}

	// Sends the message to every component of the active objects: with the parameters when its method takes them.
	public static void Send(string message, object[] _params) {
		foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
			if (go.transform.parent == null) go.BroadcastMessage(message, _params, SendMessageOptions.DontRequireReceiver);
	}
}
