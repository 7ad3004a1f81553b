using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start program: does the engine's part for the game's scripts. It builds the scene (level
/// 0), runs frames at 60 a second of game time, and turns typed commands (from the keyboard or a
/// file piped in) into the touches, keys and button presses a phone would send.
/// </summary>
public static class Program
{
    public static int Main()
    {
        string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (string.IsNullOrEmpty(data))
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "two-car-road");
        string seed = Environment.GetEnvironmentVariable("GAME_SEED");
        Host.Reset(data, string.IsNullOrEmpty(seed) ? 5 : int.Parse(seed));
        SceneBuilder.Register();
        Host.LoadScene(0);
        // The waiting scene: the menu takes input once it has faded.
        Host.Run(1.3f);
        Console.WriteLine("Ready. Commands: wait S | press Component.Method [arg] | tap | swipe left|right | key NAME | resume | show | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (!Run(line)) break;
        }
        Host.Quit();
        return 0;
    }

    // One command; false for quit.
    public static bool Run(string line)
    {
        string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0].ToLowerInvariant())
        {
            case "wait":
                if (!float.TryParse(arg ?? "1", System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
                    goto default;
                Host.Run(seconds);
                break;
            case "press":
                Press(arg);
                Host.Frame();
                break;
            case "tap":
                Host.Tap();
                Host.Run(0.05f);
                break;
            case "swipe":
                Host.Swipe(arg == "left");
                Host.Run(0.1f);
                break;
            case "key":
                if (arg == null) goto default;
                Host.PressKey(arg);
                Host.Run(0.05f);
                break;
            case "resume":
                Host.Pause(true);
                Host.Pause(false);
                Host.Frame();
                break;
            case "show":
                foreach (var l in Show.Lines()) Console.WriteLine(l);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Cannot read: " + line);
                break;
        }
        return true;
    }

    // A UI button on screen: makes the call that the scene wires to its click, as a touch would.
    public static void Press(string target)
    {
        string call = string.Join(' ', (target ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries));
        if (!SceneBuilder.Buttons.Exists(b => b.call == call && b.button.activeInHierarchy))
        {
            Console.WriteLine("No button " + call + " on screen");
            return;
        }
        string[] parts = call.Split(' ', 2);
        string[] typeAndMethod = parts[0].Split('.');
        Type type = new[] { typeof(GameController).Assembly, typeof(UnityEngine.Object).Assembly }
            .Select(a => a.GetType(typeAndMethod[0])).First(t => t != null);
        var component = Host.FindAll(type).First();
        int argCount = parts.Length > 1 ? 1 : 0;
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .First(m => m.Name == typeAndMethod[1] && m.GetParameters().Length == argCount);
        object[] args = argCount == 0 ? null : new[] { ParseArgument(parts[1], method.GetParameters()[0].ParameterType) };
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException ex)
        {
            Debug.LogError(ex.InnerException?.GetType().Name + ": " + ex.InnerException?.Message);
        }
    }

    static object ParseArgument(string value, Type type)
    {
        if (type == typeof(string)) return value;
        if (type == typeof(bool)) return bool.Parse(value);
        return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
