using UnityEngine;

/// <summary>
/// Drives the menus before a match. Playing locally or online joins a Photon room (an offline one
/// for local play) and opens the mode selection, where each controller that presses join becomes
/// a player.
/// </summary>
public class MenuHandlerPlaceholder : Manager<MenuHandlerPlaceholder>
{
    private const int MAX_PLAYERS = 4;

    public GameObject pressObject;
    public GameObject MenuCursor;
    public GameObject menu;
    public GameObject mainMenu;
    public GameObject gameModeSelection;
    public bool InMenu = true;

    [SerializeField]
    private PlayerPun playerPunPrefab;

    /// <summary>
    /// The main menu entry that asked for a room; it opens its next menu once the room is joined.
    /// </summary>
    private UIMenuObject roomEntry;

    public void ConnectToOfflineRoom(UIMenuObject playLocal)
    {
        roomEntry = playLocal;
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.CreateRoom(null);
    }

    public void ConnectToOnlineRoom(UIMenuObject playOnline)
    {
        roomEntry = playOnline;
        Launcher.Instance.Connect();
    }

    void OnJoinedRoom()
    {
        if (roomEntry == null)
        {
            return;
        }
        InputHandler input = Manager<InputHandler>.Instance;
        input.inMainMenu = false;
        input.inModeSelection = true;
        roomEntry.Select();
        roomEntry = null;
        Manager<PoolManager>.Instance.StartPool();

        // Nobody holds a selection until they join.
        for (int i = 0; i < input.currentlySelected.Count; i++)
        {
            input.currentlySelected[i] = null;
        }
        pressObject.SetActive(true);
        InMenu = true;
    }

    /// <summary>
    /// A controller joins as the next free player in the next free local slot. Player one picks
    /// the game mode before the hats; the others go to the hat selection, also when they press
    /// again after a match has brought them back to mode selection.
    /// </summary>
    public void HandlePlayer(Rewired.Player player)
    {
        InputHandler input = Manager<InputHandler>.Instance;
        RewiredPlayerConnecter connecter = input.RewiredPlayerConnecters.Find(c => c.RewiredID == player.id);
        bool joining = connecter == null;
        if (joining)
        {
            PlayerPun[] players = FindObjectsOfType<PlayerPun>();
            if (players.Length >= MAX_PLAYERS)
            {
                return;
            }
            // The lowest player number that no player has: a taken number is passed over, and the
            // players are looked through again.
            int playerNumber = 1;
            for (int i = 0; i < players.Length; i++)
            {
                if (players[i].playerNumber == playerNumber)
                {
                    playerNumber++;
                    i = -1;
                }
            }
            connecter = new RewiredPlayerConnecter(player.id, playerNumber, input.GetFirstAvaibleLocalID());
            input.RewiredPlayerConnecters.Add(connecter);

            PlayerPun playerPun = PhotonNetwork.Instantiate(playerPunPrefab.name, Vector3.zero, Quaternion.identity, 0).GetComponent<PlayerPun>();
            playerPun.playerNumber = playerNumber;
            playerPun.joystickNumber = connecter.LocalNumber + 1;
            playerPun.joined = true;
            Manager<CrystalHandler>.Instance.crystalHelpers[playerNumber - 1].Activate();
        }

        if (connecter.PlayerNumber != 1)
        {
            input.currentlySelected[connecter.LocalNumber] = PunBehaviourManager<SelectionManager>.Instance.gameObject;
        }
        else if (joining)
        {
            input.currentlySelected[connecter.LocalNumber] = gameModeSelection.GetComponentInChildren<UIMenuObject>().gameObject;
        }
    }

    /// <summary>
    /// Removes a player's PlayerPun and wizard.
    /// </summary>
    public void DespawnPlayer(int playerNumber)
    {
        foreach (PlayerPun playerPun in FindObjectsOfType<PlayerPun>())
        {
            if (playerPun.playerNumber == playerNumber)
            {
                IngameMatch.Active.players.Remove(playerPun);
                if (playerPun.wizard != null)
                {
                    PhotonNetwork.Destroy(playerPun.wizard.gameObject);
                }
                PhotonNetwork.Destroy(playerPun.gameObject);
            }
        }
    }
}
