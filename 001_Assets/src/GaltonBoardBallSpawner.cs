/*
 * Spawns random prefabs from objectsToSpawn around this object, one per spawnFrequency seconds, up
 * to maxSpawnCount. StartSpawn allocates the tracking array and arms spawning, Update drives
 * UpdateSpawn, and StopSpawn destroys everything spawned. The test flags trigger a start or stop
 * once from the Inspector and are then cleared.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GaltonBoardBallSpawner : MonoBehaviour
{
	public Transform[] objectsToSpawn;

	public Vector3 spawnAreaSize;

	public int maxSpawnCount = 10;

	public float spawnFrequency = 1f;

	[Header("Test")]
	public bool testStartSpawn;

	public bool testStopSpawn;

	private float lastSpawnTime;

	private int spawnCount;

	private Transform[] spawnedObjects;

	private bool doSpawn;

	public virtual void Awake()
	{
	}

	public virtual void Update()
	{
		UpdateSpawn();
		if (testStartSpawn)
		{
			testStartSpawn = false;
			StartSpawn();
		}
		if (testStopSpawn)
		{
			testStopSpawn = false;
			StopSpawn();
		}
	}

	public virtual void StartSpawn()
	{
		StopSpawn();
		spawnedObjects = new Transform[maxSpawnCount];
		doSpawn = true;
	}

	public virtual void StopSpawn()
	{
		ResetSpawn();
		if (spawnedObjects != null)
		{
			int i = 0;
			while (i < spawnedObjects.Length)
			{
				if ((bool)spawnedObjects[i])
				{
					UnityEngine.Object.DestroyImmediate(spawnedObjects[i].gameObject);
				}
				i++;
			}
			spawnedObjects = new Transform[0];
		}
	}

	public virtual void ResetSpawn()
	{
		spawnCount = 0;
		doSpawn = false;
	}

	private void UpdateSpawn()
	{
		// Spawns only after more than spawnFrequency seconds have passed: with frequency 1 and the
		// last spawn at 3.0, the next comes once Time.time exceeds 4.0.
		if (!doSpawn || lastSpawnTime + spawnFrequency >= Time.time)
		{
			return;
		}
		if (spawnCount < maxSpawnCount)
		{
			lastSpawnTime = Time.time;
			// Each axis offset is uniform within plus or minus the matching spawnAreaSize
			// component, so the size acts as a half-extent.
			float x = UnityEngine.Random.Range(-1f * spawnAreaSize.x, spawnAreaSize.x);
			float y = UnityEngine.Random.Range(-1f * spawnAreaSize.y, spawnAreaSize.y);
			float z = UnityEngine.Random.Range(-1f * spawnAreaSize.z, spawnAreaSize.z);
			Vector3 vector = new Vector3(x, y, z);
			spawnedObjects[spawnCount] = UnityEngine.Object.Instantiate(objectsToSpawn[UnityEngine.Random.Range(0, objectsToSpawn.Length)], transform.position + vector, Quaternion.identity) as Transform;
			spawnedObjects[spawnCount].parent = base.gameObject.transform.parent;
			spawnCount++;
		}
		else
		{
			// After maxSpawnCount spawns, spawning stops but the spawned objects remain.
			ResetSpawn();
		}
	}
}
