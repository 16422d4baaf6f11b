/*
 * Renders a card image for every item in IngameMatch.AllAvailableItems, one item every 0.2 s. It
 * fills the card camera's texts and sprite and points the camera at that item's texture, then
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpellCameraHandler : MonoBehaviour
{
    public List<CardCameraScript> cameraScrips = new List<CardCameraScript>();
    public CardCameraScript cardCamera;
    public List<Item> items = new List<Item>();
    public float timer;
    public int counter;

    [SerializeField]
    private RenderTexture _throwAwayTexture;

    // Use this for initialization
    void Start()
    {
        counter = 0;
        items = IngameMatch.AllAvailableItems;
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            // With three items, cards are set up at the first three expiries. The fourth expiry
            // moves the camera to a spare texture, so the last item's texture is no longer drawn
            // into, and destroys this object.
            if (counter < items.Count)
            {
                MakeTexture(items[counter]);
            }
            else
            {
                cardCamera.GetComponent<Camera>().targetTexture = _throwAwayTexture;
                Destroy(gameObject);
            }
            counter++;
            timer = 0.2f;
        }
    }

    public void MakeTexture(Item item)
    {
        cardCamera.GetComponent<Camera>().targetTexture = item.Texture;
        cardCamera.header.text = item.ItemName;
        cardCamera.rune.sprite = item.Picture;
        cardCamera.description.text = item.Description;
        cardCamera.dustCost.text = item.Cost.ToString();
    }
}
