using System;
using UnityEngine;

[Serializable]
public class CameraAnitatorCreater : MonoBehaviour{

	public CameraAnitatorCreater() {}
}
