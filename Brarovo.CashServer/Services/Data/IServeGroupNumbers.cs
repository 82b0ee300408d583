/*
 * Indexer giving a serve group number for a cooking order item.
 */
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Data
{
	public interface IServeGroupNumbers
	{
		int this[ICookingOrderItem orderItem] { get; }
	}
}
