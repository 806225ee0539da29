using System;
using UnityEngine;

[Serializable]
public class CameraAnimatorCreator : MonoBehaviour{

	public CameraAnimatorCreator() {}
}
