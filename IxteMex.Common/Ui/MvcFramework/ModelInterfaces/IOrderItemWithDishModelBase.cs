/*
 * Base for order items tied to a dish: amount, code, price, the dish order entry builder, state,
 * commodity mark info, and print and cooking timestamps, plus a sale price computed without the
 * predefined price.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemWithDishModelBase : IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem
    {
        /// <summary>
        /// Amount is read-only here; IOrderItemChildWithDishModelBase adds ChangeAmount for child
        /// items.
        /// </summary>
        decimal Amount { get; }
        string Code { get; }
        decimal Price { get; }
        Brarovo.CashServer.Services.EntityBuilders.Orders.IDishOrderEntryBuilder BaseOrderEntry { get; }
        Brarovo.CashServer.Services.Data.OrderProductState State { get; }
        Brarovo.CashServer.Services.Data.ICommodityMarkInfo CommodityMark { get; }
        /// <summary>
        /// The print and cooking timestamps are nullable DateTime values, so null is a valid value
        /// for each.
        /// </summary>
        DateTime? PrintTime { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
        decimal GetSalePriceIgnoringPredefinedPrice();
    }
}
