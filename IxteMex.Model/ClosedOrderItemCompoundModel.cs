/*
 * Models a compound dish of a closed order. Everything except IsSplitted comes from
 * ClosedOrderItemRootModel.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель составного блюда для закрытого заказа.
	/// </summary>
	internal sealed class ClosedOrderItemCompoundModel : ClosedOrderItemRootModel, IClosedOrderItemCompoundModel
	{
		/// <summary>
		/// Создает экземпляр <see cref="ClosedOrderItemCompoundModel"/>.
		/// </summary>
		internal ClosedOrderItemCompoundModel(Guid id, string name, decimal amount, decimal price, decimal sum,
		string measuringUnitName, bool deleted, string selectivelyAppliedDiscounts, IProductSize productSize, bool isSplitted, Guid productId, Guid itemSaleEventId, IEnumerable<IItemSaleEvent> itemSaleEvents)
			: base(id, name, amount, price, sum, measuringUnitName, deleted, selectivelyAppliedDiscounts, productId, itemSaleEventId, productSize, itemSaleEvents)
		{
			// Only the flag is stored here. The null checks, amount formatting and returned-amount
			// calculation all come from the base class.
			IsSplitted = isSplitted;
		}

		public bool IsSplitted { get; }
	}
}
