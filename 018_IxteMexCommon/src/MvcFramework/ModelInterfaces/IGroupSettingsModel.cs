/*
 * Exposes read-only group settings behind a disposable contract: tab, waiter station, kitchen
 * display and stock modes, entry card options, fiscal override, courses count and default table.
 */
using System;
using Unity;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IGroupSettingsModel : IDisposable
	{
		bool EntryCardEnabled { get; }
		CashServerRoutine Routine { get; }
		bool IsTabMode { get; }
		bool IsWaiterStation { get; }
		FiscalGroupOverrideType AllowFiscalGroupOverride { get; }
		bool IsKitchenDisplayModeEnabled { get; }
		bool IsProductStocksModeEnabled { get; }
		EntryCardMode EntryCardMode { get; }
		int CoursesCount { get; }
		ITable DefaultTable { get; }
	}
}
