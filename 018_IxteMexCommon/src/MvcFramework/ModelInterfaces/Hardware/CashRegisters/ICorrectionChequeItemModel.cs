/*
 * One line of a correction cheque: its product, an optional commodity mark, the display name,
 * quantity, unit price and an optional tax category.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public interface ICorrectionChequeItemModel
	{
		IProductModel Product { get; }

		bool ProductCanHaveMark { get; set; }

		ICommodityMarkInfo CommodityMark { get; set; }

		string ProductFullName { get; set; }

		decimal Amount { get; set; } // Количество

		decimal Price { get; set; } // Цена

		/// <summary>
		/// Maybe lets a line have no tax category.
		/// </summary>
		Maybe<ITaxCategory> TaxCategory { get; set; } // Ставка НДС
	}
}
