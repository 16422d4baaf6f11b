/*
 * Carries the Item a card shows and a back-link to the AbilitySlot that equips it; AbilitySlot
 * sets the link through MarkEquipped and drops it through ClearEquipped. Start attaches a
 * PhotonView when the object has none, and Remove destroys the card through PhotonNetwork.
 */
using UnityEngine.UI;
using UnityEngine;

public class Card : MonoBehaviour, IPunObservable
{

    [SerializeField] Item item;

    [Header("UI elements")]
    [SerializeField] Text titleField;
    [SerializeField] Text costField;
    [SerializeField] Image picture;
    [SerializeField] Text descriptionField;

    public Texture cardTexture;

    AbilitySlot equippedIn;

    public Image buttonImage;

    public Item Item
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
            UpdateUI();
        }
    }

    public AbilitySlot EquippedIn { get { return equippedIn; } }

    void Start()
    {
        if (gameObject.GetComponent<PhotonView>() == null)
        {
            gameObject.AddComponent<PhotonView>();
        }
        UpdateUI();
    }

    void UpdateUI()
    {
        if (item != null)
        {
        }
    }

    public void Remove()
    {
        PhotonNetwork.Destroy(gameObject);
    }

    /// <summary>
    /// EquippedIn is what AbilitySlot.SetEquippedItem reads to release a card from its old slot
    /// before moving it.
    /// </summary>
    public void MarkEquipped(AbilitySlot slot)
    {
        equippedIn = slot;
    }

    public void ClearEquipped()
    {
        equippedIn = null;
    }

    #region IPunObservable implementation
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {

        }
        else if (stream.isReading)
        {

        }
    }
    #endregion
}
