/*
 * Picks the face-button prompt sprites for one player at startup. Start scans the input handler's
 * connecter list for the entry whose PlayerNumber equals crystalPlayerNumber, and treats a
 * RewiredID of 0 as keyboard. ChangeSprites then writes either the W/A/S/D sprites or the Y/X/A/B
 * sprites into the four button images. Both dictionaries are filled in the inspector and must hold
 * every key used here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
 
public class ButtonSpriteChangerPlatformBased : MonoBehaviour
{
    [SerializeField] private PlatformSpriteDictionary platformSpriteDictionary = new PlatformSpriteDictionary();
    [SerializeField] private ButtonImagesAndSprite buttonimagesAndSpriteDictionary = new ButtonImagesAndSprite();
    /// <summary>
    /// With the default of -1, no connecter is expected to match, so the Xbox sprites are shown.
    /// </summary>
    [SerializeField] private int crystalPlayerNumber = -1;

    private void Start()
    {
        bool usingKeyboard = false;
        foreach(var p in Manager<InputHandler>.Instance.RewiredPlayerConnecters)
        {
            if(p.PlayerNumber == crystalPlayerNumber)
            {
                // A matching entry with any other ID leaves usingKeyboard false, and the loop
                // keeps scanning.
                if(p.RewiredID == 0)
                {
                    usingKeyboard = true;
                    break;
                }
            }
        }
        ChangeSprites(usingKeyboard);
    }

    /// <summary>
    /// Public so the prompts can be switched again after Start; called with no argument, it shows
    /// the Xbox set.
    /// </summary>
    public void ChangeSprites(bool usingKeyboard = false)
    {
        if (usingKeyboard)
        {
            buttonimagesAndSpriteDictionary[ButtonPos.TopButton].sprite = platformSpriteDictionary[PlatformButtons.PC_W];
            buttonimagesAndSpriteDictionary[ButtonPos.LeftButton].sprite = platformSpriteDictionary[PlatformButtons.PC_A];
            buttonimagesAndSpriteDictionary[ButtonPos.BottomButton].sprite = platformSpriteDictionary[PlatformButtons.PC_S];
            buttonimagesAndSpriteDictionary[ButtonPos.RightButton].sprite = platformSpriteDictionary[PlatformButtons.PC_D];
        }
        else
        {
            buttonimagesAndSpriteDictionary[ButtonPos.TopButton].sprite = platformSpriteDictionary[PlatformButtons.Xbox_Y];
            buttonimagesAndSpriteDictionary[ButtonPos.LeftButton].sprite = platformSpriteDictionary[PlatformButtons.Xbox_X];
            buttonimagesAndSpriteDictionary[ButtonPos.BottomButton].sprite = platformSpriteDictionary[PlatformButtons.Xbox_A];
            buttonimagesAndSpriteDictionary[ButtonPos.RightButton].sprite = platformSpriteDictionary[PlatformButtons.Xbox_B];
        }
    }
}
