// Stand-in for the debug-log receiver that the game's NetLogger connects to (TCP port 9000).
// Each client says hello as BinaryWriter strings ("hello", identifier, version, deviceName, deviceModel,
// deviceType, scene name, scene GUID), is answered "ready", then sends one string per log line: each is printed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Servers
{
    public static class NetLogReceiver
    {
        public static void Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            try
            {
                listener.Start();
            }
            catch (SocketException e)
            {
                Console.WriteLine("net log: port " + port + " not available: " + e.Message);
                return;
            }
            // Threads of their own: a client stays for the game's whole run and must not hold the thread pool.
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Task.Factory.StartNew(() => Receive(client), TaskCreationOptions.LongRunning);
                }
            }, TaskCreationOptions.LongRunning);
        }

        private static void Receive(TcpClient client)
        {
            using (client)
            {
                var reader = new BinaryReader(client.GetStream());
                var writer = new BinaryWriter(client.GetStream());
                var hello = new string[8];
                for (int i = 0; i < hello.Length; i++)
                {
                    hello[i] = reader.ReadString();
                }
                Console.WriteLine("net log: " + string.Join(" ", hello));
                writer.Write("ready");
                writer.Flush();
                try
                {
                    while (true)
                    {
                        Console.WriteLine("net log: " + reader.ReadString());
                    }
                }
                catch (IOException)
                {
                    Console.WriteLine("net log: client gone");
                }
            }
        }
    }
}
