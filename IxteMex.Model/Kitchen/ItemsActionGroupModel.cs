/*
 * Holds one order's kitchen items under a status and group number, checking only that order and
 * items are non-null when built. Every Show flag is false, the sort mode is Default and both time
 * spans are zero, so the group carries no timing, comment, tab, origin, number, guest or combo
 * details.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    sealed class ItemsActionGroupModel : IKitchenItemsGroupModel
    {
        /// <summary>
        /// groupNumber is not checked and may be null; the items array is kept by reference, so
        /// later changes to that array show through Items.
        /// </summary>
        public ItemsActionGroupModel(IKitchenOrderModel order, KitchenProductStatus status, string groupNumber, IKitchenOrderItemModel[] items)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (items == null)
                throw new ArgumentNullException("items");

            Order = order;
            Status = status;
            GroupNumber = groupNumber;
            // Always true here, so views can tell this group apart from real order groups.
            IsActionGroupModel = true;
            Items = items;
        }

        public KitchenProductStatus Status { get; }
        public IKitchenOrderModel Order { get; }
        public string GroupNumber { get; }
        public IEnumerable<IKitchenOrderItemModel> Items { get; }
        public bool IsActionGroupModel { get; }


        public bool ShowDeliveryComment
        {
            get { return false; }
        }

        public bool ShowTabName
        {
            get { return false; }
        }

        public bool ShowOriginName
        {
            get { return false; }
        }

        public bool ShowExternalNumber
        {
            get { return false; }
        }

        public bool ShowGuestsByItems
        {
            get { return false; }
        }

        public bool ShowCombo
        {
            get { return false; }
        }

        public KitchenProductSortMode ProductSortMode
        {
            get { return KitchenProductSortMode.Default; }
        }

        public TimeSpan TimeLeft
        {
            get { return new TimeSpan(); } //пустой слой
        }

        public TimeSpan ElapsedTime
        {
            get { return new TimeSpan(); } //пустой слой
        }

        /// <summary>
        /// No resources are held, so calling Dispose any number of times has no effect.
        /// </summary>
        public void Dispose()
        {
            //нечего освобождать
        }
    }
}
