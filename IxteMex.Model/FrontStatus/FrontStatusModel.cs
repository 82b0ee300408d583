/*
 * Converts a front terminal's status report into display-ready values when constructed; nothing
 * changes afterwards. Names and group details become text, address lists are shortened, drive
 * sizes become fractional gigabytes and memory sizes become whole megabytes. The connection
 * status, sync revision and exception count are copied unchanged.
 */
namespace IxteMex.Model.FrontStatus
{
    using System;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Common.Extensions;
    using Brarovo.Framework.Common;
    using IxteMex.Localization.Resources;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FrontStatus;
    using IxteMex.Common.Ui.MvcFramework;

    internal sealed class FrontStatusModel : DisposableModelBase<FrontStatusModel>, IFrontStatusModel
    {
        /// <summary>
        /// Typed as double so the drive-size division keeps fractions: a TotalSize of
        /// 500,107,862,016 bytes gives about 465.76.
        /// </summary>
        private const double BytesInGigabyte = 1024 * 1024 * 1024;
        /// <summary>
        /// Typed as ulong so memory division truncates: 8,589,934,591 bytes gives 8191, not 8192.
        /// </summary>
        private const ulong BytesInMegabyte = 1024 * 1024;

        public FrontStatusModel(IFrontStatus frontStatus)
        {
            // A null Terminal gives a null name, but a non-null terminal that is not an
            // IAgentDevice makes this cast throw.
            TerminalName = ((IAgentDevice) frontStatus.Terminal)?.FriendlyName;
            RestaurantGroupName = frontStatus.RestaurantGroup?.Name;
            RestaurantGroupInfo = GetRestaurantGroupInfo(
                frontStatus.RestaurantGroup,
                frontStatus.IsMainCash,
                frontStatus.CashRegistersCount);
            // With no sections the value is an empty string rather than null.
            RestaurantSectionsName = frontStatus.RestaurantSections != null
                ? string.Join(", ", frontStatus.RestaurantSections.Select(section => section.Name))
                : "";
            Version = frontStatus.Version;
            // A missing CRM id becomes an empty string.
            CrmId = frontStatus.CrmId?.ToString() ?? string.Empty;
            CultureInfo = frontStatus.CultureInfo.ToString();
            ComputerName = frontStatus.ComputerName;
            // Up to four addresses are joined one per line; with five or more, only the first
            // three are kept and ". . ." is added as a fourth entry, so six addresses show as
            // three lines plus the marker.
            IpAddresses =
                frontStatus.AgentAddresses.Count <= 4
                    ? frontStatus.AgentAddresses.Join(Environment.NewLine)
                    : frontStatus.AgentAddresses.Take(3).ContinueWith(". . .").Join(Environment.NewLine);
            TotalHardDriveSpace = frontStatus.CashServerDriveInfo.TotalSize / BytesInGigabyte;
            AvailableHardDriveSpace = frontStatus.CashServerDriveInfo.AvailableFreeSpace / BytesInGigabyte;
            TotalPhysicalMemory = frontStatus.TotalPhysicalMemory / BytesInMegabyte;
            AvailablePhysicalMemory = frontStatus.AvailablePhysicalMemory / BytesInMegabyte;
            ServerConnectionStatus = frontStatus.ServerConnectionStatus;
            ServerSyncRevision = frontStatus.ServerSyncRevision;
            UnhandledExceptionsCount = frontStatus.UnhandledExceptionsCount;
        }

        /// <summary>
        /// Returns null when there is no group. Otherwise it returns the label, a comma, and then
        /// the count followed directly by the CashRegisters text. Any separator between the count
        /// and that text must come from the resource string.
        /// </summary>
        private static string GetRestaurantGroupInfo(IGroup restaurantGroup, bool isMainCash, int cashRegistersCount)
        {
            if (restaurantGroup == null)
                return null;
            // The two formats differ only in the label, Terminal for a non-main cash and MainCash
            // for a main one.
            if (!isMainCash)
            {
                return string.Format("{0}, {1}{2}",
                    FrontStatusLocalResources.Terminal,
                    cashRegistersCount,
                    FrontStatusLocalResources.CashRegisters);
            }

            return string.Format("{0}, {1}{2}",
                FrontStatusLocalResources.MainCash,
                cashRegistersCount,
                FrontStatusLocalResources.CashRegisters);
        }

        public string TerminalName { get; }

        public string RestaurantGroupInfo { get; }

        public string RestaurantSectionsName { get; }

        public string IpAddresses { get; }

        public string ComputerName { get; }

        public string Version { get; }

        public string CrmId { get; }

        public string CultureInfo { get; }

        public int ServerSyncRevision { get; }

        public int UnhandledExceptionsCount { get; }

        public ConnectionStatus ServerConnectionStatus { get; }

        public double AvailableHardDriveSpace { get; }

        public double TotalHardDriveSpace { get; }

        public ulong AvailablePhysicalMemory { get; }

        public ulong TotalPhysicalMemory { get; }

        public string RestaurantGroupName { get; }
    }
}
