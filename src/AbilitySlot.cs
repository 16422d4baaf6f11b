/*
 * Equips a card in this slot by spawning an EquippedItem at the card's position, parenting it here
 * with its world position kept and aiming it at this slot, then linking card and slot both ways.
 * SetEquippedItem empties the slot first, and ClearEquippedItem breaks both links and destroys the
 * spawned object.
 */
using UnityEngine;

public class AbilitySlot : MonoBehaviour
{
    [SerializeField] int abilityIndex;
    [SerializeField] EquippedItem equippedItemPrefab;

    EquippedItem equippedItemInstance;
    Card card;

    public int AbilityIndex { get { return abilityIndex; } }

    public Card Card { get { return card; } }

    public void SetEquippedItem(Card sourceCard)
    {
        ClearEquippedItem();

        equippedItemInstance = Instantiate(equippedItemPrefab, sourceCard.transform.position, Quaternion.identity);
        equippedItemInstance.transform.SetParent(transform, true);
        equippedItemInstance.Init(transform, sourceCard.Item);

        // A card held by another slot is released there first, which also destroys that slot's
        // follower, before this slot claims it.
        if (sourceCard.EquippedIn)
        {
            sourceCard.EquippedIn.ClearEquippedItem();
        }

        sourceCard.MarkEquipped(this);
        this.card = sourceCard;
    }

    public void ClearEquippedItem()
    {
        if (card)
        {
            card.ClearEquipped();
            card = null;
        }

        if (equippedItemInstance)
        {
            Destroy(equippedItemInstance.gameObject);
        }
    }
}
