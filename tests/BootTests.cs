/*
 * Boots the game and checks the main menu it shows: the join prompt, the menu music playing, and
 * the card camera stepping through every item.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootShowsTheJoinPromptPlaysTheMenuMusicAndRendersTheCards()
    {
        Scene.Start("wait 0.1");

        Assert.Equal("PRESS START OR SPACE TO JOIN", GameScene.MenuHandler.pressObject.GetComponent<TextMeshProUGUI>().text);
        Assert.Same(GameScene.Match.actualMenuMusic, GameScene.Match.Music.clip);
        Assert.True(GameScene.Match.Music.isPlaying);

        // The card camera renders one item every 0.2 s, then goes.
        CardCameraScript cardCamera = Object.FindObjectOfType<CardCameraScript>();
        // One 0.2 s step per item plus one spare, written with the invariant culture so the script
        // reads a dot as the decimal point; for example, 4 items wait 1 s.
        Scene.Run("wait " + (0.2f * (GameScene.Items.Count + 1)).ToString(System.Globalization.CultureInfo.InvariantCulture));
        // The header left on the card camera is the last item's name, so every item was reached.
        Assert.Equal(GameScene.Items.Last().ItemName, cardCamera.header.text);
        Assert.Null(Object.FindObjectOfType<SpellCameraHandler>());
    }
}
