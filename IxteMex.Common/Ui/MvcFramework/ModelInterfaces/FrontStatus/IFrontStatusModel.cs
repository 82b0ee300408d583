/*
 * Read-only, disposable snapshot of terminal status for display: terminal and restaurant names,
 * version and culture text, computer name and IP addresses, disk sizes as double, memory sizes as
 * ulong, server connection status, sync revision and a count of unhandled exceptions.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FrontStatus
{
    using System;
    using Brarovo.CashServer.Services.Core;

    public interface IFrontStatusModel : IDisposable
    {
        string TerminalName { get; }

        string RestaurantGroupName { get; }

        string RestaurantGroupInfo { get; }

        string RestaurantSectionsName { get; }

        string Version { get; }

        string CrmId { get; }

        string CultureInfo { get; }

        string ComputerName { get; }

        string IpAddresses { get; }

        double TotalHardDriveSpace { get; }

        double AvailableHardDriveSpace { get; }

        ulong TotalPhysicalMemory { get; }

        ulong AvailablePhysicalMemory { get; }

        ConnectionStatus ServerConnectionStatus { get; }

        int ServerSyncRevision { get; }

        int UnhandledExceptionsCount { get; }
    }
}
