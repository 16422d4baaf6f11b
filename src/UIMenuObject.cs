/*
 * Makes a UI element navigable by keyboard, gamepad axis and mouse inside a graph of linked menu
 * elements. The DoAction overloads take input and route released buttons, or axis values beyond
 * the dead zone, to the direction, select and return handlers. These raise the matching events for
 * listeners, then move the selection to the linked neighbour by pairing ManualDeselect on the old
 * element with ManualSelect on the new one. Select and Return switch whole menus by showing one
 * GameObject and hiding currentMenu; Return also leaves the network room and despawns players.
 * Most handlers only act while the input handler's selectReady is true, and afterwards start its
 * DelayCoroutine(0.2f).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIMenuObject : MonoBehaviour, IInputSelection
{
    /// <summary>
    /// Neighbours reached by directional input. Each one must carry a UIMenuObject, because
    /// navigation calls ManualSelect on that component.
    /// </summary>
    [SerializeField]
    [Header("Objects")]
    private GameObject topObject;
    [SerializeField]
    public GameObject bottomObject;
    [SerializeField]
    private GameObject leftObject;
    [SerializeField]
    private GameObject rightObject;

    /// <summary>
    /// InputSelect and InputReturn only test these for null, as switches that enable the select and
    /// return behaviour.
    /// </summary>
    [SerializeField]
    [Header("Actions")]
    private GameObject SelectAction;
    [SerializeField]
    private GameObject ReturnAction;

    /// <summary>
    /// Select shows nextMenu and Return shows previousMenu; both hide currentMenu, so it should be
    /// the menu that holds this element.
    /// </summary>
    [SerializeField]
    [Header("Menus")]
    public GameObject nextMenu;
    [SerializeField]
    public GameObject currentMenu;
    [SerializeField]
    private GameObject previousMenu;

    private GameObject previousSelection;
    public GameObject PreviousSelection
    {
        get { return previousSelection; }
        set { previousSelection = value; }
    }

    [SerializeField]
    [Header("Menu Handler")]
    private MenuHandlerPlaceholder menuHandler;

    private int amountOfPlayers;
    private bool keyboardActive;
    private bool selectReady;

    /// <summary>
    /// When false, InputRight and InputLeft do nothing at all, not even raise their events, so a
    /// listener such as a volume control needs it set.
    /// </summary>
    public bool enableLeftRightMovement;

    /// <summary>
    /// Each event fires before the selection moves, and even when no neighbour is set. The
    /// direction and select events need selectReady, while InputReturnEvent fires on every return
    /// input.
    /// </summary>
    public delegate void InputDelegate();

    public event InputDelegate InputRightEvent;
    public event InputDelegate InputUpEvent;
    public event InputDelegate InputLeftEvent;
    public event InputDelegate InputDownEvent;
    public event InputDelegate InputSelectEvent;
    public event InputDelegate InputReturnEvent;

    private int lastPlayerNumber;

    // Use this for initialization
    void Start()
    {
        // Replaces any handler assigned in the inspector with the shared singleton.
        menuHandler = Manager<MenuHandlerPlaceholder>.Instance;
        selectReady = true;
    }

    #region InputHandler
    /// <summary>
    /// Button overload: acts only on the Released state, so holding a button does nothing until it
    /// is let go. It returns true for each listed action even when nothing happened (IngameMenu
    /// while a menu is already open), and false for other actions and other states.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, InputEnums.ButtonState state)
    {
        lastPlayerNumber = playerNumber;
        if (state == InputEnums.ButtonState.Released)
        {
            switch (action)
            {
                case InputEnums.InputAction.Right:
                    InputRight(playerNumber);
                    return(true);
                case InputEnums.InputAction.Up:
                    InputUp(playerNumber);
                    return (true);
                case InputEnums.InputAction.Left:
                    InputLeft(playerNumber);
                    return (true);
                case InputEnums.InputAction.Down:
                    InputDown(playerNumber);
                    return (true);
                case InputEnums.InputAction.Select:
                    InputSelect(playerNumber);
                    return (true);
                case InputEnums.InputAction.Return:
                    InputReturn(playerNumber);
                    return (true);
                case InputEnums.InputAction.IngameMenu:
                    // Opens the in-game menu for this player, passing this element along, but only
                    // if no menu is open yet.
                    if (!PunBehaviourManager<IngameMatch>.Instance.InMenu)
                    {
                        PunBehaviourManager<IngameMatch>.Instance.SetIngameMenu(playerNumber, gameObject);
                    }
                    return (true);
                case InputEnums.InputAction.MouseClick:
                    // A click only selects while MouseHover is set; OnSelect, OnDeselect and
                    // CheckIfMouseIsHovering keep that flag updated.
                    if (Manager<InputHandler>.Instance.MouseHover)
                    {
                        InputSelect(playerNumber);
                    }
                    return (true);
                default:
                    break;
            }
        }
        return (false);
    }

    /// <summary>
    /// Axis overload: a direction fires when the value exceeds the dead zone in either sign, so
    /// with a dead zone of 0.2 a value of -0.5 on Up still calls InputUp. The sign never picks the
    /// direction. Select and Return ignore the value, and all six actions return true even below
    /// the dead zone.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovement)
    {
        lastPlayerNumber = playerNumber;
        switch (action)
        {
            case InputEnums.InputAction.Up:
                if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                {
                    InputUp(playerNumber);
                }
                return (true);
            case InputEnums.InputAction.Right:
                if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                {
                    InputRight(playerNumber);
                }
                return (true);
            case InputEnums.InputAction.Down:
                if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                {
                    InputDown(playerNumber);
                }
                return (true);
            case InputEnums.InputAction.Left:
                if (axisMovement > Manager<InputHandler>.Instance.axisDeadZone || axisMovement < -Manager<InputHandler>.Instance.axisDeadZone)
                {
                    InputLeft(playerNumber);
                }
                return (true);
            case InputEnums.InputAction.Select:
                InputSelect(playerNumber);
                return (true);
            case InputEnums.InputAction.Return:
                InputReturn(playerNumber);
                return (true);
            default:
                return (false);
        }
    }
    /// <summary>
    /// Two-axis input only records the player and reports itself as not handled.
    /// </summary>
    public bool DoAction(InputEnums.InputAction action, int playerNumber, float axisMovementX, float axisMovementY)
    {
        lastPlayerNumber = playerNumber;
        return (false);
    }
    #endregion

    /// <summary>
    /// Moves in three steps: this element loses its highlight, the input handler switches this
    /// player's selection, and the neighbour is highlighted.
    /// </summary>
    private void InputRight(int playerNumber)
    {
        if (enableLeftRightMovement)
        {
            if (Manager<InputHandler>.Instance.selectReady)
            {
                if (InputRightEvent != null)
                {
                    InputRightEvent();
                }

                if (rightObject != null)
                {
                    ManualDeselect();
                    Manager<InputHandler>.Instance.SwitchSelection(rightObject, playerNumber);
                    rightObject.GetComponent<UIMenuObject>().ManualSelect();
                }
                // Started on this component, so the delay stops if this element's GameObject is
                // deactivated.
                StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));
            }
        }
    }
    public void InputUp(int playerNumber)
    {
        if (Manager<InputHandler>.Instance.selectReady)
        {
            if (InputUpEvent != null)
            {
                InputUpEvent();
            }

            if (topObject != null)
            {
                // If topObject is inactive, selection jumps to that object's own topObject. Only
                // one inactive element is skipped, and the one beyond it is highlighted without an
                // activity check. In that branch only ManualSelect runs, so SwitchSelection is not
                // called, but ManualSelect still clears the last highlight.
                if (topObject.gameObject.activeSelf)
                {
                    ManualDeselect();
                    Manager<InputHandler>.Instance.SwitchSelection(topObject, playerNumber);
                    topObject.GetComponent<UIMenuObject>().ManualSelect();
                }
                else if (topObject.GetComponent<UIMenuObject>().topObject != null)
                {
                    topObject.GetComponent<UIMenuObject>().topObject.GetComponent<UIMenuObject>().ManualSelect();
                }
            }
            StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));
        }
    }
    private void InputLeft(int playerNumber)
    {
        if (enableLeftRightMovement)
        {
            if (Manager<InputHandler>.Instance.selectReady)
            {
                if (InputLeftEvent != null)
                {
                    InputLeftEvent();
                }
                if (leftObject != null)
                {
                    ManualDeselect();
                    Manager<InputHandler>.Instance.SwitchSelection(leftObject, playerNumber);
                    leftObject.GetComponent<UIMenuObject>().ManualSelect();
                }
                StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));
            }
        }
    }
    /// <summary>
    /// Mirrors InputUp using bottomObject, including the single skip over an inactive neighbour.
    /// </summary>
    public void InputDown(int playerNumber)
    {
        if (Manager<InputHandler>.Instance.selectReady)
        {
            if (InputDownEvent != null)
            {
                InputDownEvent();
            }

            if (bottomObject != null)
            {
                if (bottomObject.gameObject.activeSelf)
                {
                    ManualDeselect();
                    Manager<InputHandler>.Instance.SwitchSelection(bottomObject, playerNumber);
                    bottomObject.GetComponent<UIMenuObject>().ManualSelect();
                }
                else if (bottomObject.GetComponent<UIMenuObject>().bottomObject != null)
                {
                    bottomObject.GetComponent<UIMenuObject>().bottomObject.GetComponent<UIMenuObject>().ManualSelect();
                }
            }
            // Started on the input handler, so the delay keeps running even if this element's
            // object is deactivated.
            Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));
        }
    }
    /// <summary>
    /// Does nothing while the handler reports PlayerUsingMouse or selectReady is false.
    /// </summary>
    private void InputSelect(int playerNumber)
    {
        if (Manager<InputHandler>.Instance.selectReady && !Manager<InputHandler>.Instance.PlayerUsingMouse)
        {
            if (InputSelectEvent != null)
            {
                InputSelectEvent();
            }

            if (SelectAction != null)
            {
                // Acts on the element stored for this player in currentlySelected (player 1 at
                // index 0), not on this object, so playerNumber must be at least 1. The first
                // match wins: a Button is clicked, a Dropdown gains focus, a Toggle flips.
                if (Manager<InputHandler>.Instance.currentlySelected[playerNumber - 1].GetComponent<Button>())
                {
                    Manager<InputHandler>.Instance.currentlySelected[playerNumber - 1].GetComponent<Button>().onClick.Invoke();
                }
                else if (Manager<InputHandler>.Instance.currentlySelected[playerNumber - 1].GetComponent<Dropdown>())
                {
                    Manager<InputHandler>.Instance.currentlySelected[playerNumber - 1].GetComponent<Dropdown>().Select();
                }
                else if (Manager<InputHandler>.Instance.currentlySelected[playerNumber - 1].GetComponent<Toggle>())
                {
                    Debug.LogError("Selecting toggle");
                    Manager<InputHandler>.Instance.currentlySelected[playerNumber - 1].GetComponent<Toggle>().isOn = !Manager<InputHandler>.Instance.currentlySelected[playerNumber - 1].GetComponent<Toggle>().isOn;
                }
            }
            Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));
        }
    }
    private void InputReturn(int playerNumber)
    {
        if (InputReturnEvent != null)
        {
            InputReturnEvent();
        }

        // Return itself checks no readiness flag, so this is where the return input respects
        // selectReady.
        if (ReturnAction != null && Manager<InputHandler>.Instance.selectReady)
        {
            Return();
        }
    }

    /// <summary>
    /// Shows nextMenu, gives player 1 the first Button found in it, then hides currentMenu.
    /// nextMenu must contain a Button with a UIMenuObject. MouseHover is cleared first, and the
    /// hover check sets it back only if the pointer is over that button.
    /// </summary>
    public void Select()
    {
        if (nextMenu != null && Manager<InputHandler>.Instance.selectReady)
        {
            Manager<InputHandler>.Instance.MouseHover = false;
            nextMenu.SetActive(true);
            // The hover check waits 0.15 seconds so the newly shown menu has been laid out before
            // raycasting against it. It runs on the input handler, as this menu is hidden below.
            Manager<InputHandler>.Instance.StartCoroutine(nextMenu.GetComponentInChildren<Button>().GetComponent<UIMenuObject>().CheckIfMouseIsHovering());
            Manager<InputHandler>.Instance.SwitchSelectionClick(nextMenu.GetComponentInChildren<Button>().gameObject, 1);
            currentMenu.SetActive(false);
            Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));           
        }
    }

    /// <summary>
    /// Sets MouseHover to true only when this object is among all UI hits under the pointer. It
    /// never sets the flag to false, so callers clear it first, as Select does.
    /// </summary>
    public IEnumerator CheckIfMouseIsHovering()
    {
        yield return new WaitForSeconds(0.15f);
        foreach (RaycastResult result in GetEventSystemRaycastResults())
        {
            if (result.gameObject == this.gameObject)
            {
                Manager<InputHandler>.Instance.MouseHover = true;
                break;
            }
        }
    }
    /// <summary>
    /// Raycasts at the mouse position through every raycaster of the current EventSystem. The list
    /// holds every UI object hit, not only the topmost.
    /// </summary>
    static List<RaycastResult> GetEventSystemRaycastResults()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = Input.mousePosition;
        List<RaycastResult> raysastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, raysastResults);
        return raysastResults;
    }

    /// <summary>
    /// Order matters here: hide the cursor and pressObject, leave the room, show previousMenu with
    /// its first Button given to player 1, hide currentMenu, and despawn each Wizard by its player
    /// number. Then the network session ends: disconnect when online, or just switch offline mode
    /// off.
    /// </summary>
    public void Return()
    {
        if (previousMenu != null)
        {
            Cursor.visible = false;

            Manager<MenuHandlerPlaceholder>.Instance.pressObject.SetActive(false);
            PhotonNetwork.LeaveRoom();
            previousMenu.SetActive(true);
            Manager<InputHandler>.Instance.SwitchSelectionClick(previousMenu.GetComponentInChildren<Button>().gameObject, 1);
            currentMenu.SetActive(false);
            foreach (Wizard wiz in FindObjectsOfType<Wizard>())
            {
                Manager<MenuHandlerPlaceholder>.Instance.DespawnPlayer(wiz.PlayerNumber);
            }
            if (!PhotonNetwork.offlineMode)
            {
                PhotonNetwork.Disconnect();
            }
            else
            {
                PhotonNetwork.offlineMode = false;
            }


            // Going back to the main menu also resets input: main-menu mode on, mode selection
            // off, and every player connecter dropped. Each crystal helper is then told it is not
            // activated before all crystals are hidden.
            if (previousMenu == Manager<MenuHandlerPlaceholder>.Instance.mainMenu)
            {
                Manager<MenuHandlerPlaceholder>.Instance.MenuCursor.SetActive(true);
                Manager<InputHandler>.Instance.inMainMenu = true;
                Manager<InputHandler>.Instance.inModeSelection = false;

                Manager<InputHandler>.Instance.RewiredPlayerConnecters.Clear();

                foreach(CrystalHelper crysHelper in Manager<CrystalHandler>.Instance.crystalHelpers)
                {
                    crysHelper.NotActivatedRPC();
                }

                Manager<CrystalHandler>.Instance.HideAll();
            }

            Manager<InputHandler>.Instance.StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));
        }
        else
        {
            // Reached when there is no previous menu; Application.Quit has no effect in the Unity
            // editor.
            Application.Quit();
        }
    }


    public void SetMenuHandlerBool()
    {
        Manager<InputHandler>.Instance.MenuInputHandler = false;
        Manager<InputHandler>.Instance.MenuInputHandler = false;
    }

    #region EventSystemFunctions
    /// <summary>
    /// Pointer counterparts of navigation: they update MouseHover, then reuse the same highlight
    /// code that keyboard navigation uses.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        Manager<InputHandler>.Instance.MouseHover = true;
        ManualSelect();
    }
    public void OnDeselect(BaseEventData eventData)
    {
        Manager<InputHandler>.Instance.MouseHover = false;
        ManualDeselect();
    }


    /// <summary>
    /// Undoes ManualSelect's styling: the first Text child turns dark grey (50,50,50), and a Button
    /// shows its disabledSprite if one is set. On a hat-selection arrow, the parent Wizard's player
    /// is found among connecters with RewiredID 0, and that player's choice is cleared. A
    /// ChangeSelection RPC with -1 goes to all, Direction is set to 0 and selectedCat to -1. The
    /// arrow needs a Wizard among its parents.
    /// </summary>
    public void ManualDeselect()
    {
        if (GetComponentInChildren<Text>() != null)
        {
            GetComponentInChildren<Text>().color = new Color32(50, 50, 50, 255);
        }

        if (GetComponent<HatSelectionArrowMouseClick>() != null)
        {
            foreach (RewiredPlayerConnecter rewiredConnecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if (rewiredConnecter.PlayerNumber == GetComponentInParent<Wizard>().PlayerNumber 
                    && rewiredConnecter.RewiredID == 0)
                {
                    Manager<SelectionArrowManager>.Instance.GetComponent<PhotonView>().RPC("ChangeSelection", PhotonTargets.All, GetComponentInParent<Wizard>().PlayerNumber, -1);
                    PunBehaviourManager<SelectionManager>.Instance.GetComponent<WizardHatSelection>().Direction = 0;
                    PunBehaviourManager<SelectionManager>.Instance.GetComponent<WizardHatSelection>().selectedCat[rewiredConnecter.PlayerNumber] = -1;
                    break;
                }
            }
        }

        if (GetComponent<Button>() != null)
        {
            if (GetComponent<Button>().spriteState.disabledSprite != null)
            {
                GetComponent<Button>().targetGraphic.GetComponent<Image>().sprite = GetComponent<Button>().spriteState.disabledSprite;
            }
        }

    }
    /// <summary>
    /// First clears whatever the handler highlighted last, so the old highlight goes even when
    /// selection jumps without a deselect, as in InputUp's skip. Ends by recording this element as
    /// LastSelectedUIObject.
    /// </summary>
    public void ManualSelect()
    {
        if (Manager<InputHandler>.Instance.LastSelectedUIObject != null)
        {
            Manager<InputHandler>.Instance.LastSelectedUIObject.ManualDeselect();
        }

        if (GetComponentInChildren<Text>() != null)
        {
            GetComponentInChildren<Text>().color = new Color32(0, 255, 255, 255);
        }

        // Sends this arrow's category to all clients and stores its Direction and category for the
        // player. selectedCat is indexed by PlayerNumber itself, while currentlySelected uses
        // PlayerNumber - 1.
        if (GetComponent<HatSelectionArrowMouseClick>() != null)
        {
            foreach(RewiredPlayerConnecter rewiredConnecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if(rewiredConnecter.PlayerNumber == GetComponentInParent<Wizard>().PlayerNumber 
                    && rewiredConnecter.RewiredID == 0)
                {
                    Manager<SelectionArrowManager>.Instance.GetComponent<PhotonView>().RPC("ChangeSelection", PhotonTargets.All, rewiredConnecter.PlayerNumber, GetComponent<HatSelectionArrowMouseClick>().Catergory);
                    PunBehaviourManager<SelectionManager>.Instance.GetComponent<WizardHatSelection>().Direction = GetComponent<HatSelectionArrowMouseClick>().Direction;
                    PunBehaviourManager<SelectionManager>.Instance.GetComponent<WizardHatSelection>().selectedCat[rewiredConnecter.PlayerNumber] = GetComponent<HatSelectionArrowMouseClick>().Catergory;
                    break;
                }
            }
        }

        // In the main menu, slot 0 always gets this element. In mode selection, every player whose
        // connecter has RewiredID 0 gets it: players 1 and 3 write slots 0 and 2. With neither
        // flag set, currentlySelected is left unchanged.
        if (Manager<InputHandler>.Instance.inMainMenu)
        {
            Manager<InputHandler>.Instance.currentlySelected[0] = this.gameObject;
        }
        else if (Manager<InputHandler>.Instance.inModeSelection)
        {
            foreach (RewiredPlayerConnecter rewiredConnecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if (rewiredConnecter.RewiredID == 0)
                {
                    Manager<InputHandler>.Instance.currentlySelected[rewiredConnecter.PlayerNumber - 1] = this.gameObject;
                }
            }
        }

        // Swaps in the highlightedSprite only when one is set, the counterpart of the
        // disabledSprite swap in ManualDeselect.
        if (GetComponent<Button>() != null)
        {
            if (GetComponent<Button>().spriteState.highlightedSprite != null)
            {
                GetComponent<Button>().targetGraphic.GetComponent<Image>().sprite = GetComponent<Button>().spriteState.highlightedSprite;
            }
        }

        Manager<InputHandler>.Instance.LastSelectedUIObject = this;
    }
    #endregion
}
