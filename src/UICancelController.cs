/*
 * Turns a button press into a cancel on the wizard's ShopUser; releases, holds and wizards without
 * a ShopUser do nothing.
 */
using UnityEngine;

public class UICancelController : InputController
{
  public override void HandleButton (Wizard target, bool inputIsDown, bool inputPressed, bool inputReleased) {
    if (inputPressed) {
      ShopUser shopUser = UIControllerUtil.FindShopUserFor (target);
      if (shopUser) {
        shopUser.InputCancel();
      }
    }
  }
}
