/*
 * Moves through the main menu, opens the options and backs out; a second Back then asks the engine
 * to quit.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void MovingOpeningASubmenuGoingBackAndQuitting()
    {
        // Two steps down from the first entry reach the options entry.
        Scene.Start("wait 0.5\ntap 0 DPAdDown\nwait 0.3\ntap 0 DPAdDown\nwait 0.3");
        Assert.Equal("OptionsEntry", GameScene.Input.currentlySelected[0].name);

        Scene.Run("tap 0 Accept\nwait 0.3");
        Assert.False(GameScene.MenuHandler.mainMenu.activeSelf);
        Assert.Equal("Resolution", GameScene.Input.currentlySelected[0].name);

        Scene.Run("tap 0 Back\nwait 0.3");
        Assert.True(GameScene.MenuHandler.mainMenu.activeSelf);
        Assert.False(Engine.QuitRequested);

        Scene.Run("tap 0 Back\nwait 0.3");
        Assert.True(Engine.QuitRequested);
    }
}
