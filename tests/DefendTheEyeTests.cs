/*
 * Drives whole DefendTheEye games from scripted input through Scene.Start and Scene.Run, then
 * checks the announcements collected in Scene.Output, the wave manager and the zones. ToEyeShop
 * picks the mode and reaches the shop, and ToWave readies everyone to leave the shop for the next
 * wave. Tests append these strings to Scene.TwoPlayersJoin. Enemies are ended with Scene.Kill and
 * credited to a wizard, rather than through combat.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DefendTheEyeTests
{
    // Player one picks DefendTheEye (the last mode, one step left of the first).
    private const string ToEyeShop = "tap 0 DPadLeft\nwait 0.3\n" + Scene.ShowingModeToShop;
    /// <summary>
    /// Both players hold Accept for 1.2 s and then let go. The same string takes the shop into a
    /// wave at the start and again after a wave is cleared.
    /// </summary>
    private const string ToWave = "mouse 960 570\ndown 0 Accept\ndown 1 Accept\nwait 1.2\nup 0 Accept\nup 1 Accept\nwait 0.5\n";

    [Fact]
    public void WavesAttackTheZonesAreKilledForTheirRewardAndTheLostEyeEndsTheMatch()
    {
        // After twenty-five seconds the first wave has spawned and at least one zone has lost
        // health.
        Scene.Start(Scene.TwoPlayersJoin + ToEyeShop + ToWave + "wait 25");
        Assert.Contains("Announcement: Void creatures are coming!", Scene.Output);
        WaveManager waves = GameScene.Waves;
        Assert.NotEmpty(waves.spawnedEnemies);
        Assert.Contains(Object.FindObjectsOfType<ZapSafeZone>(), z => z.currentHealth < z.startHealth);

        Wizard red = Scene.Player(1).wizard;
        int dust = red.Dust;
        // The reward is read before the kill so the dust afterwards can be checked exactly; for
        // example, 10 dust and a reward of 5 must give 15.
        int reward = (int)waves.spawnedEnemies[0].Get("rewardForKilling");
        Scene.Kill(waves.spawnedEnemies[0], red);
        Assert.Equal(dust + reward, red.Dust);

        Scene.Run("wait 15");
        // A copy is looped over, so the loop does not rely on spawnedEnemies staying the same
        // while enemies die.
        foreach (Enemy enemy in waves.spawnedEnemies.ToArray())
        {
            Scene.Kill(enemy, red);
        }
        Scene.Run("wait 3");
        // Exactly one announcement is expected, so clearing the wave is announced once and not
        // once per kill.
        Assert.Equal(1, Scene.Count("Announcement: Wave 1 defeated!"));
        Assert.True(GameScene.Shop.gameObject.activeSelf);

        Scene.Run(ToWave);
        Assert.Contains("Announcement: Don't let them destroy the arena!", Scene.Output);
        ZapSafeZone eye = GameScene.Zones.SafeZone.GetComponent<ZapSafeZone>();
        // 1000 damage through the eye's RPC is enough to lose it, and the 15 s that follow let the
        // loss end the match.
        eye.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, 1000f);
        Scene.Run("wait 15");
        Assert.Contains("Announcement: The void has consumed the arena!", Scene.Output);
        Assert.True(GameScene.Input.inModeSelection);
    }

    [Fact]
    public void ThreeWizardsMeetTwiceTheEnemies()
    {
        // A third controller joins and readies. Its Accept is held down across ToWave so all three
        // players are ready at once.
        Scene.Start(Scene.TwoPlayersJoin + "tap 2 HandlePlayer\nwait 0.3\ntap 0 DPadLeft\nwait 0.3\ntap 0 Accept\nwait 3\ntap 2 Accept\nwait 0.3\n"
            + "tap 0 Accept\nwait 0.3\ntap 1 Accept\nwait 2\ndown 2 Accept\n" + ToWave + "up 2 Accept");

        Wave wave = GameScene.Waves.waves[0];
        // With three wizards, the working copy holds twice each authored count; for example, 3
        // authored become 6.
        Assert.Equal(wave.enemies.Select(e => 2 * e.AmountToSpawn), wave.copyOfEnemiesList.Select(e => e.AmountToSpawn));
    }

    [Fact]
    public void ClearingTheLastWaveWinsAndEndsTheMatch()
    {
        Scene.Start(Scene.TwoPlayersJoin + ToEyeShop);
        // Only the first wave is kept, so clearing it is clearing the last wave.
        GameScene.Waves.waves.RemoveRange(1, GameScene.Waves.waves.Count - 1);
        Scene.Run(ToWave + "wait 20");

        foreach (Enemy enemy in GameScene.Waves.spawnedEnemies.ToArray())
        {
            Scene.Kill(enemy, Scene.Player(1).wizard);
        }
        Scene.Run("wait 3");
        Assert.Contains("Announcement: Wizardkind is safe another day!", Scene.Output);
        Assert.True(GameScene.Input.inModeSelection);
    }

    [Fact]
    public void AnEnemySwitchesToANearerTarget()
    {
        Scene.Start(Scene.TwoPlayersJoin);
        Wizard red = Scene.Player(1).wizard;
        Wizard blue = Scene.Player(2).wizard;
        Enemy eyeball = PhotonNetwork.Instantiate(GameScene.EyeballPrefab.name, new Vector3(0, 0, 0.5f), Quaternion.identity).GetComponent<Enemy>();
        Scene.Run("wait 0.1");
        // The eyeball is put back at its spot after the first 0.1 s. Red is moved about 1.58 units
        // from it (the square root of 1.5² + 0.5²), and blue is set as its current target.
        eyeball.transform.position = new Vector3(0, 0, 0.5f);
        red.transform.position = new Vector3(1.5f, 0, 0);
        eyeball.Set("rotateTowardsTarget", blue.transform.position);

        // Waiting exactly one updateTargetTimer period gives the eyeball one chance to pick a new
        // target.
        Scene.Run("wait " + ((float)eyeball.Get("updateTargetTimer")).ToString(System.Globalization.CultureInfo.InvariantCulture));

        Assert.True(Vector3.Distance(red.transform.position, (Vector3)eyeball.Get("rotateTowardsTarget")) < 1);
    }

    [Fact]
    public void AnEnemysPooledSpellThatAWizardThrewBeforeCreditsNoWizard()
    {
        Scene.Start(Scene.ToBattle + "down 0 Ability1\nwait 0.6\nup 0 Ability1\nwait 4");
        Wizard red = Scene.Player(1).wizard;
        Wizard blue = Scene.Player(2).wizard;
        // Exactly one pooled projectile has red as its caster, and after 4 s it is back in the
        // pool, switched off.
        Projectile thrown = Manager<PoolManager>.Instance.AbilityResultPool.OfType<Projectile>().Single(p => p.Caster == red);
        Assert.False(thrown.gameObject.activeSelf);

        // The eyeball appears 4 units behind blue on the z axis.
        PhotonNetwork.Instantiate(GameScene.EyeballPrefab.name, blue.transform.position + new Vector3(0, 0, -4), Quaternion.identity);
        Scene.Run("wait 6");
        Assert.True(((UnityEngine.UI.Image)blue.Get("healthBar")).fillAmount < 1);
        // Blue is hurt, yet no wizard is credited: red, who threw a pooled projectile earlier,
        // does not become the damager.
        Assert.Null(blue.LastDamagerWizard);
    }
}
