/*
 * A combo entry in the order tree. It wraps an order combo builder and exposes its amount, state,
 * unit price and guest, plus display cues for the price border and discount text.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemComboModel
        : IOrderItemModel
        , ITreeItem<IOrderItemModel>
    {
        IOrderComboBuilder BaseOrderCombo { get; }

        /// <summary>
        /// Amount has no setter, so any amount change made through this contract must go through
        /// this method. The decimal parameter allows fractional quantities.
        /// </summary>
        void ChangeAmount(decimal amount);

        decimal Amount { get; }

        /// <summary>
        /// Гость.
        /// </summary>
        IOrderItemGuestModel Guest { get; set; }

		OrderProductState State { get; }

		/// <summary>
		/// Цена
		/// </summary>
		decimal Price { get; }

		/// <summary>
		/// Указывает, показывать ли рамку со ценой
		/// </summary>
		bool ShowPriceBorder { get; }

		string SelectivelyAppliedDiscounts { get; }
	}
}
