/*
 * Drives the sequence of waves on every client. On the master client, setting startSpawning sends
 * StartWaves to all clients, which starts the first wave. Once spawning has stopped and
 * spawnedEnemies is empty, the master sends WaveCompleted. WaveCompleted announces the result,
 * marks the round done and sets isSpawning again, so the message is not re-sent every frame.
 * StartNextWave moves currentWave forward and starts it, and Reset and DespawnAllAndReset stop
 * every wave and clear the state.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : Manager<WaveManager>, IPunObservable
{
	public Wave currentWave;

	public bool isSpawning;
	public bool startSpawning;

	public bool haveStartedSpawning;

	public List<EnemySpawnInfo> enemyTypes = new List<EnemySpawnInfo>();

	public List<Wave> waves = new List<Wave>();

	public List<Enemy> spawnedEnemies = new List<Enemy>();

	private void Update()
	{
		if (PhotonNetwork.isMasterClient)
		{
			if (startSpawning)
			{
				GetComponent<PhotonView>().RPC("StartWaves", PhotonTargets.All);
				// Cleared right after sending, so the RPC goes out once per request.
				startSpawning = false;
			}

			// haveStartedSpawning blocks a completion before the first wave, and after the last
			// wave it stays false so completion is not sent again.
			if (!isSpawning && haveStartedSpawning && spawnedEnemies.Count <= 0)
			{
				GetComponent<PhotonView>().RPC("WaveCompleted", PhotonTargets.All);
			}
		}
	}

	[PunRPC]
	public void StartWaves()
	{
		// Assumes waves has at least one entry and always starts from the first.
		currentWave = waves[0];
		currentWave.StartSpawning();
		currentWave.startSpawning = true;
		isSpawning = true;
		haveStartedSpawning = true;

		Manager<ZapSafeZoneHandler>.Instance.isActive = true;
	}

	[PunRPC]
	public void WaveCompleted()
	{
		// True only for the last wave. With 5 waves, index 4 gives 5 > 4.
		if (waves.IndexOf(currentWave) + 1 > waves.Count -1)
		{
			Manager<Announcer>.Instance.Announce("Wizardkind is safe another day!");
			haveStartedSpawning = false;
			IngameMatch.Active.MatchDone = true;
			IngameMatch.Active.RoundDone = true;
		}
		else if (waves.IndexOf(currentWave) + 1 == 10 || waves.IndexOf(currentWave) + 1 == 20)
		{
			Manager<Announcer>.Instance.Announce("Wave " + (waves.IndexOf(currentWave) + 1) + " defeated! Well done!");
			IngameMatch.Active.RoundDone = true;
			isSpawning = true;
			haveStartedSpawning = true;
		}
		else
		{
			Manager<Announcer>.Instance.Announce("Wave " + (waves.IndexOf(currentWave) + 1) + " defeated!");
			IngameMatch.Active.RoundDone = true;
			isSpawning = true;
			haveStartedSpawning = true;
		}
	}

	public void StartNextWave()
	{
		// IndexOf + 2 below is the one-based number of the wave about to start.
		isSpawning = false;
		Manager<ZapSafeZoneHandler>.Instance.isActive = true;
		if (waves.IndexOf(currentWave) + 1 > waves.Count - 1)
		{
			Manager<Announcer>.Instance.Announce("Wizard kind is safe another day!");
			haveStartedSpawning = false;
			IngameMatch.Active.MatchDone = true;
			IngameMatch.Active.RoundDone = true;
		}
		else
		{
			// This equals 1 only when IndexOf returns -1, as after Reset sets currentWave to null,
			// so the next wave is waves[0].
			if (waves.IndexOf(currentWave) + 2 == 1)
			{
				currentWave = waves[waves.IndexOf(currentWave) + 1];
				Manager<Announcer>.Instance.Announce("Void creatures are coming!");
			}
			else if (waves.IndexOf(currentWave) + 2 == 2)
			{
				currentWave = waves[waves.IndexOf(currentWave) + 1];
				Manager<Announcer>.Instance.Announce("Don't let them destroy the arena!");
			}
			else if (waves.IndexOf(currentWave) + 2 == 3)
			{
				// For example, with currentWave at index 1 the sum is 3, and waves[2] starts with
				// this message.
				currentWave = waves[waves.IndexOf(currentWave) + 1];
				Manager<Announcer>.Instance.Announce("Defend the arena as long as you can!");
			}
			else if (waves.IndexOf(currentWave) + 2 == 4 
				|| waves.IndexOf(currentWave) + 2 == 8 
				|| waves.IndexOf(currentWave) + 2 == 12 
				|| waves.IndexOf(currentWave) + 2 == 16 
				|| waves.IndexOf(currentWave) + 2 == 20 
				|| waves.IndexOf(currentWave) + 2 == 16 
				|| waves.IndexOf(currentWave) + 2 == 24)
			{
				currentWave = waves[waves.IndexOf(currentWave) + 1];
				Manager<Announcer>.Instance.Announce("They come for you, watch out!");
			}
			else
			{
				currentWave = waves[waves.IndexOf(currentWave) + 1];
				Manager<Announcer>.Instance.Announce("Another wave is coming!");
			}


			// StartSpawning rebuilds the copies, and Reset then zeroes their spawned counts. Reset
			// clears the flags just set only if every copy has nothing to spawn.
			currentWave.StartSpawning();
			currentWave.startSpawning = true;
			isSpawning = true;
			haveStartedSpawning = true;
			currentWave.Reset();
		}
	}

	public void Reset()
	{
		isSpawning = false;
		startSpawning = false;

		haveStartedSpawning = false;

		foreach (Wave wave in waves)
		{
			wave.StopSpawning();
		}

		// With currentWave null, a later StartNextWave's IndexOf gives -1 and starts from
		// waves[0].
		currentWave = null;
	}

	public void DespawnAllAndReset()
	{
		// Only the master destroys the networked enemy objects, but every client clears its own
		// list below.
		if (PhotonNetwork.isMasterClient)
		{
			foreach (Enemy enemy in spawnedEnemies)
			{
				PhotonNetwork.Destroy(enemy.gameObject);
			}
		}

		Manager<ZapSafeZoneHandler>.Instance.EnableHealthbar(false);
		spawnedEnemies.Clear();

		Reset();
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}
}
