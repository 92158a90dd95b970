// Stand-in for the game's HTTP servers: the banner server (ad.banners.example) and the market's file server (cdn.bookstudio.example).
// Usage: Servers [PORT]  (else $SERVERS_PORT, else 8080; 0 picks a free port). It listens on 127.0.0.1 as the
// HTTP proxy that the game reaches through HTTP_PROXY=http://127.0.0.1:PORT, so each request names its
// server: GET http://<host>/<path>?<query> is answered with the file data/<host>/<path>, and a banner log
// (ad.banners.example/api/v1/logs) is printed. It also starts the debug-log receiver on port 9000. The tests start it
// in their own process on a free port (tests/Cubes.Tests/TestSetup.cs).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
    public static class Program
    {
        private const string LogsPath = "ad.banners.example/api/v1/logs";

        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "data");

        public static void Main(string[] args)
        {
            Console.WriteLine("listening on 127.0.0.1:" + Start(int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVERS_PORT") ?? "8080")));
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        /// <summary>Starts the servers in the background (the tests start them this way too); returns the HTTP port.</summary>
        public static int Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            NetLogReceiver.Start(9000);
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    Task.Run(() => Serve(client));
                }
            }, TaskCreationOptions.LongRunning);
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? "").Split(' ');
                string host = null;
                string line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                    if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                    {
                        host = line.Substring(5).Trim();
                    }
                }
                if (request.Length < 3)
                {
                    return;
                }
                var uri = new Uri(new Uri("http://" + host), request[1]);
                string path = uri.Host + uri.AbsolutePath;
                string file = Path.Combine(DataFolder, path);
                byte[] body;
                string status = "200 OK";
                if (path == LogsPath)
                {
                    Console.WriteLine("log: " + uri.Query.TrimStart('?'));
                    body = Encoding.ASCII.GetBytes("ok");
                }
                else if (File.Exists(file))
                {
                    body = File.ReadAllBytes(file);
                }
                else
                {
                    status = "404 Not Found";
                    body = Encoding.ASCII.GetBytes("not found: " + path);
                }
                Console.WriteLine(request[0] + " " + uri + " -> " + status);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
