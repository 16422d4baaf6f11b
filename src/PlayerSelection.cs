/*
 * Runs the player-count page of the menu chain. TwoPlayers, ThreePlayers and FourPlayers store the
 * count under the PlayerPrefs key "PlayerAmount", then clear this page's flag and raise the
 * mode-selection flag. HudScript's Update turns that flag into a visible page, while Back raises
 * the in-game menu flag instead. UpdateSelection moves and selects a 1-based highlight through
 * selectionButtons, with a 0.2 s cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelection : MonoBehaviour
{

    public bool activatePlayerSelect;

    /// <summary>
    /// Holds a 1-based index into selectionButtons; e.g. 2 selects selectionButtons[1].
    /// </summary>
    [SerializeField] private int highlPlayerAmount;
    public int HighlPlayerAmount
    {
        get { return highlPlayerAmount; }
        set { highlPlayerAmount = value; }
    }

    [SerializeField, Tooltip("Insert IngameMenu here")] private IngameMenu ingameMenu;
    [SerializeField] private GameModeSelection modeSelection;

    private bool change;

    public List<GameObject> selectionButtons = new List<GameObject>();


    // Start is called before the first frame update
    void Start()
    {
        change = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TwoPlayers()
    {
        // PlayerPrefs keeps the value beyond this scene, so other code can read it by the same
        // key.
        PlayerPrefs.SetInt("PlayerAmount", 2);
        activatePlayerSelect = false;
        modeSelection.activateModeSelect = true;
    }

    public void ThreePlayers()
    {
        PlayerPrefs.SetInt("PlayerAmount", 3);
        activatePlayerSelect = false;
        modeSelection.activateModeSelect = true;
    }

    public void FourPlayers()
    {
        PlayerPrefs.SetInt("PlayerAmount", 4);
        activatePlayerSelect = false;
        modeSelection.activateModeSelect = true;
    }

    public void Back()
    {
        //Method for going back in Ingame Menu
        ingameMenu.activateInGameMenu = true;
        activatePlayerSelect = false;
    }

    public void UpdateSelection(bool up)
    {
        if (change == true)
        {
            if (up == true)
            {
                highlPlayerAmount -= 1;

            }

            else if (up == false)
            {
                highlPlayerAmount += 1;
            }

            // With three buttons, moving down from 3 wraps to 1, and moving up from 1 wraps to 3.
            if (highlPlayerAmount > selectionButtons.Count)
            {
                highlPlayerAmount = 1;
            }

            else if (highlPlayerAmount <= 0)
            {
                highlPlayerAmount = selectionButtons.Count;
            }


            foreach (GameObject g in selectionButtons)
            {
                if (g == selectionButtons[highlPlayerAmount - 1])
                {
                    // Select gives UI focus to the button, so its highlight and submit states
                    // follow the pad.
                    selectionButtons[highlPlayerAmount - 1].GetComponent<Button>().Select();

                }

                else
                {

                }
            }

            change = false;
            StartCoroutine(changeSelection(0.2f));
        }
    }

    IEnumerator changeSelection(float sec)
    {
        yield return new WaitForSeconds(sec);
        change = true;

    }
}
