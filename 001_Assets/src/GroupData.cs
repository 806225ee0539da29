/*
 * Inspector-editable record tying a named group to its cameras, objects and texts; label and
 * objectDataIndexes are hidden from the Inspector.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GroupData
{
	[HideInInspector]
	public string label;

	public string name;

	public Camera[] cameras = new Camera[0];

	public GameObject[] objects = new GameObject[0];

	public GameObject[] texts = new GameObject[0];

	public bool objectGroupVisible;

	[HideInInspector]
	public int[] objectDataIndexes = new int[0];
}
