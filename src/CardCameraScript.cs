using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card rig that SpellCameraHandler fills with each item before its camera draws the card.
/// </summary>
public class CardCameraScript : MonoBehaviour
{
    public Text header;
    public Text description;
    public Text dustCost;
    public Image rune;
}
