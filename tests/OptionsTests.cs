/*
 * Drives the options menu with one-step pad taps and checks what each option sets: the screen, the
 * monitor preference, the quality level, the volume, rumble and keyboard use. It also checks that
 * the resolution list wraps and that saved preferences return in a second run.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OptionsTests
{
    // Main menu: down twice to Options and open it, on Resolution.
    private const string ToOptions = "wait 1\ntap 0 DPAdDown\nwait 0.3\ntap 0 DPAdDown\nwait 0.3\ntap 0 Accept\nwait 0.3\n";

    /// <summary>
    /// Each tap gets 0.3 s before the next, so the menu reacts to every step.
    /// </summary>
    private static string Step(string action)
    {
        return "tap 0 " + action + "\nwait 0.3\n";
    }

    [Fact]
    public void EachOptionIsSetAndApplied()
    {
        // Right on Resolution, then down through the options, changing each in turn and pressing
        // Accept where an option toggles or applies. The asserts read the results: 1280 x 720
        // windowed, monitor 1 with a restart notice, Medium quality, volume 0.9, rumble 1 and
        // keyboard use.
        Scene.Start(ToOptions + Step("DPadRight") + Step("DPAdDown") + Step("Accept") + Step("DPAdDown") + Step("DPadRight")
            + Step("DPAdDown") + Step("DPadLeft") + Step("DPAdDown") + Step("DPadLeft") + Step("DPAdDown") + Step("Accept")
            + Step("DPAdDown") + Step("Accept") + Step("DPAdDown") + Step("Accept"));

        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(1, PlayerPrefs.GetInt("UnitySelectMonitor"));
        Assert.Contains("Announcement: Restart required to apply settings", Scene.Output);
        Assert.Equal("Medium", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Assert.Equal(0.9f, AudioListener.volume, 3);
        Assert.Equal(1, PlayerPrefs.GetInt("Rumble"));
        Assert.True(GameScene.Input.PlayerUsingKeyboard);
    }

    [Fact]
    public void TheResolutionsWrapAtTheirEnds()
    {
        // One step right from the start shows 1280 x 720.
        Scene.Start(ToOptions + Step("DPadRight"));
        var label = (Text)Object.FindObjectOfType<ResolutionChangeScript>().Get("text");
        Assert.StartsWith("1280 x 720", label.text);

        // Left from there wraps to 2560 x 1440, the other end, and right comes back.
        Scene.Run(Step("DPadLeft"));
        Assert.StartsWith("2560 x 1440", label.text);
        Scene.Run(Step("DPadRight"));
        Assert.StartsWith("1280 x 720", label.text);
    }

    [Fact]
    public void ThePreferencesAreKeptForTheNextRun()
    {
        // Both starts are given the same file, so the second run reads what the first one saved.
        string preferences = Scene.PreferenceFile();
        string toDisplay = ToOptions + Step("DPAdDown") + Step("DPAdDown");
        string downToRumble = Step("DPAdDown") + Step("DPAdDown") + Step("DPAdDown");
        string apply = Step("DPAdDown") + Step("DPAdDown") + Step("Accept");
        // The first run moves the display right, toggles rumble, then applies.
        Scene.Start(toDisplay + Step("DPadRight") + downToRumble + Step("Accept") + apply, preferences);

        // The saved monitor shows, and an unchanged Apply keeps it without asking for a restart.
        Scene.Start(toDisplay + downToRumble + apply, preferences);

        Assert.False(Object.FindObjectOfType<RumbleSettings>().GetComponent<Toggle>().isOn);
        Assert.Equal("Display 1", ((Text)Object.FindObjectOfType<DisplayChangeScript>().Get("text")).text);
        Assert.Equal(1, PlayerPrefs.GetInt("UnitySelectMonitor"));
        Assert.DoesNotContain("Restart required", Scene.Output);
    }
}
