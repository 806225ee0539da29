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
		string text = default(string);
		bool flag = default(bool);
		string[] array = default(string[]);
		if (!enabled)
		{
			return;
		}
		Component[] array2 = null;
		if ((bool)logic && (bool)logic.edit.meshParent)
		{
			array2 = logic.edit.meshParent.GetComponentsInChildren(typeof(Renderer));
		}
		if (array2 == null) return;
		eventGuiNode = kData.language.dataXML.children[eventGuiXmlIndex].children[eventGuiContentNum];
		node = kData.language.dataXML.children[xmlChildNum];
		for (i = 0; i < eventGuiNode.children.Length; i++)
		{
			logic.colorData[i].renderers = new Renderer[0];
			text = eventGuiNode.children[i].attributes["button"];
			for (j = 0; j < node.children.Length; j++)
			{
				flag = false;
				if (exactMatch)
				{
					if (matchDelimiter != string.Empty)
					{
						array = node.children[j].attributes[searchParameter].Split(new string[] { matchDelimiter }, StringSplitOptions.None);
						if (IsStringInArray(text, array))
						{
							flag = true;
						}
					}
					else if (node.children[j].attributes[searchParameter] == text)
					{
						flag = true;
					}
				}
				if (!exactMatch && node.children[j].attributes[searchParameter].Contains(text))
				{
					flag = true;
				}
				if (flag)
				{
					int k = 0;
					Component[] array3 = array2;
					for (int l = array3.Length; k < l; k++)
					{
						if (node.children[j].attributes["nolang_obj"] == ((Renderer)array3[k]).name)
						{
							logic.colorData[i].renderers = (Renderer[])RuntimeServices.AddArrays(typeof(Renderer), logic.colorData[i].renderers, new Renderer[1] { (Renderer)array3[k] });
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
