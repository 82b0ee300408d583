/*
 * Bundles one payment event with the item sales, discounts and additions, payment transactions and
 * commissions that go with it. The four lists are readonly and created with the object, so they
 * are never null and are filled in place through their getters. The payment event is the only
 * member that can be replaced. Its setter rejects null, but the parameterless constructor leaves
 * it null, and the other constructor accepts null as given.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("OrderSalesData")]
    public class OrderSalesData
    {
        [NotNullField] private OrderPaymentEvent paymentEvent;

        [NotNullField]
        [HasDefaultValue]
        private readonly List<ItemSaleEvent> items = new List<ItemSaleEvent>();

        [NotNullField]
        [HasDefaultValue]
        private readonly List<ItemSaleEventDiscount> discountsAndAdditions = new List<ItemSaleEventDiscount>();

        [NotNullField]
        [HasDefaultValue]
        private readonly List<OrderPaymentTransaction> payments = new List<OrderPaymentTransaction>();

        [NotNullField]
        [HasDefaultValue]
        private readonly List<AggregatorCommissionTransaction> commissions = new List<AggregatorCommissionTransaction>();

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public OrderSalesData()
        {
        }

        /// <summary>
        /// Unlike the PaymentEvent setter, this does not check for null, so passing null gives an
        /// object whose NotNullField member is null.
        /// </summary>
        public OrderSalesData(OrderPaymentEvent paymentEvent)
        {
            this.paymentEvent = paymentEvent;
        }
        
        public OrderPaymentEvent PaymentEvent {
            get { return paymentEvent; }
            set {
                // Enforces the NotNullField marking on paymentEvent for assignments made after
                // construction; a rejected value leaves the previous event in place.
                if (value == null) {
                    throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }
                paymentEvent = value;
            }
        }

        public List<ItemSaleEvent> Items {
            get { return items; }
        }

        public List<ItemSaleEventDiscount> DiscountsAndAdditions {
            get { return discountsAndAdditions; }
        }

        public List<OrderPaymentTransaction> Payments {
            get { return payments; }
        }

        public List<AggregatorCommissionTransaction> Commissions
        {
            get { return commissions; }
        }
    }
}
