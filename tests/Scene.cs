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

    private static StringWriter output;

    // The preference files that the tests make, deleted when the tests end.
    private static readonly string preferences = Directory.CreateTempSubdirectory("prefs").FullName;

    static Scene()
    {
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(preferences, true);
    }

    public static string PreferenceFile()
    {
        return Path.Combine(preferences, Path.GetRandomFileName());
    }

    // What the game printed since it started.
    public static string Output
    {
        get { return output.ToString(); }
    }

    // Starts the game as the start does, then runs the input script.
    public static void Start(string script, string playerPrefsFile = null, string scene = Host.MainScene)
    {
        output = new StringWriter();
        Console.SetOut(output);
        Host.Boot(playerPrefsFile ?? PreferenceFile(), scene);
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

    // Player one takes the mode shown and goes on to the hats; both ready, and the shop opens.
    public const string ToShop = TwoPlayersJoin + ShowingModeToShop;

    public const string ShowingModeToShop = "tap 0 Accept\nwait 3\ntap 0 Accept\nwait 0.3\ntap 1 Accept\nwait 2\n";

    // Both hold Accept until ready, and the battle starts; the mouse rests on player one's spawn,
    // so that it stands still.
    public const string ToBattle = ToShop + "mouse 792 705\ndown 0 Accept\ndown 1 Accept\nwait 3\nup 0 Accept\nup 1 Accept\nwait 0.5\n";

    // Player two faces player one and casts the spell in its second slot.
    public const string BlueCasts = "axis 1 LeftStickX -1\nwait 0.1\naxis 1 LeftStickX 0\nwait 0.3\ndown 1 Ability2\nwait 0.6\nup 1 Ability2\nwait 1.5\n";

    // A kill as a spell makes it: the killer becomes the last damager, then the damage lands.
    public static void Kill(IHealth victim, Wizard killer)
    {
        victim.LastDamagerWizard = killer;
        ((Component)victim).GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.All, 1000f);
    }

    public static int Count(string text)
    {
        return (Output.Length - Output.Replace(text, "").Length) / text.Length;
    }
}
