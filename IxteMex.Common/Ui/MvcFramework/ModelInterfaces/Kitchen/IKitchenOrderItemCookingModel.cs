/*
 * Extends a kitchen order item with its modifiers, a product comment and an order rank; product
 * and compound items both build on it.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemCookingModel : IKitchenOrderItemModel, ICookingUnit, IDisposable, IActionLogDisplayable
    {
        IEnumerable<IKitchenOrderItemModifierModel> Modifiers { get; }

        IKitchenOrderItemProductCommentModel Comment { get; }

        /// <summary>
        /// An int rank, while modifiers use CompoundOrderRank instead.
        /// </summary>
        int OrderRank { get; }
    }
}
