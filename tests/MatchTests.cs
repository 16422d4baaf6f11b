/*
 * Plays scripted two-player matches from boot through hat selection, the shop and battle rounds.
 * The tests check dust, health, pushes, announcements and the return to mode selection.
 * Scene.ToShop and Scene.ToBattle reach those stages, Scene.BlueCasts makes blue cast, and
 * Scene.Kill ends a wizard with the kill credited to another, so each test starts from the stage
 * it needs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    [Fact]
    public void HatSelectionChangesTheWizardAndReadyingEveryoneStartsTheMatch()
    {
        // Player one readies into hat selection and moves right once on the hat row. Player two
        // moves down to beards and right once, then down to robes and left once.
        Scene.Start(Scene.TwoPlayersJoin + "tap 0 Accept\nwait 3\ntap 1 DPAdDown\nwait 0.3\ntap 1 DPadRight\nwait 0.3\ntap 1 DPAdDown\nwait 0.3\ntap 1 DPadLeft\nwait 0.3\ntap 0 DPadRight\nwait 0.3");
        Wizard red = Scene.Player(1).wizard;
        Wizard blue = Scene.Player(2).wizard;
        Assert.Equal((1, 0, 0), (red.currentHat, red.currentBeard, red.currentRobe));
        Assert.Equal(0, blue.currentHat);
        Assert.Equal(1, blue.currentBeard);
        // Going left from the first robe is only checked to land on another robe, not on a fixed
        // index.
        Assert.NotEqual(0, blue.currentRobe);

        Scene.Run("tap 0 Accept\nwait 0.3");
        Assert.True(GameScene.Match.InMenu);
        // One player readying is not enough: the match leaves the menu only once the second player
        // has readied too.
        Scene.Run("tap 1 Accept\nwait 1");
        Assert.False(GameScene.Match.InMenu);
        Assert.True(GameScene.Shop.gameObject.activeSelf);
    }

    [Fact]
    public void TheShopDealsSellsMovesTheMarkerAndClosesWhenAllAreReady()
    {
        Scene.Start(Scene.ToShop);
        Wizard red = Scene.Player(1).wizard;
        // The shop lays out at most eight of the spells dealt.
        Assert.Equal(Mathf.Min(8, IngameMatch.AvailableItems.Count), GameScene.Shop.GetComponentsInChildren<Card>().Count(c => c.Item != null && c.transform.parent.name == "ShopCards"));
        // Blue's marked card is kept to show that blue's stick push moves the marker.
        Card blueCard = GameScene.ShopUsers[1].selectedCard;

        Item bought = GameScene.ShopUsers[0].selectedCard.Item;
        // Red buys its marked card while blue pushes the left stick right for 0.3 s and then
        // releases it.
        Scene.Run("tap 0 Accept\nwait 0.3\naxis 1 LeftStickX 1\nwait 0.3\naxis 1 LeftStickX 0\nwait 0.2");
        // For example, a start of 20 dust and a cost of 5 leave red with 15.
        Assert.Equal(IngameMatch.GameModeSettings.StartingDust - bought.Cost, red.Dust);
        Assert.Same(bought, red.activeAbilities[0].Item);
        Assert.NotSame(blueCard, GameScene.ShopUsers[1].selectedCard);

        // Both players hold Accept for 3 s to ready. This closes the shop and starts the battle
        // with the in-game music, the lights and a controllable wizard.
        Scene.Run("down 0 Accept\ndown 1 Accept\nwait 3\nup 0 Accept\nup 1 Accept\nwait 0.5");
        Assert.False(GameScene.Shop.gameObject.activeSelf);
        Assert.Same(GameScene.Match.inGameMusic, GameScene.Match.Music.clip);
        Assert.True(GameObject.Find("IngameLights").activeSelf);
        Assert.Equal(CrystalHelper.CrystalState.PlayerTrigger, GameScene.Crystals[0].State);
        Assert.True(red.CanControl);
    }

    [Fact]
    public void ASpellHitsPushesAndKillsAndTheArenaShrinks()
    {
        Scene.Start(Scene.ToBattle);
        Wizard red = Scene.Player(1).wizard;
        Wizard blue = Scene.Player(2).wizard;
        // The zone count is kept so the shrink can be checked once the round ends.
        int zones = Manager<ZapSafeZoneHandler>.Instance.allZones.Count;
        Vector3 redAt = red.transform.position;
        // Push strength before the first hit, to compare with the value after it.
        float push = red.curPushStrength;

        Scene.Run(Scene.BlueCasts);
        Assert.Same(blue, red.LastDamagerWizard);
        // Each push makes the next one stronger.
        Assert.True(red.curPushStrength > push);
        Assert.True(((UnityEngine.UI.Image)red.Get("healthBar")).fillAmount < 1);
        // Red is pushed more than half a unit from where it stood.
        Assert.True(Vector3.Distance(redAt, red.transform.position) > 0.5f);

        int dust = blue.Dust;
        // Up to six more casts, stopping as soon as red is dead.
        for (int i = 0; i < 6 && !red.Dead; i++)
        {
            Scene.Run(Scene.BlueCasts);
        }
        Assert.True(red.Dead);
        // The kill coins, and those of the round that the kill ends.
        Assert.Equal(dust + IngameMatch.KillCoins + IngameMatch.GameModeSettings.RoundDust + IngameMatch.GameModeSettings.WinningDust, blue.Dust);
        Assert.Contains("Announcement: BLUE ", Scene.Output);
        Assert.True(Manager<ZapSafeZoneHandler>.Instance.allZones.Count < zones);
    }

    [Fact]
    public void AWizardOutsideTheSafeZoneTakesDamage()
    {
        Scene.Start(Scene.ToBattle);
        Wizard red = Scene.Player(1).wizard;

        // Far out on the ground, past the zones.
        Scene.Run("mouse 100 200\nwait 7");
        // Seven seconds out there leave red outside the safe area and damaged.
        Assert.False(red.Safe);
        Assert.True(((UnityEngine.UI.Image)red.Get("healthBar")).fillAmount < 1);
    }

    [Fact]
    public void RoundsEndInTheShopAndTheMatchWinLeadsBackToModeSelectionForAnotherMatch()
    {
        Scene.Start(Scene.ToBattle);
        Wizard red = Scene.Player(1).wizard;
        Wizard blue = Scene.Player(2).wizard;
        int dust = blue.Dust;

        Scene.Kill(red, blue);
        Scene.Run("wait 0.5");
        // Wins: 1/2 means two round wins take the match, which the second kill below confirms.
        Assert.Contains("Announcement: BLUE wins the round! Wins: 1/2", Scene.Output);
        Assert.Equal(1, blue.RoundsWon);
        // A fireball still flies when the shop loads: it is destroyed with the round.
        Scene.Run("down 1 Ability2\nwait 0.6\nup 1 Ability2\nwait 1.4");
        Assert.False(red.Dead);
        Assert.True(GameScene.Shop.gameObject.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
        // Ending the round with the fireball still out logs no exception.
        Assert.DoesNotContain("Exception", Scene.Output);

        // Kill coins are paid again in the second round.
        int paid = blue.Dust - dust;
        Scene.Run("down 0 Accept\ndown 1 Accept\nwait 3\nup 0 Accept\nup 1 Accept\nwait 0.5");
        dust = blue.Dust;
        Scene.Kill(red, blue);
        Scene.Run("wait 0.5");
        // The second kill pays the same as the first, even though it also ends the match.
        Assert.Equal(paid, blue.Dust - dust);
        Assert.True(GameScene.Match.MatchDone);
        Assert.Contains("Announcement: BLUE wins the match!", Scene.Output);

        // Twelve seconds after the match win the game is back in mode selection, with round wins
        // reset and the shop closed.
        Scene.Run("wait 12");
        Assert.True(Manager<InputHandler>.Instance.inModeSelection);
        Assert.Equal(0, blue.RoundsWon);
        Assert.False(GameScene.Shop.gameObject.activeSelf);
        Assert.Equal(CrystalHelper.CrystalState.Activate, GameScene.Crystals[1].State);

        // Player two joins again, and both players get through to a new shop.
        Scene.Run("tap 1 HandlePlayer\nwait 0.3\ntap 0 Accept\nwait 0.5\ntap 0 Accept\nwait 0.3\ntap 1 Accept\nwait 2");
        Assert.True(GameScene.Shop.gameObject.activeSelf);
    }

    [Fact]
    public void NothingIsBoughtWhenTheDustIsShortOrTheDeckIsFull()
    {
        Scene.Start(Scene.ToShop);
        Wizard red = Scene.Player(1).wizard;

        red.Dust = 1;
        Scene.Run("tap 0 Accept\nwait 0.3");
        // With 1 dust the buy fails: the dust is unchanged and the first slot stays empty.
        Assert.Equal(1, red.Dust);
        Assert.Null(red.activeAbilities[0]);

        // Each buy is drawn from the deck into the hand at once; the eighth finds the deck full.
        red.Dust = 99;
        int cost = GameScene.ShopUsers[0].selectedCard.Item.Cost;
        for (int i = 0; i < 8; i++)
        {
            Scene.Run("tap 0 Accept\nwait 0.5");
        }
        // Seven buys are paid and the eighth is refused; for example, a cost of 5 leaves 99 - 35 =
        // 64.
        Assert.Equal(99 - 7 * cost, red.Dust);
        Assert.Equal(1, Scene.Count("Announcement: Deck is full, cannot buy more spells"));
    }

    [Fact]
    public void AWizardKilledByItsOwnSpellIsAnnouncedAsOneAndPaysNothing()
    {
        Scene.Start(Scene.ToBattle);
        Wizard red = Scene.Player(1).wizard;
        // 95 damage is dealt before the cast, so one hit from red's own fireball is enough to kill
        // it.
        red.pw.RPC("TakeDamage", PhotonTargets.All, 95f);
        int dust = red.Dust;

        // Red casts, then steps into its own fireball once that can hit its caster (after 1 s).
        Scene.Run("down 0 Ability1\nwait 0.6\nup 0 Ability1\nwait 1.1");
        Projectile fireball = Object.FindObjectsOfType<Projectile>().Single(p => p.Caster == red);
        // Red is placed at the same x and z as the fireball, at height 0; a fireball at (2, 1, 3)
        // puts red at (2, 0, 3).
        red.transform.position = fireball.transform.position - Vector3.up * fireball.transform.position.y;
        Scene.Run("wait 0.1");

        Assert.True(red.Dead);
        Assert.Contains(" HIMSELF", Scene.Output);
        // Red gains only the round dust, with no kill coins and no winning dust.
        Assert.Equal(dust + IngameMatch.GameModeSettings.RoundDust, red.Dust);
    }
}
