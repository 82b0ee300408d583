/*
 * Server entity for a hall table: number, seat count, name, time-pay flag and default product.
 */
using Brarovo.CashServer.Services.EntityBuilders.Restaurant;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface ITable : IServerEntity
	{
		int Num { get; }
		int SeatingCapacity { get; }
		string Name { get; }
		bool IsTimePayTable { get; }
		IProduct DefaultProduct { get; }
	}
}
