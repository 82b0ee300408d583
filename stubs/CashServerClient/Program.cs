// Stand-in for the operator's client of the cash server (the tray program, which no folder holds):
// "register <server url> <login> <password>" registers the terminal of the cash server running on
// this machine with the back-office server, through the cash server's own ICashServerService
// (RegisterTerminal) on its IPC channel, and prints the answer. Exit code 0 when registered.
using System;
using Brarovo.CashServer.Services.ConnectionManager;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework.Common;

namespace CashServerClient
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 4 || args[0] != "register")
            {
                Console.WriteLine("Usage: CashServerClient.exe register <server url> <login> <password>");
                return 2;
            }

            RemotingHelper.RegisterSingletonObjectLight<ICashServerService>();
            var cashServer = RemotingHelper.GetObjectFromChannel<ICashServerService>(nameof(ICashServerService));
            if (cashServer.RegisterTerminal(new ServerConfigParams(args[1], args[2], args[3], null, null), out var error))
            {
                Console.WriteLine("Terminal registered.");
                return 0;
            }

            Console.WriteLine("Terminal not registered: " + error);
            return 1;
        }
    }
}
