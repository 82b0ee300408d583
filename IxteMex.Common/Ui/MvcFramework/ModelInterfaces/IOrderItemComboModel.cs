/*
 * Combo entry in the order tree that wraps an order combo builder and exposes amount, guest,
 * state, price and display hints.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemComboModel : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem
    {
        Brarovo.CashServer.Services.EntityBuilders.Orders.IOrderComboBuilder BaseOrderCombo { get; }
        /// <summary>
        /// Amount has only a getter, so ChangeAmount is the single member here that alters it.
        /// </summary>
        void ChangeAmount(decimal amount);
        decimal Amount { get; }
        /// <summary>
        /// Settable, so the combo's guest can be reassigned after creation.
        /// </summary>
        IOrderItemGuestModel Guest { get; set; }
        Brarovo.CashServer.Services.Data.OrderProductState State { get; }
        decimal Price { get; }
        bool ShowPriceBorder { get; }
        string SelectivelyAppliedDiscounts { get; }
    }
}
