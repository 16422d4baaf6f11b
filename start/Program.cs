using System;
using System.IO;

/// <summary>
/// The start: does the host's part of the game. It builds the one scene, then runs frames and
/// feeds the devices from the input script named on the command line, or from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        TextReader script = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        Host.Boot();
        InputScript.Run(script);
        return 0;
    }
}
