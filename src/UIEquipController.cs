/*
 * Sends a button press to the wizard's ShopUser as an equip for the inspector-set slot; other
 * button states and unmatched wizards do nothing.
 */
using UnityEngine;

public class UIEquipController : InputController
{
  [SerializeField]
  private int slot;

  public override void HandleButton (Wizard target, bool inputIsDown, bool inputPressed, bool inputReleased) {
    if (inputPressed) {
      ShopUser shopUser = UIControllerUtil.FindShopUserFor (target);
      if (shopUser) {
        shopUser.InputEquip (slot);
      }
    }
  }
}
