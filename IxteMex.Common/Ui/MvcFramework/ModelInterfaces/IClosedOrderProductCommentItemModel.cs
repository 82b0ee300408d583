using System;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    [UsedImplicitly]
    public interface IClosedOrderProductCommentItemModel : IClosedOrderItemModel
    {
        /// <summary>
        /// Показывает, удален ли данный элемент из заказа.
        /// </summary>
        Boolean Deleted { get; }
    }
}
