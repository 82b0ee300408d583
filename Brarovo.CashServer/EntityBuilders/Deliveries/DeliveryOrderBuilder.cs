/*
 * Builds delivery orders by adding a Delivery to the order state kept in BaseOrderBuilder. Both
 * ToBaseOrder methods create a new DeliveryOrder from the current properties on every call. They
 * convert items and combos through their own builders and set the result's Builder back to this
 * builder. Invalidate does nothing here, so changing Delivery neither clears a cache nor reaches a
 * parent. When loading from an entity or updating from one, the delivery is passed through
 * Serializer.DeepClone instead of keeping the source's reference.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Data.Deliveries;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.CashServer.EntityBuilders.Deliveries
{
    public sealed class DeliveryOrderBuilder: BaseOrderBuilder, IDeliveryOrderBuilder
    {
        private IDelivery delivery;

        /// <summary>
        /// Overrides the base invalidation with no action; there is no cached order to clear, since
        /// ToBaseOrder always builds a new one.
        /// </summary>
        public override void Invalidate()
        {
        }

        /// <summary>
        /// Items and combos are converted through Select, which is deferred, so ToRootOrderItem and
        /// ToOrderCombo run only when DeliveryOrder enumerates those sequences.
        /// </summary>
        IDeliveryOrderEntity IDeliveryOrderBuilder.ToBaseOrder()
        {
            return new DeliveryOrder(
                Id,
                PricingTime,
                CloseInfo,
                VatInvoiceParameters,
                DetailedVatInvoiceParameters,
                VatInvoiceInfo,
                DetailedVatInvoiceInfo,
                AppliedPriceCategory,
                DefaultPriceCategory,
                Items.Select( i => i.ToRootOrderItem() ),
                Discounts,
                BonusItems,
                PrinterCounters,
                Number,
                FiscalChequeNumbers,
                FiscalDocumentSign,
                OpenTime,
                Payments,
                Donations,
                FixedCurrencyRates,
                Guests,
                PositionInWaiterOrders,
                PrechequeTime,
                RepeatBillNumber,
                RestaurantSection,
                Status,
                ProcessingStatus,
                Tables,
                Waiter,
                SessionId,
                StornoEvent,
                SourceOrderInfo,
                GroupOrderInfo,
                ChildOrderInfo,
                InitialGuestsAmount,
                ReserveId,
                BillInProgress,
                BillCancelledAfterFiscalization,
                BillCancelledWithoutConfirmation,
                CashRegisterIdPaymentFailed,
                CashRegisterIdPrepayFailed,
                IsShutdownOnClosing,
                NeedHideOnCashRegister,
                WasPrepaid,
                DeletedNewItemsAmount,
                DeletedNewItemsSum,
                NextServeGroupNumber,
                OrderType,
                OriginName,
                Comment,
                RemovedOrderItems,
                CustomerIds,
                Combos.Select( c => c.ToOrderCombo() ),
                ExternalData,
                BraratroCard51Info.ToOrderInfo(),
                DelayedDeletionInfo,
                IsTopCookingPriority,
                CookingPriority,
                TabName,
                IsVatIncludedOverride,
                LastChangeTimeByWaiter,
                PaymentSplitMode,
                ExternalNumber,
                null,
                ChequeAdditionalInfo,
                EInvoiceOrganizationId,
                ExitNoPrintUsers,
                Delivery ) { Builder = this };
        }

        /// <summary>
        /// Forwards to the explicit interface implementation so callers holding the base type also
        /// get a DeliveryOrder.
        /// </summary>
        public override IBaseOrderEntity ToBaseOrder()
        {
            return ( this as IDeliveryOrderBuilder ).ToBaseOrder();
        }

        public IDelivery Delivery
        {
            get { return delivery; }
            set
            {
                // Reference comparison, so reassigning the same Delivery instance does nothing.
                if( delivery == value )
                    return;

                delivery = value;
                Invalidate();
            }
        }

        public DeliveryOrderBuilder( Guid id ) : base( id )
        {
        }

        public DeliveryOrderBuilder( IDeliveryOrderEntity deliveryOrder ) : base( deliveryOrder )
        {
            if( deliveryOrder == null )
                throw new ArgumentNullException( "deliveryOrder" );

            // A null delivery stays null; otherwise the builder keeps the result of DeepClone
            // rather than the entity's own object.
            delivery = deliveryOrder.Delivery == null ? null : Serializer.DeepClone( deliveryOrder.Delivery );
        }

        public override void Update( IBaseOrderEntity baseOrder )
        {
            if( baseOrder == null )
                throw new ArgumentNullException( "baseOrder" );

            // The base update runs before the cast, so an order that is not an
            // IDeliveryOrderEntity throws InvalidCastException after base.Update has already run.
            base.Update( baseOrder );

            var deliveryOrder = (IDeliveryOrderEntity)baseOrder;
            // Assigns the field directly, bypassing the Delivery setter.
            delivery = deliveryOrder.Delivery == null ? null : Serializer.DeepClone( deliveryOrder.Delivery );
        }
    }
}
