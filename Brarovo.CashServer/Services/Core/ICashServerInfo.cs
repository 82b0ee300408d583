/*
 * Server bookkeeping exposed mostly as read-write properties: last loaded assembly version and
 * applied upgrade rule, shutdown correctness, loaded plugins, running numbers for cafe sessions,
 * orders, reserves and additional orders, start-page choice, session open dates, VAT invoice
 * counters with their next reset date, and fiscal data organisation details. LastLoadState,
 * CurrentChequeNumbers, DeliveriesScreenFilterConfig and StartBookCashSums have no setter, so
 * callers can change the lists' contents but cannot replace them.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Config;
using Brarovo.CashServer.Services.Config;
using Brarovo.Framework.Xml;
namespace Brarovo.CashServer.Services.Core
{
	public interface ICashServerInfo
	{
		string LastLoadedAssemblyVersion { get; set; }
		int LastAppliedUpgradeRule { get; set; }
		bool IsLastShutdownCorrect { get; set; }
		List<string> LoadedPlugins { get; set; }
		bool IsPluginsLoaded { get; set; }
		int CurrentCafeSessionNumber { get; set; }
		int CurrentOrderNumber { get; set; }
		int CurrentReserveNumber { get; set; }
		TerminalStartPage StartPage { get; set; }
		Guid StartPageCashRegisterId { get; set; }
		Guid BackgroundImageId { get; set; }

		DateTime CurrentCafeSessionOpenDate { get; set; }

		DateTime PreviousCafeSessionOpenDate { get; set; }

		LoadState LastLoadState { get; }
		List<CurrentChequeNumber> CurrentChequeNumbers { get; }
		List<VatInvoiceCounterInfo> VatInvoiceCounters { get; set; }
		bool PersonalPageViewByMonth { get; set; }
		DeliveriesScreenFilterConfig DeliveriesScreenFilterConfig { get; }
		string OfdOrgName { get; set; }
		string OfdSalesAddress { get; set; }
		int CurrentAdditionalOrderNumber { get; set; }
		DateTime VatInvoiceCounteNextResetDate { get; set; }
		List<StartBookCash> StartBookCashSums { get; }
	}
}
