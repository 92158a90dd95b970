using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DRARITEC.NetLog;
using UnityEngine;
using Xunit;

namespace Cubes.Tests
{
    /// <summary>NetLogger against a log receiver played by the test on a free loopback port.</summary>
    public class NetLogTests : GameTest, IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly BlockingCollection<string> _received = new BlockingCollection<string>();

        public NetLogTests()
        {
            _listener.Start();
            // The game gives a connection 1 s; the process's first one (JIT, thread pool) can take longer on a busy machine.
            var warm = new TcpListener(IPAddress.Loopback, 0);
            warm.Start();
            using (var client = new TcpClient())
            {
                client.Connect("localhost", ((IPEndPoint)warm.LocalEndpoint).Port);
            }
            warm.Stop();
        }

        [Fact]
        public void HandshakeThenLogLinesAreStreamed()
        {
            Receive("ready");
            StartLogger(((IPEndPoint)_listener.LocalEndpoint).Port);

            Assert.Equal("hello", Next());
            Assert.Equal(Application.identifier, Next());
            Assert.Equal(Application.version, Next());
            for (int i = 0; i < 5; i++)
            {
                Next();
            }

            Debug.LogWarning("ping");
            Host.Frame();
            Assert.StartsWith("[W] ping\n", Next());
        }

        [Fact]
        public void NoStreamingWithoutReadyOrReceiver()
        {
            Receive("busy");
            StartLogger(((IPEndPoint)_listener.LocalEndpoint).Port);
            for (int i = 0; i < 8; i++)
            {
                Next();
            }
            Debug.Log("ping");
            Host.Frame();
            Assert.False(_received.TryTake(out _, 300));

            _listener.Stop();
            string warning = null;
            LogCallback onLog = (text, stack, type) => warning = type == LogType.Warning ? text : warning;
            Application.logMessageReceived += onLog;
            StartLogger(((IPEndPoint)_listener.LocalEndpoint).Port);
            Application.logMessageReceived -= onLog;
            Assert.StartsWith("Can't connect to localhost:", warning);
        }

        public new void Dispose()
        {
            _listener.Stop();
            base.Dispose();
        }

        /// <summary>A NetLogger whose inspector port is set before it wakes.</summary>
        private static void StartLogger(int port)
        {
            var go = new GameObject("NetLogger");
            go.SetActive(false);
            NetLogger logger = go.AddComponent<NetLogger>();
            typeof(NetLogger).GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logger, port);
            go.SetActive(true);
        }

        /// <summary>Accepts one client: reads the 8 hello strings, answers, then collects what follows.</summary>
        private void Receive(string answer)
        {
            Task.Run(() =>
            {
                using (TcpClient client = _listener.AcceptTcpClient())
                {
                    var reader = new BinaryReader(client.GetStream());
                    var writer = new BinaryWriter(client.GetStream());
                    try
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            _received.Add(reader.ReadString());
                        }
                        writer.Write(answer);
                        writer.Flush();
                        while (true)
                        {
                            _received.Add(reader.ReadString());
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            });
        }

        private string Next()
        {
            Assert.True(_received.TryTake(out string s, 5000), "nothing received");
            return s;
        }
    }
}
