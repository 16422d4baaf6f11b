/*
 * Links the game to Steam and to Photon login. When SteamManager is initialized, OnEnable
 * registers the Steam callbacks, and Start requests a session ticket, hex-encodes it and puts it
 * into Photon's authentication values as a Steam-type "ticket" parameter. The Steam lobby invite,
 * the rich presence invite and the public DiscordJoinRequest all lead to the same join sequence.
 * That sequence turns off random matchmaking on Launcher, stores a room name, selects the
 * playOnline menu entry in slot 0 of the InputHandler, and then calls ConnectToOnlineRoom with it.
 * OnDisable cancels the ticket that Start obtained.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using Steamworks;


public class SteamScript : MonoBehaviour
{
    // Callbacks
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    // Callresults
    private CallResult<NumberOfCurrentPlayers_t> m_NumberOfCurrentPlayers;
    private Callback<GameLobbyJoinRequested_t> m_GameLobbyJoinRequested;
    private Callback<GameRichPresenceJoinRequested_t> m_GameRichPresenceJoinRequested;
    private Callback<LobbyCreated_t> m_LobbyCreated;
    private Callback<LobbyEnter_t> m_LobbyEnter;

    public string SteamID = string.Empty;
    HAuthTicket authTicket;
    ulong lobbyId;

    public UIMenuObject playOnline;

    void OnEnable()
    {
        // Registration happens only when Steam is up; otherwise none of the handlers below are
        // subscribed and only an error is logged.
        if (SteamManager.Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            m_NumberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
            m_GameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
            m_GameRichPresenceJoinRequested = Callback<GameRichPresenceJoinRequested_t>.Create(OnGameRichPresenceJoinRequested);
            m_LobbyCreated = Callback<LobbyCreated_t>.Create(LobbyCreated);
            m_LobbyEnter = Callback<LobbyEnter_t>.Create(LobbyEnter);
        }
        else
        {
            Debug.LogError("Callsbacks failed to subscribe");
        }
    }

    void LobbyEnter(LobbyEnter_t param)
    {
        Debug.LogError("Lobby enter triggered " + param.m_ulSteamIDLobby);
    }

    private void Start()
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            SteamID = SteamUser.GetSteamID().ToString();
            Debug.Log(name);
            // The same call fills the authTicket field, which OnDisable later cancels.
            string sessionTicket = GetSteamAuthTicket(out authTicket);
            Debug.Log(authTicket.m_HAuthTicket);
            byte[] userData = Encoding.UTF8.GetBytes(sessionTicket);
            Debug.Log(userData.ToString());
            // A new AuthenticationValues replaces any earlier one, so Photon's next connect sends
            // only this Steam ticket.
            PhotonNetwork.AuthValues = new AuthenticationValues();
            PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Steam;
            PhotonNetwork.AuthValues.AddAuthParameter("ticket", sessionTicket);
        }
    }

    void Update()
    {

    }

    public void OnDisable()
    {
        // Cancels the ticket issued in Start; if Start never ran with Steam initialized,
        // authTicket is still the default handle.
        SteamUser.CancelAuthTicket(authTicket);
    }

    /// <summary>
    /// Steam writes the ticket into a 1024-byte buffer and reports its real length. The buffer is
    /// trimmed to that length, and each byte becomes two lowercase hex digits. So an n-byte ticket
    /// yields 2n characters; for example, the bytes 0x0A and 0xFF give "0aff".
    /// </summary>
    public string GetSteamAuthTicket(out HAuthTicket hAuthTicket)
    {
        byte[] ticket = new byte[1024];
        uint length;

        hAuthTicket = SteamUser.GetAuthSessionTicket(ticket, ticket.Length, out length);

        Array.Resize(ref ticket, (int)length);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            sb.AppendFormat("{0:x2}", ticket[i]);
        }
        return sb.ToString();
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        // Any nonzero m_bActive means the overlay has just opened, and zero means it has closed.
        if (pCallback.m_bActive != 0)
        {
            Debug.Log("Steam Overlay has been activated");
        }
        else
        {
            Debug.Log("Steam Overlay has been closed");
        }
    }

    private void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
    {
        // A result counts as valid only when m_bSuccess is exactly 1 and no IO failure was
        // reported.
        if (pCallback.m_bSuccess != 1 || bIOFailure)
        {
            Debug.Log("There was an error retrieving the numberOfCurrentPlayers.");
        }
        else
        {
            Debug.Log("The number of players playing the game: " + pCallback.m_cPlayers);
        }
    }

    private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pCallback)
    {
        Debug.LogError(pCallback.m_steamIDFriend);
        // The announcement names both IDs, but roomToJoin below is set from the friend's Steam ID,
        // not from the lobby ID.
        Manager<Announcer>.Instance.Announce("Joining roomwithID: " + pCallback.m_steamIDLobby + " From friend: " + pCallback.m_steamIDFriend);
        Debug.Log("Joining roomwithID: " + pCallback.m_steamIDLobby + " From friend: " + pCallback.m_steamIDFriend);
        // The order matters: Launcher has to know the target room before ConnectToOnlineRoom
        // starts connecting.
        Launcher.Instance.joinRandomRoom = false;
        Launcher.Instance.roomToJoin = pCallback.m_steamIDFriend.ToString();
        Manager<InputHandler>.Instance.currentlySelected[0] = playOnline.gameObject;
        Manager<MenuHandlerPlaceholder>.Instance.ConnectToOnlineRoom(playOnline);
    }

    private void OnGameRichPresenceJoinRequested(GameRichPresenceJoinRequested_t pCallback)
    {
        Debug.LogError(pCallback.m_steamIDFriend);
        Manager<Announcer>.Instance.Announce("Friend ID: " + pCallback.m_steamIDFriend);
        Debug.Log("Friend ID: " + pCallback.m_steamIDFriend);
        Manager<Announcer>.Instance.Announce("Connec string: " + pCallback.m_rgchConnect);
        Debug.Log("Friend ID: " + pCallback.m_steamIDFriend);
        Launcher.Instance.joinRandomRoom = false;
        // The friend's connect string is used as the room name without changes.
        Launcher.Instance.roomToJoin = pCallback.m_rgchConnect.ToString();
        Manager<InputHandler>.Instance.currentlySelected[0] = playOnline.gameObject;
        Manager<MenuHandlerPlaceholder>.Instance.ConnectToOnlineRoom(playOnline);
    }

    void LobbyCreated(LobbyCreated_t pCallBack)
    {
        Manager<Announcer>.Instance.Announce(pCallBack.m_ulSteamIDLobby.ToString());
        Debug.Log(pCallBack.m_ulSteamIDLobby.ToString());
        // Keeps the new lobby's ID in lobbyId after announcing and logging it.
        lobbyId = pCallBack.m_ulSteamIDLobby;
    }

    /// <summary>
    /// This is the same join sequence as the Steam invites, but here the request string is used
    /// directly as the room name.
    /// </summary>
    public void DiscordJoinRequest(string request)
    {
        Debug.LogError(request);
        Launcher.Instance.joinRandomRoom = false;
        Launcher.Instance.roomToJoin = request;
        Manager<InputHandler>.Instance.currentlySelected[0] = playOnline.gameObject;
        Manager<MenuHandlerPlaceholder>.Instance.ConnectToOnlineRoom(playOnline);
    }
}
