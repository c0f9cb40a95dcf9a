// The start: plays the host of the game on the Unity stand-in, driven by commands on standard input.
using System;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// dotnet run --project example [--verbose]: loads "menu", prints the screen, then runs each
    /// line of standard input (see Commands) until its end, then quits as closing the page does.
    /// </summary>
    public static int Main(string[] args)
    {
        Host.Quiet = Array.IndexOf(args, "--verbose") < 0;
        Scenes.Register();
        Host.Start("menu");
        Console.Write("> start\n{0}{1}\n", Commands.Errors(), ScreenText.Print());
        string line;
        while ((line = Console.ReadLine()) != null)
            Commands.Run(line);
        Host.Quit();
        Console.Write(Commands.Errors());
        return 0;
    }
}
