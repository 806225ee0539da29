using UnityEngine;

// The hint bubble of a label (k.textHint, or a label's own customHint).
public partial class kHint : MonoBehaviour {
}
