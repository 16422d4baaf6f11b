/*
 * Joins players by script and checks the per-controller records and the spawned wizards. It also
 * checks which menu each player's selection sits in, and that backing out removes the players
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JoiningTests
{
    [Fact]
    public void EachControllerJoinsAsTheNextPlayerInTheNextSlot()
    {
        Scene.Start(Scene.TwoPlayersJoin + "tap 1 HandlePlayer\nwait 0.3");

        List<RewiredPlayerConnecter> connecters = GameScene.Input.RewiredPlayerConnecters;
        Assert.Equal(2, connecters.Count);
        // Rewired IDs and local numbers count from 0 and player numbers from 1, so the second
        // controller is ID 1, player 2, local 1.
        Assert.Equal((0, 1, 0), (connecters[0].RewiredID, connecters[0].PlayerNumber, connecters[0].LocalNumber));
        Assert.Equal((1, 2, 1), (connecters[1].RewiredID, connecters[1].PlayerNumber, connecters[1].LocalNumber));
        Assert.Equal(new[] { "RED", "BLUE" }, new[] { Scene.Player(1).wizard.WizardName, Scene.Player(2).wizard.WizardName });
        Assert.Equal(2, Scene.Player(2).joystickNumber);
        Assert.Equal(CrystalHelper.CrystalState.Activate, GameScene.Crystals[1].State);
        Assert.Equal(CrystalHelper.CrystalState.NotActivated, GameScene.Crystals[2].State);
        // Player one picks the mode; player two is in the hat selection.
        Assert.Same(GameScene.ModeSelection.gameObject, GameScene.Input.currentlySelected[0]);
        Assert.Same(GameScene.Selection.gameObject, GameScene.Input.currentlySelected[1]);
    }

    [Fact]
    public void GoingBackToTheMainMenuDespawnsThePlayers()
    {
        Scene.Start(Scene.TwoPlayersJoin + "tap 0 Back\nwait 0.3");

        Assert.Empty(Object.FindObjectsOfType<PlayerPun>());
        Assert.Empty(Object.FindObjectsOfType<Wizard>());
        // Backing out of mode selection clears the connecter list as well as the spawned players
        // and wizards.
        Assert.Empty(GameScene.Input.RewiredPlayerConnecters);
        Assert.True(GameScene.MenuHandler.mainMenu.activeSelf);
    }
}
