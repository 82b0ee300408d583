/*
 * Base for order items with a dish that hang under a parent with children; it adds the parent link
 * and a way to change the amount.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemChildWithDishModelBase : IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem
    {
        IOrderItemWithChildrenModelBase Parent { get; }
        /// <summary>
        /// Takes a decimal, so fractional quantities can be passed; the contract itself sets no
        /// range.
        /// </summary>
        void ChangeAmount(decimal amount);
    }
}
