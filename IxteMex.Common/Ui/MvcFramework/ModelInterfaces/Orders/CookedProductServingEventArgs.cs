/*
 * Event data that names an order and a cooked item by their ids, both fixed at construction.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders
{
    public sealed class CookedProductServingEventArgs : EventArgs
    {
        private readonly Guid orderId;
        private readonly Guid cookedItemId;

        public CookedProductServingEventArgs(Guid orderId, Guid cookedItemId)
        {
            this.orderId = orderId;
            this.cookedItemId = cookedItemId;
        }

        public Guid OrderId
        {
            get { return orderId; }
        }

        public Guid CookedItemId
        {
            get { return cookedItemId; }
        }

        /// <summary>
        /// Starts false, and a handler sets it so the code that raised the event can see the item
        /// was dealt with.
        /// </summary>
        public bool Handled { get; set; }
    }
}
