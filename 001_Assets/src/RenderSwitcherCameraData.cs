/*
 * Per-camera record of which objects and renderers are hidden or shown, plus the visibility
 * setting last applied to each set, starting at None.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class RenderSwitcherCameraData
{
	public string name;

	public Camera camera;

	public GameObject[] objectsHidden = new GameObject[0];

	public GameObject[] objectsVisible = new GameObject[0];

	public Renderer[] renderersHidden = new Renderer[0];

	public Renderer[] renderersVisible = new Renderer[0];

	public VisibilitySettings lastVisibleObjectsVisibilitySetting = VisibilitySettings.None;

	public VisibilitySettings lastHiddenObjectsVisibilitySetting = VisibilitySettings.None;
}
