using UnityEngine;
using Xunit;

public class IngameMenuTests
{
    [Fact]
    public void TheMenuOpensForItsPlayerClosesBackToTheWizardAndLeadsToTheMainMenu()
    {
        Scene.Start(Scene.ToBattle + "tap 1 IngameMenu\nwait 0.3");
        Assert.True(GameScene.Match.IngameMenu.activeSelf);
        Assert.Equal("BackToModeSelection", GameScene.Input.currentlySelected[1].name);

        Scene.Run("tap 1 IngameMenu\nwait 0.3");
        Assert.False(GameScene.Match.IngameMenu.activeSelf);
        Assert.Same(Scene.Player(2).wizard.gameObject, GameScene.Input.currentlySelected[1]);

        Scene.Run("tap 0 IngameMenu\nwait 0.3\ntap 0 DPAdDown\nwait 0.3\ntap 0 Accept\nwait 0.5");
        Assert.True(GameScene.MenuHandler.mainMenu.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<Wizard>());

        Scene.Run("tap 0 DPAdDown\nwait 0.3");
        Assert.Equal("PlayOnline", GameScene.Input.currentlySelected[0].name);
    }
}
