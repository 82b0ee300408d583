extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Extensions;
using IxteMex.Api.V8.Editors;
using IOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder;
using PaymentSplitMode = IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode;
using RideStatus = IxteMexApiV8::IxteMex.Api.Data.Brd.RideStatus;
using VatInvoiceOrderItem = IxteMexApiV8::IxteMex.Api.UI.VatInvoiceOrderItem;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    /// Провайдер операций.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_RegisterBuildEInvoiceOrderItemsHandler // a repeat: OperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler is built in OperationServiceInternal.CustomDataAndHandlers.cs
        /// <summary>
        /// Wraps a plugin's e-invoice line builder so it can be registered with the cash server.
        /// The returned subscription is what the caller disposes to unregister it. Only one handler
        /// may be registered, and a second registration throws.
        /// </summary>
        private IDisposable RegisterBuildEInvoiceOrderItemsHandler(Func<(IOrder, Guid?, PaymentSplitMode, IReadOnlyCollection<(Guid? Id, decimal Amount, bool Vat)>, IReadOnlyCollection<VatInvoiceOrderItem>), IReadOnlyCollection<VatInvoiceOrderItem>> handler)
        {
            var subscription = ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler(x =>
                {
                    var orderApiCreatedFromCsOrder = new Data.Projector().CreateFrom(x.order);
                    // Guest ids go into a set once, so each converted item can test ownership
                    // without scanning the order's guests again.
                    var orderGuests = x.order.Guests.Select(g => g.Id).ToHashSet(GuidComparer.Default);
                    try
                    {
                        // A null result from the plugin stays null. Converted items may refer only
                        // to guests of this order, so any other guest id fails the Contains check
                        // on the set built above.
                        return handler((orderApiCreatedFromCsOrder, x.paymentId, x.splitMode.ToApiPaymentSplitMode(), x.paymentAmounts, x.vatInvoiceItems.Select(y => y.ConvertToApi()).ToList()))?.Select(i => i.ConvertFromApi(orderGuests.Contains)).ToList();
                    }
                    catch (Exception exc)
                    {
                        // A failing plugin must not break invoice building. The exception is
                        // logged with the plugin name and order, and null is returned as if no
                        // handler had produced lines.
                        Log.Warn($"BuildEInvoiceOrderItemsHandler provided by plugin “{plugin.Name}” thrown an exception for order #{x.order.Number} ({x.order.Id}): {exc}");
                        return null;
                    }
                },
                 plugin.Name);

            // A null subscription means a handler is already registered, so this is reported as an
            // error rather than ignored.
            if (subscription == null)
                throw new InvalidOperationException("BuildEInvoiceOrderItemsHandler has already been registered.");

            return subscription;
        }
#endif


        // ---------- Helpers ----------

#if REPEAT_OF_OperationServiceInternal_GetProductByBarcode // a repeat: OperationServiceInternal.GetProductByBarcode is built in OperationServiceInternal.CustomDataAndHandlers.cs
        private static Brarovo.CashServer.Services.Data.IProduct GetProductByBarcode(string barcode, bool includeDeleted)
        {
            // includeDeleted chooses whether deleted products can match. When several products
            // share a barcode, the first match is returned, and null when there is none.
            if (includeDeleted)
            {
                return Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IProduct>(product => product.Barcode == barcode)
                    .FirstOrDefault();
            }
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProduct>(product => product.Barcode == barcode)
                .FirstOrDefault();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalCourier // another version (no acting user): ChangeRideExternalCourier, ChangeRideStatus and SetExternalCourierServiceData are built in OperationServiceInternal.CustomDataAndHandlers.cs
        private void ChangeRideExternalCouier(Guid rideId, string courierName, string courierPhone, string courierComment)
        {
            var deliveryOrder = (Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (deliveryOrder == null)
            {
                throw new EntityNotFoundException(rideId, typeof(IxteMexApiV8::IxteMex.Api.Data.Brd.Ride));
            }

            // Field lengths are checked before the lock is taken, so invalid input fails without
            // locking the order.
            EditSessionWriter.PrecheckStringPropertyConstraints(courierName, "courierName", allowNull: false, maxLength: 180);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, "courierPhone", allowNull: false, maxLength: 40);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, "courierComment", allowNull: false, maxLength: 1000);

            // Every edit follows the same order: lock the order, check that the lock was taken,
            // build the change, then save with the locked objects.
            using (var lockHolder = GetLockSilent(deliveryOrder))
            {
                CheckLock(lockHolder);

                var deliveryOrderBuilder = deliveryOrder.CreateBuilder();
                SetExternalCourierServiceData(deliveryOrderBuilder, new Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier(courierName, courierPhone, courierComment));

                deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        private void ChangeRideStatus(Guid rideId, RideStatus newStatus, string newStatusDetails)
        {
            var deliveryOrder = (Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity)Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (deliveryOrder == null)
            {
                throw new EntityNotFoundException(rideId, typeof(IxteMexApiV8::IxteMex.Api.Data.Brd.Ride));
            }

            var currentRide = deliveryOrder.Delivery.CurrentRide;

            var cashServerRideStatus = RideStatusExtensions.ToCashServerRideStatus(newStatus);
            // If both the status and the details are unchanged, the method returns before
            // validating or locking, so repeating the same call writes nothing.
            if (currentRide.Status == cashServerRideStatus && currentRide.StatusDetails == newStatusDetails)
            {
                return;
            }

            // This validation runs after the no-change check, so an unchanged call with oversized
            // details still returns quietly.
            EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, "newStatusDetails", allowNull: false, maxLength: 1000);

            using (var lockHolder = GetLockSilent(deliveryOrder))
            {
                CheckLock(lockHolder);

                var deliveryOrderBuilder = deliveryOrder.CreateBuilder();

                // The status is set on the builder before the courier or delivered changes, and
                // all of them are saved together in one Save under the same lock.
                Brarovo.CashServer.Services.ServiceFactory.Instance.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(deliveryOrderBuilder, cashServerRideStatus, newStatusDetails);

                // A failed automatic or manual courier assignment clears the external courier
                // data, so a stale courier is not left on the ride.
                if (newStatus == RideStatus.AutoCbdFailed || newStatus == RideStatus.CbdFailed)
                {
                    // If ECS courier assign or update is failed then the courier data should be removed.
                    SetExternalCourierServiceData(deliveryOrderBuilder, null);
                }

                if (newStatus == RideStatus.Delivered)
                {
                    Services.Deliveries.SetDeliveryDelivered(deliveryOrderBuilder);
                }

                deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                // currentRide is the entity read before the change, so the old status logged here
                // is the value from before the edit.
                Log.Debug($"Status of a ride with id = {rideId} of a delivery order #{deliveryOrder.Number} {deliveryOrder.Id} changed by plugin “{plugin.Name}” from '{currentRide.Status}' to '{newStatus}'. New status details are: '{newStatusDetails}'");
            }
        }

        private void SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, Brarovo.CashServer.Services.Data.IExternalCourier courierData)
        {
            var currentRide = orderBuilder.Delivery.CurrentRide;
            // A courier can only be attached to an existing ride. Clearing with null also needs
            // one.
            if (currentRide == null)
            {
                throw new InvalidOperationException("Delivery ride can't be null when ECS courier is assigned to the delivery.");
            }
            var ecsInfo = orderBuilder.Delivery.ExternalCourierServiceData.Service;
            // The courier service id and name are kept, and only the courier part is replaced. A
            // null courierData leaves the service with no courier.
            var newEcsCourierData = new Brarovo.CashServer.Services.Data.Deliveries.ExternalCourierServiceData(new Brarovo.CashServer.Services.Data.Deliveries.ExternalCourierService(ecsInfo.Id, ecsInfo.Name), courierData);
            var prevCourierData = orderBuilder.Delivery.ExternalCourierServiceData.Courier;

            Brarovo.CashServer.Services.ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(orderBuilder.Delivery, newEcsCourierData);

            Log.Debug($"ECS courier data of a ride with id = {currentRide.Id} of a delivery order #{orderBuilder.Number} {orderBuilder.Id} " +
                $"changed by plugin “{plugin.Name}”. Name: from '{prevCourierData?.Name}' to '{courierData?.Name}', " +
                $"phone: from '{prevCourierData?.Phone}' to '{courierData?.Phone}', " +
                $"comment: from '{prevCourierData?.Comment}' to '{courierData?.Comment}'.");
        }

#endif

        private void ChangeRideExternalId(Guid rideId, string externalId)
        {
            var deliveryOrder = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (deliveryOrder == null)
            {
                // A missing delivery here raises InvalidOperationException, while the other ride
                // edits raise EntityNotFoundException.
                throw new InvalidOperationException($"There's no delivery order related to a ride with Id {rideId}.");
            }

            EditSessionWriter.PrecheckStringPropertyConstraints(externalId, "externalId", checkForNullEmptyAndWhitespaces: false, maxLength: 255);

            using (var lockHolder = GetLockSilent(deliveryOrder))
            {
                CheckLock(lockHolder);

                var deliveryOrderBuilder = deliveryOrder.CreateBuilder();
                deliveryOrderBuilder.Delivery.CurrentRide.SetExternalId(externalId);
                deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Returns null when there is no delivery order or it has no current ride. Revision carries
        /// the order's sync revision.
        /// </summary>
        private static IxteMexApiV8::IxteMex.Api.Data.Brd.Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var deliveryOrder = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(orderId);
            if (deliveryOrder == null)
            {
                return null;
            }

            var currentRide = deliveryOrder.Delivery.CurrentRide;
            if (currentRide == null)
            {
                return null;
            }

            return new IxteMexApiV8::IxteMex.Api.Data.Brd.Ride(currentRide.Id)
            {
                EcsId = currentRide.ExternalCourierServiceId,
                OrderId = deliveryOrder.Id,
                ExternalId = currentRide.ExternalId,
                Status = RideStatusExtensions.ToApiRideStatus(currentRide.Status),
                StatusDetails = currentRide.StatusDetails,
                Revision = deliveryOrder.SyncRevision
            };
        }

        private static Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamForUser(Brarovo.CashServer.Services.Data.IUser user)
        {
            return user.TryGetWaiterTeam();
        }

        // ---------- OperationServiceInternal ----------

        /// <summary>
        /// Логгер.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        // ---------- Helpers ----------

#if REPEAT_OF_OperationServiceInternal_UnreleasableLockHolder // a repeat: OperationServiceInternal.UnreleasableLockHolder is built in OperationServiceInternal.CashRegisterOperations.cs
        /// <summary>
        /// Объект, блокировку которого можно снять через вызов Dispose(), однако, фактическая блокировка снята не будет.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder
        {
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                // Only a successful lock may be wrapped, because IsSuccessLock always reports
                // true.
                if (!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");

                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            #region Implementation of ILockHolder

            /// <summary>
            /// Всегда <see cref="true"/>.
            /// </summary>
            public bool IsSuccessLock => true;

            /// <summary>
            /// Информация обо всех заблокированных объектах.
            /// </summary>
            public ILockedObjectsToken LockedObjects { get; }

            /// <summary>
            /// Не делает ничего.
            /// </summary>
            public void Dispose() { }

            #endregion
        }
#endif
    }
}
