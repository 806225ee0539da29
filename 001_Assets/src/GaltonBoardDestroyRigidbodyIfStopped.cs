/*
 * Removes this object's Rigidbody2D once it has nearly stopped: each fixed step adds the distance
 * moved, and every checkInterval+1 steps the total is compared with minRequiredMovement and then
 * reset.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GaltonBoardDestroyRigidbodyIfStopped : MonoBehaviour
{
	public int checkInterval = 100;

	public float minRequiredMovement = 0.05f;

	public float neverDestroyIfPositionYOver;

	private int increment;

	private float totalDistance;

	private Vector3 tempPos;

	public virtual void Start()
	{
		tempPos = transform.position;
	}

	public virtual void FixedUpdate()
	{
		totalDistance += Vector3.Distance(transform.position, tempPos);
		tempPos = transform.position;
		increment++;
		if (increment > checkInterval)
		{
			increment = 0;
			// Objects at or above neverDestroyIfPositionYOver keep their body even when still.
			if (totalDistance < minRequiredMovement && transform.position.y < neverDestroyIfPositionYOver)
			{
				UnityEngine.Object.Destroy(GetComponent<Rigidbody2D>());
			}
			totalDistance = 0f;
		}
	}
}
