// The start: builds a scene, loads it and runs about 30 frames a second in real time, as the Unity
// player would; it reads one command a line from standard input and prints the screen after each.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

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
            string said = Run(line.TrimStart().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
            if (said != null) Console.WriteLine(said);
            Console.Write(Commands.Screen());
        }
        Engine.Quit();
        return 0;
    }

    static void Frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        Engine.Step((float)(now - last));
        last = now;
    }

    static string Run(string[] words)
    {
        string command = words.Length > 0 ? words[0] : "";
        if (command == "click" && words.Length == 2) return Commands.Click(words[1]);
        if (command == "type" && words.Length >= 2) return Commands.Type(words[1], words.Length == 3 ? words[2] : "");
        if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (double end = clock.Elapsed.TotalSeconds + seconds; clock.Elapsed.TotalSeconds < end;)
            {
                Thread.Sleep(33);
                Frame();
            }
            return null;
        }
        if (command == "drag" && words.Length == 3)
        {
            float[] n = Array.ConvertAll((words[1] + " " + words[2]).Split(' ', StringSplitOptions.RemoveEmptyEntries),
                w => float.Parse(w, CultureInfo.InvariantCulture));
            if (n.Length == 4)
            {
                double now = clock.Elapsed.TotalSeconds;
                Commands.Drag(n[0], n[1], n[2], n[3], (float)(now - last));
                last = now;
                return null;
            }
        }
        return "commands: click PATH | type PATH TEXT | drag X Y DX DY | wait S | quit";
    }
}
