/*
 * Keeps one networked enemy at spawnPoint once StartSpawning is called. Update spawns it with
 * PhotonNetwork.Instantiate, and after that enemy is marked Dead it waits two seconds before
 * spawning the next one.
 */
using UnityEngine;

public class TutorialSpawnManager : Manager<TutorialSpawnManager>
{
    [SerializeField] GameObject spawnPoint;
    [SerializeField] GameObject enemyPrefab;

    Enemy spawnedVoidling;
    float countDelay;
    bool spawn;

    void Start()
    {
        spawn = false;
        // Starts above the 2-second threshold, so the first enemy appears on the first Update
        // after StartSpawning.
        countDelay = 3.0f;
    }

    void Update()
    {
        if(spawn == true)
        {
            if (spawnedVoidling == null || spawnedVoidling.Dead == true)
            {
                if (spawnedVoidling != null && spawnedVoidling.Dead == true)
                {
                    // Time builds up only while a dead enemy is still referenced. An enemy that
                    // dies at time t is replaced at about t plus 2 seconds.
                    countDelay += Time.deltaTime;
                }

                if (countDelay >= 2.0f)
                {
                    spawnedVoidling = PhotonNetwork.Instantiate(enemyPrefab.name, spawnPoint.transform.position, spawnPoint.transform.rotation).GetComponent<Enemy>();
                    countDelay = 0.0f;
                }
            }
        }
    }

    public void StartSpawning()
    {
        spawn = true;
    }

    public void StopSpawning()
    {
        spawn = false;
        // PhotonNetwork.Destroy removes the networked copies too.
        if (spawnedVoidling != null)
        {
            PhotonNetwork.Destroy(spawnedVoidling.gameObject);
        }
    }
}
