/*
 * Time-paid service item at the root of the order: it wraps a time pay service builder and reports
 * whether it has started, the total elapsed time, the time to show and a limit set through
 * SetTimeLimit.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemTimePayServiceModel : IOrderItemWithChildrenModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IOrderItemRootModel
    {
        Brarovo.CashServer.Services.EntityBuilders.Orders.ITimePayServiceOrderItemBuilder TimePayServiceOrderItem { get; }
        /// <summary>
        /// TimeLimit has only a getter, and the nullable parameter lets null be passed as a limit.
        /// </summary>
        void SetTimeLimit(TimeSpan? limit);
        TimeSpan? TimeLimit { get; }
        bool IsStarted { get; }
        TimeSpan TotalElapsedTime { get; }
        TimeSpan TimeToShow { get; }
    }
}
