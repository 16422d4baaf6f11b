/*
 * Scans the scene's ShopUser objects in turn and returns the first whose Player is the given
 * wizard, or null if none matches.
 */
using UnityEngine;

public static class UIControllerUtil 
{
  public static ShopUser FindShopUserFor (Wizard player) {
    foreach (var shopUser in GameObject.FindObjectsOfType<ShopUser>())
    {
      if (shopUser.Player == player) 
      {
        return shopUser;
      }
    }
    return null;
  }
}
