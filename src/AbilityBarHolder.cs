using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's HUD: per ability slot, the cooldown bar and the spell's picture.
/// </summary>
public class AbilityBarHolder : MonoBehaviour
{
    public Image[] AbilityBars;
    public Image[] AbilityPics;
}
