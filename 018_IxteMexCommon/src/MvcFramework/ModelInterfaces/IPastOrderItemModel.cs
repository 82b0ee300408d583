/*
 * Read-only view of one line of a closed order, covering product, size, amounts, prices, discounts
 * and VAT.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IPastOrderItemModel
	{
		IProduct Product { get; }

		IProductSize ProductSize { get; }

		string Name { get; }

		decimal Amount { get; }

		decimal Price { get; }

		decimal Sum { get; }

		string MeasuringUnitName { get; }

		bool Deleted { get; }

		decimal SumWithoutDiscounts { get; }

		bool IsMainDish { get; }

		decimal VatRate { get; }

		decimal VatSum { get; }

		/// <summary>
		/// The only settable member, and it links this line to another line of the same type.
		/// </summary>
		IPastOrderItemModel Parent { get; set; }
	}
}
