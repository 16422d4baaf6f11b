/*
 * Shows the keyboard or gamepad sprite on the bottom button of one shop panel. The owning player
 * is found through the ShopUser in the parents: its zero-based playerIndex plus one is matched
 * against each connecter's PlayerNumber, and a RewiredID of 0 selects the PC sprite. Start makes
 * the choice once, and FixedUpdate repeats it on each physics step while its check passes.
 */
using UnityEngine;

public class ShopButtonChanger : MonoBehaviour
{
    [SerializeField] private PlatformSpriteDictionary platformSpriteDictionary = new PlatformSpriteDictionary();
    [SerializeField] private ButtonImagesAndSprite buttonimagesAndSpriteDictionary = new ButtonImagesAndSprite();

    private void Start()
    {
        bool usingKeyboard = false;
        foreach (var connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
        {
            // E.g. a playerIndex of 0 matches the connecter with PlayerNumber 1.
            if (connecter.PlayerNumber == GetComponentInParent<ShopUser>().playerIndex + 1)
            {
                if (connecter.RewiredID == 0)
                {
                    usingKeyboard = true;
                    break;
                }
            }
        }

        if (usingKeyboard)
        {
            buttonimagesAndSpriteDictionary[ButtonPos.BottomButton].sprite = platformSpriteDictionary[PlatformButtons.PC_A];
        }
        else
        {
            buttonimagesAndSpriteDictionary[ButtonPos.BottomButton].sprite = platformSpriteDictionary[PlatformButtons.Xbox_A];
        }
    }

    private void FixedUpdate()
    {
        // When this check passes, the lookup reruns, so the sprite follows the current connecter
        // list.
        if(buttonimagesAndSpriteDictionary[ButtonPos.BottomButton] != platformSpriteDictionary[PlatformButtons.PC_A])
        {
            bool usingKeyboard = false;
            foreach (var connecter in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
            {
                if (connecter.PlayerNumber == GetComponentInParent<ShopUser>().playerIndex + 1)
                {
                    if (connecter.RewiredID == 0)
                    {
                        usingKeyboard = true;
                        break;
                    }
                }
            }

            if (usingKeyboard)
            {
                buttonimagesAndSpriteDictionary[ButtonPos.BottomButton].sprite = platformSpriteDictionary[PlatformButtons.PC_A];
            }
            else
            {
                buttonimagesAndSpriteDictionary[ButtonPos.BottomButton].sprite = platformSpriteDictionary[PlatformButtons.Xbox_A];
            }
        }
    }
}
