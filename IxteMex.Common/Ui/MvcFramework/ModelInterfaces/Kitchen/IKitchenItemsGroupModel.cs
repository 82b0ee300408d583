/*
 * Describes a group of kitchen items from one order that also acts as a cooking unit. It exposes a
 * status, a group number as text, the items, a sort mode and a set of read-only flags for what the
 * group header shows. It is IDisposable, and IKitchenBlock reaches it through ItemsGroup.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenItemsGroupModel : ICookingUnit, IDisposable
    {
        KitchenProductStatus Status { get; }

        IKitchenOrderModel Order { get; }
        
        /// <summary>
        /// Held as a string rather than an int, unlike ServeGroupNumber on each item.
        /// </summary>
        string GroupNumber { get; }

        IEnumerable<IKitchenOrderItemModel> Items { get; }

        bool IsActionGroupModel { get; }

        bool ShowDeliveryComment { get; }

        /// <summary>
        /// Each Show flag is read-only and switches one header detail for this group.
        /// </summary>
        bool ShowTabName { get; }

        bool ShowOriginName { get; }

        bool ShowExternalNumber { get; }

        bool ShowGuestsByItems { get; }

        bool ShowCombo { get; }

        KitchenProductSortMode ProductSortMode { get; }
    }
}
