/*
 * Turns controller, keyboard and mouse input into actions on each local player's selected object,
 * held in currentlySelected, where slot i belongs to local player i+1. Each frame, Update polls
 * every Rewired player's named actions and turns each into a KeyCode or axis value with a button
 * state. The ReWired*Convert methods then look the key up in the three KeyCode dictionaries and
 * call DoAction on the IInputSelection of the chosen slot: slot 0 while inMainMenu, otherwise the
 * slot mapped through RewiredPlayerConnecters. A second branch, taken when usingRewired is false,
 * polls Unity's Input class directly and builds per-player joystick KeyCodes and axis names from
 * the slot position. The Switch*Selection methods replace a slot's object and select its UI
 * component, with DelayCoroutine closing selectReady for a short window so menu switches cannot
 * repeat every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// manager to handle ingame input
public class InputHandler : Manager<InputHandler>
{
    /// <summary>
    /// Set in the Inspector. When true, SwitchSelection, SwitchControlSelection and
    /// SwitchFirstControlSelection run their menu branch, which also selects the new object's UI
    /// component; when false they only assign the slot.
    /// </summary>
    [SerializeField, Header("Menu Handler")]
    private bool menuInputHandler;                                      // bool to see if this is a menu input handler or not

    public bool MenuInputHandler                                        // bool getter and setter
    {
        get { return menuInputHandler; }
        set { menuInputHandler = value; }
    }

    /// <summary>
    /// Found with FindObjectOfType in Start; stays null if the scene holds no KeyboardInputhandler.
    /// </summary>
    KeyboardInputhandler keyboardInput;
    /// <summary>
    /// Cleared by DelayCoroutine for its delay after a menu switch; SwitchSelection and
    /// SwitchControlSelection do nothing while it is false, and SwitchSelectionClick forces it back
    /// to true.
    /// </summary>
    public bool selectReady;                                            // bool to check if a new gameobject can be selected
    // A toggle for singleplayer to use mouse input or not
    public Toggle playerOneMouseToggle;
    // A bool to check if the local or explicitly first player is using keyboard
    private bool playerUsingKeyboard;
    /// <summary>
    /// When playerOneMouseToggle is assigned, Update overwrites this from the toggle at the start
    /// of every frame, so a value set elsewhere lasts only until the next frame.
    /// </summary>
    public bool PlayerUsingKeyboard                                     // bool getter and setter
    {
        get { return playerUsingKeyboard; }
        set { playerUsingKeyboard = value; }
    }
    /// <summary>
    /// Start sets this true; DelayEnter holds it false for 0.2 s after a released key whose action
    /// returned true in the legacy input branch.
    /// </summary>
    public bool enterCheck;                                             // bool to check if the player can instantly exit a menu with enter
    public int playerId;
    public GameObject bulletPrefab;
    /// <summary>
    /// The local variable of the same name in Start hides this field, so Start does not set it.
    /// </summary>
    private Rewired.Player player;

    /// <summary>
    /// Slot i holds the object that receives local player i+1's input. A null slot counts as free
    /// for GetFirstAvaibleLocalID and is skipped by the legacy branch. Several methods index the
    /// list directly, so it must already hold a slot for each local player.
    /// </summary>
    public List<GameObject> currentlySelected = new List<GameObject>();       // list of the currently selected gameobjects
    /// <summary>
    /// Looked up first by ReWiredDoActionConvert; in the main menu, a true result from this
    /// dictionary's action stops the secondary and tertiary lookups.
    /// </summary>
    public KeyCodeActionDictionary keyCodeActionDictionarie = new KeyCodeActionDictionary();    // dictionary mapping keyCodes to actions
    public KeyCodeActionDictionary secondaryKeyCodeActionDictionarie = new KeyCodeActionDictionary();    // secondary dictionary, used for mapping the same action to multiple keys
    /// <summary>
    /// In the player-handling path, each dictionary that holds the key gets its action sent in
    /// turn: primary, then secondary, then tertiary. One press can therefore trigger up to three
    /// actions.
    /// </summary>
    public KeyCodeActionDictionary tertiaryActionDictionarie = new KeyCodeActionDictionary();    // tertiary dictionary
    /// <summary>
    /// Read only by the legacy branch, in list order, with the player number appended to each name,
    /// so an entry DPadX is read as DPadX1 for player one. For two-axis entries the order matters:
    /// the first entry pushed past the dead zone in a frame stops the later ones for that slot.
    /// </summary>
    public List<string> axisToDetect = new List<string>();                   // list containing all axis input
    /// <summary>
    /// Keys are an axis name plus Pos, Neg or Both. Update's Rewired branch reads LeftStickXPos,
    /// LeftStickXNeg, LeftStickYPos, LeftStickYNeg and LeftStickXBoth without a ContainsKey check,
    /// so those keys must exist; the legacy branch checks each key first.
    /// </summary>
    public AxisStringDictionary axisStringDictionarie = new AxisStringDictionary();             // dictionary mapping inputaxis to action
    /// <summary>
    /// Used only by the legacy branch for non-trigger axes: with 0.2, a reading of 0.3 or -0.3
    /// counts as input and 0.15 does not. Trigger axes use a fixed 0.01 instead.
    /// </summary>
    public float axisDeadZone = 0.2f;                                // deadzone for analog input
    public float moveSpeed = 3f;

    // shooting 
    private CharacterController cc;
    public float bulletSpeed = 15f;

    /// <summary>
    /// Scratch vectors reused for each Rewired player in turn; after Update they hold the last
    /// player's stick values. Only x and y are written.
    /// </summary>
    Vector3 moveVectorL;
    Vector3 moveVectorR;
    private bool ability1;
    private bool ability2;
    private bool ability3;
    private bool ability4;

    /// <summary>
    /// Found in Start; Update calls its HandlePlayer during mode selection.
    /// </summary>
    MenuHandlerPlaceholder menuHandler;

    //rewired
    public List<Rewired.Player> rePlayers = new List<Rewired.Player>();
    /// <summary>
    /// Selects Update's branch. True, the initial value, polls Rewired; false runs the legacy
    /// polling through Unity's Input class.
    /// </summary>
    private bool usingRewired = true;
    /// <summary>
    /// While true, every Rewired player's input goes to slot 0 as player number 1; while false, it
    /// goes to the slot mapped through RewiredPlayerConnecters.
    /// </summary>
    public bool inMainMenu = true;
    /// <summary>
    /// Maps a Rewired player id to a zero-based slot index in currentlySelected;
    /// GetLocalPlayerNumber takes the first match.
    /// </summary>
    public List<RewiredPlayerConnecter> RewiredPlayerConnecters = new List<RewiredPlayerConnecter>();

    public bool MouseHover;
    public bool PlayerUsingMouse;
    /// <summary>
    /// Set by Update when a player uses Ability1, Ability2, Accept or MouseClick, or HandlePlayer
    /// during mode selection.
    /// </summary>
    public Rewired.Player LastPlayerWhoClicked;
    /// <summary>
    /// Gates the HandlePlayer action in Update.
    /// </summary>
    public bool inModeSelection;
    public UIMenuObject LastSelectedUIObject;

    /// <summary>
    /// Runs once. It caches the two scene helpers, opens selection and enter input, keeps this
    /// object across scene loads, copies Rewired's players into rePlayers and gives player 0 the
    /// keyboard and mouse.
    /// </summary>
    public void Start()
    {
        // find keyboardinput object
        keyboardInput = FindObjectOfType<KeyboardInputhandler>();
        menuHandler = FindObjectOfType<MenuHandlerPlaceholder>();
        selectReady = true;
        // Keeps this object and its selection state alive when a new scene loads.
        DontDestroyOnLoad(this.gameObject);
        enterCheck = true;

        //rewired
        foreach (Rewired.Player item in Rewired.ReInput.players.GetPlayers(false))
        {
            // Update polls exactly the players in this list, which is filled here.
            rePlayers.Add(item);
        }
            
        
        // Player 0 gets the keyboard and mouse and is left out of Rewired's automatic controller
        // assignment, so joysticks go to other players.
        Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
        player.controllers.hasMouse = true;
        player.controllers.hasKeyboard = true;
        player.controllers.excludeFromControllerAutoAssignment = true;
    }

    /// <summary>
    /// Logs joystick connections only; other controller types return early.
    /// </summary>
    void OnControllerConnected(Rewired.ControllerStatusChangedEventArgs args)
    {
        if (args.controllerType != Rewired.ControllerType.Joystick)
        {
            return;
        }
        Debug.LogError(args.controllerId + " just connected");
    }

    /// <summary>
    /// Logs every disconnect, whatever the controller type.
    /// </summary>
    void OnControllerDisconnected(Rewired.ControllerStatusChangedEventArgs args)
    {
        Debug.LogError(args.controllerId + " just disconnected");
    }
    /// <summary>
    /// Gives joystick j to the first Rewired player that has no keyboard, no mouse and no joystick.
    /// If no player qualifies, j stays unassigned.
    /// </summary>
    void AssignJoystickToNextOpenPlayer(Rewired.Joystick j)
    {
        foreach (Rewired.Player p in Rewired.ReInput.players.Players)
        {
            // players with mouse or keyboard keep both and get no joystick
            if (p.controllers.hasMouse || p.controllers.hasKeyboard)
            {
                // A player with either device is given both, so keyboard and mouse stay paired.
                p.controllers.hasKeyboard = true;
                p.controllers.hasMouse = true;
                continue;
            }
            // skip players that already have a joystick
            if (p.controllers.joystickCount > 0)
            {
                continue;
            }

            // assign the Joystick to the first free player
            p.controllers.AddController(j, true);
            // we won't add more than 1 joystick!
            return;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // check for toogle if input is keyboard
        if (playerOneMouseToggle != null)
        {
            // Update first syncs playerUsingKeyboard from the toggle when one is assigned, then
            // polls input through either the Rewired branch or the legacy branch.
            if (playerOneMouseToggle.isOn)
            {

                playerUsingKeyboard = true;
            }
            else
            {
                playerUsingKeyboard = false;
            }
        }

        // One-based player number, used only by the legacy branch. It rises once per slot of
        // currentlySelected, null slots included, so it always equals the slot index plus one.
        int playerCount = 1;

        //rewired inputs
        if (usingRewired)
        {
            // Each Rewired action is checked as Down, then Hold, then Released in one else-if
            // chain, so each frame sends at most one state per action; the press frame sends Down,
            // not Down and Hold. The action name strings must match the names set up in Rewired
            // exactly.
            for (int i = 0; i < rePlayers.Count; i++)
            {
                //---------------------------------------------------------------------
                //DPads
                //---------------------------------------------------------------------
                if (rePlayers[i].GetButtonDown("DPAdUp"))
                {
                    // D-pad actions are passed on as arrow KeyCodes, so the same KeyCode
                    // dictionaries serve both keyboard and pad.
                    ReWiredDoActionConvert(KeyCode.UpArrow, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("DPAdUp"))
                {
                    ReWiredDoActionConvert(KeyCode.UpArrow, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("DPAdUp"))
                {
                    ReWiredDoActionConvert(KeyCode.UpArrow, rePlayers[i], InputEnums.ButtonState.Released);
                }

                if (rePlayers[i].GetButtonDown("DPAdDown"))
                {
                    ReWiredDoActionConvert(KeyCode.DownArrow, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("DPAdDown"))
                {
                    ReWiredDoActionConvert(KeyCode.DownArrow, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("DPAdDown"))
                {
                    ReWiredDoActionConvert(KeyCode.DownArrow, rePlayers[i], InputEnums.ButtonState.Released);
                }

                if (rePlayers[i].GetButtonDown("DPadRight"))
                {
                    ReWiredDoActionConvert(KeyCode.RightArrow, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("DPadRight"))
                {
                    ReWiredDoActionConvert(KeyCode.RightArrow, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("DPadRight"))
                {
                    ReWiredDoActionConvert(KeyCode.RightArrow, rePlayers[i], InputEnums.ButtonState.Released);
                }

                if (rePlayers[i].GetButtonDown("DPadLeft"))
                {
                    ReWiredDoActionConvert(KeyCode.LeftArrow, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("DPadLeft"))
                {
                    ReWiredDoActionConvert(KeyCode.LeftArrow, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("DPadLeft"))
                {
                    ReWiredDoActionConvert(KeyCode.LeftArrow, rePlayers[i], InputEnums.ButtonState.Released);
                }
                //---------------------------------------------------------------------
                //Buttons

                //ability 1------------------
                if (rePlayers[i].GetButtonDown("Ability1"))
                {
                    // Ability1 and Ability2 map to JoystickButton0 and JoystickButton1 and record
                    // the player as the last one who clicked.
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.JoystickButton0, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("Ability1"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.JoystickButton0, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("Ability1"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.JoystickButton0, rePlayers[i], InputEnums.ButtonState.Released);
                }


                //ability 2------------------
                if (rePlayers[i].GetButtonDown("Ability2"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.JoystickButton1, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("Ability2"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.JoystickButton1, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("Ability2"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.JoystickButton1, rePlayers[i], InputEnums.ButtonState.Released);
                }

                //ability 3------------------
                if (rePlayers[i].GetButtonDown("Ability3"))
                {
                    // Ability3 and Ability4 map to JoystickButton2 and JoystickButton3 and do not
                    // update LastPlayerWhoClicked.
                    ReWiredDoActionConvert(KeyCode.JoystickButton2, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("Ability3"))
                {
                    ReWiredDoActionConvert(KeyCode.JoystickButton2, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("Ability3"))
                {
                    ReWiredDoActionConvert(KeyCode.JoystickButton2, rePlayers[i], InputEnums.ButtonState.Released);
                }

                //ability 4------------------
                if (rePlayers[i].GetButtonDown("Ability4"))
                {
                    ReWiredDoActionConvert(KeyCode.JoystickButton3, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("Ability4"))
                {
                    ReWiredDoActionConvert(KeyCode.JoystickButton3, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("Ability4"))
                {
                    ReWiredDoActionConvert(KeyCode.JoystickButton3, rePlayers[i], InputEnums.ButtonState.Released);
                }

                //accept------------------
                if (rePlayers[i].GetButtonDown("Accept"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    // Accept is sent as Return, so dictionary entries keyed on Return also fire
                    // from a pad.
                    ReWiredDoActionConvert(KeyCode.Return, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("Accept"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.Return, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("Accept"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.Return, rePlayers[i], InputEnums.ButtonState.Released);
                }

                //back--------------------
                if (rePlayers[i].GetButtonDown("Back"))
                {
                    // Back is sent as Backspace.
                    ReWiredDoActionConvert(KeyCode.Backspace, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("Back"))
                {
                    ReWiredDoActionConvert(KeyCode.Backspace, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("Back"))
                {
                    ReWiredDoActionConvert(KeyCode.Backspace, rePlayers[i], InputEnums.ButtonState.Released);
                }

                //ingamemenu-------------

                if (rePlayers[i].GetButtonDown("IngameMenu"))
                {
                    // IngameMenu is sent as JoystickButton6.
                    ReWiredDoActionConvert(KeyCode.JoystickButton6, rePlayers[i], InputEnums.ButtonState.Down);
                }
                else if (rePlayers[i].GetButton("IngameMenu"))
                {
                    ReWiredDoActionConvert(KeyCode.JoystickButton6, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("IngameMenu"))
                {
                    ReWiredDoActionConvert(KeyCode.JoystickButton6, rePlayers[i], InputEnums.ButtonState.Released);
                }

                //playerlegacy---------

                if (rePlayers[i].GetButtonDown("HandlePlayer"))
                {
                    // Runs only during mode selection and only on the press frame. It bypasses the
                    // KeyCode dictionaries and calls the menu handler directly with the Rewired
                    // player.
                    if (inModeSelection)
                    {
                        LastPlayerWhoClicked = rePlayers[i];
                        menuHandler.HandlePlayer(rePlayers[i]);
                    }
                }


                //mouse
                if (rePlayers[i].GetButtonDown("MouseClick"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    // MouseClick is sent as Mouse0.
                    ReWiredDoActionConvert(KeyCode.Mouse0, rePlayers[i], InputEnums.ButtonState.Down);
                    
                }
                else if (rePlayers[i].GetButton("MouseClick"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.Mouse0, rePlayers[i], InputEnums.ButtonState.Hold);
                }
                else if (rePlayers[i].GetButtonUp("MouseClick"))
                {
                    LastPlayerWhoClicked = rePlayers[i];
                    ReWiredDoActionConvert(KeyCode.Mouse0, rePlayers[i], InputEnums.ButtonState.Released);
                }

                //Axis----------------------------------------------------------------
                moveVectorL.x = rePlayers[i].GetAxis("LeftStickX");
                moveVectorL.y = rePlayers[i].GetAxis("LeftStickY");
                moveVectorR.x = rePlayers[i].GetAxis("RightStickX");
                moveVectorR.y = rePlayers[i].GetAxis("RightStickY");
                // Flips the left stick's Y sign before it is sent anywhere, so a reading of 0.7
                // goes on as -0.7.
                moveVectorL.y = moveVectorL.y * -1;

                //left stick x
                if (moveVectorL.x > 0)
                {
                    // A positive X sends the one-axis Pos action and the two-axis Both action with
                    // both stick values. For example, x=0.6 and y=-0.2 send 0.6 to LeftStickXPos
                    // and (0.6, -0.2) to LeftStickXBoth.
                    ReWiredDoOneAxisConvert(axisStringDictionarie["LeftStickXPos"], rePlayers[i], moveVectorL.x);
                    ReWiredDoTwoAxisConvert(axisStringDictionarie["LeftStickXBoth"], rePlayers[i], moveVectorL.x,moveVectorL.y);
                }
                else if(moveVectorL.x < 0)
                {
                    ReWiredDoOneAxisConvert(axisStringDictionarie["LeftStickXNeg"], rePlayers[i], moveVectorL.x);
                    ReWiredDoTwoAxisConvert(axisStringDictionarie["LeftStickXBoth"], rePlayers[i], moveVectorL.x, moveVectorL.y);
                }
                else
                {
                    // A centred X sends (0, 0) to Both even when Y is off centre. The Y block
                    // below then sends Both again with the real values, so with x=0 and y=0.5 the
                    // target gets (0, 0) and then (0, 0.5) in the same frame.
                    ReWiredDoTwoAxisConvert(axisStringDictionarie["LeftStickXBoth"], rePlayers[i], 0, 0);
                }

                //left stick y
                if (moveVectorL.y > 0)
                {
                    // The Y block also uses the LeftStickXBoth action, so the two-axis action is
                    // sent twice per Rewired player per frame, X block first.
                    ReWiredDoOneAxisConvert(axisStringDictionarie["LeftStickYPos"], rePlayers[i], moveVectorL.y);
                    ReWiredDoTwoAxisConvert(axisStringDictionarie["LeftStickXBoth"], rePlayers[i], moveVectorL.x, moveVectorL.y);
                }
                else if(moveVectorL.y < 0)
                {
                    // A negative Y, counted after the sign flip, goes to LeftStickYNeg with its
                    // negative value.
                    ReWiredDoOneAxisConvert(axisStringDictionarie["LeftStickYNeg"], rePlayers[i], moveVectorL.y);
                    ReWiredDoTwoAxisConvert(axisStringDictionarie["LeftStickXBoth"], rePlayers[i], moveVectorL.x, moveVectorL.y);
                }
                else
                {
                    // Sends the X block's value again, so a centred Y does not stop a sideways
                    // move.
                    ReWiredDoTwoAxisConvert(axisStringDictionarie["LeftStickXBoth"], rePlayers[i], moveVectorL.x, moveVectorL.y);
                }

                
            }
        }
        // outdated oldinput
        else 
        {
            // copy of currentlyselected, used for removing elements from the list while iterating
            List<GameObject> tempSet = new List<GameObject>();
            // filling the copy list with gameobjects
            foreach (GameObject go in currentlySelected)
            {
                // DoAction handlers may call SwitchSelection, which assigns into
                // currentlySelected. Looping over this snapshot keeps the frame's iteration fixed
                // while slots change.
                tempSet.Add(go);
            }

            // for each gameobject check for all defined keyinputs
            foreach (GameObject go in tempSet)
            {
                // check for nullpointers
                if (go != null)
                {
                    // For each non-null slot, every key of the primary dictionary is tested.
                    // Keyboard and mouse keys serve only player 1; joystick keys are remapped to
                    // this slot's joystick number.
                    foreach (KeyCode code in keyCodeActionDictionarie.Keys)
                    {
                        // temp keyCode for joystickdetection
                        KeyCode newKeyCode = code;
                        // checking if keycode is a joystickinput
                        if (code.ToString().Contains("Joystick"))
                        {
                            // create a new keyCode to detect joystick inputs based on ID
                            // Builds the per-player joystick KeyCode by putting the player number
                            // after the "k" of "Joystick". Example: JoystickButton0 for player 2
                            // becomes "Joystick" + "2" + "Button0" = Joystick2Button0. Enum.Parse
                            // throws if the result is not a KeyCode name.
                            string[] subString = code.ToString().Split('k');
                            newKeyCode = (KeyCode)Enum.Parse(typeof(KeyCode), subString[0] + "k" + playerCount + subString[1]);
                        }
                        // if the keycode isnt a joystick input ignore ID check and simply evaluate the new action
                        if (!code.ToString().Contains("Joystick"))
                        {
                            // if this is player1 detect keyboard input or used stick 4 input
                            if (playerCount == 1 && currentlySelected[0] != null && currentlySelected[0] == go )
                            {
                                // Diagonals are tested first and win over the key's own state. The
                                // check sits inside the per-key loop, so while two arrows are
                                // held, the diagonal Hold is sent once for each non-joystick key
                                // in the dictionary, and none of those keys sends its own Down,
                                // Released or Hold that frame.
                                if (Input.GetKey(KeyCode.RightArrow) && Input.GetKey(KeyCode.UpArrow))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(InputEnums.InputAction.NorthEast, 1, InputEnums.ButtonState.Hold);
                                }
                                else if (Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.LeftArrow))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(InputEnums.InputAction.NorthWest, 1, InputEnums.ButtonState.Hold);
                                }
                                else if (Input.GetKey(KeyCode.DownArrow) && Input.GetKey(KeyCode.RightArrow))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(InputEnums.InputAction.SouthEast, 1, InputEnums.ButtonState.Hold);
                                }
                                else if (Input.GetKey(KeyCode.DownArrow) && Input.GetKey(KeyCode.LeftArrow))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(InputEnums.InputAction.SouthWest, 1, InputEnums.ButtonState.Hold);
                                }
                                else if (Input.GetKeyDown(newKeyCode))
                                {
                                    // A keyboard or mouse press marks the player as using the
                                    // keyboard, and as using the mouse only when the key is
                                    // Mouse0. These flags are set on the instance returned by
                                    // Manager<InputHandler>.Instance.
                                    Manager<InputHandler>.Instance.PlayerUsingKeyboard = true;
                                    if (code == KeyCode.Mouse0)
                                    {
                                        Manager<InputHandler>.Instance.PlayerUsingMouse = true;
                                    }
                                    else
                                    {
                                        Manager<InputHandler>.Instance.PlayerUsingMouse = false;
                                    }
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[code], 1, InputEnums.ButtonState.Down);

                                    // The slot object's Wizard, or else its ShopUser's Player, is
                                    // told keyboard input is in use; objects with neither
                                    // component are left alone.
                                    if (go.GetComponent<Wizard>())
                                    {
                                        go.GetComponent<Wizard>().UsingKeyboard = true;
                                    }
                                    else if (go.GetComponent<ShopUser>())
                                    {
                                        go.GetComponent<ShopUser>().Player.UsingKeyboard = true;
                                    }
                                }
                                else if (Input.GetKeyUp(newKeyCode))
                                {
                                    // When the Released action returns true, DelayEnter holds
                                    // enterCheck false for 0.2 s.
                                    if (currentlySelected[0].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[code], 1, InputEnums.ButtonState.Released))
                                    {
                                        StartCoroutine(DelayEnter(0.2f));
                                    }
                                }
                                else if (Input.GetKey(newKeyCode))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[code], 1, InputEnums.ButtonState.Hold);
                                }
                            }
                        }
                        // joystickinput detection
                        else
                        {
                            // Joystick keys go to the slot matching playerCount, so joystick N
                            // drives slot N-1 with player number N.
                            if (Input.GetKeyDown(newKeyCode))
                            {

                                currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[code], playerCount, InputEnums.ButtonState.Down);
                                if (go != null)
                                {
                                    if (go.GetComponent<Wizard>())
                                    {
                                        // A joystick press clears the keyboard flags, the reverse
                                        // of the keyboard branch above.
                                        go.GetComponent<Wizard>().UsingKeyboard = false;
                                    }
                                    else if (go.GetComponent<ShopUser>())
                                    {
                                        go.GetComponent<ShopUser>().Player.UsingKeyboard = false;
                                    }
                                    Manager<InputHandler>.Instance.PlayerUsingKeyboard = false;
                                }

                            }
                            else if (Input.GetKeyUp(newKeyCode))
                            {
                                if (currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[code], playerCount, InputEnums.ButtonState.Released))
                                {
                                    StartCoroutine(DelayEnter(0.2f));
                                }
                            }
                            else if (Input.GetKey(newKeyCode))
                            {
                                currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[code], playerCount, InputEnums.ButtonState.Hold);
                            }
                        }
                    }
                    // repeat of the above for secondary keyinputs
                    foreach (KeyCode code in secondaryKeyCodeActionDictionarie.Keys)
                    {
                        // temp keyCode for joystickdetection
                        KeyCode newKeyCode = code;

                        // checking if keycode is a joystickinput
                        if (code.ToString().Contains("Joystick"))
                        {
                            // create a new keyCode to detect joystick inputs based on ID
                            string[] subString = code.ToString().Split('k');
                            // Secondary keys use the same joystick remapping. Unlike the primary
                            // loop, they skip the diagonals, the check that go is slot 0, and
                            // every keyboard or mouse flag.
                            newKeyCode = (KeyCode)Enum.Parse(typeof(KeyCode), subString[0] + "k" + playerCount + subString[1]);
                        }
                        // if the keycode isnt a joystick input ignore ID check and simply evaluate the new action
                        if (!code.ToString().Contains("Joystick"))
                        {
                            // if this is player1 detect keyboard input or used stick 4 input
                            if (playerCount == 1)
                            {
                                // Keyboard and mouse keys from this dictionary still go only to
                                // slot 0, on the first pass of the slot loop.
                                if (Input.GetKeyDown(newKeyCode))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[code], 1, InputEnums.ButtonState.Down);
                                }
                                else if (Input.GetKeyUp(newKeyCode))
                                {
                                    if (currentlySelected[0].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[code], 1, InputEnums.ButtonState.Released))
                                    {
                                        StartCoroutine(DelayEnter(0.2f));
                                    }

                                }
                                else if (Input.GetKey(newKeyCode))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[code], 1, InputEnums.ButtonState.Hold);

                                }
                            }
                        }
                        // joystickinput detection
                        else
                        {
                            if (Input.GetKeyDown(newKeyCode))
                            {
                                currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[code], playerCount, InputEnums.ButtonState.Down);
                            }
                            else if (Input.GetKeyUp(newKeyCode))
                            {
                                if (currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[code], playerCount, InputEnums.ButtonState.Released))
                                {
                                    StartCoroutine(DelayEnter(0.2f));
                                }
                            }
                            else if (Input.GetKey(newKeyCode))
                            {
                                currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[code], playerCount, InputEnums.ButtonState.Hold);

                            }
                        }
                    }
                    // repeat of the above for tertiary keyinputs
                    foreach (KeyCode code in tertiaryActionDictionarie.Keys)
                    {
                        // temp keyCode for joystickdetection
                        KeyCode newKeyCode = code;

                        // checking if keycode is a joystickinput
                        if (code.ToString().Contains("Joystick"))
                        {
                            // create a new keyCode to detect joystick inputs based on ID
                            string[] subString = code.ToString().Split('k');
                            // Tertiary keys follow the same rules as the secondary loop.
                            newKeyCode = (KeyCode)Enum.Parse(typeof(KeyCode), subString[0] + "k" + playerCount + subString[1]);
                        }
                        // if the keycode isnt a joystick input ignore ID check and simply evaluate the new action
                        if (!code.ToString().Contains("Joystick"))
                        {
                            // if this is player1 detect keyboard input or used stick 4 input
                            if (playerCount == 1)
                            {
                                if (Input.GetKeyDown(newKeyCode))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(tertiaryActionDictionarie[code], 1, InputEnums.ButtonState.Down);
                                }
                                else if (Input.GetKeyUp(newKeyCode))
                                {
                                    if (currentlySelected[0].GetComponent<IInputSelection>().DoAction(tertiaryActionDictionarie[code], 1, InputEnums.ButtonState.Released))
                                    {
                                        StartCoroutine(DelayEnter(0.2f));
                                    }

                                }
                                else if (Input.GetKey(newKeyCode))
                                {
                                    currentlySelected[0].GetComponent<IInputSelection>().DoAction(tertiaryActionDictionarie[code], 1, InputEnums.ButtonState.Hold);

                                }
                            }
                        }
                        // joystickinput detection
                        else
                        {
                            if (Input.GetKeyDown(newKeyCode))
                            {
                                currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(tertiaryActionDictionarie[code], playerCount, InputEnums.ButtonState.Down);
                            }
                            else if (Input.GetKeyUp(newKeyCode))
                            {
                                if (currentlySelected[playerCount - 1].GetComponent<IInputSelection>().
                                    DoAction(tertiaryActionDictionarie[code], playerCount, InputEnums.ButtonState.Released))
                                {
                                    StartCoroutine(DelayEnter(0.2f));
                                }
                            }
                            else if (Input.GetKey(newKeyCode))
                            {
                                currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(tertiaryActionDictionarie[code], playerCount, InputEnums.ButtonState.Hold);

                            }
                        }
                    }

                    // boolean to detect if there has been any action headed towards axis
                    bool axisHasBeenUsed = false;
                    // repeat of the above for axis input
                    foreach (string axisCode in axisToDetect)
                    {
                        // checking if keycode is a joystickinput
                        if (axisCode.Contains("Triggers"))
                        {
                            //resetting axis state if there's no input
                            if (Input.GetAxis(axisCode + playerCount) == 0 || (Input.GetAxis(axisCode + playerCount) < 0.01 && Input.GetAxis(axisCode + playerCount) > -0.01))
                            {
                                // Trigger entries, named with Triggers, are read as the name plus
                                // the player number. A reading within 0.01 of zero is sent to both
                                // the Pos and Neg actions so each can reset: 0.005 goes to both,
                                // while 0.5 goes only to Pos and -0.5 only to Neg below.
                                if (axisStringDictionarie.ContainsKey(axisCode + "Pos"))
                                    currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(axisStringDictionarie[axisCode + "Pos"], playerCount, Input.GetAxis(axisCode + playerCount));
                                if (axisStringDictionarie.ContainsKey(axisCode + "Neg"))
                                    currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(axisStringDictionarie[axisCode + "Neg"], playerCount, Input.GetAxis(axisCode + playerCount));
                            }

                            // This test uses 0.01 rather than axisDeadZone, so triggers react to
                            // small presses.
                            if (Input.GetAxis(axisCode + playerCount) > 0.01)
                            {
                                if (axisStringDictionarie.ContainsKey(axisCode + "Pos"))
                                {
                                    currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(axisStringDictionarie[axisCode + "Pos"], playerCount, Input.GetAxis(axisCode + playerCount));
                                }
                            }

                            else if (Input.GetAxis(axisCode + playerCount) < -0.01)
                            {
                                if (axisStringDictionarie.ContainsKey(axisCode + "Neg"))
                                {
                                    currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(axisStringDictionarie[axisCode + "Neg"], playerCount, Input.GetAxis(axisCode + playerCount));
                                }
                            }
                        }
                        else
                        {
                            // Two-axis handling runs only for names containing X that have a Both
                            // entry. The Y axis name is the part before the first X, plus Y and
                            // the player number, so DPadX for player 2 reads DPadX2 and DPadY2.
                            // axisHasBeenUsed starts false for each slot; once set, it skips the
                            // two-axis send for that slot's remaining entries this frame.
                            if (axisStringDictionarie.ContainsKey(axisCode + "Both") && axisCode.Contains("X"))
                            {
                                // D-pad names get Y negated when past the dead zone and mark a
                                // Wizard as using the D-pad. Inside the dead zone, the raw,
                                // unflipped values are still sent, so the action sees near-zero
                                // input.
                                if (axisCode.Contains("DPad") && !axisHasBeenUsed)
                                {
                                    if (Input.GetAxis(axisCode + playerCount) > axisDeadZone || Input.GetAxis(axisCode + playerCount) < -axisDeadZone ||
                                    Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount) > axisDeadZone || Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount) < -axisDeadZone)
                                    {

                                        axisHasBeenUsed = true;
                                        // Example: DPadX1=1 and DPadY1=1 send (1, -1).
                                        currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction
                                            (axisStringDictionarie[axisCode + "Both"], playerCount, Input.GetAxis(axisCode + playerCount), -Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount));
                                        if (currentlySelected[playerCount - 1].GetComponent<Wizard>())
                                        {
                                            currentlySelected[playerCount - 1].GetComponent<Wizard>().UsingDPad = true;
                                        }
                                    }
                                    else if (!axisHasBeenUsed)
                                    {
                                        currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction
                                            (axisStringDictionarie[axisCode + "Both"], playerCount, Input.GetAxis(axisCode + playerCount), Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount));
                                    }
                                }
                                else if (!axisHasBeenUsed)
                                {
                                    // Other two-axis names send Y as read. They mark a Wizard as
                                    // off the D-pad and off the keyboard, or a ShopUser's Player
                                    // as off the keyboard.
                                    if (Input.GetAxis(axisCode + playerCount) > axisDeadZone || Input.GetAxis(axisCode + playerCount) < -axisDeadZone ||
                                        Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount) > axisDeadZone || Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount) < -axisDeadZone)
                                    {

                                        axisHasBeenUsed = true;
                                        currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction
                                            (axisStringDictionarie[axisCode + "Both"], playerCount, Input.GetAxis(axisCode + playerCount), Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount));
                                        if (currentlySelected[playerCount - 1].GetComponent<Wizard>())
                                        {
                                            currentlySelected[playerCount - 1].GetComponent<Wizard>().UsingDPad = false;
                                            currentlySelected[playerCount - 1].GetComponent<Wizard>().UsingKeyboard = false;
                                        }
                                        else if (currentlySelected[playerCount - 1].GetComponent<ShopUser>())
                                        {
                                            currentlySelected[playerCount - 1].GetComponent<ShopUser>().Player.UsingKeyboard = false;
                                        }
                                    }
                                    else if (!axisHasBeenUsed)
                                    {
                                        // Order example: with axisToDetect [LeftStickX, DPadX] and
                                        // only the D-pad pressed, the stick's small raw values are
                                        // sent first and then the D-pad sets axisHasBeenUsed. With
                                        // the order reversed, the stick entry is skipped.
                                        currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction
                                            (axisStringDictionarie[axisCode + "Both"], playerCount, Input.GetAxis(axisCode + playerCount), Input.GetAxis(axisCode.Split('X')[0] + "Y" + playerCount));
                                    }
                                }

                            }
                            // Every non-trigger entry also sends its own Pos or Neg action once
                            // past the dead zone, whether or not the Both action ran; inside the
                            // dead zone, nothing is sent here.
                            if (Input.GetAxis(axisCode + playerCount) > axisDeadZone)
                            {

                                if (axisStringDictionarie.ContainsKey(axisCode + "Pos"))
                                {
                                    currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(axisStringDictionarie[axisCode + "Pos"], playerCount, Input.GetAxis(axisCode + playerCount));
                                }
                            }

                            else if (Input.GetAxis(axisCode + playerCount) < -axisDeadZone)
                            {
                                if (axisStringDictionarie.ContainsKey(axisCode + "Neg"))
                                {
                                    currentlySelected[playerCount - 1].GetComponent<IInputSelection>().DoAction(axisStringDictionarie[axisCode + "Neg"], playerCount, Input.GetAxis(axisCode + playerCount));
                                }
                            }
                        }
                    }

                    #region Slider
                    // select the ui element of the current selection
                    if (currentlySelected[playerCount - 1].GetComponentInChildren<Image>())
                    {
                        // Runs every frame for each non-null slot and reads the live list rather
                        // than go, so an object swapped in by an action this frame is the one
                        // selected. Only the first of Button, Toggle and Slider found on the
                        // object is selected, and only when the object or a child has an Image.
                        if (currentlySelected[playerCount - 1].GetComponent<Button>())
                        {
                            currentlySelected[playerCount - 1].GetComponent<Button>().Select();
                        }
                        else if (currentlySelected[playerCount - 1].GetComponent<Toggle>())
                        {
                            currentlySelected[playerCount - 1].GetComponent<Toggle>().Select();
                        }
                        else if (currentlySelected[playerCount - 1].GetComponent<Slider>())
                        {
                            currentlySelected[playerCount - 1].GetComponent<Slider>().Select();

                        }
                    }
                    #endregion
                }
                // incease playercount to always keep track of which player is making input requests
                playerCount++;
            }
        }
    }

    // returns the first free local slot, or the number of occupied slots if none is free
    public int GetFirstAvaibleLocalID()
    {
        // Any null slot returns its index first, so [A, null, B] gives 1. If the first loop finds
        // none, every slot is non-null, so the count below equals currentlySelected.Count, the
        // index just past the end: [A, B] gives 2, and an empty list gives 0.
        int occupiedCount = 0;

        for (int i = 0; i < currentlySelected.Count; i++)
        {
            if (currentlySelected[i] == null)
            {
                return i;
            }
        }

        for (int i = currentlySelected.Count - 1; i >= 0; i--)
        {
            if (currentlySelected[i] != null)
            {
                occupiedCount++;
            }
        }

        return occupiedCount;
    }

    #region ReWiredConverts
    /// <summary>
    /// Searches RewiredPlayerConnecters one by one for the Rewired player's id. The first match's
    /// LocalNumber wins, and -1 means the player has no local slot.
    /// </summary>
    private int GetLocalPlayerNumber(Rewired.Player player)
    {
        foreach (RewiredPlayerConnecter item in RewiredPlayerConnecters)
        {
            if (item.RewiredID == player.id)
            {
                return item.LocalNumber;
            }
        }

        return -1;
    }
        
    /// <summary>
    /// Turns one KeyCode and button state into DoAction calls. It returns true in only one case: in
    /// the main menu, when the primary dictionary's action returns true, which also skips the
    /// secondary and tertiary lookups. Every other path returns false, whatever the DoAction
    /// results, and Update ignores the return value.
    /// </summary>
    public bool ReWiredDoActionConvert(KeyCode keyCode,Rewired.Player player, InputEnums.ButtonState buttonState)
    {
        if (inMainMenu)
        {
            // In the main menu, every Rewired player drives slot 0 as player 1. No count or null
            // check is made here, so currentlySelected must hold a non-null slot 0 with an
            // IInputSelection.
            if (keyCodeActionDictionarie.ContainsKey(keyCode))
            {
                if (currentlySelected[0].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[keyCode], 1, buttonState))
                {
                    return true;
                }
            }
            // Reached when the primary key is absent or its action returned false; the secondary
            // and tertiary results are not used.
            if (secondaryKeyCodeActionDictionarie.ContainsKey(keyCode))
            {
                if (currentlySelected[0].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[keyCode], 1, buttonState))
                {

                }
            }
            if (tertiaryActionDictionarie.ContainsKey(keyCode))
            {
                if (currentlySelected[0].GetComponent<IInputSelection>().DoAction(tertiaryActionDictionarie[keyCode], 1, buttonState))
                {

                }
            }
        }

        //-------------------
        //PlayerHandling
        //-------------------

        else
        {
            // Outside the main menu, the slot comes from RewiredPlayerConnecters, and players
            // without a mapping get -1 and are ignored. A mapped LocalNumber must be below
            // currentlySelected.Count.
            int localNumber = GetLocalPlayerNumber(player);

            if (localNumber >= 0 && currentlySelected[localNumber] != null)
            {
                if (keyCodeActionDictionarie.ContainsKey(keyCode))
                { 
                    // The player number passed on is one-based, so LocalNumber 2 targets slot 2 as
                    // player 3. Unlike the main-menu path, every dictionary holding the key gets
                    // its action sent.
                    if (currentlySelected[localNumber].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[keyCode], 
                        localNumber + 1, buttonState))
                    {
                        
                    }
                }
                if (secondaryKeyCodeActionDictionarie.ContainsKey(keyCode))
                {
                    if (currentlySelected[localNumber].GetComponent<IInputSelection>().DoAction(secondaryKeyCodeActionDictionarie[keyCode], 
                        localNumber + 1, buttonState))
                    {
                       
                    }
                }
                if (tertiaryActionDictionarie.ContainsKey(keyCode))
                {
                    if (currentlySelected[localNumber].GetComponent<IInputSelection>().DoAction(tertiaryActionDictionarie[keyCode], 
                        localNumber + 1, buttonState))
                    {
                        
                    }
                }
            }
        }

        return false;
    }
    
    /// <summary>
    /// Sends a single axis value to a slot, chosen the same way as in ReWiredDoActionConvert. Here
    /// the main-menu path does check that slot 0 exists and is non-null.
    /// </summary>
    public void ReWiredDoOneAxisConvert(InputEnums.InputAction inputAction, Rewired.Player player, float moveVector)
    {
        if (inMainMenu)
        {
            if (currentlySelected.Count > 0 && currentlySelected[0] != null)
            {
                currentlySelected[0].GetComponent<IInputSelection>().DoAction(inputAction, 1, moveVector);
            }
        }

        //-------------------
        //PlayerHandling
        //-------------------

        else
        {
            int localNumber = GetLocalPlayerNumber(player);

            if (localNumber >= 0 && currentlySelected[localNumber] != null)
            {
                currentlySelected[localNumber].GetComponent<IInputSelection>().DoAction(inputAction, localNumber + 1, moveVector);
            }
        }
    }

    /// <summary>
    /// Two-value version of ReWiredDoOneAxisConvert, with the same slot choice and the same checks.
    /// </summary>
    public void ReWiredDoTwoAxisConvert(InputEnums.InputAction inputAction,Rewired.Player player, float moveVectorx, float moveVectory)
    {
        if(inMainMenu)
        {
            if (currentlySelected.Count > 0 && currentlySelected[0] != null)
            {
                currentlySelected[0].GetComponent<IInputSelection>().DoAction(inputAction, 1, moveVectorx, moveVectory);
            }
        }

        //-------------------
        //PlayerHandling
        //-------------------
        else
        {
            int localNumber = GetLocalPlayerNumber(player);

            if (localNumber >= 0 && currentlySelected[localNumber] != null)
            {
                currentlySelected[localNumber].GetComponent<IInputSelection>().DoAction(inputAction, localNumber +1, moveVectorx, moveVectory);
            }
        }
    }
    #endregion

    // coroutine used to limit the input time of a menu change
    public IEnumerator DelayedSwitchSelection(GameObject currentSelection, GameObject newSelection, int playerNumber, float delay)
    {
        // Waits delay seconds, hides currentSelection, then calls SwitchSelection. That call still
        // honours selectReady when it runs, so it is dropped if a cooldown is active at that
        // moment.
        yield return new WaitForSeconds(delay);

        currentSelection.SetActive(false);
        SwitchSelection(newSelection, playerNumber);
    }

    // switch currently selected gameobject
    public void SwitchSelection(GameObject newSelection, int playerNumber)
    {
        // In menu mode, calls made while selectReady is false are dropped, not queued.
        // playerNumber is one-based and becomes the slot index only while the in-game menu is
        // active; otherwise every switch lands in slot 0. Example: player 2 writes slot 1 with the
        // menu open and slot 0 with it closed.
        if(MenuInputHandler)
        {
            if (selectReady)
            {
                
                if (PunBehaviourManager<IngameMatch>.Instance.IngameMenu.GetActive())
                {
                    playerNumber--;
                }
                else
                {
                    playerNumber = 0;
                }

                //set the new selected
                currentlySelected[playerNumber] = newSelection;

                // Only the first of Button, Toggle or Slider present on the new object is
                // selected.
                if(currentlySelected[playerNumber].GetComponent<Button>())
                {
                    currentlySelected[playerNumber].GetComponent<Button>().Select();
                }
                else if(currentlySelected[playerNumber].GetComponent<Toggle>())
                {
                    currentlySelected[playerNumber].GetComponent<Toggle>().Select();
                }
                else if(currentlySelected[playerNumber].GetComponent<Slider>())
                {
                    currentlySelected[playerNumber].GetComponent<Slider>().Select();
                }
                
                // A UIMenuObject also gets ManualSelect, after the UI select call.
                if(currentlySelected[playerNumber].GetComponent<UIMenuObject>() != null)
                {
                    currentlySelected[playerNumber].GetComponent<UIMenuObject>().ManualSelect();
                }

                // Blocks further menu switches for 0.2 s.
                StartCoroutine(DelayCoroutine(0.2f));
            }
        }
        else
        {
            Debug.Log(playerNumber);
            // Outside menu mode, the one-based playerNumber is written directly with no cooldown,
            // so player 1 writes slot 0.
            currentlySelected[playerNumber - 1] = newSelection;
        }
    }

    //used for continue at end of match
    public void SwitchSelectionClick(GameObject newSelection, int playerNumber)
    {
        // Forces selectReady on so this switch passes even during an earlier cooldown; the switch
        // then starts a new cooldown, and the earlier coroutine still reopens selection when it
        // ends.
        selectReady = true;
        SwitchSelection(newSelection, playerNumber);
    }

    //switch currently selected control gameobject
    public void SwitchControlSelection(GameObject newSelection, int playerNumber)
    {
        // In menu mode, a player may change their control selection only when their own slot's
        // object is named Controller, or when no slot's object is. Every slot must be non-null,
        // because each slot's name is read.
        if(MenuInputHandler)
        {
            if (selectReady)
            {
                bool playerHasNoControl = false;

                foreach (GameObject item in currentlySelected)
                {
                    // A slot whose object is named Controller marks some player as still on the
                    // controller choice.
                    if (item.name == "Controller")
                    {
                        playerHasNoControl = true;
                    }
                }

                bool allReady;

                if(playerHasNoControl)
                {
                    allReady = false;
                }
                else
                {
                    allReady = true;
                }


                // Example: with slots named [Controller, Keyboard], player 1 may switch, but
                // player 2 may not until slot 0 leaves Controller. With [Keyboard, Mouse], both
                // may switch.
                if (currentlySelected[playerNumber - 1].name == "Controller" || allReady)
                {
                    if (currentlySelected[playerNumber - 1].GetComponent<Image>())
                    {
                    }

                    if (currentlySelected[playerNumber - 1].name == "Controller")
                    {
                        playerHasNoControl = false;
                    }

                    currentlySelected[playerNumber - 1] = newSelection;

                    // When the new object has an Image, it must also carry a Button, which is then
                    // selected.
                    if (currentlySelected[playerNumber - 1].GetComponent<Image>())
                    {
                        currentlySelected[playerNumber - 1].GetComponent<Button>().Select();
                    }
                }
                // The cooldown starts even when the switch above was refused, so a refused attempt
                // also blocks switches for 0.2 s.
                StartCoroutine(DelayCoroutine(0.2f));
            }
        }
        else
        {
            // Outside menu mode, the assignment is direct with a one-based playerNumber.
            currentlySelected[playerNumber - 1] = newSelection;
        }
    }

    /// <summary>
    /// Sets a slot without the selectReady check, the cooldown or the Controller rule. Unlike the
    /// other switch methods, playerNumber is used as the zero-based slot index, so 0 writes slot 0.
    /// In menu mode, a new object with an Image must carry a Button, which is selected.
    /// </summary>
    public void SwitchFirstControlSelection(GameObject newSelection, int playerNumber)
    {
        if(MenuInputHandler)
        {
            if (currentlySelected[playerNumber].GetComponent<Image>())
            {
            }

            currentlySelected[playerNumber] = newSelection;

            if (currentlySelected[playerNumber].GetComponent<Image>())
            {
                currentlySelected[playerNumber].GetComponent<Button>().Select();
            }
        }
        else
        {
            currentlySelected[playerNumber] = newSelection;
        }
    }

    // coroutine used to limit the input speed of menu changes
    public IEnumerator DelayCoroutine(float delay)
    {
        // Holds selectReady false for delay seconds. Overlapping runs are not cancelled; each sets
        // it true at its own end. So with 0.2 s runs started at 0 s and 0.1 s, switching reopens
        // at 0.2 s, and the second run's reopen at 0.3 s changes nothing further.
        selectReady = false;

        yield return new WaitForSeconds(delay);

        selectReady = true;
    }
    #region enters_outdated_old_input_handling

    // coroutine used to limit delete enter input until the player releases enter
    public IEnumerator DelayEnter(float delay)
    {
        // Holds enterCheck false for delay seconds; the legacy branch starts it whenever a
        // released key's action returns true. As with DelayCoroutine, overlapping runs reopen at
        // the earliest end.
        enterCheck = false;

        yield return new WaitForSeconds(delay);

        enterCheck = true;
    }
    #endregion
}
