using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// The front's state as collected by <see cref="FrontStatusService"/> at one moment; the Get
    /// methods lay the values out as "name: value" lines for support reports.
    /// </summary>
    internal sealed class FrontStatus : IFrontStatus
    {
        public ITerminal Terminal { get; set; }
        public IGroup RestaurantGroup { get; set; }
        public int CashRegistersCount { get; set; }
        public IReadOnlyCollection<IRestaurantSection> RestaurantSections { get; set; }
        public bool IsMainCash { get; set; }
        public string Version { get; set; }
        public int? CrmId { get; set; }
        public CultureInfo CultureInfo { get; set; }
        public string ComputerName { get; set; }
        public IReadOnlyCollection<string> AgentAddresses { get; set; }
        public DriveInfo CashServerDriveInfo { get; set; }
        public ulong TotalPhysicalMemory { get; set; }
        public ulong AvailablePhysicalMemory { get; set; }
        public ConnectionStatus ServerConnectionStatus { get; set; }
        public int ServerSyncRevision { get; set; }
        public int UnhandledExceptionsCount { get; set; }

        /// <summary>The licence's own texts, read when the status is collected.</summary>
        public string CompanyName { get; set; }
        public string SerialNumber { get; set; }
        public string LicenseText { get; set; }

        public string GetIdentificationInfo()
        {
            return Lines(("Version", Version), ("CRM id", CrmId), ("Culture", CultureInfo), ("Computer name", ComputerName),
                ("Terminal", ((IAgentDevice)Terminal)?.FriendlyName), ("Group", RestaurantGroup?.Name),
                ("Sections", string.Join(", ", (RestaurantSections ?? new IRestaurantSection[0]).Select(section => section.Name))));
        }

        public string GetNetworkInfo()
        {
            return Lines(("Agent addresses", string.Join(", ", AgentAddresses)), ("Server connection", ServerConnectionStatus));
        }

        public string GetDiagnosticInfo()
        {
            return Lines(("Server sync revision", ServerSyncRevision), ("Unhandled exceptions", UnhandledExceptionsCount),
                ("Drive", CashServerDriveInfo?.Name), ("Drive total size", CashServerDriveInfo?.TotalSize),
                ("Drive available space", CashServerDriveInfo?.AvailableFreeSpace));
        }

        public string GetAgentInfo()
        {
            return Lines(("Main cash", IsMainCash), ("Cash registers", CashRegistersCount));
        }

        public string GetLicenseInfo()
        {
            return Lines(("Company", CompanyName), ("Serial number", SerialNumber), ("License", LicenseText));
        }

        public string GetMemoryInfo()
        {
            return Lines(("Total physical memory", TotalPhysicalMemory), ("Available physical memory", AvailablePhysicalMemory));
        }

        private static string Lines(params (string Name, object Value)[] values)
        {
            var text = new StringBuilder();
            foreach (var (name, value) in values)
                text.Append(name).Append(": ").Append(value).AppendLine();
            return text.ToString();
        }
    }
}
