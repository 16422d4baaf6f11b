/*
 * Handles lobby input on the wizard customization screen: each player picks a category (0 hat, 1
 * beard, 2 robe) with Up and Down, cycles the item in it with Left, Right or a mouse click, and
 * toggles ready or backs out. Local input numbers are mapped to match player numbers before use.
 * Category changes go to all clients through SelectionArrowManager's ChangeSelection RPC and are
 * allowed only while the wizard's selectReady flag is set. Item changes run only on the client
 * that owns the player; hat changes also send ChangeMatRPC so every client recolors the hat.
 */
using UnityEngine;
using UnityEngine.UI;

public class WizardHatSelection : MonoBehaviour, IInputSelection
{
    private SelectionManager sm;

    /// <summary>
    /// Step passed to ChangeItemInSelectedCategori on MouseClick; this class only reads it, and a
    /// value of 0 leaves the item unchanged.
    /// </summary>
    public int Direction;

    /// <summary>
    /// Selected category per match player number: 0 hat, 1 beard, 2 robe.
    /// </summary>
    public System.Collections.Generic.List<int> selectedCat = new System.Collections.Generic.List<int>();

    /// <summary>
    /// A countdown in seconds; Select is ignored until it reaches zero so a held ready
    /// press from the previous screen does not ready the player at once.
    /// </summary>
    private float selectDelay = 3;

    private void Start()
    {
        sm = PunBehaviourManager<SelectionManager>.Instance;
        selectDelay = 3;
        // Five zero entries, so player numbers 0 to 4 are valid indexes and every player starts on
        // the hat category.
        for (int i = 0; i < 5; i++)
        {
            selectedCat.Add(0);
        }
    }
    public void Update()
    {
        // Counts down until the value drops below zero, after which Select is no longer blocked.
        if (selectDelay >= 0)
        {
            selectDelay -= Time.deltaTime;
        }
    }
    /// <summary>
    /// Button handler that returns true when it consumed the action. Only Released presses are
    /// acted on; other button states, the four diagonals and unlisted actions all end with false.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, InputEnums.ButtonState state)
    {
        if (IngameMatch.GetPlayerFromLocalNumber(playerNumber) != null)
        {

            // From here on playerNumber is the match player number, used both to look the player
            // up and to index selectedCat.
            playerNumber = IngameMatch.GetPlayerFromLocalNumber(playerNumber).playerNumber;
            if (state == InputEnums.ButtonState.Released)
            {
                switch (action)
                {
                    case InputEnums.InputAction.NorthEast:
                        break;
                    case InputEnums.InputAction.NorthWest:
                        break;
                    case InputEnums.InputAction.SouthEast:
                        break;
                    case InputEnums.InputAction.SouthWest:
                        break;
                    case InputEnums.InputAction.Down:
                        // The player is found by its 1-based number, which also indexes selectedCat.
                        if (IngameMatch.GetPlayer(playerNumber).wizard.selectReady)
                        {
                            // Down steps forward and wraps: 0 to 1, 1 to 2, 2 back to 0. The new
                            // index goes to all clients, and HatSelectDelay is started with 0.2.
                            if (selectedCat[playerNumber] < 2)
                            {
                                selectedCat[playerNumber]++;
                            }
                            else
                            {
                                selectedCat[playerNumber] = 0;
                            }

                            Manager<SelectionArrowManager>.Instance.GetComponent<PhotonView>().RPC("ChangeSelection", PhotonTargets.All, playerNumber, selectedCat[playerNumber]);
                            StartCoroutine(IngameMatch.GetPlayer(playerNumber).wizard.HatSelectDelay(0.2f));
                        }
                        return true;
                    case InputEnums.InputAction.Up:
                        if (IngameMatch.GetPlayer(playerNumber).wizard.selectReady)
                        {
                            // Up steps backward and wraps: 2 to 1, 1 to 0, 0 back to 2.
                            if (selectedCat[playerNumber] > 0)
                            {
                                selectedCat[playerNumber]--;
                            }
                            else
                            {
                                selectedCat[playerNumber] = 2;
                            }

                            Manager<SelectionArrowManager>.Instance.GetComponent<PhotonView>().RPC("ChangeSelection", PhotonTargets.All, playerNumber, selectedCat[playerNumber]);
                            StartCoroutine(IngameMatch.GetPlayer(playerNumber).wizard.HatSelectDelay(0.2f));
                        }
                        return true;
                    case InputEnums.InputAction.Left:
                        // Left and Right step the item in the current category by -1 or +1.
                        ChangeItemInSelectedCategori(selectedCat[playerNumber], -1, playerNumber);
                        return true;
                    case InputEnums.InputAction.Right:
                        ChangeItemInSelectedCategori(selectedCat[playerNumber], 1, playerNumber);
                        return true;
                    // Ready toggles readiness only when the InputHandler's enterCheck and
                    // selectReady flags are both set; the inner Released test repeats the outer
                    // one.
                    case InputEnums.InputAction.Ready:
                        if (state == InputEnums.ButtonState.Released)
                        {
                            if (Manager<InputHandler>.Instance.enterCheck && Manager<InputHandler>.Instance.selectReady)
                            {
                                Select(playerNumber);
                            }
                        }
                        return true;
                    case InputEnums.InputAction.IngameMenu:
                        if (state == InputEnums.ButtonState.Released)
                        {
                            if (Manager<InputHandler>.Instance.enterCheck && Manager<InputHandler>.Instance.selectReady)
                            {
                                Return(playerNumber);
                            }
                        }
                        return true;
                    // Load1 to Load4 call Select for a fixed player number 1 to 4, whoever
                    // pressed, and need only enterCheck.
                    case InputEnums.InputAction.Load1:
                        if (Manager<InputHandler>.Instance.enterCheck)
                        {
                            Select(1);
                        }
                        return true;
                    case InputEnums.InputAction.Load2:
                        if (Manager<InputHandler>.Instance.enterCheck)
                        {
                            Select(2);
                        }
                        return true;
                    case InputEnums.InputAction.Load3:
                        if (Manager<InputHandler>.Instance.enterCheck)
                        {
                            Select(3);
                        }
                        return true;
                    case InputEnums.InputAction.Load4:
                        if (Manager<InputHandler>.Instance.enterCheck)
                        {
                            Select(4);
                        }
                        return true;
                    case InputEnums.InputAction.Select:
                        return true;
                    case InputEnums.InputAction.MouseClick:
                        // A click steps the item by Direction, but only while InputHandler reports
                        // the pointer hovering.
                        if (Manager<InputHandler>.Instance.MouseHover)
                        {
                            ChangeItemInSelectedCategori(selectedCat[playerNumber], Direction, playerNumber);
                        }
                        return true;
                    default:
                        break;
                }
            }
        }
        else
            Debug.LogWarning("Player is null " + playerNumber);
        return false;
    }
    /// <summary>
    /// Axis handler: a value counts only when its size exceeds axisDeadZone in either sign, so with
    /// a dead zone of 0.2, -0.5 acts and 0.1 does not. It repeats the button handler's category and
    /// item steps but has no ready or back path; Select and Return just return true.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovement)
    {
        if (IngameMatch.GetPlayerFromLocalNumber(playerNumber) != null)
        {
            playerNumber = IngameMatch.GetPlayerFromLocalNumber(playerNumber).playerNumber;
            switch (action)
            {
                case InputEnums.InputAction.Down:
                    if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                    {
                        if (IngameMatch.GetPlayer(playerNumber).wizard.selectReady)
                        {
                            if (selectedCat[playerNumber] < 2)
                            {
                                selectedCat[playerNumber]++;
                            }
                            else
                            {
                                selectedCat[playerNumber] = 0;
                            }

                            Manager<SelectionArrowManager>.Instance.GetComponent<PhotonView>().RPC("ChangeSelection", PhotonTargets.All, playerNumber, selectedCat[playerNumber]);
                            StartCoroutine(IngameMatch.GetPlayer(playerNumber).wizard.HatSelectDelay(0.2f));
                        }
                    }

                    return true;
                case InputEnums.InputAction.Up:
                    if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                    {
                        if (IngameMatch.GetPlayer(playerNumber).wizard.selectReady)
                        {
                            if (selectedCat[playerNumber] > 0)
                            {
                                selectedCat[playerNumber]--;
                            }
                            else
                            {
                                selectedCat[playerNumber] = 2;
                            }

                            Manager<SelectionArrowManager>.Instance.GetComponent<PhotonView>().RPC("ChangeSelection", PhotonTargets.All, playerNumber, selectedCat[playerNumber]);
                            StartCoroutine(IngameMatch.GetPlayer(playerNumber).wizard.HatSelectDelay(0.2f));
                        }
                    }
                    return true;
                case InputEnums.InputAction.Left:
                    if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                    {
                        ChangeItemInSelectedCategori(selectedCat[playerNumber], -1, playerNumber);
                    }
                    return true;
                case InputEnums.InputAction.Right:
                    if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                    {
                        ChangeItemInSelectedCategori(selectedCat[playerNumber], 1, playerNumber);
                    }
                    return true;
                case InputEnums.InputAction.Select:
                    return true;
                case InputEnums.InputAction.Return:
                    return true;
                default:
                    break;
            }
        }
        return false;
    }
    /// <summary>
    /// The two-axis overload consumes nothing.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovementX, float axisMovementY)
    {
        return false;
    }

    private void Select(int playerNumber)
    {
        // Toggles ready for the owning player; while the leave prompt is shown, confirming leaves
        // the room instead.
        if (selectDelay <= 0)
        {
            // Only the client that owns the player's PhotonView acts; the ready change goes to all
            // clients with that view's viewID so each one updates the same player.
            GameObject playerObject = IngameMatch.GetPlayer(playerNumber).gameObject;
            if (playerObject)
            {
                if (playerObject.GetComponent<PhotonView>().isMine)
                {
                    if (sm.wannaLeaveUI != null && sm.wannaLeaveUI.GetActive())
                    {
                        PhotonNetwork.LeaveRoom();
                    }
                    else
                    {
                        PlayerPun playerPun = playerObject.GetComponent<PlayerPun>();
                        // A player that has not joined only logs an error and keeps its state.
                        if (playerPun.joined)
                        {
                            if (!playerPun.ready)
                                sm.photonView.RPC("PlayerReady", PhotonTargets.All, playerObject.GetComponent<PhotonView>().viewID);
                            else
                                sm.photonView.RPC("PlayerUnReady", PhotonTargets.All, playerObject.GetComponent<PhotonView>().viewID);
                        }
                        else
                        {
                            Debug.LogError("Joining");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Back input for the owning client, with the player looked up through SelectionManager: a
    /// joined player who is not ready sends everyone back to mode selection, a ready player is
    /// unreadied, and a player neither joined nor ready gets the leave prompt, which a later Select
    /// confirms by leaving the room.
    /// </summary>
    private void Return(int playerNumber)
    {
        GameObject playerObject = sm.GetPlayer(playerNumber);
        if (playerObject)
        {
            if (playerObject.GetComponent<PhotonView>().isMine)
            {
                PlayerPun playerPun = playerObject.GetComponent<PlayerPun>();
                if (playerPun.joined && !playerPun.ready)
                    PunBehaviourManager<IngameMatch>.Instance.GetComponent<PhotonView>().RPC("BackToModeSelection", PhotonTargets.All);
                else if (playerPun.ready)
                    sm.photonView.RPC("PlayerUnReady", PhotonTargets.All, playerObject.GetComponent<PhotonView>().viewID);
                else
                    sm.wannaLeaveUI.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Applies a step to the given category only while the wizard's selectReady flag is set; values
    /// outside 0 to 2 do nothing. Each change starts HatSelectDelay with 0.2.
    /// </summary>
    public void ChangeItemInSelectedCategori(int catToSelect, int direction, int playerNumber)
    {

        if (IngameMatch.GetPlayer(playerNumber).wizard.selectReady)
        {
            switch (catToSelect)
            {
                case 0:
                    ChangeHat(direction, playerNumber);
                    StartCoroutine(IngameMatch.GetPlayer(playerNumber).wizard.HatSelectDelay(0.2f));
                    break;
                case 1:
                    ChangeBeard(direction, playerNumber);
                    StartCoroutine(IngameMatch.GetPlayer(playerNumber).wizard.HatSelectDelay(0.2f));
                    break;
                case 2:
                    ChangeRobe(direction, playerNumber);
                    StartCoroutine(IngameMatch.GetPlayer(playerNumber).wizard.HatSelectDelay(0.2f));
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Steps the owning player's hat index with wraparound. An index whose step would leave the
    /// list is first moved just past the far end, so the step lands on the other end: with 4 hats,
    /// index 0 and direction -1 becomes 4 and then 3, while index 3 and +1 becomes -1 and then 0. A
    /// direction of 0 keeps the index.
    /// </summary>
    private void ChangeHat(int direction, int playerNumber)
    {
        GameObject playerObject = IngameMatch.GetPlayer(playerNumber).gameObject;
        if (playerObject)
        {
            if (playerObject.GetComponent<PhotonView>().isMine)
            {
                PlayerPun player = playerObject.GetComponent<PlayerPun>();

                // The old hat is hidden before the index changes, and the new one is shown after.
                player.wizard.wizardHats[player.wizard.currentHat].SetActive(false);
                if (player.wizard.currentHat + direction < 0)
                {
                    player.wizard.currentHat = player.wizard.wizardHats.Count;
                }
                if (player.wizard.currentHat + direction >= player.wizard.wizardHats.Count)
                {
                    player.wizard.currentHat = -1;
                }

                if (direction < 0)
                {
                    if (player.wizard.currentHat >= 1)
                    {
                        player.wizard.currentHat += direction;
                    }
                }
                else
                {
                    if (player.wizard.wizardHats.Count > player.wizard.currentHat + direction)
                    {
                        player.wizard.currentHat += direction;
                    }
                }
                player.wizard.wizardHats[player.wizard.currentHat].SetActive(true);
                // The recolor is sent through this object's PhotonView to all clients, keyed by
                // player number.
                GetComponent<PhotonView>().RPC("ChangeMatRPC", PhotonTargets.All, player.playerNumber);
            }
        }
    }

    /// <summary>
    /// Runs on every client: hat 0 takes the player's robe material at index 0, any other hat takes
    /// the player's hat material, and the HatChange animation trigger fires.
    /// </summary>
    [PunRPC]
    public void ChangeMatRPC(int playerNumber)
    {
        PlayerPun player = IngameMatch.GetPlayer(playerNumber);
        if (player.wizard.currentHat == 0)
        {
            player.wizard.wizardHats[player.wizard.currentHat].GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerRobeMat(player.playerNumber, 0);
        }
        else
        {
            player.wizard.wizardHats[player.wizard.currentHat].GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerHatMat(player.playerNumber);
        }
        player.wizard.animator.SetTrigger("HatChange");
    }

    /// <summary>
    /// Same wrap and hide-then-show steps as ChangeHat, over wizardBeards, but local only: no RPC
    /// is sent, and the HatChange trigger fires here.
    /// </summary>
    private void ChangeBeard(int direction, int playerNumber)
    {
        GameObject playerObject = IngameMatch.GetPlayer(playerNumber).gameObject;
        if (playerObject)
        {
            if (playerObject.GetComponent<PhotonView>().isMine)
            {
                PlayerPun player = playerObject.GetComponent<PlayerPun>();

                player.wizard.wizardBeards[player.wizard.currentBeard].SetActive(false);
                if (player.wizard.currentBeard + direction < 0)
                {
                    player.wizard.currentBeard = player.wizard.wizardBeards.Count;

                }
                if (player.wizard.currentBeard + direction >= player.wizard.wizardBeards.Count)
                {
                    player.wizard.currentBeard = -1;

                }

                if (direction < 0)
                {
                    if (player.wizard.currentBeard >= 1)
                    {
                        player.wizard.currentBeard += direction;
                    }
                }
                else
                {
                    if (player.wizard.wizardBeards.Count > player.wizard.currentBeard + direction)
                    {
                        player.wizard.currentBeard += direction;
                    }
                }

                player.wizard.wizardBeards[player.wizard.currentBeard].SetActive(true);
                player.wizard.animator.SetTrigger("HatChange");
            }
        }
    }

    /// <summary>
    /// Same wrap as ChangeHat, with the list size taken from RobeMaterialManager's material count
    /// for this player; no object is toggled, and the chosen material goes on the renderer of
    /// wizard.RobeMat instead.
    /// </summary>
    private void ChangeRobe(int direction, int playerNumber)
    {
        GameObject playerObject = IngameMatch.GetPlayer(playerNumber).gameObject;
        if (playerObject)
        {
            if (playerObject.GetComponent<PhotonView>().isMine)
            {
                PlayerPun player = playerObject.GetComponent<PlayerPun>();
                if (player.wizard.currentRobe + direction < 0)
                {
                    player.wizard.currentRobe = Manager<RobeMaterialManager>.Instance.ReturnMatListCount(playerNumber);

                }
                if (player.wizard.currentRobe + direction >= Manager<RobeMaterialManager>.Instance.ReturnMatListCount(playerNumber))
                {
                    player.wizard.currentRobe = -1;

                }

                if (direction < 0)
                {
                    if (player.wizard.currentRobe >= 1)
                    {
                        player.wizard.currentRobe += direction;
                    }
                }
                else
                {
                    if (Manager<RobeMaterialManager>.Instance.ReturnMatListCount(playerNumber) > player.wizard.currentRobe + direction)
                    {
                        player.wizard.currentRobe += direction;
                    }
                }

                // With 3 materials, index 0 and direction -1 goes to 3 and then 2, so the last
                // material is applied.
                player.wizard.RobeMat.GetComponent<Renderer>().material = Manager<RobeMaterialManager>.Instance.GetPlayerRobeMat(playerNumber, player.wizard.currentRobe);
                player.wizard.animator.SetTrigger("HatChange");

            }
        }
    }
}
