using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Assets.Game.Scripts;
using Assets.StrangeIoC.scripts.strange.extensions.context.impl;
using Player;
using UnityEngine;
using Xunit;

namespace Pisti.Tests
{
    // A run of the game as the player runs it: the game server stand-in in-process on a free port, the player's
    // scene, a fresh prefs file; frames in real time until a condition holds, and taps and texts by path.
    public sealed class Play : IDisposable
    {
        public readonly GameServer.Server Server = new GameServer.Server();
        public readonly int Port;
        public readonly List<Peer> Peers = new List<Peer>();
        GameObject _root;
        readonly string _prefs = Path.Combine(Path.GetTempPath(), "pisti-test-" + Guid.NewGuid() + ".json");

        // root and operatorName: the users the stand-in makes root and operator; webgl: the browser build.
        public Play(bool startServer = true, string root = null, string operatorName = null, bool webgl = false)
        {
            Host.Reset();
            PlayerPrefs.FilePath = _prefs;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            if (startServer) Server.Start(Port, root, operatorName);
            _root = Scene.Build("http://127.0.0.1:" + Port + "/config.json", webgl);
        }

        // The main context's instance of T.
        public T Get<T>() => ((MVCSContext)_root.GetComponent<Bootstrap>().context).injectionBinder.GetInstance<T>();

        public void Until(Func<bool> condition, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out; the screen:\n" + Scene.Show() + "exceptions:\n" + string.Join("\n", Host.Exceptions));
                Host.Frame();
                foreach (var peer in Peers) peer.Client.ProcessEvents();
                Thread.Sleep(5);
            }
        }

        public void Frames(double seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            Until(() => DateTime.Now >= end, seconds + 1);
        }

        public void Click(string path)
        {
            Until(() => Scene.Find(path) != null);
            // A view made in the last frame gets its mediator at its Start, in the next one.
            Host.Frame();
            Assert.Null(Scene.Click(path));
        }

        public void Type(string path, string text)
        {
            Until(() => Scene.Find(path) != null);
            Host.Frame();
            Assert.Null(Scene.Type(path, text));
        }

        public string Text(string path) => Scene.Text(path);

        internal Bootstrap Bootstrap => _root.GetComponent<Bootstrap>();

        // The player's next start: the scene quits and a new one starts on the same prefs file and server.
        public void Restart()
        {
            Host.Quit();
            Host.Reset();
            PlayerPrefs.FilePath = _prefs;
            _root = Scene.Build("http://127.0.0.1:" + Port + "/config.json");
        }

        // Starts and logs in as a guest; the home view shows the user.
        public void LogInAsGuest()
        {
            Click("LoginView/GuestLoginButton");
            Until(() => !string.IsNullOrEmpty(Text("HomeView/NameText")));
        }

        public void Dispose()
        {
            Host.Quit();
            Host.Reset();
            foreach (var peer in Peers) peer.Client.Disconnect();
            if (Server.Zone != null) Server.Stop();
            File.Delete(_prefs);
        }
    }
}
