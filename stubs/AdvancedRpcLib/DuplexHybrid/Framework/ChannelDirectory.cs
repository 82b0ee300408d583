// Part of the AdvancedRpcLib stand-in: where the server of a named channel listens. A server
// listens on a loopback TCP port and records it in a file named after the channel, in the
// machine's temporary folder, for clients to find.
using System;
using System.IO;
using System.Linq;

namespace AdvancedRpcLib.DuplexHybrid.Framework
{
    public static class ChannelDirectory
    {
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "AdvancedRpcLib");

        public static void Publish(string channelName, int port)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FileOf(channelName), port.ToString());
        }

        public static void Withdraw(string channelName, int port)
        {
            if (Find(channelName) == port)
                File.Delete(FileOf(channelName));
        }

        /// <summary>The port the channel's server listens on; null when no server published one.</summary>
        public static int? Find(string channelName)
        {
            try
            {
                return int.Parse(File.ReadAllText(FileOf(channelName)).Trim());
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        private static string FileOf(string channelName) =>
            Path.Combine(Folder, new string(channelName.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()) + ".port");
    }
}
