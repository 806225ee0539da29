using System.Collections;
using UnityEngine;

// The base of every k-component: Unity's messages and the framework's hooks, all virtual for the components to override.
public partial class kAsset : MonoBehaviour {
	// Set by the component's Initialize (the service initializes the k-components when the scene's data is in).
	public bool initialized;

	public virtual void Awake() {}
	public virtual void Start() {}
	public virtual void Update() {}
	public virtual void LateUpdate() {}
	public virtual void OnEnable() {}
	public virtual void OnDisable() {}
	public virtual void OnDrawGizmos() {}
	public virtual void OnDrawGizmosSelected() {}
	public virtual void Initialize() {}
	public virtual void OnReady() {}
	public virtual void OnLanguageChanged(object[] _params) {}
	public virtual void OnControlButtonClick(object[] _params) {}
	public virtual void OnBeforeCameraChange(object[] _params) {}
	public virtual IEnumerator OnCameraChanged(object[] _params) { yield break; }
	public virtual int Foo(int arg1, int arg2) { return 0; }
	public virtual void Main() {}
}
