/*
 * Opens and closes the in-game menu for player two, then leaves the match through it and checks
 * that a new match can be set up as before.
 */
using UnityEngine;
using Xunit;

public class IngameMenuTests
{
    [Fact]
    public void TheMenuOpensForItsPlayerClosesBackToTheWizardAndLeadsToTheMainMenu()
    {
        Scene.Start(Scene.ToBattle + "tap 1 IngameMenu\nwait 0.3");
        Assert.True(GameScene.Match.IngameMenu.activeSelf);
        // Selection index 1 is player two's, and opening the menu moves it onto the
        // BackToModeSelection entry.
        Assert.Equal("BackToModeSelection", GameScene.Input.currentlySelected[1].name);

        Scene.Run("tap 1 IngameMenu\nwait 0.3");
        Assert.False(GameScene.Match.IngameMenu.activeSelf);
        Assert.Same(Scene.Player(2).wizard.gameObject, GameScene.Input.currentlySelected[1]);

        // Player two takes Back To Main Menu; the match stops, and a second game plays as the first.
        Scene.Run("tap 1 IngameMenu\nwait 0.3\ntap 1 DPAdDown\nwait 0.3\ntap 1 Accept\nwait 3");
        Assert.True(GameScene.MenuHandler.mainMenu.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<Wizard>());
        // Leaving the match this way announces no draw.
        Assert.DoesNotContain("draw", Scene.Output);

        Scene.Run(Scene.TwoPlayersJoin + "wait 3");
        // After rejoining, the shop opens only once the mode is taken to it, not on its own.
        Assert.False(GameScene.Shop.gameObject.activeSelf);
        Scene.Run(Scene.ShowingModeToShop);
        Assert.True(GameScene.Shop.gameObject.activeSelf);
    }
}
