/*
 * Each Update sets enabled on every listed SunShafts effect, undoing any disable by the next
 * frame.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ForceSunShafts : MonoBehaviour
{
	public SunShafts[] effects = new SunShafts[0];

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		int i = default(int);
		for (i = 0; i < effects.Length; i++)
		{
			effects[i].enabled = true;
		}
	}
}
