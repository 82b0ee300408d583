/*
 * Root entity binding a named point of sale to a cash register, a receipt printer and a
 * conception, with an IsDefault flag.
 */
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPointOfSale : IServerEntity, IRootEntity
	{
		string Name { get; }

		ICashRegister CashRegister { get; }

		bool IsDefault { get; }

		IPrintingDevice ReceiptPrinter { get; }

		IConception Conception { get; }
	}
}
