/*
 * Holds a set of groups together with a label built from their camera names.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GroupCombinationData
{
	[HideInInspector]
	public string name;

	public GroupData[] groupData = new GroupData[0];

	/// <summary>
	/// Copies the group references and builds a name such as "[ CamA CamB ] [ CamC ] " from each
	/// group's cameras, in order.
	/// </summary>
	public GroupCombinationData(GroupData[] _groups)
	{
		int i = default(int);
		int j = default(int);
		name = string.Empty;
		groupData = new GroupData[_groups.Length];
		for (i = 0; i < _groups.Length; i++)
		{
			groupData[i] = _groups[i];
			name += "[ ";
			for (j = 0; j < _groups[i].cameras.Length; j++)
			{
				name = name + _groups[i].cameras[j].name + " ";
			}
			name += "] ";
		}
	}
}
