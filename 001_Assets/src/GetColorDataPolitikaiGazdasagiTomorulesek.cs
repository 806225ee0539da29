/*
 * Fills logic.colorData with the map renderers that belong to each button of an event GUI XML
 * node. OnReady reads button labels from one node of kData.language.dataXML and records from
 * another. It compares each record's searchParameter attribute with the label. For each matching
 * record it collects the renderers under logic.edit.meshParent whose name equals the record's
 * nolang_obj attribute.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GetColorDataPolitikaiGazdasagiTomorulesek : MonoBehaviour
{
	public int xmlChildNum;

	public int eventGuiXmlIndex;

	public int eventGuiContentNum;

	public LogicQuizClickTortTopoCsatak logic;

	public bool exactMatch;

	public string matchDelimiter = string.Empty;

	public string searchParameter;

	public Renderer[] renderers = new Renderer[0];

	private XMLNode node;

	private XMLNode eventGuiNode;

	public virtual void OnReady()
	{
		int i = default(int);
		int j = default(int);
		string buttonText = default(string);
		bool matches = default(bool);
		string[] values = default(string[]);
		if (!enabled)
		{
			return;
		}
		Component[] mapRenderers = null;
		if ((bool)logic && (bool)logic.edit.meshParent)
		{
			mapRenderers = logic.edit.meshParent.GetComponentsInChildren(typeof(Renderer));
		}
		// Without a logic object that has a mesh parent, colorData is left untouched.
		if (mapRenderers == null) return;
		eventGuiNode = kData.language.dataXML.children[eventGuiXmlIndex].children[eventGuiContentNum];
		node = kData.language.dataXML.children[xmlChildNum];
		for (i = 0; i < eventGuiNode.children.Length; i++)
		{
			// Entry i of colorData pairs with button i and is cleared before matching, so
			// colorData needs at least as many entries as there are buttons.
			logic.colorData[i].renderers = new Renderer[0];
			buttonText = eventGuiNode.children[i].attributes["button"];
			for (j = 0; j < node.children.Length; j++)
			{
				matches = false;
				// With a delimiter, the label must equal one delimited part: "A;B" split on ";"
				// matches "B". Without a delimiter, the whole value must equal it. Non-exact mode
				// uses a substring test instead.
				if (exactMatch)
				{
					if (matchDelimiter != string.Empty)
					{
						values = node.children[j].attributes[searchParameter].Split(new string[] { matchDelimiter }, StringSplitOptions.None);
						if (IsStringInArray(buttonText, values))
						{
							matches = true;
						}
					}
					else if (node.children[j].attributes[searchParameter] == buttonText)
					{
						matches = true;
					}
				}
				if (!exactMatch && node.children[j].attributes[searchParameter].Contains(buttonText))
				{
					matches = true;
				}
				if (matches)
				{
					int r = 0;
					for (int l = mapRenderers.Length; r < l; r++)
					{
						if (node.children[j].attributes["nolang_obj"] == ((Renderer)mapRenderers[r]).name)
						{
							logic.colorData[i].renderers = (Renderer[])RuntimeServices.AddArrays(typeof(Renderer), logic.colorData[i].renderers, new Renderer[1] { (Renderer)mapRenderers[r] });
						}
					}
				}
			}
		}
	}

	public virtual bool IsStringInArray(string s, string[] array)
	{
		foreach (string text in array)
		{
			if (s == text)
			{
				return true;
			}
		}
		return false;
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
