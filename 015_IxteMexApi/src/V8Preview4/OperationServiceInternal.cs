/*
 * Lets a plugin register a builder for e-invoice order items, and lets it edit or read delivery
 * rides, with lookups of products by barcode and of a user's waiter team. Each ride edit first
 * finds the delivery order by ride id and prechecks string lengths. It then takes a lock with
 * GetLockSilent and checks it with CheckLock, edits a builder made from the order entity, and
 * saves with the lock's locked objects inside the using block, so the lock is held through the
 * save. Edits and handler failures are logged through the shared static Log, naming the plugin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Api.V8Preview4.Editors;
using IxteMex.Api.V8Preview4.Extensions;


namespace IxteMex.Api.V8Preview4
{
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        static OperationServiceInternal()
        {
            // Set once in the static constructor, so every instance shares one logger.
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

        /// <summary>
        /// Wraps the plugin handler so it sees API types: the order is projected to an API order,
        /// the split mode and existing items are converted to API form, and the items it returns
        /// are converted back. The other two tuple values are passed through as they are.
        /// </summary>
        private IDisposable RegisterBuildEInvoiceOrderItemsHandler(
            Func<ValueTuple<IOrder, Guid?, PaymentSplitMode, IReadOnlyCollection<ValueTuple<Guid?, decimal, bool>>,
                IReadOnlyCollection<VatInvoiceOrderItem>>, IReadOnlyCollection<VatInvoiceOrderItem>> handler)
        {
            var disposeHandle = ServiceProviderFactory.Integrations.TryRegisterBuildEInvoiceOrderItemsHandler(x =>
            {
                var orderEntity = new V8Preview4.Data.Projector().CreateFrom(x.Item1);
                // The order's guest ids go into a set, and its Contains is handed to
                // ConvertFromApi as a predicate when the returned items are converted back.
                var orderGuests = x.Item1.Guests.Select(g => g.Id).ToHashSet(GuidComparer.Default);
                try
                {
                    var result = handler((orderEntity, x.Item2, x.Item3.ToApiPaymentSplitMode(), x.Item4, x.Item5.Select(y=>y.ConvertToApi()).ToList()));
                    // A null result from the handler stays null instead of being converted.
                    return result?.Select(i => i.ConvertFromApi(orderGuests.Contains)).ToList();
                }
                catch (Exception e)
                {
                    // An exception from the plugin is logged as a warning and swallowed, and null
                    // is returned, so it does not reach the code that called the registered
                    // handler.
                    Log.Warn($"BuildEInvoiceOrderItemsHandler provided by plugin “{plugin.Name}” thrown an exception for order #{x.Item1.Number} ({x.Item1.Id}): {e}");
                    return null;
                }
            }, plugin.Name);

            // A null handle from TryRegister is taken to mean a handler is already registered, and
            // it is raised as an exception instead of returned.
            if (disposeHandle == null) throw new InvalidOperationException("BuildEInvoiceOrderItemsHandler has already been registered.");
            return disposeHandle;
        }

        /// <summary>
        /// Returns the first product whose barcode matches exactly, or null if none does.
        /// includeDeleted chooses between searching all products and only the ones not deleted.
        /// </summary>
        private static CashServer.Services.Data.IProduct GetProductByBarcode(string barcode, bool includeDeleted)
        {
            return includeDeleted
                ? Services.ServerEntities.GetAll<CashServer.Services.Data.IProduct>(product => product.Barcode == barcode).FirstOrDefault()
                : Services.ServerEntities.GetAllNotDeleted<CashServer.Services.Data.IProduct>(product => product.Barcode == barcode).FirstOrDefault();
        }

        /// <summary>
        /// Checks run in order: a missing delivery throws EntityNotFoundException, then the lengths
        /// are prechecked (name 180, phone 40, comment 1000). Null values pass, since none is
        /// required.
        /// </summary>
        private void ChangeRideExternalCouier(Guid rideId, string courierName, string courierPhone, string courierComment)
        {
            var orderEntity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (orderEntity == null) throw new EntityNotFoundException(rideId, typeof(Api.Data.Brd.Ride));

            EditSessionWriter.PrecheckStringPropertyConstraints(courierName, nameof(courierName), required: false, maxLength: 180);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierPhone, nameof(courierPhone), required: false, maxLength: 40);
            EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, nameof(courierComment), required: false, maxLength: 1000);

            // The order is locked before it is changed, and the same locked objects are passed to
            // Save so the save runs under this lock.
            using (var orderLockHolder = GetLockSilent(orderEntity))
            {
                CheckLock(orderLockHolder);

                IDeliveryOrderBuilder orderBuilder = orderEntity.CreateBuilder();
                // Only the courier is replaced; SetExternalCourierServiceData keeps the order's
                // current service.
                SetExternalCourierServiceData(orderBuilder, new ExternalCourier(courierName, courierPhone, courierComment));
                orderBuilder.ToBaseOrder().Save(orderLockHolder.LockedObjects);
            }
        }

        private void ChangeRideStatus(Guid rideId, Api.Data.Brd.RideStatus newStatus, string newStatusDetails)
        {
            var orderEntity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (orderEntity == null) throw new EntityNotFoundException(rideId, typeof(Api.Data.Brd.Ride));

            var existingRide = orderEntity.Delivery.CurrentRide;
            var newRideStatus = newStatus.ToCashServerRideStatus();
            // If both the status and its details already match, the method returns before
            // prechecking, locking or saving, so nothing is written or logged.
            var rideWillNotBeChanged = existingRide.Status == newRideStatus && existingRide.StatusDetails == newStatusDetails;
            if (rideWillNotBeChanged)
            {
                return;
            }

            EditSessionWriter.PrecheckStringPropertyConstraints(newStatusDetails, nameof(newStatusDetails), required: false, maxLength: 1000);

            using (var orderLockHolder = GetLockSilent(orderEntity))
            {
                CheckLock(orderLockHolder);

                var orderBuilder = orderEntity.CreateBuilder();
                // Sets the ride status and, going by its name, marks the delivery if the status is
                // a problem.
                ServiceFactory.Instance.Deliveries.SetRideStatusAndMarkDeliveryIfProblem(orderBuilder, newRideStatus, newStatusDetails);

                // For these two error statuses the courier is cleared: null is passed as the
                // courier, and the service is kept.
                if (newStatus == Api.Data.Brd.RideStatus.ErrorUnsupportedExternalCourierService || newStatus == Api.Data.Brd.RideStatus.ErrorExternalCourierUnassigned)
                {
                    SetExternalCourierServiceData(orderBuilder, null);
                }

                // A finished job also marks the whole delivery as delivered in the same save.
                if (newStatus == Api.Data.Brd.RideStatus.JobFinished)
                {
                    Services.Deliveries.SetDeliveryDelivered(orderBuilder);
                }

                orderBuilder.ToBaseOrder().Save(orderLockHolder.LockedObjects);
                Log.Debug($"Status of a ride with id = {rideId} of a delivery order #{orderEntity.Number} {orderEntity.Id} changed by plugin “{plugin.Name}”" + 
                          $" from '{existingRide.Status}' to '{newStatus}'. New status details are: '{newStatusDetails}'");
            }
        }

        /// <summary>
        /// Builds new external courier data from the order's current service id and name plus the
        /// given courier, where null clears the courier, and stores it on the delivery builder. The
        /// old and new name, phone and comment are logged. It throws if the delivery has no current
        /// ride.
        /// </summary>
        private void SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, IExternalCourier externalCourier)
        {
            var orderRide = orderBuilder.Delivery.CurrentRide;
            if (orderRide == null) throw new InvalidOperationException("Delivery ride can't be null when ECS courier is assigned to the delivery.");

            var orderService = orderBuilder.Delivery.ExternalCourierServiceData.Service;
            var newExternalCourierServiceData = new ExternalCourierServiceData(new ExternalCourierService(orderService.Id, orderService.Name), externalCourier);

            var oldCourier = orderBuilder.Delivery.ExternalCourierServiceData.Courier;
            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(orderBuilder.Delivery, newExternalCourierServiceData);
            Log.Debug($"ECS courier data of a ride with id = {orderRide.Id} of a delivery order #{orderBuilder.Number} {orderBuilder.Id} " + 
                        $"changed by plugin “{plugin.Name}”. " +
                        $"Name: from '{oldCourier?.Name}' to '{externalCourier?.Name}', " +
                        $"phone: from '{oldCourier?.Phone}' to '{externalCourier?.Phone}', " +
                        $"comment: from '{oldCourier?.Comment}' to '{externalCourier?.Comment}'.");
        }
        
        private void ChangeRideExternalId(Guid rideId, string externalId)
        {
            var orderEntity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            // Unlike the other ride edits, a missing order here throws InvalidOperationException,
            // not EntityNotFoundException.
            if (orderEntity == null) throw new InvalidOperationException($"There's no delivery order related to a ride with Id {rideId}.");

            // The external id may be null or empty, up to 255 characters.
            EditSessionWriter.PrecheckStringPropertyConstraints(externalId, nameof(externalId), required: false, maxLength: 255);

            using (var orderLockHolder = GetLockSilent(orderEntity))
            {
                CheckLock(orderLockHolder);

                var orderBuilder = orderEntity.CreateBuilder();
                orderBuilder.Delivery.CurrentRide.SetExternalId(externalId);
                orderBuilder.ToBaseOrder().Save(orderLockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Returns null when no delivery order has this id or the order has no current ride.
        /// Otherwise it copies the ride's fields into an API ride, with Revision taken from the
        /// order's SyncRevision.
        /// </summary>
        private static Api.Data.Brd.Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var orderEntity = Services.FrontEntities.TryGet<CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(orderId);
            if (orderEntity == null) return null;

            var orderRide = orderEntity.Delivery.CurrentRide;
            if (orderRide == null) return null;

            return new Api.Data.Brd.Ride(orderRide.Id)
            {
                EcsId = orderRide.ExternalCourierServiceId,
                OrderId = orderEntity.Id,
                ExternalId = orderRide.ExternalId,
                Status = orderRide.Status.ToApiRideStatus(),
                StatusDetails = orderRide.StatusDetails,
                Revision = orderEntity.SyncRevision
            };
        }
        
        private static CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamForUser(CashServer.Services.Data.IUser user)
        {
            return user.TryGetWaiterTeam();
        }

        #region Nested types

        /// <summary>
        /// Для того, чтобы плагин не мог нарушить логику работы локов.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder
        {
            /// <summary>
            /// Only a successful lock holder can be wrapped, so IsSuccessLock can always report
            /// true. The wrapper keeps only the underlying holder's locked objects.
            /// </summary>
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                if (!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            public bool IsSuccessLock => true;
            public ILockedObjectsToken LockedObjects { get; }
            /// <summary>
            /// Disposing the wrapper leaves the underlying lock held. Releasing it is left to the
            /// code that holds the underlying holder.
            /// </summary>
            public void Dispose()
            {
                // не можем освободить лок
            }
        }

        #endregion
    }
}
