using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Shop menu highlight with the same wrap and 0.2 second lockout as the options screen, shared by
/// all players.
/// </summary>
public class ShopHud : MonoBehaviour
{
    [SerializeField] private int highlighted;
    public int Highlighted
    {
        get { return highlighted; }
        set { highlighted = value; }
    }

    [SerializeField, Tooltip("Insert IngameMenu here")] private bool change;

    public List<GameObject> menuButtons = new List<GameObject>();

    [SerializeField, Tooltip("Insert all FX sounds here")] private List<AudioSource> fxList = new List<AudioSource>();

    /// <summary>
    /// Per-player highlights are declared but the shared Highlighted is what moves.
    /// </summary>
    private Dictionary<PlayerPun, int> playerHighlight = new Dictionary<PlayerPun, int>();

    private AudioSource musicPlayer;

    // Start is called before the first frame update
    void Start()
    {
        change = true;
        musicPlayer = Camera.main.GetComponentInChildren<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Back()
    {
    }

    public void UpdateSelection(bool up, bool left, bool xAxis, PlayerPun player)
    {
        //checks if enough time has passed since the last selection change
        if (change == true)
        {
            //checks if its a change in the up/down direction
            if (xAxis == false)
            {
                if (up == true)
                {
                    Highlighted -= 1;

                }

                else if (up == false)
                {
                    Highlighted += 1;
                }

                //resetting the tracking position if it goes too far up or down
                if (Highlighted > menuButtons.Count)
                {
                    Highlighted = 1;
                }

                else if (Highlighted <= 0)
                {
                    Highlighted = menuButtons.Count;
                }

                change = false;
                StartCoroutine(changeSelection(0.2f));
            }
            //checks if its a change in left/right direction
            else if (xAxis == true)
            {
                // Horizontal input reaches every case but none acts.
                switch (highlighted - 1)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                    case 4:
                        break;
                    default:
                        break;
                }
            }



            foreach (GameObject g in menuButtons)
            {
                // Highlighted must be 1 or more before the first call, or this index is -1 and
                // throws.
                if (g == menuButtons[Highlighted - 1])
                {
                    foreach (Image image in menuButtons[Highlighted - 1].GetComponentsInChildren<Image>())
                    {
                        image.color = new Color(0, 255, 0, 255);
                    }

                }

                else
                {
                    foreach (Image image in g.GetComponentsInChildren<Image>())
                    {
                        image.color = new Color(255, 255, 255, 255);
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
