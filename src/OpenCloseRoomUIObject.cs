using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;

/// <summary>
/// Required so the GetComponent fallbacks below always find a UIMenuObject.
/// </summary>
[RequireComponent(typeof(UIMenuObject))]
public class OpenCloseRoomUIObject : MonoBehaviour
{
    /// <summary>
    /// Also decides whether OnDisable unsubscribes, so it must match what OnEnable subscribed.
    /// </summary>
    public bool disabled = false;

    /// <summary>
    /// The UiObject Script.
    /// </summary>
    private UIMenuObject uiMenuObject;

    /// <summary>
    /// A Reference to the text element of the button.
    /// </summary>
    [SerializeField]
    private Text text;


    private void Start()
    {
        if (uiMenuObject == null)
        {
            uiMenuObject = GetComponent<UIMenuObject>();
        }
    }

    /// <summary>
    /// When the canvas holding this object is enabled we subscribe to the Select event so anytime the button is selected
    /// our function is called. We also do any other setup here we might need.
    /// </summary>
    private void OnEnable()
    {
        // In offline mode there is no room to open or close.
        if (PhotonNetwork.offlineMode)
        {
            disabled = true;
            text.text = "Disabled";
        }
        else
        {
            disabled = false;
            // The label follows the room's current inviteOnly value, as Select reads it.
            text.text = (int)(PhotonNetwork.room.CustomProperties["inviteOnly"]) == 1 ? "Open Room" : "Close Room";
        }

        if (!disabled)
        {
            gameObject.SetActive(true);
            if (uiMenuObject == null)
            {
                uiMenuObject = GetComponent<UIMenuObject>();
            }
            if (uiMenuObject != null)
            {
                uiMenuObject.InputSelectEvent += Select;
            }
        }
        else
        {
            // Deactivating here triggers OnDisable, which skips unsubscribing because nothing was
            // subscribed.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When the canvas holding this object is disabled, we unsubscribe to the Select event so we are no longer listening for
    /// anymore events.
    /// </summary>
    private void OnDisable()
    {
        if (!disabled)
        {
            if (uiMenuObject == null)
            {
                uiMenuObject = GetComponent<UIMenuObject>();
            }

            if (uiMenuObject != null)
            {
                uiMenuObject.InputSelectEvent -= Select;
            }
        }
    }

    /// <summary>
    /// Toggles whether the current room is open or invite only.
    /// </summary>
    private void Select()
    {
        if (!disabled)
        {
            // "inviteOnly" must be an int 1 or 0; the cast throws if it is missing or of another
            // type. A value of 1 opens the room, anything else closes it.
            if ((int)(PhotonNetwork.room.CustomProperties["inviteOnly"]) == 1)
            {
                Hashtable props = new Hashtable() { { "inviteOnly", 0 } };
                // Room custom properties are shared with every client in the room.
                PhotonNetwork.room.SetCustomProperties(props);
                Manager<Announcer>.Instance.Announce("Room is open!");
                text.text = "Close Room";
            }
            else
            {
                Hashtable props = new Hashtable() { { "inviteOnly", 1 } };
                PhotonNetwork.room.SetCustomProperties(props);
                Manager<Announcer>.Instance.Announce("Room is closed!");
                text.text = "Open Room";
            }
        }

    }
}
