/*
 * Checks online play, where Photon rooms are opened, closed and left from the mode selection. It
 * also covers the room switch, which is hidden in local play, and the Steam and Discord events
 * that reach the launcher. Each test starts the game from the main menu with an input script and
 * reads the Photon state, the launcher's room to join and the printed announcements.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// From the main menu, one down to Play Online, then Accept, with time for the connection.
    /// </summary>
    private const string PlayOnline = "wait 1\ntap 0 DPAdDown\nwait 0.3\ntap 0 Accept\nwait 0.5\n";
    // Player one joins, then goes down the mode selection to the room entry and takes it.
    private const string SwitchTheRoom = "tap 0 HandlePlayer\nwait 0.3\ntap 0 DPAdDown\nwait 0.3\ntap 0 DPAdDown\nwait 0.3\ntap 0 Accept\nwait 0.3\n";

    [Fact]
    public void PlayOnlineMakesARoomAsMasterWhichClosesOpensAndIsLeftOnTheWayBack()
    {
        Scene.Start(PlayOnline + SwitchTheRoom);
        // The room is online, and this client, having made it, is its master.
        Assert.True(PhotonNetwork.inRoom && !PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient);
        Assert.Equal(SteamHost.SteamId.ToString(), PhotonNetwork.room.Name);
        Assert.NotNull(Scene.Player(1));
        // The room property inviteOnly is 1 after the switch, with a matching announcement.
        Assert.Equal(1, PhotonNetwork.room.CustomProperties["inviteOnly"]);
        Assert.Contains("Announcement: Room is closed!", Scene.Output);

        // A second Accept on the switch sets inviteOnly back to 0.
        Scene.Run("tap 0 Accept\nwait 0.3");
        Assert.Equal(0, PhotonNetwork.room.CustomProperties["inviteOnly"]);
        Assert.Contains("Announcement: Room is open!", Scene.Output);

        // Back from the mode selection disconnects from Photon and shows the main menu.
        Scene.Run("tap 0 Back\nwait 0.5");
        Assert.False(PhotonNetwork.connected);
        Assert.True(GameScene.MenuHandler.mainMenu.activeSelf);
    }

    [Fact]
    public void TheRoomCannotBeClosedInLocalPlay()
    {
        // Accept on the first entry starts local play, and the same switch script runs there.
        Scene.Start("wait 1\ntap 0 Accept\nwait 0.5\n" + SwitchTheRoom);

        // The true argument also finds the switch while its object is inactive, which it is here.
        OpenCloseRoomUIObject room = GameScene.MenuHandler.gameModeSelection.GetComponentInChildren<OpenCloseRoomUIObject>(true);
        Assert.True(room.disabled);
        Assert.False(room.gameObject.activeSelf);
        Assert.DoesNotContain("Room is closed", Scene.Output);

        // Online after a local game, the switch shows again and closes the room.
        Scene.Start("wait 1\ntap 0 Accept\nwait 0.5\ntap 0 HandlePlayer\nwait 0.3\ntap 0 Back\nwait 0.5\n" + PlayOnline + SwitchTheRoom);
        Assert.Equal(1, PhotonNetwork.room.CustomProperties["inviteOnly"]);
    }

    [Fact]
    public void SteamGivesPhotonTheSessionTicketInHexAndItsEventsReachTheGame()
    {
        // The script raises a Steam overlay event and a friend's invite, each given as two ids.
        Scene.Start("wait 0.1\nsteam overlay 1\nsteam invite 76561197960265730 109775241058543776\nwait 0.5");

        Assert.Equal(CustomAuthenticationType.Steam, PhotonNetwork.AuthValues.AuthType);
        // The ticket is read after the first '=' of the parameters. It must come out with no
        // upper-case hex digits.
        string hex = PhotonNetwork.AuthValues.AuthGetParameters.Split('=')[1];
        Assert.Equal(hex.ToLowerInvariant(), hex);
        Assert.Contains("Steam Overlay has been activated", Scene.Output);
        Assert.Contains("Announcement: Joining roomwithID: 109775241058543776 From friend: 76561197960265730", Scene.Output);
        // The id kept to join is the friend's id, not the room id in the invite, and joining it
        // fails here.
        Assert.Equal("76561197960265730", Launcher.Instance.roomToJoin);
        Assert.Contains("Announcement: Could not join room 76561197960265730", Scene.Output);

        // Play Online, on which the invite left the selection, makes this player's room.
        Scene.Run("tap 0 Accept\nwait 0.5");
        Assert.Equal(SteamHost.SteamId.ToString(), PhotonNetwork.room.Name);

        // A join request keeps its second id as the room to join.
        Scene.Run("steam join 76561197960265731 76561197960265739\nwait 0.5");
        Assert.Equal("76561197960265739", Launcher.Instance.roomToJoin);
    }

    [Fact]
    public void DiscordJoinsTheRoomAskedForAndShowsTheLobby()
    {
        // Asked while in a room: that room is left first, and the menus take input after the failed
        // join.
        Scene.Start(PlayOnline + "tap 0 HandlePlayer\nwait 0.3\ndiscord join 76561197960265732\nwait 0.5");
        // Joining from Discord keeps the requested id, reports the failed join and leaves no
        // wizards in the scene.
        Assert.Equal("76561197960265732", Launcher.Instance.roomToJoin);
        Assert.Contains("Announcement: Could not join room 76561197960265732", Scene.Output);
        Assert.True(GameScene.MenuHandler.mainMenu.activeSelf);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Wizard>());
        // Play Online still works afterwards and makes this player's room.
        Scene.Run(PlayOnline);
        Assert.Equal(SteamHost.SteamId.ToString(), PhotonNetwork.room.Name);

        // Back from the hat selection to the mode selection.
        Scene.Start(Scene.TwoPlayersJoin + "tap 0 Accept\nwait 3\ntap 0 Back\nwait 0.5");
        string id = SteamHost.SteamId.ToString();
        // All four presence fields are compared in one tuple. The party id is the Steam id with
        // "1" appended, and the join secret is the Steam id itself.
        Assert.Equal(("Waiting for players", "Waiting in lobby", id + "1", id), (DiscordRpc.Presence.state, DiscordRpc.Presence.details, DiscordRpc.Presence.partyId, DiscordRpc.Presence.joinSecret));
    }
}
