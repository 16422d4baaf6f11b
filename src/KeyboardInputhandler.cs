/*
 * Feeds keyboard input to the object in the first slot of the shared selection list, which stands
 * for player one. Start takes the menu flag, the selection list and the mouse toggle from the
 * InputHandler singleton. Each Update re-reads the menu flag, enterCheck and selectReady from it,
 * so that singleton owns the state and this component follows it. Keys map to actions through one
 * of two dictionaries, chosen by menu mode or ShopActive, and reach the selected object's
 * IInputSelection as Down, Released or Hold. SwitchSelection moves the highlight and writes into
 * the same shared list.
 */
using InputEnums;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeyboardInputhandler : Manager<InputHandler>
{
    /// <summary>
    /// Mirrors the InputHandler's MenuInputHandler; any Inspector value is replaced in Start and
    /// again every frame.
    /// </summary>
    [SerializeField, Header("Menu Handler")]
    private bool menuInputHandler;

    [SerializeField, Header("If player one uses mouse")]
    public Toggle playerOneMouseToggle;
    private bool shopActive;
    /// <summary>
    /// When true, Update uses the menu key mapping even when the menu flag is off.
    /// </summary>
    public bool ShopActive
    {
        get
        {
            return shopActive;
        }
        set
        {
            shopActive = value;
        }
    }

    /// <summary>
    /// Slot i holds the selection of player i + 1. After Start this refers to the InputHandler's
    /// own list, so changes made here are seen there and the reverse.
    /// </summary>
    public List<GameObject> currentlySelected = new List<GameObject>();
    /// <summary>
    /// Decides which keys are polled in both modes, and supplies their actions outside menu and
    /// shop mode.
    /// </summary>
    public KeyCodeActionDictionary keyCodeActionDictionarie = new KeyCodeActionDictionary();
    public KeyCodeActionDictionary menuKeycodeActionDictionarie = new KeyCodeActionDictionary();

    /// <summary>
    /// selectReady gates menu selection changes and enterCheck gates Released events; both are
    /// overwritten from the InputHandler each frame.
    /// </summary>
    private bool selectReady;
    private bool enterCheck;

    public void Start()
    {
        selectReady = true;
        // Keeps this handler and its state alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        enterCheck = true;

        menuInputHandler = Manager<InputHandler>.Instance.MenuInputHandler;
        currentlySelected = Manager<InputHandler>.Instance.currentlySelected;
        playerOneMouseToggle = Manager<InputHandler>.Instance.playerOneMouseToggle;
    }
    public void Update()
    {
        // Once a match object exists the component switches itself off; the rest of this frame
        // still runs, but later frames no longer call Update.
        if (FindObjectOfType<IngameMatch>())
        {
            this.enabled = false;
        }

        menuInputHandler = Manager<InputHandler>.Instance.MenuInputHandler;
        enterCheck = Manager<InputHandler>.Instance.enterCheck;
        selectReady = Manager<InputHandler>.Instance.selectReady;

        // The keyboard is player one's: only the first entry runs the key checks, once a frame, and
        // its actions go to that entry's IInputSelection.
        foreach (GameObject selectedObj in currentlySelected)
        {

            if (selectedObj != null)
            {
                // Keys come from keyCodeActionDictionarie but actions from
                // menuKeycodeActionDictionarie, so a key that the second lacks is skipped.
                if (menuInputHandler || ShopActive)
                {
                    foreach (KeyCode key in keyCodeActionDictionarie.Keys)
                    {
                        if (!key.ToString().Contains("Joystick") && menuKeycodeActionDictionarie.ContainsKey(key))
                        {
                            // Down, Released and Hold are exclusive per key per frame. After a
                            // release, further releases are ignored for 0.2 s while the input
                            // handler's enterCheck is false.
                            if (Input.GetKeyDown(key))
                            {
                                currentlySelected[0].GetComponent<IInputSelection>().DoAction(menuKeycodeActionDictionarie[key], 1, ButtonState.Down);
                            }
                            else if (Input.GetKeyUp(key) && enterCheck)
                            {
                                currentlySelected[0].GetComponent<IInputSelection>().DoAction(menuKeycodeActionDictionarie[key], 1, ButtonState.Released);
                                StartCoroutine(Manager<InputHandler>.Instance.DelayEnter(0.2f));
                            }
                            else if (Input.GetKey(key))
                            {
                                currentlySelected[0].GetComponent<IInputSelection>().DoAction(menuKeycodeActionDictionarie[key], 1, ButtonState.Hold);
                            }
                        }

                        // Tints the selected object's Image, when it has one, as the highlight
                        // that SwitchSelection later clears.
                        if (currentlySelected[0].GetComponent<Image>())
                        {
                            currentlySelected[0].GetComponent<Image>().color = new Color(0, 255, 0, 255);
                        }
                    }
                }
                else
                {
                    foreach (KeyCode key in keyCodeActionDictionarie.Keys)
                    {
                        if (!key.ToString().Contains("Joystick"))
                        {
                            if (Input.GetKeyDown(key))
                            {
                                currentlySelected[0].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[key], 1, ButtonState.Down);
                            }
                            else if (Input.GetKeyUp(key) && enterCheck)
                            {
                                currentlySelected[0].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[key], 1, ButtonState.Released);
                                StartCoroutine(Manager<InputHandler>.Instance.DelayEnter(0.2f));
                            }
                            else if (Input.GetKey(key))
                            {
                                currentlySelected[0].GetComponent<IInputSelection>().DoAction(keyCodeActionDictionarie[key], 1, ButtonState.Hold);
                            }
                        }
                        if (currentlySelected[0].GetComponent<Image>())
                        {
                            currentlySelected[0].GetComponent<Image>().color = new Color(0, 255, 0, 255);
                        }
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// In menu mode every slot takes the new selection, since all players share one highlight, and
    /// the change is ignored while selectReady is false. Outside menu mode only slot playerNumber -
    /// 1 is replaced, so player 1 writes index 0, and a number above the list count throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void SwitchSelection(GameObject newSelection, int playerNumber)
    {
        if (menuInputHandler)
        {
            if (selectReady)
            {
                for (int i = 0; i < this.currentlySelected.Count; i++)
                {
                    if (currentlySelected[i] != null && currentlySelected[i].GetComponent<Image>())
                    {
                        // Clears the old highlight to white before the slot is overwritten, so
                        // only the new object stays green.
                        currentlySelected[i].GetComponent<Image>().color = new Color(255, 255, 255, 255);
                    }
                    this.currentlySelected[i] = newSelection;
                    if (currentlySelected[i].GetComponent<Image>())
                    {
                        currentlySelected[i].GetComponent<Image>().color = new Color(0, 255, 0, 255);
                    }
                }
                // Starts the InputHandler's 0.2 s delay after a change; the next frame reads
                // selectReady back from that handler.
                StartCoroutine(Manager<InputHandler>.Instance.DelayCoroutine(0.2f));
            }
        }
        else
        {
            this.currentlySelected[playerNumber - 1] = newSelection;
        }
    }
}
