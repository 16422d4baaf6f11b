using System.Linq;
using UnityEngine;

/// <summary>
/// The hat selection before a match: its object carries the WizardHatSelection that takes the
/// players' input. Players ready and unready through RPCs; once every joined player is ready the
/// master client starts the match.
/// </summary>
public class SelectionManager : PunBehaviourManager<SelectionManager>
{
    /// <summary>
    /// Indexed by player number - 1.
    /// </summary>
    public Material[] markerMaterials;
    public Material[] wizardMaterials;

    public bool inGame;
    public bool fromHat;
    public GameObject wannaLeaveUI;

    public GameObject GetPlayer(int playerNumber)
    {
        PlayerPun player = IngameMatch.GetPlayer(playerNumber);
        return player != null ? player.gameObject : null;
    }

    [PunRPC]
    public void PlayerReady(int playerViewID)
    {
        SetReady(playerViewID, true);

        PlayerPun[] joined = FindObjectsOfType<PlayerPun>().Where(p => p.joined).ToArray();
        if (joined.All(p => p.ready))
        {
            // The shop is entered from the hat selection, and the match is on from here.
            fromHat = true;
            inGame = true;
            Manager<InputHandler>.Instance.inModeSelection = false;
            if (PhotonNetwork.isMasterClient)
            {
                PunBehaviourManager<IngameMatch>.Instance.MatchStart();
            }
        }
    }

    [PunRPC]
    public void PlayerUnReady(int playerViewID)
    {
        SetReady(playerViewID, false);
    }

    private void SetReady(int playerViewID, bool ready)
    {
        foreach (PlayerPun player in FindObjectsOfType<PlayerPun>())
        {
            if (player.GetComponent<PhotonView>().viewID == playerViewID)
            {
                player.ready = ready;
            }
        }
    }
}
