using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Shows exactly one menu object per frame, chosen by the first set flag in order: menu, options,
/// player select, mode select.
/// </summary>
public class HudScript : MonoBehaviour
{
    //insert all objects in the inspector

    //Here you add the ingame menu
    [SerializeField, Tooltip("Add the Ingame Menu here")]
    public IngameMenu ingameMenu;

    //Here you add the ingame optiosn
    [SerializeField, Tooltip("Add the ingame Options here")]
    public IngameOptions ingameOptions;

    //Here you add the ingame menu object
    [SerializeField, Tooltip("Add the Ingame Menu object here")]
    public GameObject ingameMenuObject;

    //Here you add the ingame options object
    [SerializeField, Tooltip("Add the Ingame Options object here")]
    public GameObject ingameOptionsObject;

    //Here you add the Player Selection menu
    [SerializeField, Tooltip("Add the player selection Menu here")]
    public PlayerSelection playerSelectMenu;

    [SerializeField, Tooltip("Add the mode selection menu here")] 
    public GameModeSelection modeSelectMenu;

    //Here you add the Player Selection object
    [SerializeField, Tooltip("Add the player select menu object here")]
    public GameObject playerSelectMenuObject;

    [SerializeField, Tooltip("Add the player select menu object here")]
    public GameObject modeSelectMenuObject;


    // Start is called before the first frame update
    void Start()
    {
        if (ingameMenu != null)
        {
            ingameMenu.activateInGameMenu = true;
        }

        else
        {
            // Reached only when ingameMenu is null, so this line throws.
            ingameMenu.activateInGameMenu = false;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        if (ingameMenu.activateInGameMenu == true)
        {
            ingameMenuObject.SetActive(true);
            ingameOptionsObject.SetActive(false);
            playerSelectMenuObject.SetActive(false);
            modeSelectMenuObject.SetActive(false);
        }

        else if(ingameOptions.activateOptions == true)
        {
            ingameOptionsObject.SetActive(true);
            ingameMenuObject.SetActive(false);
            playerSelectMenuObject.SetActive(false);
            modeSelectMenuObject.SetActive(false);
        }

        else if(playerSelectMenu.activatePlayerSelect == true)
        {
            ingameOptionsObject.SetActive(false);
            ingameMenuObject.SetActive(false);
            playerSelectMenuObject.SetActive(true);
            modeSelectMenuObject.SetActive(false);
        }

        else if (modeSelectMenu.activateModeSelect == true)
        {
            ingameOptionsObject.SetActive(false);
            ingameMenuObject.SetActive(false);
            playerSelectMenuObject.SetActive(false);
            modeSelectMenuObject.SetActive(true);
        }

        else
        {
            ingameMenuObject.SetActive(false);
            ingameOptionsObject.SetActive(false);
            playerSelectMenuObject.SetActive(false);
            modeSelectMenuObject.SetActive(false);
        }
    }
}
