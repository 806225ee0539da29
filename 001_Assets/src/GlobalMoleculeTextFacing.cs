/*
 * Keeps text objects turned to match the current camera. Awake collects every descendant,
 * including inactive ones, whose name starts with textObjectPrefix. Each Update then orients them,
 * unless isFacing is off or no camera is available.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GlobalMoleculeTextFacing : MonoBehaviour
{
	public bool isFacing = true;

	public string textObjectPrefix = "text_";

	private GameObject[] texts = new GameObject[0];

	public virtual void Awake()
	{
		Component[] componentsInChildren = base.gameObject.GetComponentsInChildren(typeof(Transform), true);
		int i = 0;
		for (int j = componentsInChildren.Length; i < j; i++)
		{
			if (((Transform)componentsInChildren[i]).gameObject.name.IndexOf(textObjectPrefix) == 0)
			{
				texts = (GameObject[])RuntimeServices.AddArrays(typeof(GameObject), texts, new GameObject[1] { ((Transform)componentsInChildren[i]).gameObject });
			}
		}
	}

	public virtual void Update()
	{
		if (!isFacing || !k.cameraManager || !k.cameraManager.GetCurrentCamera()) return;
		Camera component = k.cameraManager.GetCurrentCamera().GetComponent<Camera>();
		for (int i = 0; i < texts.Length; i++)
		{
			// Texts on layer 8 are skipped and keep their rotation.
			if (texts[i].layer != 8)
			{
				// Points each text's forward axis opposite the camera's forward, with the camera's
				// up, so all texts share one orientation instead of each aiming at the camera
				// position.
				texts[i].transform.LookAt(texts[i].transform.position + component.transform.rotation * Vector3.back, component.transform.rotation * Vector3.up);
			}
		}
	}

	public virtual void Main()
	{
	}
}
