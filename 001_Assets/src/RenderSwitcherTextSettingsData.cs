/*
 * Pairs a text record with a wanted visibility; hasBeenSet starts false when constructed.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class RenderSwitcherTextSettingsData
{
	public RenderSwitcherTextData textData;

	public bool visible;

	public bool hasBeenSet;

	public RenderSwitcherTextSettingsData(RenderSwitcherTextData _textData, bool _visible)
	{
		textData = _textData;
		visible = _visible;
		hasBeenSet = false;
	}
}
