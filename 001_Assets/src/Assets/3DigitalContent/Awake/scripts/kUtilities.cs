using UnityEngine;

// The utilities service (k.utils): a mail to write, handed to the device's mail program.
public partial class kUtilities : MonoBehaviour {
	public virtual void SendMail(string to, string subject) {
		Application.OpenURL("mailto:" + to + "?subject=" + System.Uri.EscapeDataString(subject));
	}
}
