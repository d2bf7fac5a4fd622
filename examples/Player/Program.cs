// The player: Unity's part of the run. Builds the scene, runs frames in real time and takes commands from stdin:
// dotnet run --project examples/Player -- [--webgl] [CONFIG_URL] [PREFS_FILE]
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // --webgl: the browser build.
            bool webgl = args.Contains("--webgl");
            args = args.Where(a => a != "--webgl").ToArray();
            if (args.Length > 1) PlayerPrefs.FilePath = args[1];
            Scene.Build(args.Length > 0 ? args[0] : "http://127.0.0.1:8888/config.json", webgl);

            // Stdin is read on its own thread; the commands run on the frame thread between frames.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            var clock = System.Diagnostics.Stopwatch.StartNew();
            double waitUntil = 0;
            for (long frame = 1; ; frame++)
            {
                while (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out string line))
                {
                    string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0) continue;
                    if (words[0] == "quit")
                    {
                        Host.Quit();
                        return;
                    }
                    if (words[0] == "wait" && words.Length == 2 && double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                    {
                        waitUntil = clock.Elapsed.TotalSeconds + seconds;
                        continue;
                    }
                    try
                    {
                        Console.Write(Run(words));
                    }
                    catch (Exception e)
                    {
                        // As Unity does with a UI event's exception: logged, and the game goes on.
                        Debug.LogException(e);
                    }
                }
                Host.Frame();
                // About 60 frames a second.
                double sleep = frame / 60.0 - clock.Elapsed.TotalSeconds;
                if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
        }

        // show, click and type; what they print.
        static string Run(string[] words)
        {
            string error;
            if (words[0] == "show" && words.Length == 1) return Scene.Show();
            if (words[0] == "click" && words.Length == 2) error = Scene.Click(words[1]);
            else if (words[0] == "type" && words.Length >= 2) error = Scene.Type(words[1], words.Length == 3 ? words[2] : "");
            else error = "commands: show | click PATH | type PATH TEXT | wait SECONDS | quit";
            return error == null ? "" : error + Environment.NewLine;
        }
    }
}
