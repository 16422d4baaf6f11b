using UnityEngine;
using Xunit;

public class SelectionManagerTests
{
    // Player one takes the mode and goes on to the hat selection, where readying waits 3 s.
    private const string ToHatSelection = "tap 0 Accept\nwait 3\n";

    [Fact]
    public void ReadyingEveryJoinedPlayerStartsTheMatchAndOneUnreadyHoldsIt()
    {
        Scene.Start(Scene.TwoPlayersJoin + ToHatSelection + "tap 0 Accept\nwait 0.3\ntap 0 Back\nwait 0.3\ntap 1 Accept\nwait 0.3");
        Assert.False(Scene.Player(1).ready);
        Assert.True(Scene.Player(2).ready);
        Assert.True(GameScene.Match.InMenu);

        Scene.Run("tap 0 Accept\nwait 0.5");
        Assert.False(GameScene.Match.InMenu);
        Assert.True(GameScene.Shop.gameObject.activeSelf);
    }
}
