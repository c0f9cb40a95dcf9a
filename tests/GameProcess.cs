// Starts the example host as a player starts the game, on a profile file of the test's own.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameProcess
{
    public readonly string Prefs;

    public GameProcess()
    {
        var dir = Path.Combine(Path.GetTempPath(), "darts-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Prefs = Path.Combine(dir, "prefs.json");
    }

    /// <summary>
    /// Runs the game on these commands, one a line, and returns what it printed.
    /// </summary>
    public string Play(params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"");
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.UseShellExecute = false;
        info.WorkingDirectory = Path.GetDirectoryName(Prefs);
        info.Environment["UNITY_PLAYERPREFS"] = Prefs;
        using (var process = Process.Start(info))
        {
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
            Assert.DoesNotMatch("(?m)^! ", output);
            return output;
        }
    }

    /// <summary>
    /// A profile saved in the game's file before it starts, under its slot's first key.
    /// </summary>
    public PlayerState Save(PlayerState player)
    {
        PlayerPrefs.Path = Prefs;
        player.Save(player.SaveIndex.ToString());
        return player;
    }

    public PlayerState Load(string key)
    {
        PlayerPrefs.Path = Prefs;
        return SaveState<PlayerState>.LoadState(key);
    }

    /// <summary>
    /// The keys that spell a word: the Q key gives the "qu" tile.
    /// </summary>
    public static string Keys(string word)
    {
        return "keys " + word.Replace("qu", "q");
    }

    /// <summary>
    /// The screens printed after each command, the start first.
    /// </summary>
    public static string[] Screens(string output)
    {
        return Regex.Split(output, "(?m)^> ").Skip(1).ToArray();
    }

    /// <summary>
    /// The value of the last line that starts with prefix on a screen, or null.
    /// </summary>
    public static string Line(string screen, string prefix)
    {
        var line = screen.Split('\n').LastOrDefault(l => l.StartsWith(prefix));
        return line == null ? null : line.Substring(prefix.Length).Trim();
    }

    /// <summary>
    /// The grid's words, each between spaces.
    /// </summary>
    public static string Grid(string screen)
    {
        return " " + string.Join(" ", screen.Split('\n').Where(l => l.StartsWith("words Grid:")).Select(l => l.Substring(11).Trim())) + " ";
    }

    public static int Number(string screen, string prefix)
    {
        return int.Parse(Regex.Match(Line(screen, prefix), @"-?\d+").Value);
    }
}
