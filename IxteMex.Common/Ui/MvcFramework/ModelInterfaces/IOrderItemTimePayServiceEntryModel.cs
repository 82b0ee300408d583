/*
 * One schedule entry under a time-paid service item: a child item with a dish, tied to a rate
 * schedule entry builder, with start time, elapsed and display times, and price list and discount
 * texts.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemTimePayServiceEntryModel : IOrderItemChildWithDishModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem
    {
        IOrderItemTimePayServiceModel ParentTimePayServiceItem { get; }
        Brarovo.CashServer.Services.EntityBuilders.Orders.IRateScheduleEntryBuilder RateScheduleEntry { get; }
        /// <summary>
        /// Takes the current time as a parameter instead of reading a clock, so the caller supplies
        /// the moment used for the refresh.
        /// </summary>
        void Update(Brarovo.CashServer.Services.EntityBuilders.Orders.IRateScheduleEntryBuilder cbe, DateTime now);
        string PriceListDocumentName { get; }
        /// <summary>
        /// StartTime is nullable, while ElapsedTime and TimeToShow are non-nullable TimeSpans.
        /// </summary>
        DateTime? StartTime { get; }
        TimeSpan ElapsedTime { get; }
        TimeSpan TimeToShow { get; }
        string SelectivelyAppliedDiscounts { get; }
    }
}
