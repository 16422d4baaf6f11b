using System;
using System.IO;

/// <summary>
/// The start: does the host's part of the game. It builds the game's scene (or, with
/// --older-menus, the older front end), then runs frames and feeds the devices from the input
/// script named on the command line, or from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // --older-menus starts in the older front end instead of the game's scene.
        bool olderMenus = args.Length > 0 && args[0] == "--older-menus";
        string[] files = olderMenus ? args[1..] : args;
        TextReader script = files.Length > 0 ? File.OpenText(files[0]) : Console.In;
        Host.Boot(firstScene: olderMenus ? Host.OlderMenusScene : Host.MainScene);
        InputScript.Run(script);
        return 0;
    }
}
