// The start: builds a scene, loads it and runs about 30 frames a second in real time, as the Unity
// player would; it reads one command a line from standard input and prints the screen after each.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Picks the scene from the first argument, loads it, then interleaves frames with commands. A
/// background thread moves standard input lines into a BlockingCollection. The main loop waits on
/// it 33 ms at a time and steps a frame with the real elapsed time on each timeout, about 30 frames
/// a second while idle. Each line is echoed and run, its reply is printed if any, and the screen is
/// printed again; end of input or quit leaves the loop and calls Engine.Quit.
/// </summary>
public static class Program
{
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double last;

    public static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "";
        if (mode == "local") Scenes.Local();
        else if (mode == "client") Scenes.Client();
        else
        {
            Console.Error.WriteLine("usage: dotnet run --project host -- local|client");
            return 2;
        }
        Engine.Load();
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        Console.Write(Commands.Screen());
        while (true)
        {
            string line = null;
            while (!lines.IsCompleted && !lines.TryTake(out line, 33)) Frame();
            if (line == null || line.Trim() == "quit") break;
            Console.WriteLine("> " + line);
            string said = Run(line.TrimStart());
            if (said != null) Console.WriteLine(said);
            Console.Write(Commands.Screen());
        }
        Engine.Quit();
        return 0;
    }

    static void Frame() => Engine.Step(Elapsed());

    /// <summary>Real seconds since the last frame.</summary>
    static float Elapsed()
    {
        double now = clock.Elapsed.TotalSeconds, since = now - last;
        last = now;
        return (float)since;
    }

    static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        // A word that is not an invariant-culture float becomes NaN, so wait or drag with a bad
        // number falls through to the usage text.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        if (command == "click" && words.Length == 2) return Commands.Click(words[1]);
        if (command == "type" && words.Length >= 2)
        {
            // The line is split again into at most three parts so the text keeps its inner spaces:
            // type Name hello world sets hello world, and type Name alone sets an empty text.
            string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            return Commands.Type(parts[1], parts.Length == 3 ? parts[2] : "");
        }
        if (command == "wait" && n.Length == 1 && !float.IsNaN(n[0]))
        {
            for (double end = clock.Elapsed.TotalSeconds + n[0]; clock.Elapsed.TotalSeconds < end;)
            {
                Thread.Sleep(33);
                Frame();
            }
            return null;
        }
        if (command == "drag" && n.Length == 4 && !n.Any(float.IsNaN))
        {
            Commands.Drag(n[0], n[1], n[2], n[3], Elapsed());
            return null;
        }
        return "commands: click PATH | type PATH TEXT | drag X Y DX DY | wait S | quit";
    }
}
