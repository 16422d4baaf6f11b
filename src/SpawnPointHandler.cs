using System.Collections.Generic;
using UnityEngine;

public class SpawnPointHandler : Manager<SpawnPointHandler>
{
	public List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

	//The least amount of time the enemies should wait to spawn at spawnpoint again
	public float waitBetweenSpawns = 3f;

	public Transform GetRandomUnusedSpawnPoint()
	{
		Transform spawnPointToSpawnAt = null;

		//Find a random non used spawnpoint and spawn from there
		bool stillToFindSpawnPoint = true;
		int safetyInt = 0;
		// Picks random points until a free one is found; after 1000 tries it gives up and returns
		// null.
		while (stillToFindSpawnPoint)
		{
			safetyInt++;

			if (safetyInt > 1000)
			{
				Debug.LogWarning("SafetyInt triggered in spawnpoint handler. Inf. loop prevented");
				break;
			}

			// Random.Range with ints excludes the upper bound, so the index stays valid; an empty
			// list throws here.
			SpawnPoint currentSpawnPoint = spawnPoints[Random.Range(0, spawnPoints.Count)];

			if (!currentSpawnPoint.isSpawning)
			{
				spawnPointToSpawnAt = currentSpawnPoint.transform;
				StartCoroutine(currentSpawnPoint.startSpawning(waitBetweenSpawns));

				stillToFindSpawnPoint = false;

			}
		}
		return spawnPointToSpawnAt;
	}
}
