/*
 * Exposes order contents, authentication, deliveries, organization, orders and assortment to
 * plugins through the versioned operation service interface. The public lookups resolve the
 * internal source behind an API order or order item, seed a cache with that parent and turn
 * matching child entries into API objects through CreateFrom. Get variants resolve the source
 * through methods whose names mark them as failing lookups. Try variants return null when the
 * source cannot be resolved. Every explicit interface member runs inside a PreventDisposing scope,
 * delegates to an internal method or service, and converts the internal result through CreateFrom
 * where the API type differs.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using System.Globalization;
using IxteMex.Api.V4.Extensions;
using IDelivery = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery;
using IDeliverySettings = IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IDeliverySettings;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Returns null when the order source cannot be resolved, when no legacy item has the given
        /// id, or when an EntityNotFoundException is thrown while resolving or building the item;
        /// two items with the same id still throw from SingleOrDefault.
        /// </summary>
        public IOrderItemProduct TryGetProductByOrder(IOrder order, Guid id)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            try
            {
                var orderSource = TryGetOrderSource(order);

                if (orderSource == null) return null;

                // The cache starts with the caller's own order under its Id and is shared by every
                // CreateFrom call in the query. The cast throws InvalidCastException if the order
                // object is not an Api.Data.Entity.
                var cache = new Dictionary<Guid, Api.Data.Entity> { { order.Id, (Api.Data.Entity)order } };

                return orderSource.GetLegacyItems()
                    .Where(i => i.Id == id)
                    .Select(e => e.CreateFrom(cache, order, orderSource)).SingleOrDefault();
            }
            catch (EntityNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds one modifier per choice binding entry of the item's source entity, with the item
        /// as parent and the source's root parent passed alongside; an item without entries yields
        /// an empty list rather than null.
        /// </summary>
        public List<IOrderItemModifier> GetAssignedModifiersByOrderItemProduct(IOrderItemProduct orderItemProduct)
        {
            if (orderItemProduct == null) throw new ArgumentNullException(nameof(orderItemProduct));

            var orderItemSource = GetOrderItemProductSource(orderItemProduct);

            var cache = new Dictionary<Guid, Api.Data.Entity> { { orderItemProduct.Id, (Api.Data.Entity)orderItemProduct } };

            return
                orderItemSource.Entity.GetChoiceBindingEntries().Select(e => e.CreateFrom(cache, orderItemProduct, orderItemSource.RootParent)).ToList();
        }

        /// <summary>
        /// Returns null only when the item source cannot be resolved. Unlike the single-modifier
        /// Try lookup, there is no EntityNotFoundException handler here, so such an exception from
        /// building entries reaches the caller.
        /// </summary>
        public List<IOrderItemModifier> TryGetAssignedModifiersByOrderItemProduct(IOrderItemProduct orderItemProduct)
        {
            if (orderItemProduct == null) throw new ArgumentNullException(nameof(orderItemProduct));

            var orderItemSource = TryGetOrderItemProductSource(orderItemProduct);

            if (orderItemSource == null) return null;

            var cache = new Dictionary<Guid, Api.Data.Entity> { { orderItemProduct.Id, (Api.Data.Entity)orderItemProduct } };

            // The resolved source is read through Value, after the null check above has ruled out
            // a missing source.
            return
                orderItemSource.Value.Entity.GetChoiceBindingEntries().Select(e => e.CreateFrom(cache, orderItemProduct, orderItemSource.Value.RootParent)).ToList();
        }

        /// <summary>
        /// Single throws InvalidOperationException both when no entry has the id and when several
        /// do, so the caller must pass the id of an existing modifier.
        /// </summary>
        public IOrderItemModifier GetAssignedModifierByOrderItemProduct(IOrderItemProduct orderItemProduct, Guid id)
        {
            if (orderItemProduct == null) throw new ArgumentNullException(nameof(orderItemProduct));

            var orderItemSource = GetOrderItemProductSource(orderItemProduct);

            var cache = new Dictionary<Guid, Api.Data.Entity> { { orderItemProduct.Id, (Api.Data.Entity)orderItemProduct } };

            return
                orderItemSource.Entity.GetChoiceBindingEntries()
                    .Where(i => i.Id == id)
                    .Select(e => e.CreateFrom(cache, orderItemProduct, orderItemSource.RootParent)).Single();
        }

        /// <summary>
        /// Null covers three cases: unresolved item source, no entry with the id, and
        /// EntityNotFoundException during lookup or construction. Duplicate ids still throw from
        /// SingleOrDefault.
        /// </summary>
        public IOrderItemModifier TryGetAssignedModifierByOrderItemProduct(IOrderItemProduct orderItemProduct, Guid id)
        {
            if (orderItemProduct == null) throw new ArgumentNullException(nameof(orderItemProduct));

            try
            {
                var orderItemSource = TryGetOrderItemProductSource(orderItemProduct);

                if (orderItemSource == null) return null;

                var cache = new Dictionary<Guid, Api.Data.Entity> { { orderItemProduct.Id, (Api.Data.Entity)orderItemProduct } };

                return
                    orderItemSource.Value.Entity.GetChoiceBindingEntries()
                        .Where(i => i.Id == id)
                        .Select(e => e.CreateFrom(cache, orderItemProduct, orderItemSource.Value.RootParent)).SingleOrDefault();
            }
            catch (EntityNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Converts every payment of the order's source, in the source's order, with the same
        /// seeded cache used for item lookups.
        /// </summary>
        public List<IPaymentItem> GetPaymentsByOrder(IOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            var orderSource = GetOrderSource(order);

            var cache = new Dictionary<Guid, Api.Data.Entity> { { order.Id, (Api.Data.Entity)order } };
            return orderSource.Payments.Select(e => e.CreateFrom(cache, order, orderSource)).ToList();
        }

        /// <summary>
        /// A resolved order without payments gives an empty list. Null means the order source
        /// itself could not be found.
        /// </summary>
        public List<IPaymentItem> TryGetPaymentsByOrder(IOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSource = TryGetOrderSource(order);

            if (orderSource == null) return null;

            var cache = new Dictionary<Guid, Api.Data.Entity> { { order.Id, (Api.Data.Entity)order } };
            return orderSource.Payments.Select(e => e.CreateFrom(cache, order, orderSource)).ToList();
        }

        public IPaymentItem GetPaymentByOrder(IOrder order, Guid id)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            var orderSource = GetOrderSource(order);

            var cache = new Dictionary<Guid, Api.Data.Entity> { { order.Id, (Api.Data.Entity)order } };
            // Filtering happens on internal payments before conversion, so only the matching
            // payment is built; zero or several matches throw from Single.
            return orderSource.Payments.Where(i => i.Id == id).Select(e => e.CreateFrom(cache, order, orderSource)).Single();
        }

        public IPaymentItem TryGetPaymentByOrder(IOrder order, Guid id)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            try
            {
                var orderSource = TryGetOrderSource(order);

                if (orderSource == null) return null;

                var cache = new Dictionary<Guid, Api.Data.Entity> { { order.Id, (Api.Data.Entity)order } };
                // For example, an id absent from the payments returns null, while an
                // EntityNotFoundException raised inside TryGetOrderSource or CreateFrom is also
                // turned into null by the handler below.
                return orderSource.Payments.Where(i => i.Id == id).Select(e => e.CreateFrom(cache, order, orderSource)).SingleOrDefault();
            }
            catch (EntityNotFoundException)
            {
                return null;
            }
        }

        #region Authentication

        ICredentials IOperationService.AuthenticateByPin(string pin)
        {
            // The null check runs before the scope opens, so a null PIN throws
            // ArgumentNullException without entering it.
            if (pin == null) throw new ArgumentNullException(nameof(pin));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", pluginName);

                // The credentials come straight from the authentication component and are returned
                // without conversion, unlike GetUser below.
                return authentication.Value.AuthenticateByPin(pin);
            }
        }

        IUser IOperationService.GetUser(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            using (PreventDisposing())
            {
                // The user resolved for the credentials is converted to the API type before
                // returning.
                return authentication.Value.GetUser(credentials).CreateFrom();
            }
        }
        #endregion
        #region Deliveries

        /// <summary>
        /// The argument is an order sync revision; a delivery is part of its delivery order, so
        /// GetUpdatedDeliveries below reads by the same revision.
        /// </summary>
        List<IDelivery> IOperationService.GetUpdatedDeliveriesByOrder(int orderSyncRevisionFrom)
        {
            using (PreventDisposing())
            {
                // Each updated delivery order yields only its Delivery part; the order wrapper is
                // dropped after conversion.
                return DeliveryService.GetUpdatedDeliveryOrders(orderSyncRevisionFrom).Select(e => e.Delivery.CreateFrom()).ToList();
            }
        }

        List<IDelivery> IOperationService.GetUpdatedDeliveries(int deliverySyncRevisionFrom)
        {
            using (PreventDisposing())
            {
                // Reads the same service call as GetUpdatedDeliveriesByOrder, passing the given
                // revision through unchanged.
                return DeliveryService.GetUpdatedDeliveryOrders(deliverySyncRevisionFrom).Select(e => e.Delivery.CreateFrom()).ToList();
            }
        }

        bool IOperationService.IsActiveForDeliveries(IDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));
            // The discount type is resolved before the scope opens, so an unknown discount type
            // fails before any delivery check runs.
            var discountTypeSource = GetDiscountTypeSource(discountType);
            using (PreventDisposing())
            {
                return IsActiveForDeliveriesImpl(discountTypeSource);
            }
        }

        IDeliveryTerminalWorkload IOperationService.CalculateDeliveryTerminalWorkload()
        {
            using (PreventDisposing())
            {
                return CalculateDeliveryTerminalWorkload().CreateFrom();
            }
        }

        IRestaurantSection IOperationService.GetDeliverySection()
        {
            using (PreventDisposing())
            {
                return GetDeliverySectionImpl().CreateFrom();
            }
        }

        IDelivery IOperationService.TryGetDeliveryByOrderId(Guid orderId)
        {
            using (PreventDisposing())
            {
                // The delivery found for the order id is passed to CreateFrom as is, including
                // when the lookup finds nothing.
                return TryGetDeliveryByOrderId(orderId).CreateFrom();
            }
        }

        bool IOperationService.IsDeliveryActive()
        {
            using (PreventDisposing())
            {
                return IsDeliveryActive();
            }
        }

        bool IOperationService.IsDeliveryConfirmationActive()
        {
            using (PreventDisposing())
            {
                return IsDeliveryConfirmationActive();
            }
        }

        void IOperationService.CancelNewDelivery(ICredentials credentials, IDelivery delivery, IDeliveryCancelCause cancelCause)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));
            if (cancelCause == null) throw new ArgumentNullException(nameof(cancelCause));

            // Only the service instance with extension point 0 may cancel; instances handed to
            // notification event handlers have a non-zero extension point and are refused before
            // any lookup happens.
            if (extensionPoint != 0)
                throw new InvalidOperationException($"Method “{nameof(CancelNewDelivery)}” cannot be called using operation service of notification event handler, use default operation service.");

            // Delivery and cause are resolved before the scope and before authentication, so an
            // unknown delivery or cause fails without resolving the user.
            var deliverySource = GetDeliverySource(delivery);
            var deliveryCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                // The credentials become an internal user, which is what the internal cancel
                // method receives; the API credentials object is not passed on.
                var user = authentication.Value.GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", pluginName);
                CancelNewDelivery(user, deliverySource, deliveryCauseSource);
            }
        }

        void IOperationService.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", pluginName);

                // Arguments are forwarded without null checks or validation; marks map a Guid key
                // to an integer value.
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
            }
        }

        #endregion
        #region Organization

        ITerminalsGroup IOperationService.GetHostTerminalsGroup()
        {
            using (PreventDisposing())
            {
                return GetCurrentGroup().CreateFrom();
            }
        }

        IHostTerminal IOperationService.GetHostTerminal()
        {
            using (PreventDisposing())
            {
                // Returns the internal result directly, with no CreateFrom conversion, unlike the
                // other host lookups.
                return GetHostTerminal();
            }
        }

        List<IPointOfSale> IOperationService.GetHostTerminalPointsOfSale()
        {
            using (PreventDisposing())
            {
                // Every point of sale of the current terminal is converted separately into a new
                // list.
                return GetCurrentTerminalPointsOfSale().Select(e => e.CreateFrom()).ToList();
            }
        }

        CultureInfo IOperationService.GetHostTerminalCultureInfo()
        {
            using (PreventDisposing())
            {
                // The culture is returned as the framework CultureInfo object, with no API
                // wrapper.
                return GetHostTerminalCultureInfoImpl();
            }
        }

        IRestaurant IOperationService.GetHostRestaurant()
        {
            using (PreventDisposing())
            {
                return GetCurrentRestaurant().CreateFrom();
            }
        }

        IDeliverySettings IOperationService.GetHostDeliverySettings()
        {
            using (PreventDisposing())
            {
                // The delivery settings are converted to the API settings type aliased at the top
                // of the file.
                return GetDeliverySettings().CreateFrom();
            }
        }

        #endregion
        #region Orders

        List<IOrder> IOperationService.GetOrders()
        {
            using (PreventDisposing())
            {
                // Each order returned by the internal call is converted to an API order, in the
                // order that call returns them.
                return GetOrders().Select(e => e.CreateFrom()).ToList();
            }
        }

        IOrder IOperationService.GetOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                // Differs from TryGetOrderById only in which internal lookup runs; both convert
                // the result through CreateFrom.
                return GetOrderById(id).CreateFrom();
            }
        }

        IOrder IOperationService.TryGetOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                return TryGetOrderById(id).CreateFrom();
            }
        }

        #endregion
        #region Deprecated

        [Obsolete]
        List<IRemovalType> IOperationService.GetActiveRemovalTypes()
        {
            using (PreventDisposing())
            {
                // Keeps not-deleted removal types flagged as available for manual use in front;
                // AsEnumerable moves the conversion to in-memory LINQ so CreateFrom runs on
                // materialized entities.
                return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>().Where(x => x.IsAvailableForManualInFront).AsEnumerable().Select(e => e.CreateFrom()).ToList();
            }
        }

        #endregion

        #region Assortment

        List<IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct> IOperationService.GetProducts()
        {
            using (PreventDisposing())
            {
                // Only products returned by GetActiveProducts are exposed, each converted to the
                // assortment API product type.
                return GetActiveProducts().Select(e => e.CreateFrom()).ToList();
            }
        }

        #endregion
    }
}
