/*
 * Server-side logistics settings: an on/off switch, route-list printing, per-terminal items with
 * addresses, users left out of distribution, and a service-print flag.
 */
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data {
	public interface ILogisticsSettings : IServerEntity {
		bool IsEnabled { get; }
		bool PrintCourierRouteList { get; }
		IReadOnlyCollection<ILogisticsSettingsItem> LogisticsSettingsItems { get; }
		IReadOnlyCollection<IUser> UsersExcludedFromDistribution { get; }
		bool ForbidAutoServicePrintIfNoFreeCouriers { get; }
	}

	/// <summary>
	/// Element of LogisticsSettingsItems: a delivery terminal and an address, with an IsEnabled
	/// flag separate from the settings-wide one.
	/// </summary>
	public interface ILogisticsSettingsItem {
		bool IsEnabled { get; }
		ITerminal DeliveryTerminal { get; }
		string Address { get; }
	}
}
