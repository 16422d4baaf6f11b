/*
 * Plays the tutorial with one player and checks that the help boxes advance stage by stage, that
 * the tutorial items are offered and that the practice enemy stands still, dies and respawns. It
 * also checks that leaving the tutorial, from the in-game menu or before its enemy spawned, stops
 * it and returns to mode selection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    private static int HelpBoxShown()
    {
        // FindIndex gives -1 when no help box is active, which is the value expected after
        // leaving.
        return ((List<GameObject>)GameScene.Tutorial.Get("HelpBoxes")).FindIndex(b => b.activeSelf);
    }

    private static Enemy[] LivingEnemies()
    {
        return Object.FindObjectsOfType<Enemy>().Where(e => !e.Dead).ToArray();
    }

    [Fact]
    public void TheHelpShowsStageByStageAndThePracticeEnemyStandsDiesAndComesBack()
    {
        // One player, then the Tutorial entry under the mode.
        Scene.Start("wait 1\ntap 0 Accept\nwait 0.5\ntap 0 HandlePlayer\nwait 0.3\ntap 0 DPAdDown\nwait 0.3\ntap 0 Accept\nwait 3");
        Assert.Equal(0, HelpBoxShown());

        Scene.Run("tap 0 Accept\nwait 2");
        Assert.Equal(1, HelpBoxShown());
        // The offered items are the first tutorial items, as many as are available.
        Assert.Equal(GameScene.TutorialItems.Take(IngameMatch.AvailableItems.Count), IngameMatch.AvailableItems);

        // Each hold of Accept for 1.2 s finishes a stage and moves the help on by one box.
        Scene.Run("mouse 792 705\ndown 0 Accept\nwait 1.2\nup 0 Accept\nwait 1");
        Assert.Equal(2, HelpBoxShown());

        Scene.Run("down 0 Accept\nwait 1.2\nup 0 Accept\nwait 2");
        Assert.Equal(3, HelpBoxShown());
        Enemy practice = LivingEnemies().Single();
        Vector3 at = practice.transform.position;
        int zones = GameScene.Zones.allZones.Count;
        // Over ten seconds, the practice enemy keeps its position and adds no zones.
        Scene.Run("wait 10");
        Assert.Equal(at, practice.transform.position);
        Assert.Equal(zones, GameScene.Zones.allZones.Count);

        // Scene.Kill makes player one's wizard the last damager, then deals 1000 damage.
        Scene.Kill(practice, Scene.Player(1).wizard);
        Scene.Run("wait 1.5");
        Assert.Empty(LivingEnemies());
        // The enemy is dead within 1.5 s, and a new one stands one second later.
        Scene.Run("wait 1");
        Assert.NotSame(practice, LivingEnemies().Single());

        // Back to mode selection from the in-game menu: the spawning stops.
        Scene.Run("tap 0 IngameMenu\nwait 0.5\ntap 0 Accept\nwait 3");
        Assert.Empty(LivingEnemies());
        Assert.Equal(-1, HelpBoxShown());
    }

    [Fact]
    public void LeavingTheTutorialBeforeItsEnemySpawnedGoesBackToModeSelection()
    {
        // Back right after the three-second wait leaves before the enemy spawns.
        Scene.Start("wait 1\ntap 0 Accept\nwait 0.5\ntap 0 HandlePlayer\nwait 0.3\ntap 0 DPAdDown\nwait 0.3\ntap 0 Accept\nwait 3\ntap 0 Back\nwait 0.5");

        Assert.True(GameScene.MenuHandler.gameModeSelection.activeSelf);
        Assert.False(GameScene.Tutorial.IsTutorialMode);
    }
}
