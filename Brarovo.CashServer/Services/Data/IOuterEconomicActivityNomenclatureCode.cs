/*
 * Read-only root entity for a product code with marking flags; IProduct exposes it as
 * OuterEconomicActivityNomenclatureCode.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IOuterEconomicActivityNomenclatureCode : IServerEntity, IRootEntity
	{
		bool IsMarked { get; }

		bool AllowSkipMarkScan { get; }

		string OuterEanCode { get; }
		bool PermissiveMode { get; }
		bool ByInstanceAccounting { get; }
	}
}
