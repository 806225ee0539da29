/*
 * Each Update sets enabled on every listed Vignetting effect, undoing any disable by the next
 * frame.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ForceVignetting : MonoBehaviour
{
	public Vignetting[] effects = new Vignetting[0];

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
