/*
 * Per-text record of the cameras that hide or show the text, its 2D and 3D text components and its
 * last applied visibility.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class RenderSwitcherTextData
{
	public string name;

	public GameObject text;

	public Camera[] camerasHidden = new Camera[0];

	public Camera[] camerasVisible = new Camera[0];

	public bool textVisible;

	public kText2D[] text2Ds = new kText2D[0];

	public kText3D[] text3Ds = new kText3D[0];

	public VisibilitySettings lastVisibilitySetting = VisibilitySettings.None;

	/// <summary>
	/// textVisible becomes true if any kText2D under the text object is enabled; kText3D components
	/// are not checked.
	/// </summary>
	public virtual void UpdateVisibility()
	{
		textVisible = false;
		Component[] componentsInChildren = text.GetComponentsInChildren(typeof(kText2D));
		foreach (kText2D text2D in componentsInChildren)
		{
			if (text2D.enabled)
			{
				textVisible = true;
			}
		}
	}
}
