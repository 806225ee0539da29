/*
 * Per-object record of the cameras that hide or show the object, its renderers, its last applied
 * visibility and a layer mask.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class RenderSwitcherObjectData
{
	public string name;

	public GameObject @object;

	public Camera[] camerasHidden = new Camera[0];

	public Camera[] camerasVisible = new Camera[0];

	public bool objectVisible;

	public Renderer[] renderers = new Renderer[0];

	public VisibilitySettings lastVisibilitySetting = VisibilitySettings.None;

	public LayerMask layerMask;

	/// <summary>
	/// Sets objectVisible to true if any enabled renderer under the object sits on a GameObject
	/// without a LineRenderer, so renderers on line objects never count.
	/// </summary>
	public virtual void UpdateVisibility()
	{
		objectVisible = false;
		Component[] componentsInChildren = @object.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer renderer in componentsInChildren)
		{
			if (!renderer.gameObject.GetComponent(typeof(LineRenderer)) && renderer.enabled)
			{
				objectVisible = true;
			}
		}
	}
}
