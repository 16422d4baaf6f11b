/*
 * Keeps a list of selection-arrow objects for each of four players and switches those arrows on,
 * off or outlined. SetupArrows rebuilds the lists from the wizards in IngameMatch.Active.players
 * and leaves every arrow inactive. TurnArrowsOn and TurnArrowsOff switch whole GameObjects, while
 * ChangeSelection switches only Outline components so that one pair of arrows per player stands
 * out. ChangeSelection relies on the order in which SetupArrows filled the lists: indices 0 and 1,
 * 2 and 3, and 4 and 5 each form one pair. Player numbers outside 1 to 4 are ignored by every
 * method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System;

public class SelectionArrowManager : Manager<SelectionArrowManager>
{
    /// <summary>
    /// ChangeSelection indexes each of these lists at 0 through 5 for any selection from -1 to 2. A
    /// list used there must therefore hold at least six arrows, or the call throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public List<GameObject> P1Arrows = new List<GameObject>();
    public List<GameObject> P2Arrows = new List<GameObject>();
    public List<GameObject> P3Arrows = new List<GameObject>();
    public List<GameObject> P4Arrows = new List<GameObject>();
    public void SetupArrows(int PlayerNumber)
    {
        // The calling player's list is cleared, and so is each list refilled below, so no list
        // keeps the arrows of a wizard that is gone.
        ClearArrows(PlayerNumber);

        foreach(PlayerPun playerPun in IngameMatch.Active.players)
        {
            if(playerPun.wizard != null)
            {
                ClearArrows(playerPun.playerNumber);
                // Passing true also returns Outline components on inactive children, so arrows
                // already hidden by TurnArrowsOff are found again. The list order is the order
                // this call returns them, and ChangeSelection's pairs depend on that order.
                foreach(Outline selectionArrow in playerPun.wizard.GetComponentsInChildren<Outline>(true))
                {
                    // Only Outlines whose GameObject carries the SelectionArrows tag count, so
                    // other outlined parts of the wizard are left out.
                    if(selectionArrow.tag == "SelectionArrows")
                    {
                        AddArrowsToList(playerPun.playerNumber, selectionArrow.gameObject);
                    }
                }
            }
            else
            {
                // A player with no wizard keeps whatever its list already held, unless it is the
                // calling player, whose list was emptied at the start.
                Debug.LogError("Wizard is null error");
            }
        }
        // Every freshly gathered arrow starts inactive and stays hidden until TurnArrowsOn is
        // called.
        TurnArrowsOff();
    }

    /// <summary>
    /// Activates the arrows of all four players at once; no method turns on the arrows of a single
    /// player.
    /// </summary>
    public void TurnArrowsOn()
    {
        foreach(GameObject arrows in P1Arrows)
        {
            // In Unity a destroyed GameObject compares equal to null, so arrows of a wizard
            // destroyed since SetupArrows are skipped instead of throwing.
            if(arrows != null)
            {
                arrows.SetActive(true);
            }
        }
        foreach (GameObject arrows in P2Arrows)
        {
            if(arrows != null)
            {
                arrows.SetActive(true);
            }
        }
        foreach (GameObject arrows in P3Arrows)
        {
            if(arrows != null)
            {
                arrows.SetActive(true);
            }
        }
        foreach (GameObject arrows in P4Arrows)
        {
            if(arrows != null)
            {
                arrows.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Mirrors TurnArrowsOn, with the same null skipping. SetupArrows ends with this call.
    /// </summary>
    public void TurnArrowsOff()
    {
        foreach (GameObject arrows in P1Arrows)
        {
            if(arrows != null)
            {
                arrows.SetActive(false);
            }
        }
        foreach (GameObject arrows in P2Arrows)
        {
            if(arrows != null)
            {
                arrows.SetActive(false);
            }
        }
        foreach (GameObject arrows in P3Arrows)
        {
            if(arrows != null)
            {
                arrows.SetActive(false);
            }
        }
        foreach (GameObject arrows in P4Arrows)
        {
            if(arrows != null)
            {
                arrows.SetActive(false);
            }
        }
    }

    /// <summary>
    /// PunRPC marks this method as a Photon RPC target that can be invoked by name on other
    /// clients. On each client the indices refer to whatever arrows that client's own lists hold at
    /// those positions.
    /// </summary>
    [PunRPC]
    public void ChangeSelection(int playerNumber, int selectedArrow)
    {
        // selectedArrow picks one pair: -1 clears every outline, 0 outlines indices 0 and 1, 1
        // outlines 2 and 3, and 2 outlines 4 and 5. Any other value changes nothing. For example,
        // ChangeSelection(2, 1) enables the Outline on P2Arrows[2] and P2Arrows[3] and disables it
        // on the other four.
        switch (playerNumber)
        {
            case 1:
                switch (selectedArrow)
                {
                    case -1:
                        // Only the Outline's enabled flag changes. The active state set by
                        // TurnArrowsOn or TurnArrowsOff is left alone, so an outline on an
                        // inactive arrow shows only once that arrow is turned on.
                        P1Arrows[0].GetComponent<Outline>().enabled = false;
                        P1Arrows[1].GetComponent<Outline>().enabled = false;
                        P1Arrows[2].GetComponent<Outline>().enabled = false;
                        P1Arrows[3].GetComponent<Outline>().enabled = false;
                        P1Arrows[4].GetComponent<Outline>().enabled = false;
                        P1Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 0:
                        P1Arrows[0].GetComponent<Outline>().enabled = true;
                        P1Arrows[1].GetComponent<Outline>().enabled = true;
                        P1Arrows[2].GetComponent<Outline>().enabled = false;
                        P1Arrows[3].GetComponent<Outline>().enabled = false;
                        P1Arrows[4].GetComponent<Outline>().enabled = false;
                        P1Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 1:
                        P1Arrows[0].GetComponent<Outline>().enabled = false;
                        P1Arrows[1].GetComponent<Outline>().enabled = false;
                        P1Arrows[2].GetComponent<Outline>().enabled = true;
                        P1Arrows[3].GetComponent<Outline>().enabled = true;
                        P1Arrows[4].GetComponent<Outline>().enabled = false;
                        P1Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 2:
                        P1Arrows[0].GetComponent<Outline>().enabled = false;
                        P1Arrows[1].GetComponent<Outline>().enabled = false;
                        P1Arrows[2].GetComponent<Outline>().enabled = false;
                        P1Arrows[3].GetComponent<Outline>().enabled = false;
                        P1Arrows[4].GetComponent<Outline>().enabled = true;
                        P1Arrows[5].GetComponent<Outline>().enabled = true;
                        break;
                }
                break;
            case 2:
                switch (selectedArrow)
                {
                    case -1:
                        P2Arrows[0].GetComponent<Outline>().enabled = false;
                        P2Arrows[1].GetComponent<Outline>().enabled = false;
                        P2Arrows[2].GetComponent<Outline>().enabled = false;
                        P2Arrows[3].GetComponent<Outline>().enabled = false;
                        P2Arrows[4].GetComponent<Outline>().enabled = false;
                        P2Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 0:
                        P2Arrows[0].GetComponent<Outline>().enabled = true;
                        P2Arrows[1].GetComponent<Outline>().enabled = true;
                        P2Arrows[2].GetComponent<Outline>().enabled = false;
                        P2Arrows[3].GetComponent<Outline>().enabled = false;
                        P2Arrows[4].GetComponent<Outline>().enabled = false;
                        P2Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 1:
                        P2Arrows[0].GetComponent<Outline>().enabled = false;
                        P2Arrows[1].GetComponent<Outline>().enabled = false;
                        P2Arrows[2].GetComponent<Outline>().enabled = true;
                        P2Arrows[3].GetComponent<Outline>().enabled = true;
                        P2Arrows[4].GetComponent<Outline>().enabled = false;
                        P2Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 2:
                        P2Arrows[0].GetComponent<Outline>().enabled = false;
                        P2Arrows[1].GetComponent<Outline>().enabled = false;
                        P2Arrows[2].GetComponent<Outline>().enabled = false;
                        P2Arrows[3].GetComponent<Outline>().enabled = false;
                        P2Arrows[4].GetComponent<Outline>().enabled = true;
                        P2Arrows[5].GetComponent<Outline>().enabled = true;
                        break;
                }
                break;
            case 3:
                switch (selectedArrow)
                {
                    case -1:
                        P3Arrows[0].GetComponent<Outline>().enabled = false;
                        P3Arrows[1].GetComponent<Outline>().enabled = false;
                        P3Arrows[2].GetComponent<Outline>().enabled = false;
                        P3Arrows[3].GetComponent<Outline>().enabled = false;
                        P3Arrows[4].GetComponent<Outline>().enabled = false;
                        P3Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 0:
                        P3Arrows[0].GetComponent<Outline>().enabled = true;
                        P3Arrows[1].GetComponent<Outline>().enabled = true;
                        P3Arrows[2].GetComponent<Outline>().enabled = false;
                        P3Arrows[3].GetComponent<Outline>().enabled = false;
                        P3Arrows[4].GetComponent<Outline>().enabled = false;
                        P3Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 1:
                        P3Arrows[0].GetComponent<Outline>().enabled = false;
                        P3Arrows[1].GetComponent<Outline>().enabled = false;
                        P3Arrows[2].GetComponent<Outline>().enabled = true;
                        P3Arrows[3].GetComponent<Outline>().enabled = true;
                        P3Arrows[4].GetComponent<Outline>().enabled = false;
                        P3Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 2:
                        P3Arrows[0].GetComponent<Outline>().enabled = false;
                        P3Arrows[1].GetComponent<Outline>().enabled = false;
                        P3Arrows[2].GetComponent<Outline>().enabled = false;
                        P3Arrows[3].GetComponent<Outline>().enabled = false;
                        P3Arrows[4].GetComponent<Outline>().enabled = true;
                        P3Arrows[5].GetComponent<Outline>().enabled = true;
                        break;
                }
                break;
            case 4:
                switch (selectedArrow)
                {
                    case -1:
                        P4Arrows[0].GetComponent<Outline>().enabled = false;
                        P4Arrows[1].GetComponent<Outline>().enabled = false;
                        P4Arrows[2].GetComponent<Outline>().enabled = false;
                        P4Arrows[3].GetComponent<Outline>().enabled = false;
                        P4Arrows[4].GetComponent<Outline>().enabled = false;
                        P4Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 0:
                        P4Arrows[0].GetComponent<Outline>().enabled = true;
                        P4Arrows[1].GetComponent<Outline>().enabled = true;
                        P4Arrows[2].GetComponent<Outline>().enabled = false;
                        P4Arrows[3].GetComponent<Outline>().enabled = false;
                        P4Arrows[4].GetComponent<Outline>().enabled = false;
                        P4Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 1:
                        P4Arrows[0].GetComponent<Outline>().enabled = false;
                        P4Arrows[1].GetComponent<Outline>().enabled = false;
                        P4Arrows[2].GetComponent<Outline>().enabled = true;
                        P4Arrows[3].GetComponent<Outline>().enabled = true;
                        P4Arrows[4].GetComponent<Outline>().enabled = false;
                        P4Arrows[5].GetComponent<Outline>().enabled = false;
                        break;
                    case 2:
                        P4Arrows[0].GetComponent<Outline>().enabled = false;
                        P4Arrows[1].GetComponent<Outline>().enabled = false;
                        P4Arrows[2].GetComponent<Outline>().enabled = false;
                        P4Arrows[3].GetComponent<Outline>().enabled = false;
                        P4Arrows[4].GetComponent<Outline>().enabled = true;
                        P4Arrows[5].GetComponent<Outline>().enabled = true;
                        break;
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// The BaseEventData parameter lets this method be wired to an EventTrigger entry in the
    /// Inspector. It only writes a line to the console.
    /// </summary>
    public void MouseClick(BaseEventData baseEventData)
    {
        Debug.Log("Click click");
    }

    /// <summary>
    /// An object already in the list is skipped, so running the gather loop again without clearing
    /// cannot add duplicates. For player numbers outside 1 to 4 the object is dropped without any
    /// message.
    /// </summary>
    public void AddArrowsToList(int playerNumber, GameObject imageToAdd)
    {
        switch (playerNumber)
        {
            case 1:
                if (!P1Arrows.Contains(imageToAdd))
                {
                    P1Arrows.Add(imageToAdd);
                }
                break;
            case 2:
                if (!P2Arrows.Contains(imageToAdd))
                {
                    P2Arrows.Add(imageToAdd);
                }
                break;
            case 3:
                if (!P3Arrows.Contains(imageToAdd))
                {
                    P3Arrows.Add(imageToAdd);
                }
                break;
            case 4:
                if (!P4Arrows.Contains(imageToAdd))
                {
                    P4Arrows.Add(imageToAdd);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Empties only the named player's list and leaves the arrow GameObjects themselves untouched.
    /// Any other number does nothing.
    /// </summary>
    public void ClearArrows(int playerNumber)
    {
        switch (playerNumber)
        {
            case 1:
                P1Arrows.Clear();
                break;
            case 2:
                P2Arrows.Clear();
                break;
            case 3:
                P3Arrows.Clear();
                break;
            case 4:
                P4Arrows.Clear();
                break;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        
    }
}
