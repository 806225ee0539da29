using UnityEngine;

// A curve of a camera path (its editor tool is not in the project): a segment's camera or target path.
public class PathCurve : MonoBehaviour {
}
