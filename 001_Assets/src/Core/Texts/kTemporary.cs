using UnityEngine;

// The temporary-objects service (k.temporary): the objects made at run time, kept under one root, grouped by their owner.
public partial class kTemporary : MonoBehaviour {
	Transform root;

	public virtual void Attach(Transform _transform) {
		_transform.SetParent(Root());
	}

	public virtual void Attach(GameObject _object, string ownerName) {
		Transform group = Root().Find(ownerName);
		if (!group) {
			group = new GameObject(ownerName).transform;
			group.SetParent(Root());
		}
		_object.transform.SetParent(group);
	}

	Transform Root() {
		if (!root) root = new GameObject("Temporary").transform;
		return root;
	}
}
