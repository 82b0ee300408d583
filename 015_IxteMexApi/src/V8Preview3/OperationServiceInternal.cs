/*
 * Bridges plugin-facing API calls onto cash server services. It registers plugin handlers that
 * build e-invoice order items, converting server orders and items into API types and the handler's
 * answer back again. It also looks up products by barcode and rides of delivery orders, and edits
 * a delivery's current ride. Every ride edit follows the same order: find the delivery by ride id,
 * check string lengths, take the order lock with GetLockSilent and CheckLock, edit through a
 * builder, then save with the locked objects. A lock-holder wrapper keeps a successful lock from
 * being released on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.CentralPayment.Yookassa;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Accounting;
using Brarovo.CashServer.Services.Data.Comments;
using Brarovo.CashServer.Services.Data.Creation.Module;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.FeatureToggling;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.Cooking;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Rest;
using Brarovo.CashServer.Services.Data.Sm;
using Brarovo.CashServer.Services.Data.TerminalSupport;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Nomenclature;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Sm;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Integration;
using Brarovo.CashServer.Services.Nomenclature.EditStopListItems;
using Brarovo.CashServer.Services.Nomenclature.EditStopListItems.Input;
using Brarovo.CashServer.Services.Nomenclature.EditStopListItems.Interfaces;
using Brarovo.CashServer.Services.Nomenclature.EditStopListItems.Repositories;
using Brarovo.CashServer.Services.Nomenclature.EditStopListItems.Services;
using Brarovo.CashServer.Services.Timezones;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMex.Api.Data.Loyalty;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Orders.Cooking;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Sm;
using IxteMex.Api.Data.Staff;
using IxteMex.Api.Data.Suppliers;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V8Preview3.Data;
using IxteMex.Api.V8Preview3.Editors;
using IxteMex.Api.V8Preview3.Extensions;
using IBrandFactory = Brarovo.CashServer.Services.EntityBuilders.Nomenclature.IBrandFactory;
using ICard = Brarovo.CashServer.Services.Data.Sm.ICard;
using IDataService = Brarovo.CashServer.Services.Data.IDataService;
using IOperationService = IxteMex.Api.V8Preview3.IOperationService;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IReceiptComment = Brarovo.CashServer.Services.Data.Comments.IReceiptComment;
using OrderStatus = IxteMex.Api.Data.Orders.OrderStatus;
using PaymentSplitMode = IxteMex.Api.Data.Payments.PaymentSplitMode;
using Product = IxteMex.Api.UI.Product;
using ProductType = IxteMex.Api.Data.Assortment.ProductType;
using Ride = IxteMex.Api.Data.Brd.Ride;
using RideStatus = IxteMex.Api.Data.Brd.RideStatus;
using Table = IxteMex.Api.Data.Orders.Table;
using User = IxteMex.Api.Data.Common.User;
using VatInvoiceOrderItem = IxteMex.Api.UI.VatInvoiceOrderItem;
using ICloseOrderResult = Brarovo.CashServer.Services.Data.Orders.ICloseOrderResult;
using IStopListUpdateInfo = IxteMex.Api.UI.IStopListUpdateInfo;
using IStopListUpdateInfoWithBrarovoProduct = IxteMex.Api.UI.IStopListUpdateInfoWithBrarovoProduct;
using Orchestrator = Brarovo.CashServer.Services.Nomenclature.EditStopListItems.Orchestrator;
using BrarovoGuestPortion = IxteMex.Api.UI.GuestPortion;

namespace IxteMex.Api.V8Preview3
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Shared registration path for both public handler variants. The plugin handler is wrapped
        /// in an adapter that the server calls with its own order and item types. memberName is
        /// filled by the compiler with the calling method's name, so the log names the variant the
        /// plugin used.
        /// </summary>
        private IDisposable RegisterBuildEInvoiceOrderItemsHandlerCore(
            [NotNull] Func<(IOrder order, Guid? selectedGuestId,
                PaymentSplitMode splitMode,
                IReadOnlyCollection<(Guid? guestId, decimal summ, bool isSplitByProducts)> meansGuestSumm,
                IReadOnlyCollection<VatInvoiceOrderItem> kkmOrderItems), IReadOnlyCollection<VatInvoiceOrderItem>> handler,
            [CallerMemberName] string memberName = "")
        {
            // Both variants reach this same registration call. A null result is treated as an
            // existing registration and reported as an InvalidOperationException below, so a
            // second registration through either variant fails.
            var registration = ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler(
                ((IBaseOrderEntity order, Guid? selectedGuestId, Brarovo.CashServer.Services.Data.PaymentSplitMode splitMode, IReadOnlyCollection<(Guid? guestId, decimal summ, bool isSplitByProducts)> meansGuestSumm, IReadOnlyCollection<Brarovo.CashServer.Services.Data.VatInvoiceOrderItem> kkmOrderItems) x) =>
                {
                    // A new Projector is created on each server call, and it turns the server
                    // order into the API IOrder passed to the plugin.
                    var projector = new Projector();
                    var order = projector.CreateFrom(x.order);
                    // The ids of the order's guests, whose Contains is handed to ConvertFromApi so
                    // that guest ids on returned items can be checked against this order's guests.
                    var orderGuests = x.order.Guests.Select(g => g.Id).ToHashSet(GuidComparer.Default);
                    try
                    {
                        // Split mode and items are converted to API types. selectedGuestId and the
                        // per-guest sums tuple pass through unchanged.
                        var result = handler((order, x.selectedGuestId, x.splitMode.ToApiPaymentSplitMode(), x.meansGuestSumm, x.kkmOrderItems
                            .Select(y => y.ConvertToApi()).ToList()));
                        // A null answer from the handler stays null rather than becoming an empty
                        // list.
                        return result?.Select(i => i.ConvertFromApi(orderGuests.Contains)).ToList();
                    }
                    catch (Exception e)
                    {
                        // Plugin exceptions are logged with the registering member, the order
                        // number and the order id, and are not rethrown. The server then gets
                        // null, the same as when the handler itself returns null.
                        Log.Warn($"handler that registered by “{memberName}” provided by plugin “{plugin.Name}” thrown an exception for order #{x.order.Number} ({x.order.Id}): {e}");
                        return null;
                    }
                }, plugin.Name);
            if (registration == null)
            {
                throw new InvalidOperationException("Handler that registered by RegisterBuildEInvoiceOrderItemsHandler or RegisterBuildEInvoiceOrderItemsWithSelectedGuestHandler has already been registered.");
            }

            return registration;
        }

        /// <summary>
        /// Variant for handlers that do not take a selected guest. The adapter drops
        /// selectedGuestId before calling the plugin.
        /// </summary>
        private IDisposable RegisterBuildEInvoiceOrderItemsHandler(
            [NotNull] Func<(IOrder order,
                PaymentSplitMode splitMode,
                IReadOnlyCollection<(Guid? guestId, decimal summ, bool isSplitByProducts)> meansGuestSumm,
                IReadOnlyCollection<VatInvoiceOrderItem> kkmOrderItems), IReadOnlyCollection<VatInvoiceOrderItem>>
                handler)
        {
            return RegisterBuildEInvoiceOrderItemsHandlerCore(x =>
                handler((x.order, x.splitMode, x.meansGuestSumm, x.kkmOrderItems)));
        }

        /// <summary>
        /// Variant for handlers that take the selected guest. The tuple is forwarded field for
        /// field.
        /// </summary>
        private IDisposable RegisterBuildEInvoiceOrderItemsWithSelectedGuestHandler(
            [NotNull] Func<(IOrder order, Guid? selectedGuestId,
                PaymentSplitMode splitMode,
                IReadOnlyCollection<(Guid? guestId, decimal summ, bool isSplitByProducts)> meansGuestSumm,
                IReadOnlyCollection<VatInvoiceOrderItem> kkmOrderItems), IReadOnlyCollection<VatInvoiceOrderItem>>
                handler)
        {
            return RegisterBuildEInvoiceOrderItemsHandlerCore(x =>
                handler((x.order, x.selectedGuestId, x.splitMode, x.meansGuestSumm, x.kkmOrderItems)));
        }

        [CanBeNull]
        private static Brarovo.CashServer.Services.Data.IProduct GetProductByBarcode(string barcode, bool includeDeleted)
        {
            // Barcodes are compared case-insensitively with the invariant culture. includeDeleted
            // picks between all products and non-deleted ones only, and the first match is
            // returned, or null if none matches.
            return includeDeleted
                ? Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IProduct>(p => barcode.Equals(p.Barcode, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault()
                : Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProduct>(p => barcode.Equals(p.Barcode, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Replaces only the courier part of the ride's external courier service data. A ride id
        /// with no delivery order gives EntityNotFoundException for Ride.
        /// </summary>
        private void ChangeRideExternalCouier(Guid rideId, string courierName, string courierPhone, string courierComment)
        {
            var order = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (order == null)
            {
                throw new EntityNotFoundException(rideId, typeof(Ride));
            }

            // Length limits are 180 for the name, 40 for the phone and 1000 for the comment,
            // checked before any lock is taken.
            EditSessionWriter.PrecheckStringPropertyConstraints(courierName, nameof(courierName), false, 180);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, nameof(courierPhone), false, 40);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, nameof(courierComment), false, 1000);

            // The lock is released when the method exits. CheckLock comes before the builder is
            // created, so nothing is edited unless the lock is held.
            using var lockHolder = GetLockSilent(order);

            CheckLock(lockHolder);

            var builder = order.CreateBuilder();
            // The current service's id and name are copied into the new data, so the service stays
            // the same and only the courier fields change.
            var currentEcs = builder.Delivery.ExternalCourierServiceData.Service;
            var newEcsData = new ExternalCourierServiceData
            (
                new CashServer.Services.Data.Deliveries.ExternalCourierService(currentEcs.Id, currentEcs.Name),
                new CashServer.Services.Data.Deliveries.ExternalCourier(courierName, courierPhone, courierComment)
            );
            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(builder.Delivery, newEcsData);
            // Saving goes through the locked objects token of the lock taken above.
            builder.ToBaseOrder().Save(lockHolder.LockedObjects);
            Log.Debug($"ECS courier of a ride with id = {rideId} of a delivery order #{order.Number} {order.Id} changed by plugin “{plugin.Name}” to courierName = {courierName}, courierPhone = {courierPhone}, courierComment = {courierComment}.");
        }

        /// <summary>
        /// Sets the current ride's status and details on a delivery order. A ride id with no
        /// delivery order gives EntityNotFoundException.
        /// </summary>
        private void ChangeRideStatus(Guid rideId, RideStatus newStatus, string? newStatusDetails)
        {
            var order = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (order == null)
            {
                throw new EntityNotFoundException(rideId, typeof(Ride));
            }

            var oldCurrentRide = order.Delivery.CurrentRide;
            var newRideStatus = newStatus.ToCashServerRideStatus();
            // When both status and details already match, the method returns without locking,
            // saving or logging. In that case the details string is also never length-checked.
            if (oldCurrentRide.Status == newRideStatus && oldCurrentRide.StatusDetails == newStatusDetails)
            {
                return;
            }
            EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, nameof(newStatusDetails), false, 1000);

            using var lockHolder = GetLockSilent(order);

            CheckLock(lockHolder);

            var builder = order.CreateBuilder();
            // The server service sets the status and, judging by its name, may also mark the
            // delivery. Only Delivered gets the extra step below.
            ServiceFactory.Instance.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(
                builder, newRideStatus, newStatusDetails);
            // Delivered additionally marks the whole delivery as delivered on the same builder, so
            // both changes go into one save.
            if (newStatus == RideStatus.Delivered)
            {
                Services.Deliveries.SetDeliveryDelivered(builder);
            }
            builder.ToBaseOrder().Save(lockHolder.LockedObjects);
            // Logs the previous status in server form and the new status in API form.
            Log.Debug($"Status of a ride with id = {rideId} of a delivery order #{order.Number} {order.Id} changed by plugin “{plugin.Name}”"
                      + $" from {oldCurrentRide.Status} to {newStatus}. New status details are: “{newStatusDetails}“");
        }

        /// <summary>
        /// Sets or clears the current ride's external id, which may be null and is limited to 255
        /// characters. Unlike the other ride edits, a missing delivery here gives
        /// InvalidOperationException, and the change is not logged.
        /// </summary>
        private void ChangeRideExternalId(Guid rideId, [CanBeNull] string externalId)
        {
            var order = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (order == null)
            {
                throw new InvalidOperationException(
                    $"There's no delivery order related to a ride with Id {rideId}.");
            }

            EditSessionWriter.PrecheckStringPropertyConstraints(externalId, nameof(externalId), false, 255);

            using var lockHolder = GetLockSilent(order);

            CheckLock(lockHolder);

            var builder = order.CreateBuilder();
            builder.Delivery.CurrentRide.SetExternalId(externalId);
            builder.ToBaseOrder().Save(lockHolder.LockedObjects);
        }

        /// <summary>
        /// Builds an API Ride from the delivery order's current ride. It returns null when the
        /// order is missing or has no current ride.
        /// </summary>
        [CanBeNull]
        private static Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(orderId);
            var crDto = order?.Delivery.CurrentRide;
            if (crDto == null)
            {
                return null;
            }

            var ride = new Ride(crDto.Id);
            ride.EcsId = crDto.ExternalCourierServiceId;
            ride.OrderId = orderId;
            ride.ExternalId = crDto.ExternalId;
            ride.Status = crDto.Status.ToApiRideStatus();
            ride.StatusDetails = crDto.StatusDetails;
            // The ride's revision is the order's SyncRevision, so any change to the order also
            // changes it.
            ride.Revision = order.SyncRevision;
            return ride;
        }

        [CanBeNull]
        private static Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamForUser([NotNull] Brarovo.CashServer.Services.Data.IUser user)
        {
            return user.TryGetWaiterTeam();
        }

        /// <summary>
        /// One logger is shared by every instance and every method of the class.
        /// </summary>
        [NotNull]
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        /// <summary>
        /// Lock holder that exposes an already successful lock but does nothing on dispose. Passing
        /// it into code that disposes its holder leaves the lock in place, and the wrapped holder
        /// stays responsible for the release.
        /// </summary>
        private sealed class UnreleasableLockHolder
            : Brarovo.CashServer.Services.Data.LockInfo.ILockHolder
        {
            public UnreleasableLockHolder(Brarovo.CashServer.Services.Data.LockInfo.ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                {
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                }

                // Only successful locks may be wrapped, which is why IsSuccessLock can always
                // answer true.
                if (!underlyingLockHolder.IsSuccessLock)
                {
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
                }

                // The locked objects token is taken from the wrapped holder once, at construction.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            public bool IsSuccessLock => true;
            public ILockedObjectsToken LockedObjects { get; }

            public void Dispose()
            {
                // Ignore dispose!
            }
        }
    }
}
