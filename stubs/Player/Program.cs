// `dotnet run --project stubs/Player [--data <persistentDataPath>] [--files <file server folder>] [--ntp <host:port>]`
// Boots the first scene, then runs frames and the commands read from standard input (one a line).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var options = new PlayerOptions();
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--data" when value != null: options.DataPath = Path.GetFullPath(value); i++; break;
                case "--files" when value != null: options.FilesPath = Path.GetFullPath(value); i++; break;
                case "--ntp" when value != null: options.Ntp = value; i++; break;
                default:
                    Console.Error.WriteLine("usage: Player [--data <persistentDataPath>] [--files <file server folder>] [--ntp <host:port>]");
                    return 2;
            }
        }
        // Command results go to standard output; the game's own log goes to standard error.
        var output = Console.Out;
        Console.SetOut(Console.Error);
        GamePlayer.Boot(options.DataPath, options);

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string l;
            while ((l = Console.In.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        while (!EngineHost.QuitRequested)
        {
            if (lines.TryTake(out var line, lines.IsCompleted ? 0 : 10))
            {
                output.WriteLine("> " + line);
                output.WriteLine(GamePlayer.Execute(line));
                output.Flush();
                continue;
            }
            GamePlayer.Frames(1);
            if (lines.IsCompleted) Thread.Sleep(10);
        }
        return 0;
    }
}
