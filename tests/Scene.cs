using System;
using System.IO;
using UnityEngine;

static class Scene
{
    // Loads a one-scene world built by the test, as the host would.
    public static void Load(Action build)
    {
        Engine.Reset();
        Engine.Scenes.Add("Test");
        Engine.SceneBuilder = _ => build();
        Engine.LoadScene("Test");
    }

    // Starts the game as the start does, then runs the input script.
    public static void Start(string script)
    {
        Host.Boot(Path.GetTempFileName());
        Run(script);
    }

    public static void Run(string script)
    {
        InputScript.Run(new StringReader(script));
    }

    public static PlayerPun Player(int playerNumber)
    {
        return Array.Find(UnityEngine.Object.FindObjectsOfType<PlayerPun>(), p => p.playerNumber == playerNumber);
    }

    // Play local from the main menu, then players 0 and 1 join.
    public const string TwoPlayersJoin = "wait 1\ntap 0 Accept\nwait 0.5\ntap 0 HandlePlayer\nwait 0.3\ntap 1 HandlePlayer\nwait 0.3\n";
}
