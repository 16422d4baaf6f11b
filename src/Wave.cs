/*
 * Spawns one wave of enemies over time. StartSpawning copies the configured entries and scales
 * their counts and intervals by player count. While startSpawning is set, Update counts down each
 * copy and spawns one enemy per elapsed interval until that entry's count is reached. Every client
 * keeps the counts, but only the master client instantiates enemies and adds them to WaveManager.
 * When all copies are finished, the wave clears its own spawning flag and WaveManager's.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wave : MonoBehaviour
{
	public bool startSpawning;

	[SerializeField]
	public List<EnemySpawnInfo> enemies = new List<EnemySpawnInfo>();

	public List<EnemySpawnInfo> copyOfEnemiesList = new List<EnemySpawnInfo>();

	private void Start()
	{

	}

	private void Update()
	{
		if (startSpawning)
		{
			foreach (EnemySpawnInfo es in copyOfEnemiesList)
			{
				es.CurrentTimer -= Time.deltaTime;

				// Resetting CurrentTimer to the interval means entries spawn at a steady rate
				// rather than in bursts.
				if (es.CurrentTimer <= 0 && es.AmountSpawned < es.AmountToSpawn)
				{
					es.CurrentTimer = es.TimeBetweenSpawns;
					SpawnNextEnemy(es.Enemy);
					es.AmountSpawned += 1;
					CheckIfAllIsDoneSpawning();
				}

			}
		}
	}

	public void StartSpawning()
	{
		copyOfEnemiesList.Clear();

		//Copy into a new list
		foreach (EnemySpawnInfo es in enemies)
		{
			// Works on copies, so the configured enemies list keeps its values and the wave can be
			// restarted.
			EnemySpawnInfo newEsInfo = new EnemySpawnInfo(es.Enemy, es.AmountToSpawn, es.TimeBetweenSpawns, es.CurrentTimer);

			copyOfEnemiesList.Add(newEsInfo);

			// Adjust for number of players in the game
			int numPlayerMultiplier = (PunBehaviourManager<IngameMatch>.Instance.Wizards.Count-1) / 2 + 1;
			newEsInfo.AmountToSpawn = numPlayerMultiplier * newEsInfo.AmountToSpawn;
			newEsInfo.TimeBetweenSpawns = newEsInfo.TimeBetweenSpawns / numPlayerMultiplier;
			// The first spawn comes after one scaled interval, whatever CurrentTimer was copied.
			newEsInfo.CurrentTimer = newEsInfo.TimeBetweenSpawns;
		}
	}

	private void SpawnNextEnemy(Enemy enemyToSpawn)
	{
		if (PhotonNetwork.isMasterClient)
		{
			Transform spawnPointToSpawnAt = SpawnPointHandler.Instance.GetRandomUnusedSpawnPoint();

			GameObject enemy = PhotonNetwork.Instantiate(enemyToSpawn.name, spawnPointToSpawnAt.position, spawnPointToSpawnAt.rotation , 0);

			Manager<WaveManager>.Instance.spawnedEnemies.Add(enemy.GetComponent<Enemy>());
		}
	}

	public void CheckIfAllIsDoneSpawning()
	{
		bool done = true;
		foreach (EnemySpawnInfo es in copyOfEnemiesList)
		{
			if (es.AmountToSpawn > es.AmountSpawned)
			{
				done = false;
			}
		}

		if (done)
		{
			Manager<WaveManager>.Instance.isSpawning = false;
			startSpawning = false;
		}
	}


	public void Reset()
	{
		foreach (EnemySpawnInfo es in copyOfEnemiesList)
		{
			es.AmountSpawned = 0;
		}
		// After the counts are zeroed, the check ends spawning only if no entry has anything to
		// spawn.
		CheckIfAllIsDoneSpawning();
	}

	public void StopSpawning()
	{
		Reset();

		Manager<WaveManager>.Instance.isSpawning = false;
		startSpawning = false;
	}

}
