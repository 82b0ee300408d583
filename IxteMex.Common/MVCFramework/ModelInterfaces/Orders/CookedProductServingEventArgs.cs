using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Orders
{
    /// <summary>
    /// Represents event args which describe cooked product serving process.
    /// </summary>
    public sealed class CookedProductServingEventArgs : EventArgs
    {
        /// <summary>
        /// Identifies the order that owns the served product.
        /// </summary>
        private readonly Guid orderId;
        /// <summary>
        /// Identifies the cooked order item being served.
        /// </summary>
        private readonly Guid cookedItemId;

        /// <summary>
        /// Initializes a new instance of the <see cref="CookedProductServingEventArgs"/> class.
        /// </summary>
        /// <param name="orderId"><see crf="IOrder.Id"/> property value.</param>
        /// <param name="cookedItemId"><see crf="IOrderItem.Id"/> property value.</param>
        public CookedProductServingEventArgs(Guid orderId, Guid cookedItemId)
        {
            // Both identifiers are fixed at construction; only Handled can change afterwards.
            this.orderId = orderId;
            this.cookedItemId = cookedItemId;
        }

        /// <summary>
        /// Gets cooked product <see cref="IOrder.Id"/> property value.
        /// </summary>
        public Guid OrderId
        {
            get { return orderId; }
        }

        /// <summary>
        /// Gets cooked product <see cref="IOrderItem.Id"/> property value.
        /// </summary>
        public Guid CookedItemId
        {
            // Read-only, so every handler sees the same item identity.
            get { return cookedItemId; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the serving process has handled.
        /// </summary>
        public bool Handled { get; set; }
    }
}
