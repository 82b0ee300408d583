/*
 * One rate schedule entry under a time-paid service item. It is backed by a rate schedule entry
 * builder and reports its start time, elapsed time and time to show. Update takes the current time
 * as a parameter, so time-based values are computed against the moment the caller supplies.
 */
using System;
using IxteMex.Common.Core.Collections;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemTimePayServiceEntryModel
        : IOrderItemChildWithDishModelBase
        , ITreeItem<IOrderItemModel>
    {
        IOrderItemTimePayServiceModel ParentTimePayServiceItem { get; }

        IRateScheduleEntryBuilder RateScheduleEntry { get; }

        /// <summary>
        /// now is passed in rather than read inside, so callers and tests decide which moment
        /// counts.
        /// </summary>
        void Update(IRateScheduleEntryBuilder cbe, DateTime now);

        string PriceListDocumentName { get; }

        /// <summary>
        /// Nullable, so an entry may have no start time and callers must check before using it.
        /// </summary>
        DateTime? StartTime { get; }

        TimeSpan ElapsedTime { get; }

        TimeSpan TimeToShow { get; }

        string SelectivelyAppliedDiscounts { get; }
    }
}
