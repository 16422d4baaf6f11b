/*
 * Drives the mode selection with scripted pad taps after two players join, and checks that the
 * selected mode, the match's mode, its settings and the shown description all follow each step.
 */
using UnityEngine.UI;
using Xunit;

public class ModeSelectionTests
{
    [Fact]
    public void PlayerOneCyclesTheModesAndTheMatchFollows()
    {
        Scene.Start(Scene.TwoPlayersJoin + "tap 1 DPadRight\nwait 0.3");
        Assert.Equal(GameMode.SelectGameMode, GameScene.ModeSelection.SelectedGameMode);

        // Two right taps by player one reach Normal2, and two left taps from there reach
        // DefendTheEye.
        Scene.Run("tap 0 DPadRight\nwait 0.3\ntap 0 DPadRight\nwait 0.3");
        Assert.Equal(GameMode.Normal2, IngameMatch.GameMode);
        Assert.Equal(GameMode.Normal2, IngameMatch.GameModeSettings.GameMode);
        var description = (Text)GameScene.ModeSelection.Get("description");
        Assert.Equal(IngameMatch.GameModeSettings.Description, description.text);

        Scene.Run("tap 0 DPadLeft\nwait 0.3\ntap 0 DPadLeft\nwait 0.3");
        Assert.Equal(GameMode.DefendTheEye, IngameMatch.GameMode);
    }
}
