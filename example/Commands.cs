// The host's commands, one a line: each acts, steps the game and prints the screen.
using System;
using System.Linq;
using UnityEngine;

public static class Commands
{
    public const float StepSeconds = 0.5f;

    /// <summary>Runs one line and writes the echo ("> line"), any complaint and the screen.</summary>
    public static void Run(string line)
    {
        line = (line ?? string.Empty).Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        string problem;
        try
        {
            problem = Do(line);
        }
        catch (Exception e)
        {
            problem = e.GetType().Name + ": " + e.Message;
        }
        Console.Write("> {0}\n{1}{2}{3}\n", line, problem == null ? "" : "! " + problem + "\n", Errors(), ScreenText.Print());
    }

    static int _logSeen;

    /// <summary>The first line of each error logged since the last call, while Host.Quiet hides the log.</summary>
    public static string Errors()
    {
        var sb = new System.Text.StringBuilder();
        var log = Host.Log;
        for (int i = _logSeen; i < log.Count; i++)
            if (Host.Quiet && log[i].StartsWith("Error:"))
                sb.Append("! ").Append(log[i].Split('\n')[0]).Append('\n');
        _logSeen = log.Count;
        return sb.ToString();
    }

    /// <summary>Acts and steps the frames; returns a complaint or null.</summary>
    public static string Do(string line)
    {
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        string problem = null;
        switch (verb)
        {
            case "click":
                if (!Host.Click(arg)) problem = "nothing to click: " + arg;
                break;
            case "button":
                Host.PressButton(arg);
                Host.Step(StepSeconds);
                return Host.LastPressFound ? null : "no button: " + arg;
            case "type":
                Host.Type(arg);
                break;
            case "keys":
                var keys = arg.Select(c => Key(c.ToString())).ToArray();
                foreach (var k in keys) Host.PressKey(k);
                for (int i = 0; i < keys.Length; i++) Host.Frame();
                break;
            case "key":
                Host.PressKey(Key(arg));
                break;
            case "portal":
                // The portal page is a plain stand-in that this host plays: it calls the game back
                // as the page's API would once loaded. Without it, the game times out after 7 s of
                // game time and goes on as "Disconnected".
                var kong = GameObject.Find("Kongregate");
                if (kong == null) problem = "no Kongregate object";
                else kong.SendMessage("OnKongregateAPILoaded", "1|" + arg + "|token");
                break;
            case "wait":
                Host.Step(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                return null;
            default:
                return "unknown command: " + verb;
        }
        Host.Step(StepSeconds);
        return problem;
    }

    static KeyCode Key(string name)
    {
        KeyCode key;
        if (name.Length == 0 || !char.IsLetter(name[0]) || !Enum.TryParse(name, true, out key))
            throw new ArgumentException("no such key: '" + name + "'");
        return key;
    }
}
