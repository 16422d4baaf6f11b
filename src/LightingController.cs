/*
 * Switches between in-match and shop lighting by toggling two light groups on IngameMatch's static
 * BattleStart and ShopStart events, starting with the in-match lights on.
 */
using UnityEngine;

public class LightingController : MonoBehaviour
{
    public GameObject ShopLights;
    public GameObject IngameLights;

    public void Start()
    {
        // Unassigned groups are looked up by object name.
        if (ShopLights == null)
        {
            ShopLights = GameObject.Find("ShopLights");
        }
        if (IngameLights == null)
        {
            IngameLights = GameObject.Find("IngameLights");
        }
        IngameLights.SetActive(true);
        ShopLights.SetActive(false);

        IngameMatch.BattleStart += this.BattleLighting;
        IngameMatch.ShopStart += this.ShopLighting;
    }
    void OnDestroy()
    {
        // The events are static, so without unsubscribing they would keep calling this destroyed
        // object.
        IngameMatch.BattleStart -= this.BattleLighting;
        IngameMatch.ShopStart -= this.ShopLighting;
    }
    private void BattleLighting()
    {
        IngameLights.SetActive(true);
        ShopLights.SetActive(false);
    }
    private void ShopLighting()
    {
        IngameLights.SetActive(false);
        ShopLights.SetActive(true);
    }

}
