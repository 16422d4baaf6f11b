/*
 * Builds a scene with one spawn point and a one-second wait between spawns. It checks that the
 * handler gives that point out, marks it as spawning, and frees it only after the wait.
 */
using UnityEngine;
using Xunit;

public class SpawnPointHandlerTests
{
    [Fact]
    public void HandsOutAFreePointAndFreesItAfterTheWait()
    {
        SpawnPoint point = null;
        Scene.Load(() =>
        {
            var handler = new GameObject("SpawnPointHandler").AddComponent<SpawnPointHandler>();
            point = new GameObject("SpawnPoint").AddComponent<SpawnPoint>();
            handler.spawnPoints.Add(point);
            handler.waitBetweenSpawns = 1;
        });

        Transform given = Manager<SpawnPointHandler>.Instance.GetRandomUnusedSpawnPoint();

        Assert.Same(point.transform, given);
        Assert.True(point.isSpawning);
        // With a wait of 1 s, the point is still taken at 0.9 s and free by 1.1 s.
        Engine.RunFor(0.9f);
        Assert.True(point.isSpawning);
        Engine.RunFor(0.2f);
        Assert.False(point.isSpawning);
    }
}
