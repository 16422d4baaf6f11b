using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Under the wizard: when an ability slot fires, plays that slot's pop-up over the wizard and its
/// crystal on the player's HUD. Both lists go by slot. The wizard fills crystalTweeners from its
/// HUD in SetupPlayerUI, and gives each pop-up its slot's picture in SetAbilityPic.
/// </summary>
public class AbilityPopUpController : MonoBehaviour
{
    public List<AbilityCrystalTweener> crystalTweeners = new List<AbilityCrystalTweener>();
    public List<AbilityTweener> abilityTweeners = new List<AbilityTweener>();

    public void TriggerAbility(int slot)
    {
        if (slot >= 0 && slot < abilityTweeners.Count)
        {
            abilityTweeners[slot].Play();
        }
        if (slot >= 0 && slot < crystalTweeners.Count)
        {
            crystalTweeners[slot].Play();
        }
    }
}
