/*
 * Runs the main pause-menu page through flags: its methods clear activateInGameMenu and raise the
 * next page's flag, and HudScript's Update shows whichever page's flag is set. UpdateSelection
 * moves a 1-based highlight through menuButtons, wrapping at both ends, then blocks further moves
 * for 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IngameMenu : MonoBehaviour
{
    public bool activateInGameMenu;
    [SerializeField] private HudScript hud;

    public List<GameObject> menuButtons = new List<GameObject>();
    /// <summary>
    /// A value of 1 is menuButtons[0]; from 0, a down move gives 1 and an up move wraps to the last
    /// button.
    /// </summary>
    [SerializeField] private int highlighted;
    public int Highlighted
    {
        get { return highlighted; }
        set { highlighted = value; }
    }

    private bool change;

    // Start is called before the first frame update
    void Start()
    {
        // Clears the other pages' flags at start; this menu's own flag is left as HudScript sets
        // it.
        hud.ingameOptions.activateOptions = false;
        hud.playerSelectMenu.activatePlayerSelect = false;
        hud.modeSelectMenu.activateModeSelect = false;
        change = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BeginGame()
    {
        activateInGameMenu = false;
        hud.playerSelectMenu.activatePlayerSelect = true;
    }

    public void Options()
    {
        hud.ingameOptions.activateOptions = true;
        activateInGameMenu = false;
    }

    public void Back()
    {
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void UpdateSelection(bool up)
    {
        if(change == true)
        {
            if(up == true)
            {
                Highlighted--;

            }

            else if(up == false)
            {
                Highlighted++;
            }

            // With three buttons, moving down from 3 gives 4, which resets to 1; moving up from 1
            // gives 0, which resets to 3.
            if(Highlighted > menuButtons.Count)
            {
                Highlighted = 1;
            }

            else if(Highlighted <= 0)
            {
                Highlighted = menuButtons.Count;
            }


            foreach(GameObject g in menuButtons)
            {
                if(g == menuButtons[Highlighted -1])
                {
                    menuButtons[Highlighted - 1].GetComponent<Button>().Select();

                }

                else
                {

                }
            }

            // changeSelection reopens the gate after 0.2 s, so calls in between are ignored.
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
