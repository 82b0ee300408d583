/*
 * Shared contract for order items backed by a dish order entry builder. It adds amount, code, unit
 * price, state, print status, commodity mark and print and cooking times.
 * GetSalePriceIgnoringPredefinedPrice offers a sale price that leaves the predefined price out.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemWithDishModelBase
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
    {
        /// <summary>
        /// Read-only here; changes go through ChangeAmount on the derived contracts.
        /// </summary>
        decimal Amount { get; }

        /// <summary>
        /// Код блюда.
        /// </summary>
        string Code { get; }

        /// <summary>
        /// Цена за единицу товара.
        /// </summary>
        decimal Price { get; }

        IDishOrderEntryBuilder BaseOrderEntry { get; }

		OrderProductState State { get; }

		bool IsPrinted { get; }

		ICommodityMarkInfo CommodityMark { get; }

		/// <summary>
		/// PrintTime, CookingStartTime and CookingFinishTime are nullable, so callers must handle a
		/// missing time before using it.
		/// </summary>
		DateTime? PrintTime { get; }

		DateTime? CookingStartTime { get; }

		DateTime? CookingFinishTime { get; }

        decimal GetSalePriceIgnoringPredefinedPrice();
    }
}
