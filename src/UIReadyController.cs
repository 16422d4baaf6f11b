/*
 * Sends a ready press from the wizard's ShopUser to every client as the buffered Photon RPC
 * InputReady, so clients that join later also receive it.
 */
using UnityEngine;

public class UIReadyController : InputController
{
  public override void HandleButton (Wizard target, bool inputIsDown, bool inputPressed, bool inputReleased) {
    if (inputPressed) 
    {
      ShopUser shopUser = UIControllerUtil.FindShopUserFor (target);
      if (shopUser) 
      {
        shopUser.GetComponent<PhotonView>().RPC("InputReady", PhotonTargets.AllBuffered, new object[0]);
      }
    }
  }
}
