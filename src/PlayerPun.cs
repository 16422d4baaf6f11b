using UnityEngine;

/// <summary>
/// One networked object per player. playerNumber (1-based) is the player's number in the room;
/// joystickNumber is the player's local controller slot plus one, 0 when no controller on this
/// client plays it. The client that owns it spawns the player's wizard from playerPrefab.
/// </summary>
public class PlayerPun : Player
{
    public int playerNumber;
    public int joystickNumber;
    public bool joined;
    public bool ready;
    public GameObject playerPrefab;

    void Start()
    {
        // The match keeps its players in player number order, as GetPlayer and the hat selection
        // expect.
        IngameMatch.Active.players.Add(this);
        IngameMatch.Active.players.Sort((a, b) => a.playerNumber.CompareTo(b.playerNumber));

        if (GetComponent<PhotonView>().isMine)
        {
            Transform spawn = IngameMatch.Active.spawnPos[playerNumber - 1].transform;
            wizard = PhotonNetwork.Instantiate(playerPrefab.name, spawn.position, spawn.rotation, 0).GetComponent<Wizard>();
            wizard.PlayerNumber = playerNumber;
            wizard.JoystickNumber = joystickNumber;
            wizard.GetComponent<PhotonView>().RPC("SetUpColors", PhotonTargets.AllBuffered, playerNumber);
        }
    }
}
