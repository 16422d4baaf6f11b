using Steamworks;
using UnityEngine;

/// <summary>
/// Connects to Photon and joins a room: roomToJoin, or a random open room when joinRandomRoom is
/// set, creating one when none is open. A created room is named after this player's Steam ID, the
/// name that invites and Discord join secrets carry.
/// </summary>
public class Launcher : PhotonManager<Launcher>
{
    [SerializeField]
    private string gameVersion = "1";

    public bool joinRandomRoom = true;
    public string roomToJoin;

    public DiscordController discordController;

    /// <summary>
    /// Set while this launcher is joining, so that Photon callbacks for other reasons, such as
    /// starting the offline mode, are left alone.
    /// </summary>
    private bool connecting;

    public void Connect()
    {
        connecting = true;
        // A join asked for while in a room leaves that room first, as Back from the mode selection
        // does, once a match that plays has gone back to the mode selection.
        if (PhotonNetwork.inRoom)
        {
            PunBehaviourManager<IngameMatch>.Instance.BackToModeSelectionCall();
            Manager<MenuHandlerPlaceholder>.Instance.gameModeSelection.GetComponent<UIMenuParent>().objectsToEnable[0].GetComponent<UIMenuObject>().Return();
        }
        if (PhotonNetwork.connected)
        {
            JoinRoom();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(gameVersion);
        }
    }

    private void JoinRoom()
    {
        if (joinRandomRoom)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            // The room asked for is tried once; Play Online then makes or joins a room again.
            joinRandomRoom = true;
            PhotonNetwork.JoinRoom(roomToJoin);
        }
    }

    void OnConnectedToMaster()
    {
        if (connecting)
        {
            JoinRoom();
        }
    }

    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        if (connecting)
        {
            PhotonNetwork.CreateRoom(SteamUser.GetSteamID().ToString());
        }
    }

    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        if (connecting)
        {
            connecting = false;
            Manager<Announcer>.Instance.Announce("Could not join room " + roomToJoin + ": " + codeAndMsg[1]);
            // The main menu stays disconnected, as after leaving a room, so that Play Local works.
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// A room starts open; OpenCloseRoomUIObject switches its "inviteOnly".
    /// </summary>
    void OnCreatedRoom()
    {
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "inviteOnly", 0 } });
    }

    void OnJoinedRoom()
    {
        connecting = false;
    }
}
