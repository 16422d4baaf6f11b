/*
 * Shows an item's picture and trails a target transform: each frame it lerps toward a point 0.025
 * units above the target by Time.deltaTime * 30, so at 60 fps it closes half the gap per frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquippedItem : MonoBehaviour
{
    [SerializeField] Image imageContainer;

    Transform target;
    Item item;

    public Item Item { get { return item; } }

    public void Init(Transform target, Item item)
    {
        this.target = target;
        this.item = item;

        UpdateImage();
    }

    void UpdateImage()
    {
        if (item != null)
        {
            imageContainer.sprite = item.Picture;
        }
    }

    void Update()
    {
        // Without a target, the object stays where it is.
        if (target)
        {
            transform.position = Vector3.Lerp(transform.position, target.position + Vector3.up * 0.025f, Time.deltaTime * 30f);
        }
    }
}
