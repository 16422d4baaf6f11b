/*
 * Plays the older menu scene from keyboard keys and virtual pad axes, and checks the options, the
 * player count, the mode loading, the shop, the wizards and the restart. Each test builds one
 * input script from small helpers and runs it. The script first goes through the menus to the
 * TestLevel, and Restart then starts the match and deals the shop.
 */
using UnityEngine;
using Xunit;

public class OlderMenusTests
{
    /// <summary>
    /// A tap of one key: held for 0.05 s, then 0.3 s for the menu to react, with a trailing newline
    /// so that taps can be chained.
    /// </summary>
    private static string Key(string key)
    {
        return "key " + key + " down\nwait 0.05\nkey " + key + " up\nwait 0.3\n";
    }

    private static void StartOlderMenus(string script)
    {
        // The half-second wait lets the scene settle before the first key.
        Scene.Start("wait 0.5\n" + script, scene: Host.OlderMenusScene);
    }

    // Begin, then the given player count (down from two), then the first mode: the TestLevel.
    private static string ToTestLevel(int downs)
    {
        string script = Key("Return");
        // The count starts at two, so downs 0 gives two players, 1 gives three and 2 gives four.
        for (int i = 0; i < downs; i++)
        {
            script += Key("DownArrow");
        }
        return script + Key("Return") + Key("Return") + "wait 0.5\n";
    }

    [Fact]
    public void TheKeyboardGoesThroughTheMenusToTheTestLevel()
    {
        // The options: sound off, the master volume down.
        StartOlderMenus(Key("DownArrow") + Key("Return") + Key("Return") + Key("DownArrow") + Key("Return"));
        // Sound off pauses the listener, and one step down leaves the volume at 0.99.
        Assert.True(AudioListener.pause);
        Assert.Equal(0.99f, AudioListener.volume, 3);

        // Back to the menu, then begin: three players, the second mode, which is not in the build.
        Scene.Run(Key("DownArrow") + Key("DownArrow") + Key("DownArrow") + Key("DownArrow") + Key("DownArrow") + Key("DownArrow") + Key("Return")
            + Key("UpArrow") + Key("Return") + Key("DownArrow") + Key("Return") + Key("DownArrow") + Key("Return") + "wait 0.2\n");
        // The Return after the player count stores it in the preferences before the missing scene
        // fails to load.
        Assert.Equal(3, PlayerPrefs.GetInt("PlayerAmount"));
        Assert.Contains("Error: Scene 'GameMode2' couldn't be loaded", Scene.Output);

        // Up to the first mode, which loads the TestLevel.
        Scene.Run(Key("UpArrow") + Key("Return") + "wait 0.5");
        // In the level, the user input handler exists and the keyboard handler is disabled.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<UserInputHandler>());
        Assert.False(UnityEngine.Object.FindObjectOfType<KeyboardInputhandler>().enabled);
        // No exception about a collection modified during enumeration may appear in the output.
        Assert.DoesNotContain("Collection was modified", Scene.Output);
    }

    // Start twice on the first pad: the match starts, and the shop is dealt.
    private const string Restart = "input Start1 1\nwait 0.1\ninput Start1 0\nwait 1.2\ninput Start1 1\nwait 0.1\ninput Start1 0\nwait 3\n";

    /// <summary>
    /// One pad button: the input set to 1 for 0.1 s, then released, with 0.2 s to react.
    /// </summary>
    private static string Press(string button)
    {
        return "input " + button + " 1\nwait 0.1\ninput " + button + " 0\nwait 0.2\n";
    }

    [Fact]
    public void EachPadDrivesItsPlayersWizardAndShop()
    {
        StartOlderMenus(ToTestLevel(2) + Restart);
        Wizard first = Scene.Player(1).wizard;
        Vector3 at = first.transform.position;
        CardContainer shop = (CardContainer)GameScene.ShopUsers[0].Get("shop");
        // The card at index 1 is noted before the marker moves, and it must not yet be the
        // selected one.
        Item marked = shop[1].Item;
        Assert.NotSame(marked, GameScene.ShopUsers[0].selectedCard.Item);

        // D-pad right puts the marker on the card at 1,0, and A buys that card.
        Scene.Run("input DPadX1 1\nwait 0.1\ninput DPadX1 0\nwait 0.2\n" + Press("A1") + Press("Y1"));
        // Buying takes the card's cost from the starting dust, and the card becomes the first
        // active ability.
        Assert.Equal(IngameMatch.GameModeSettings.StartingDust - marked.Cost, first.Dust);
        Assert.Same(marked, first.activeAbilities[0].Item);
        Assert.Equal(CrystalHelper.CrystalState.Bought, GameScene.Crystals[0].State);

        // The other three pads ready with Y. ToTestLevel(2) made four players, so the shop closes.
        Scene.Run(Press("Y2") + Press("Y3") + Press("Y4") + "wait 0.5\n");
        Assert.False(GameScene.Shop.gameObject.activeSelf);
        // Pad one's left stick held right for 0.5 s moves its wizard more than a unit. Pad two's
        // right stick at -1 turns its wizard to a yaw of 270.
        Scene.Run("input LeftStickX1 1\nwait 0.5\ninput LeftStickX1 0\ninput RightStickX2 -1\nwait 0.3\ninput RightStickX2 0\nwait 0.2");
        Assert.True(first.transform.position.x > at.x + 1);
        Assert.Equal(270, Mathf.RoundToInt(Scene.Player(2).wizard.transform.eulerAngles.y));

        // The restart puts the wizard back at its spawn.
        Scene.Run(Restart);
        Assert.True(Vector3.Distance(at, first.transform.position) < 0.01f);
    }

    [Fact]
    public void ThePadsReadAreThoseOfThePlayerCountChosen()
    {
        // ToTestLevel(0) gives two players, so pad two readies the second crystal and pad three's
        // Y leaves the third at Buying.
        StartOlderMenus(ToTestLevel(0) + Restart + Press("Y2") + Press("Y3"));

        Assert.Equal(2, IngameMatch.PlayerCount);
        Assert.Equal(CrystalHelper.CrystalState.Bought, GameScene.Crystals[1].State);
        Assert.Equal(CrystalHelper.CrystalState.Buying, GameScene.Crystals[2].State);
    }

    [Fact]
    public void TheRestartNeedsASecondPressWithinThreeSeconds()
    {
        // The 3.5 s gap is longer than the window, so the second press does not restart the match.
        // The shop stays closed, and the message is expected twice.
        StartOlderMenus(ToTestLevel(1) + "input Start1 1\nwait 0.1\ninput Start1 0\nwait 3.5\ninput Start1 1\nwait 0.1\ninput Start1 0\nwait 0.2");

        Assert.False(GameScene.Shop.gameObject.activeSelf);
        Assert.Equal(2, Scene.Count("Nobody has won yet!"));
    }
}
