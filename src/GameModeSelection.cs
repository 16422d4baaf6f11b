/*
 * Handles the game-mode menu: button callbacks load a mode's scene or return to player selection,
 * and UpdateSelection steps a highlighted button up or down for keyboard and gamepad.
 * highligtedGameMode is a 1-based position in modeSelectionButtons that wraps at both ends. The
 * change flag and the changeSelection coroutine limit stepping to one move per 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameModeSelection : MonoBehaviour
{
    public bool activateModeSelect;

    [SerializeField]
    private int highligtedGameMode;
    public int HighligtedGameMode { get => highligtedGameMode; set => highligtedGameMode = value; }
    [SerializeField]
    [Tooltip("Insert IngameMenu here")]
    private PlayerSelection playerSelect;

    private bool change;

    public List<GameObject> modeSelectionButtons = new List<GameObject>();
    
    void Start()
    {
        change = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void GameMode1()
    {
        SceneManager.LoadScene("TestLevel");
    }
    public void GameMode2()
    {
        SceneManager.LoadScene("GameMode2");
    }
    public void GameMode3()
    {
    }
    /// <summary>
    /// Returns to player selection by flipping the two activation flags.
    /// </summary>
    public void Back()
    {
        playerSelect.activatePlayerSelect = true;
        activateModeSelect = false;
    }



    /**
    for keyboard and gamepad
    **/
    public void UpdateSelection(bool up)
    {

        if (change)
        {
            if (up)
            {
                highligtedGameMode--;
            }
            else if (!up)
            {
                highligtedGameMode++;
            }
            // Wrap example with three buttons: stepping down from 3 gives 4, which wraps to 1;
            // stepping up from 1 gives 0, which wraps to 3. With an empty list nothing gets
            // selected.
            if (highligtedGameMode > modeSelectionButtons.Count)
            {
                highligtedGameMode = 1;
            }
            if (highligtedGameMode <= 0)
            {
                highligtedGameMode = modeSelectionButtons.Count;
            }

            foreach (GameObject obj in modeSelectionButtons)
            {
                // Selects the button at the 1-based highlight.
                if (obj == modeSelectionButtons[highligtedGameMode - 1])
                {
                    modeSelectionButtons[highligtedGameMode - 1].GetComponent<Button>().Select();
                }
            }

            // change stays false until changeSelection sets it back, so calls within 0.2 s are
            // ignored.
            change = false;
            StartCoroutine(changeSelection(0.2f));
        }
    }
    private IEnumerator changeSelection(float sec)
    {
        yield return new WaitForSeconds(sec);
        change = true;
    }
}
