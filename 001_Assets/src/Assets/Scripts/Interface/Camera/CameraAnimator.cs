using System;
using UnityEngine;


[Serializable]
[ExecuteInEditMode]
public class CameraAnimator : MonoBehaviour{

	public CameraAnimator() {}
}
