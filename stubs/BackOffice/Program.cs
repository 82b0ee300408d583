// Stand-in for the back-office server the cash server registers with and loads its entities from.
// Listens where the cash server config's default server address points (005 SerializableConfig:
// http://localhost:8080/brarovo) and serves data.xml beside the program, keeping the terminals it
// registers in registrations.xml there, until Ctrl+C or SIGTERM ends the process.
using System;
using System.IO;
using System.Threading;
using Brarovo.Data;

namespace BackOffice
{
    internal static class Program
    {
        private const int Port = 8080;

        private static void Main()
        {
            EntitiesRegistry.RegisterClasses();
            var data = BackOfficeData.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registrations.xml"));
            var server = new BackOfficeServer(data, Port);
            server.Start();
            Console.WriteLine("Back-office stand-in on http://127.0.0.1:{0}{1}/ (Ctrl+C stops it)", Port,
                BackOfficeServer.BasePath);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
