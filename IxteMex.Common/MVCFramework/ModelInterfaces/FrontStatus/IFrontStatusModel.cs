/*
 * Declares read-only front terminal status. It covers terminal and restaurant identity, version
 * and culture, computer name and IP addresses, total and free disk space and physical memory,
 * server connection state, sync revision and the unhandled exception count.
 */
using Brarovo.CashServer.Services.Core;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.FrontStatus
{
	public interface IFrontStatusModel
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
