using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Brarovo.Framework.Common.Helpers
{
    public static class NetworkHelper
    {
        /// <summary>
        /// The addresses other machines can reach this one by: the IPv4 and IPv6 unicast addresses of
        /// the network interfaces that are up, without loopback and link-local ones.
        /// </summary>
        public static IEnumerable<string> GetExternalAddresses() =>
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(i => i.OperationalStatus == OperationalStatus.Up && i.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => (a.AddressFamily == AddressFamily.InterNetwork || a.AddressFamily == AddressFamily.InterNetworkV6)
                    && !IPAddress.IsLoopback(a) && !a.IsIPv6LinkLocal)
                .Select(a => a.ToString())
                .Distinct();
    }
}
