using UnityEngine;

// Assembles the camera animation of a path (its editor tool is not in the project).
public class AnimationAssembler : MonoBehaviour {
}
