/*
 * Runs the options page with the same flag hand-off as the main menu. UpdateSelection handles both
 * stick axes: vertical moves wrap a 1-based highlight through optionButtons with a 0.2 s cooldown,
 * and horizontal moves adjust the volume tied to the highlighted row. Either way, the highlighted
 * row's images are then tinted green and the rest white. The volume methods step the row's Slider
 * by one and apply value / 100, so the sliders are read on a 0-100 scale. Start must run first,
 * since it opens the cooldown gate and finds the music source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IngameOptions : MonoBehaviour
{
    public bool activateOptions;

    /// <summary>
    /// Every method indexes optionButtons with HighlightedOptions - 1, so this must lie between 1
    /// and the row count before any of them is called.
    /// </summary>
    [SerializeField] private int highlightedOptions;
    public int HighlightedOptions
    {
        get { return highlightedOptions; }
        set { highlightedOptions = value; }
    }

    [SerializeField, Tooltip("Inser IngameMenu here")] private IngameMenu ingameMenu;

    public List<GameObject> optionButtons = new List<GameObject>();

    /// <summary>
    /// Every source in this list gets the same volume when the FX row changes.
    /// </summary>
    [SerializeField, Tooltip("Insert all FX sounds here")] private List<AudioSource> fxList = new List<AudioSource>();

    private bool change;

    private AudioSource musicPlayer;

    // Start is called before the first frame update
    void Start()
    {
        change = true;
        // The first AudioSource found on the main camera or its children is taken as the music
        // player.
        musicPlayer = Camera.main.GetComponentInChildren<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Flips the highlighted row's Toggle and sets AudioListener.pause to the opposite, so a
    /// checked toggle means sound plays game-wide.
    /// </summary>
    public void ToggleSound()
    {
        if(optionButtons[HighlightedOptions - 1].GetComponentInChildren<Toggle>().isOn == false)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Toggle>().isOn = true;
            AudioListener.pause = false;
        }

        else if(optionButtons[HighlightedOptions - 1].GetComponentInChildren<Toggle>().isOn == true)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Toggle>().isOn = false;
            AudioListener.pause = true;
        }
    }

    public void MasterVolume(bool left)
    {
        // The first test checks that the row's GameObject exists. A left move then lowers the
        // slider by one, e.g. from 80 to 79, giving AudioListener.volume 0.79.
        if (optionButtons[HighlightedOptions - 1] && left == true)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value -= 1;
            AudioListener.volume = optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value / 100;
        }

        else if (optionButtons[HighlightedOptions - 1] && left == false)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value += 1;
            AudioListener.volume = optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value / 100;
        }

    }

    public void MusicVolume(bool left)
    {
        if (optionButtons[HighlightedOptions - 1]  && left == true)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value -= 1;
            // Only the camera's music source changes; global volume and the FX sources are left as
            // they are.
            musicPlayer.volume = optionButtons[HighlightedOptions -  1].GetComponentInChildren<Slider>().value / 100;
        }

        else if (optionButtons[HighlightedOptions - 1] && left == false)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value += 1;
            musicPlayer.volume = optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value / 100;
        }
    }

    public void FXVolume(bool left)
    {
        if (optionButtons[HighlightedOptions - 1]  && left == true)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value -= 1;
            foreach(AudioSource a in fxList)
            {
                a.volume = optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value / 100;
            }
        }

        else if(optionButtons[HighlightedOptions - 1] && left == false)
        {
            optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value += 1;
            foreach (AudioSource a in fxList)
            {
                a.volume = optionButtons[HighlightedOptions - 1].GetComponentInChildren<Slider>().value / 100;
            }
        }
    }

    /// <summary>
    /// Hands control back to the main menu; HudScript shows it on its next Update, because that
    /// flag is checked first.
    /// </summary>
    public void Back()
    {
        ingameMenu.activateInGameMenu = true;
        activateOptions = false;
    }

    //changes the selected button
    public void UpdateSelection(bool up, bool left, bool xAxis)
    {
        //checks if enough time has passed since the last selection change
        if (change == true)
        {
            //checks if its a change in the up/down direction
            if (xAxis == false)
            {
                if (up == true)
                {
                    HighlightedOptions -= 1;

                }

                else if (up == false)
                {
                    HighlightedOptions += 1;
                }

                //resetting the tracking position if it goes too far up or down
                if (HighlightedOptions > optionButtons.Count)
                {
                    HighlightedOptions = 1;
                }

                else if (HighlightedOptions <= 0)
                {
                    HighlightedOptions = optionButtons.Count;
                }


                // Only vertical moves start the cooldown, so horizontal moves step the volume on
                // every call while the gate is open.
                change = false;
                StartCoroutine(changeSelection(0.2f));
            }
            //checks if its a change in left/right direction
            else if(xAxis == true)
            {
                // Rows by zero-based position: 1 is master, 2 is music and 3 is FX; row 0, row 4
                // and any other value do nothing here.
                switch(highlightedOptions-1)
                {
                    case 0:
                        break;
                    case 1:
                        MasterVolume(left);
                        break;
                    case 2:
                        MusicVolume(left);
                        break;
                    case 3:
                        FXVolume(left);
                        break;
                    case 4:
                        break;
                    default:
                        break;
                }
            }

            

            // Runs after either branch, including a horizontal press on a row without a volume
            // action.
            foreach (GameObject g in optionButtons)
            {
                if (g == optionButtons[HighlightedOptions - 1])
                {
                    foreach(Image i in optionButtons[HighlightedOptions - 1].GetComponentsInChildren<Image>())
                    {
                        i.color = new Color(0, 255, 0, 255);
                    }

                }

                else
                {
                    foreach (Image i in g.GetComponentsInChildren<Image>())
                    {
                        i.color = new Color(255, 255, 255, 255);
                    }
                }
            }
        }
    }

    //counter to delay the change of the highlighting
    IEnumerator changeSelection(float sec)
    {
        yield return new WaitForSeconds(sec);
        change = true;

    }
}
