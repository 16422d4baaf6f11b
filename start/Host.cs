using UnityEngine;

/// <summary>
/// What the player and the project settings give the game before its scene loads: the layers,
/// the Rewired players, the screens, displays and quality levels, and the scenes in the build.
/// </summary>
public static class Host
{
    public const string MainScene = "Main";
    public const string OlderMenusScene = "OlderMenus";
    public const string TestLevelScene = "TestLevel";

    public static void Boot(string playerPrefsFile = "playerprefs.txt", string firstScene = MainScene)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = playerPrefsFile;

        LayerMask.layerNames[8] = "Player1";
        LayerMask.layerNames[9] = "Player2";
        LayerMask.layerNames[10] = "Player3";
        LayerMask.layerNames[11] = "Player4";
        LayerMask.layerNames[13] = "Terrain";
        LayerMask.layerNames[14] = "ShopCursor";
        LayerMask.layerNames[15] = "Cards";

        // Player 0 has the keyboard and mouse; InputHandler gives them to it.
        Rewired.ReInput.players.Configure(4);

        Screen.resolutions = new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 2560, height = 1440, refreshRate = 60 }
        };
        Screen.currentResolution = Screen.resolutions[1];
        Screen.fullScreen = true;
        Display.displays = new[] { new Display(), new Display() };
        QualitySettings.names = new[] { "Low", "Medium", "High", "Ultra" };
        QualitySettings.SetQualityLevel(2, false);

        Engine.Scenes.AddRange(new[] { MainScene, OlderMenusScene, TestLevelScene });
        Engine.SceneBuilder = name =>
        {
            if (name == OlderMenusScene)
            {
                GameScene.BuildOlderMenus();
            }
            else if (name == TestLevelScene)
            {
                GameScene.BuildTestLevel();
            }
            else
            {
                GameScene.Build();
            }
        };
        Engine.LoadScene(firstScene);
    }
}
