/*
 * Serializable holder for a list of materials that can be edited in the Inspector.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GroupSwitchRendererSettings
{
	public Material[] materials = new Material[0];
}
