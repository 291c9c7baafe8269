// What every test shares: one game server stand-in on a loopback port of its own, and a fresh start per test.
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Game
    {
        static GameServer.Server server;
        static int devices;

        /// <summary>The server stand-in, started once on a free loopback port.</summary>
        public static string ServerUrl
        {
            get
            {
                if (server == null)
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                    server = new GameServer.Server(port);
                    server.Start();
                }
                return server.Url;
            }
        }

        /// <summary>Builds the game as the start does, signed in as a new device.</summary>
        public static GameHost Start(int width = 1280, int height = 720)
        {
            return GameHost.Build(ServerUrl, "test-device-" + Interlocked.Increment(ref devices), width, height);
        }
    }
}
