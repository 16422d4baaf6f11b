/*
 * Lets player 1 cycle through activeGameModes with left and right input from the attached
 * UIMenuObject. The SelectedGameMode setter shows the mode's name with spaces inserted between
 * words, writes the mode to IngameMatch and displays the matching description. The first change
 * removes the SelectGameMode entry from the list for good. A 0.2-second coroutine lock limits how
 * quickly steps can repeat.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIMenuObject))]
public class UIModeSelection : MonoBehaviour
{
    [SerializeField]
    private GameMode selectedGameMode;
    [SerializeField]
    private Text text;

    public List<GameMode> activeGameModes = new List<GameMode>();

    private UIMenuObject uiMenuObject;

    private bool selectReady;

    public bool ModeChanged;

    public GameModeSettings SelectGameMode;

    [SerializeField]
    private Text description;

    /// <summary>
    /// IngameMatch.GameMode is assigned before IngameMatch.GameModeSettings is read, so the
    /// description is read after the new mode is set.
    /// </summary>
    public GameMode SelectedGameMode { get => selectedGameMode;
        set {
            // The removal runs only once. After that, ModeChanged stays true and the
            // SelectGameMode entry can no longer be picked.
            if(ModeChanged == false)
            {
                activeGameModes.Remove(GameMode.SelectGameMode);
                ModeChanged = true;
            }

            selectedGameMode = value;
            if (text != null)
            {
                text.text = selectedGameMode.ToString();
                // A space goes wherever a lowercase letter is followed by an uppercase one, so
                // "SelectGameMode" becomes "Select Game Mode".
                text.text = Regex.Replace(text.text, "([a-z])([A-Z])", "$1 $2"); ;
            }
            IngameMatch.GameMode = selectedGameMode;
            if (description != null)
            {
                if (IngameMatch.GameModeSettings != null)
                {

                    description.text = IngameMatch.GameModeSettings.Description;
                }
                else
                {
                    description.text = string.Empty;
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        selectReady = true;
        if (uiMenuObject == null)
        {
            uiMenuObject = GetComponent<UIMenuObject>();
        }
        if (uiMenuObject != null)
        {
            uiMenuObject.InputLeftEvent += LeftMode;
            uiMenuObject.InputRightEvent += RightMode;
            uiMenuObject.InputSelectEvent += Select;
        }
        if (text != null)
        {
            text.text = selectedGameMode.ToString();
            text.text = Regex.Replace(text.text, "([a-z])([A-Z])", "$1 $2");
        }

        if (description != null)
        {
            // This reads the GameModeSettings field named SelectGameMode, not the enum value, so
            // its description shows before any mode is chosen.
            description.text = SelectGameMode.Description;
        }
    }

    public void OnEnable()
    {

        // Once a mode is chosen, its description stays.
        if (description != null && !ModeChanged)
        {
            description.text = SelectGameMode.Description;
        }
    }

    public void LeftMode()
    {
        // A step happens only if some connector has PlayerNumber 1. The first match starts Delay,
        // which clears selectReady before returning, so a second match in the same loop does not
        // step again.
        foreach (RewiredPlayerConnecter p in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
        {
            if (p.PlayerNumber == 1)
            {

                if (selectReady == true)
                {
                    // The list must be non-empty. If the current mode is missing (IndexOf gives
                    // -1), left jumps to the last entry and right jumps to the first. For example,
                    // with [SelectGameMode, A, B] and SelectGameMode selected, left picks B and
                    // the list then becomes [A, B].
                    if (activeGameModes.IndexOf(selectedGameMode) > 0)
                    {
                        SelectedGameMode = activeGameModes[activeGameModes.IndexOf(selectedGameMode) - 1];
                    }
                    else
                    {
                        SelectedGameMode = activeGameModes[activeGameModes.Count - 1];
                    }
                    StartCoroutine(Delay(0.2f));
                }
            }

        }
    }

    public void RightMode()
    {
        foreach (RewiredPlayerConnecter p in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
        {
            if (p.PlayerNumber == 1)
            {

                if (selectReady == true)
                {
                    if (activeGameModes.IndexOf(selectedGameMode) < activeGameModes.Count - 1)
                    {
                        SelectedGameMode = activeGameModes[activeGameModes.IndexOf(selectedGameMode) + 1];
                    }
                    else
                    {
                        SelectedGameMode = activeGameModes[0];
                    }
                    StartCoroutine(Delay(0.2f));
                }
            }
        }
    }

    public void Select()
    {
    }

    /// <summary>
    /// Blocks LeftMode and RightMode for the given number of seconds; both pass 0.2.
    /// </summary>
    public IEnumerator Delay(float delay)
    {
        selectReady = false;
        yield return new WaitForSeconds(delay);
        selectReady = true;

    }

}
