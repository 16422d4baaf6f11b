using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuHandlerPlaceholderTests
{
    [Fact]
    public void JoiningGivesTheNextFreePlayerNumberAndLocalSlot()
    {
        InputHandler input = null;
        MenuHandlerPlaceholder menu = null;
        GameObject modeEntry = null;
        GameObject hatSelection = null;
        Scene.Load(() =>
        {
            input = new GameObject("InputHandler").AddComponent<InputHandler>();
            input.currentlySelected.AddRange(new GameObject[4]);
            var match = new GameObject("IngameMatch");
            match.AddComponent<PhotonView>();
            match.AddComponent<IngameMatch>();
            hatSelection = new GameObject("SelectionManager");
            hatSelection.AddComponent<SelectionManager>();
            var crystals = new GameObject("CrystalHandler").AddComponent<CrystalHandler>();
            for (int i = 0; i < 4; i++)
            {
                var crystal = new GameObject("Crystal" + (i + 1));
                crystal.AddComponent<Image>();
                crystal.AddComponent<PhotonView>();
                var helper = crystal.AddComponent<CrystalHelper>();
                helper.anim = crystal.AddComponent<Animator>();
                helper.movementAnim = helper.anim;
                crystals.crystalHelpers.Add(helper);
            }
            menu = new GameObject("MenuHandler").AddComponent<MenuHandlerPlaceholder>();
            menu.gameModeSelection = new GameObject("GameModeSelection");
            modeEntry = new GameObject("ModeEntry");
            modeEntry.AddComponent<UIMenuObject>();
            modeEntry.transform.SetParent(menu.gameModeSelection.transform);
            var playerPun = new GameObject("PlayerPun");
            playerPun.AddComponent<PhotonView>();
            playerPun.AddComponent<PlayerPun>();
            Engine.AddResource("PlayerPun", Engine.Prefab(playerPun));
            typeof(MenuHandlerPlaceholder).GetField("playerPunPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(menu, playerPun.GetComponent<PlayerPun>());
        });
        Rewired.ReInput.players.Configure(3);
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom(null);

        menu.HandlePlayer(Rewired.ReInput.players.GetPlayer(2));
        menu.HandlePlayer(Rewired.ReInput.players.GetPlayer(0));
        menu.HandlePlayer(Rewired.ReInput.players.GetPlayer(2));

        List<RewiredPlayerConnecter> connecters = input.RewiredPlayerConnecters;
        Assert.Equal(2, connecters.Count);
        Assert.Equal((2, 1, 0), (connecters[0].RewiredID, connecters[0].PlayerNumber, connecters[0].LocalNumber));
        Assert.Equal((0, 2, 1), (connecters[1].RewiredID, connecters[1].PlayerNumber, connecters[1].LocalNumber));
        Assert.Same(modeEntry, input.currentlySelected[0]);
        Assert.Same(hatSelection, input.currentlySelected[1]);
        PlayerPun second = IngameMatchPlayer(2);
        Assert.Equal(2, second.joystickNumber);
        Assert.True(second.joined);
    }

    private static PlayerPun IngameMatchPlayer(int playerNumber)
    {
        foreach (PlayerPun p in Object.FindObjectsOfType<PlayerPun>())
        {
            if (p.playerNumber == playerNumber)
            {
                return p;
            }
        }
        return null;
    }
}
