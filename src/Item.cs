using UnityEngine;

/// <summary>
/// One spell of the game: its card (name, text, price, rune and the texture the card is drawn
/// into) and the ability prefab that a wizard binds to a slot. Items travel between clients as
/// their index in IngameMatch.AllAvailableItems.
/// </summary>
[CreateAssetMenu(fileName = "Item", menuName = "Dataholders/Item", order = 0)]
public class Item : ScriptableObject
{
    public string ItemName;
    [TextArea]
    public string Description;
    /// <summary>
    /// Price in dust.
    /// </summary>
    public int Cost;
    public Sprite Picture;
    /// <summary>
    /// SpellCameraHandler draws the card into it; each item needs its own.
    /// </summary>
    public RenderTexture Texture;
    /// <summary>
    /// The prefab with the Ability, in Resources, since online it is instantiated by name.
    /// </summary>
    public GameObject AbilityPrefab;
}
