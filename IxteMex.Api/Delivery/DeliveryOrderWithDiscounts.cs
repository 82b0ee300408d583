using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// Pairs a delivery order with its applied discounts; both get-only properties are set once, in
    /// the constructor.
    /// </summary>
    internal sealed class DeliveryOrderWithDiscounts
    {
        public IDeliveryOrder Delivery { get; }
        public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }

        public DeliveryOrderWithDiscounts (IDeliveryOrder delivery, IReadOnlyList<IAppliedDiscountItem> appliedDiscounts)
        {
            // Delivery is never null once constructed.
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));
            Delivery = delivery;
            // The discount list is stored unchecked, so AppliedDiscounts may be null.
            AppliedDiscounts = appliedDiscounts;
        }
    }
}
