/*
 * A block entry that groups several kitchen order items, exposing them as a sequence with a
 * selection flag.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenBlockProductsByStatusItemModel : IKitchenBlockItemModel, IDisposable
    {
        IEnumerable<IKitchenOrderItemModel> KitchenOrderItemModels { get; }

        bool IsSelected { get; }
    }
}
