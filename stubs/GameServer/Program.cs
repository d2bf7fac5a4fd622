// Starts the game server stand-in: dotnet run --project stubs/GameServer -- [--port 8888] [--root NAME] [--operator NAME]
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8888;
            string root = null, operatorName = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--root") root = args[i + 1];
                else if (args[i] == "--operator") operatorName = args[i + 1];
            }
            var server = new Server();
            port = server.Start(port, root, operatorName);
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (config.json, websocket); Ctrl+C stops it.");
            // Console lines: "sm TEXT" / "sm chat TEXT" push a system message, "games NAME N" sets played games, "tm NAME TEXT" (Zone.RunConsoleLine).
            // Not in a background job (started with &): the shell would stop the whole server for using its terminal.
            if (Console.IsInputRedirected || OperatingSystem.IsWindows() || tcgetpgrp(0) == getpgrp())
                new Thread(() =>
                {
                    string line;
                    while ((line = Console.ReadLine()) != null) server.Zone.RunConsoleLine(line);
                }) { IsBackground = true }.Start();
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.WaitOne();
            server.Stop();
        }

        [DllImport("libc")]
        private static extern int tcgetpgrp(int fd);

        [DllImport("libc")]
        private static extern int getpgrp();
    }
}
