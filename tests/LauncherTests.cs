using UnityEngine;
using Xunit;

public class LauncherTests
{
    private static Launcher LoadLauncher()
    {
        Launcher launcher = null;
        Scene.Load(() => launcher = new GameObject("Launcher").AddComponent<Launcher>());
        return launcher;
    }

    [Fact]
    public void RandomRoomIsCreatedUnderTheSteamIdWhenNoneIsOpen()
    {
        Launcher launcher = LoadLauncher();

        launcher.Connect();

        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal(Steamworks.SteamHost.SteamId.ToString(), PhotonNetwork.room.Name);
    }

    [Fact]
    public void GivenRoomIsJoinedRatherThanARandomOne()
    {
        Launcher launcher = LoadLauncher();
        PhotonNetwork.offlineMode = true;
        launcher.joinRandomRoom = false;
        launcher.roomToJoin = "76561197960265730";

        launcher.Connect();

        Assert.Equal("76561197960265730", PhotonNetwork.room.Name);
    }
}
