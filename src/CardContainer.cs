/*
 * Keeps a list of cards for a deck, a hand or another card area, filled by the networked Add RPC
 * and emptied by the Remove overloads, BindCard and ClearCards. Hand mode reuses a pool of skinned
 * card meshes: Add wakes the first hidden one and Remove(Card) hides it again, while the other
 * modes write into a fixed slot picked by index. Removing by index clears the Rigidbody
 * constraints of the cards left, undoing a FreezeAll such as the one CardFreeze applies. Slot
 * positions form a grid of cardsPerRow columns, previewed as gizmos when selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardContainer : MonoBehaviour, IPunObservable
{
    // Used to determine if reset texture or not
    [SerializeField] bool isDeck;
    [SerializeField] bool isHand;

    /// <summary>
    /// PosFor starts a new row every cardsPerRow cards; maxRows only limits the gizmo preview.
    /// </summary>
    [SerializeField] int cardsPerRow = 6;
    [SerializeField] int maxRows = 1;

    /// <summary>
    /// x is the gap between columns, y the gap between rows along the world z axis.
    /// </summary>
    [SerializeField] Vector2 cardDistance = Vector2.one;
    [SerializeField] Vector3 spawnRotation = Vector3.zero;
    [SerializeField] float spawnDropHeight = 1.2f;

    [SerializeField] List<MeshRenderer> cards = new List<MeshRenderer>();
    /// <summary>
    /// With more than one entry here Add works from CardMeshs; otherwise it uses the flat cards
    /// renderers.
    /// </summary>
    [SerializeField] List<SkinnedMeshRenderer> cardMeshs = new List<SkinnedMeshRenderer>();
    [SerializeField] List<Card> cardsInContainer = new List<Card>();

    public int CardsPerRow { get { return cardsPerRow; } }

    public int CardCount { get { return CardsInContainer.Count; } }

    public List<Card> CardsInContainer
    {
        get
        {
            return cardsInContainer;
        }
        set
        {
            cardsInContainer = value;
        }
    }
    public List<SkinnedMeshRenderer> CardMeshs
    {
        get
        {
            return cardMeshs;
        }
        set
        {
            cardMeshs = value;
        }
    }

    /// <summary>
    /// Draws one vertical line of height spawnDropHeight per slot, maxRows times cardsPerRow lines,
    /// so 6 with the defaults.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        int counter = 0;
        for (int row = 0; row < maxRows; row++)
        {
            for (int col = 0; col < cardsPerRow; col++)
            {
                Gizmos.DrawLine(PosFor(counter), PosFor(counter) + Vector3.up * spawnDropHeight);
                counter++;
            }
        }
    }

    /// <summary>
    /// Gets the position for the card at the given index
    /// </summary>
    /// <returns></returns>
    Vector3 PosFor(int index)
    {
        var col = index % cardsPerRow;
        var row = index / cardsPerRow;

        return transform.position + new Vector3(cardDistance.x * col, 0, cardDistance.y * row);
    }

    #region Cards container game

    /// <summary>
    /// Puts AllAvailableItems[itemIndex] on a card, but only when the calling PhotonView sits on
    /// this container's own object; calls through any other view do nothing.
    /// </summary>
    [PunRPC]
    public void Add(int targetIndex, int itemIndex, PhotonMessageInfo info)
    {
        if (info.photonView.gameObject == gameObject)
        {
            if (!isDeck)
            {
                // Deck mode skips every check; the other modes drop the call on an item index
                // outside AllAvailableItems.
                if (!IsValidIndex(IngameMatch.AllAvailableItems, itemIndex))
                {
                    return;
                }
                // In mesh mode the target index must fit CardMeshs, except in hand mode, where a
                // free mesh is chosen and targetIndex is ignored; otherwise it must fit cards.
                if (CardMeshs.Count > 1 ? (!isHand && !IsValidIndex(CardMeshs, targetIndex)) : !IsValidIndex(cards, targetIndex))
                {
                    return;
                }
            }

            // Deck mode leaves card null, hand mode takes the first inactive mesh, other mesh mode
            // takes CardMeshs[targetIndex], and the fallback takes the Card under
            // cards[targetIndex].
            Card card = null;
            if (isDeck)
            {
            }
            else if (CardMeshs.Count > 1)
            {
                if (isHand)
                {
                    foreach (SkinnedMeshRenderer sR in CardMeshs)
                    {
                        // An inactive mesh is a card hidden by Remove(Card), so hand slots get
                        // reused; when none is inactive, card stays null.
                        if (!sR.gameObject.GetActive())
                        {
                            card = sR.GetComponentInParent<Card>();
                            sR.gameObject.SetActive(true);
                            card.GetComponentInChildren<BoxCollider>().enabled = true;
                            card.Item = IngameMatch.AllAvailableItems[itemIndex];
                            sR.materials[0].mainTexture = card.Item.Texture;
                            break;
                        }
                    }
                }
                else
                {
                    card = CardMeshs[targetIndex].GetComponentInParent<Card>();
                }
            }
            else
            {
                card = cards[targetIndex].GetComponentInChildren<Card>();
            }

            if (card != null)
            {
                card.Item = IngameMatch.AllAvailableItems[itemIndex];
            }
            if (!isDeck)
            {
                if (CardMeshs.Count > 1)
                {
                    if (!isHand)
                    {
                        CardMeshs[targetIndex].materials[0].mainTexture = card.Item.Texture;
                    }
                }
                else
                {
                    cards[targetIndex].materials[0].mainTexture = card.Item.Texture;
                }
            }
            // The entry is added even when card is null, as in deck mode; UnfreezeCards later
            // drops entries that compare null.
            CardsInContainer.Add(card);
        }
    }

    /// <summary>
    /// A null list counts as invalid, so the checks above never throw on a missing list.
    /// </summary>
    private static bool IsValidIndex<T>(IList<T> list, int index)
    {
        return list != null && index >= 0 && index < list.Count;
    }

    /// <summary>
    /// An out-of-range index returns false and changes nothing; otherwise the card object is
    /// destroyed locally, its entry removed and the cards left unfrozen.
    /// </summary>
    [PunRPC]
    public bool Remove(int index)
    {
        if (index >= 0 && index < CardsInContainer.Count)
        {
            if (CardsInContainer[index] != null)
            {
                Destroy(CardsInContainer[index].gameObject);
            }

            CardsInContainer.RemoveAt(index);
            UnfreezeCards();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Takes a listed card out without destroying it: its skinned mesh is hidden and its collider
    /// disabled, the state Add looks for when it reuses hand meshes. Returns false if the card was
    /// not listed.
    /// </summary>
    public bool Remove(Card card)
    {
        if (CardsInContainer.Contains(card))
        {
            CardsInContainer.Remove(card);
            if (card != null)
            {
                if (card.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                {
                    card.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.SetActive(false);
                }
                if (card.GetComponentInChildren<BoxCollider>())
                {
                    card.GetComponentInChildren<BoxCollider>().enabled = false;
                }


                Debug.Log("Removing: " + card.name);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only drops the list entry; the card keeps its mesh and collider as they are.
    /// </summary>
    public bool BindCard(Card card)
    {
        if (CardsInContainer.Contains(card))
        {
            CardsInContainer.Remove(card);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cards already listed are ignored, so repeat calls add no duplicates; the button icon is
    /// assigned but left fully transparent by its alpha of 0.
    /// </summary>
    public void ShowCard(Card card)
    {
        if (card != null)
        {
            if (!CardsInContainer.Contains(card))
            {
                if (card.buttonImage)
                {
                    card.buttonImage.sprite = Manager<ShopManager>.Instance.XboxAButton;
                    card.buttonImage.color = new Color32(255, 255, 255, 0);
                }
                print("Showing: " + card.name);
                CardsInContainer.Add(card);
            }
        }
    }

    /// <summary>
    /// Unfreeze all cards in CardContainer
    /// </summary>
    public void UnfreezeCards()
    {

        for (int index = CardsInContainer.Count - 1; index >= 0; index--)
        {
            // Entries that compare null, including destroyed Unity objects, are removed instead of
            // unfrozen.
            Card card = cardsInContainer[index];
            if (card != null)
            {
                Rigidbody rb = card.GetComponent<Rigidbody>();

                if (rb)
                {
                    rb.constraints = RigidbodyConstraints.None;
                }
            }
            else
            {
                CardsInContainer.Remove(card);
            }

        }
    }
    /// <summary>
    /// Remove all cards in CardContainer
    /// </summary>
    public void ClearCards()
    {
        // Each Remove(Card) call takes exactly one entry out, so counting down from the end visits
        // every entry and leaves the list empty; the cards are hidden, not destroyed.
        int index = CardsInContainer.Count;
        while (index-- > 0)
        {
            Remove(CardsInContainer[index]);
        }
    }

    #endregion

    #region IPunObservable implementation
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
    #endregion

    /// <summary>
    /// Reads the list directly, so an index outside 0 to CardCount - 1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Card this[int index]
    {
        get
        {
            return CardsInContainer[index];
        }
    }

}
