/*
 * A time-paid service item at the root of the order tree. It holds a time limit, a started flag
 * and the total elapsed time, and its children are entries typed as
 * IOrderItemTimePayServiceEntryModel.
 */
using System;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemTimePayServiceModel
        : IOrderItemWithChildrenModelBase
        , ITreeItem<IOrderItemModel>
        , IOrderItemRootModel
    {
        ITimePayServiceOrderItemBuilder TimePayServiceOrderItem { get; }

        /// <summary>
        /// Takes a nullable span that matches the nullable TimeLimit getter.
        /// </summary>
        void SetTimeLimit(TimeSpan? limit);

        TimeSpan? TimeLimit { get; }

        bool IsStarted { get; }

        TimeSpan TotalElapsedTime { get; }

        TimeSpan TimeToShow { get; }
    }
}
