using System;
using UnityEngine;


[Serializable]
[ExecuteInEditMode]
public class CameraAnitator : MonoBehaviour{

	public CameraAnitator() {}
}
