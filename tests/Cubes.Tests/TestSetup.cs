using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cubes.Tests
{
    internal static class TestSetup
    {
        /// <summary>The game's servers (stubs/Servers) on a free loopback port, as the game's HTTP proxy.</summary>
        [ModuleInitializer]
        internal static void StartServers()
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Servers.Program.Start(0));
        }
    }
}
