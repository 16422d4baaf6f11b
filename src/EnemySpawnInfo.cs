using System;

/// <summary>
/// One row of a wave: which enemy, how many and how often. A class, not a struct, because Wave
/// changes the rows it loops over.
/// </summary>
[Serializable]
public class EnemySpawnInfo
{
    public Enemy Enemy;
    public int AmountToSpawn;
    public float TimeBetweenSpawns;
    public float CurrentTimer;
    public int AmountSpawned;

    public EnemySpawnInfo(Enemy enemy, int amountToSpawn, float timeBetweenSpawns, float currentTimer)
    {
        Enemy = enemy;
        AmountToSpawn = amountToSpawn;
        TimeBetweenSpawns = timeBetweenSpawns;
        CurrentTimer = currentTimer;
    }
}
