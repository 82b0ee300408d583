/*
 * Defines an edit action that creates a new delivery order and gives it freshly generated order
 * and delivery ids. Validation runs in two stages. The interface PreCheckArguments rejects a null
 * phone or order type and passes the raw API values to the static PreCheck. WriteChanges first
 * resolves the order type, client and operator into internal entities, checks them again through
 * CheckArguments and Check, and only then calls Apply. Apply hands all the work to
 * CreateDeliveryOrderWithPredefinedId.Apply, which also reuses PreCheck and Check. After creation,
 * WriteChanges stores the lock, the new entity and the result in the session context and in the
 * caller's dictionaries under action index i.
 */
using System;
using System.Collections.Generic;

using log4net;

using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

using V7ApiEntities = IxteMex.Api.Data;
using V7InternalApiEntities = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9Preview3.Editors.Actions
{
    /// <summary>
    /// Only the public request properties are stored on the instance, so each stage reads its input
    /// from them again.
    /// </summary>
    [Serializable]
    internal sealed class CreateDeliveryOrder : IEditActionBase
    {
        /// <summary>
        /// Checks API-level values before any entity is resolved. Only the type, both timestamps,
        /// phone, address, fixedRestrictions and duration are examined, and the first rule that
        /// fails throws.
        /// </summary>
        internal static void PreCheck(
            int? number,
            DateTime creationTime,
            string phone,
            V7ApiEntities.Brd.AddressDto address,
            TimeSpan? duration,
            string zone,
            bool fixedRestrictions,
            DateTime? expectedDeliverTime,
            bool hasFixedBraratroCardDiscounts,
            V7ApiEntities.Organization.IOrderType type,
            IClientStub client,
            IUser deliveryOperator)
        {
            // type is not null here because the interface PreCheckArguments rejects a null Type
            // before calling this. An order type whose service type is Common is refused for a
            // delivery.
            if (type.OrderServiceType == V7ApiEntities.Organization.OrderServiceTypes.Common)
            {
                throw new ConstraintViolationException("Order service type of order type cannot be 'Common'.");
            }

            // Both timestamps must fit the SQL date range; the expected time is optional and is
            // only checked when present.
            EditSessionWriter.CheckDateTimeIsSqlCompatible(creationTime, nameof(creationTime));
            if (expectedDeliverTime != null)
            {
                EditSessionWriter.CheckDateTimeIsSqlCompatible(expectedDeliverTime.Value, nameof(expectedDeliverTime));
            }

            EditSessionWriter.PrecheckPhone(phone);
            // Whether an address is present decides the delivery kind, which is checked against
            // the configured service mode. With SELF_SERVICE_ONLY any address fails, with
            // COURIER_ONLY a missing address fails, and any other mode accepts both.
            if (address != null)
            {
                if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY)
                {
                    throw new ConstraintViolationException("Cannot create courier delivery: current delivery service mode is self-service only.");
                }

                EditSessionWriter.PrecheckAddress(address);
            }
            else if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY)
            {
                throw new ConstraintViolationException("Cannot create self-service delivery: current delivery service mode is courier-service only.");
            }

            // Fixed restrictions need an explicit duration. For example, fixedRestrictions true
            // with a null duration throws, while false with a null duration passes, and the
            // default duration is then chosen in CreateDeliveryOrderWithPredefinedId.Apply.
            if (fixedRestrictions && duration == null)
            {
                throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
            }
        }

        /// <summary>
        /// Second-stage check on resolved internal entities, run from WriteChanges. It makes the
        /// address agree with the order type's own service type, whereas PreCheck could only
        /// compare it with the global delivery mode.
        /// </summary>
        internal static void Check(
            int? number,
            DateTime creationTime,
            string phone,
            V7ApiEntities.Brd.AddressDto address,
            TimeSpan? duration,
            string zone,
            bool fixedRestrictions,
            DateTime? expectedDeliverTime,
            bool hasFixedBraratroCardDiscounts,
            V7InternalApiEntities.IOrderType type,
            ICustomerBuilder client,
            V7InternalApiEntities.IUser deliveryOperator,
            SessionContext context)
        {
            // Courier delivery requires an address and self-service delivery forbids one; other
            // service types are not constrained by these two rules.
            if (address == null && type.OrderServiceType == V7InternalApiEntities.OrderServiceTypes.DeliveryByCourier)
            {
                throw new ConstraintViolationException("Cannot create courier-service delivery without address.");
            }

            if (address != null && type.OrderServiceType == V7InternalApiEntities.OrderServiceTypes.DeliveryBySelf)
            {
                throw new ConstraintViolationException("Cannot create self-service delivery with address.");
            }

            // The same duration rule as in PreCheck is enforced again at this stage.
            if (fixedRestrictions && duration == null)
            {
                throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
            }
        }

        /// <summary>
        /// Creates the order through CreateDeliveryOrderWithPredefinedId.Apply, and the two new
        /// Guids become its id and deliveryId arguments. Because that static Apply is called
        /// directly, that class's CheckArguments does not run, so these ids are not added to
        /// context.UsedPredefinedId.
        /// </summary>
        private static LockedActionResult<IDeliveryOrderBuilder> Apply(
            int? number,
            DateTime creationTime,
            string phone,
            V7ApiEntities.Brd.AddressDto address,
            TimeSpan? duration,
            string zone, 
            bool fixedRestrictions,
            DateTime? expectedDeliverTime,
            bool hasFixedBraratroCardDiscounts,
            V7InternalApiEntities.IOrderType type,
            ICustomerBuilder client,
            V7InternalApiEntities.IUser deliveryOperator,
            SessionContext context)
        {
            return CreateDeliveryOrderWithPredefinedId.Apply(
                Guid.NewGuid(),
                Guid.NewGuid(),
                number,
                creationTime,
                phone,
                address,
                duration,
                zone, 
                fixedRestrictions,
                expectedDeliverTime, 
                hasFixedBraratroCardDiscounts,
                type,
                client,
                deliveryOperator,
                context);
        }

        /// <summary>
        /// These IsSerializable properties form the action's request payload. Phone and Type are
        /// required, while Number, Address, Duration, Zone, ExpectedDeliverTime, Client and
        /// DeliveryOperator may be null.
        /// </summary>
        [IsSerializable]
        public int? Number { get; set; }
        [IsSerializable]
        public DateTime CreationTime { get; set; }
        [IsSerializable]
        public string Phone { get; set; }
        [IsSerializable]
        public V7ApiEntities.Brd.AddressDto Address { get; set; }
        [IsSerializable]
        public TimeSpan? Duration { get; set; }
        [IsSerializable]
        public string Zone { get; set; }
        [IsSerializable]
        public bool FixedRestrictions { get; set; }
        [IsSerializable]
        public DateTime? ExpectedDeliverTime { get; set; }
        [IsSerializable]
        public bool HasFixedBraratroCardDiscounts { get; set; }
        [IsSerializable]
        public V7ApiEntities.Organization.IOrderType Type { get; set; }
        [IsSerializable]
        public IClientStub Client { get; set; }
        [IsSerializable]
        public V7ApiEntities.Security.IUser DeliveryOperator { get; set; }

        /// <summary>
        /// Declares no existing entities to lock. The lock on the new delivery comes from the
        /// create call inside Apply and is added to context.LocksOnEntities in WriteChanges.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            yield return Permission.CAN_EDIT_DELIVERY;
        }

        /// <summary>
        /// Phone and Type are the only values required here; every other property may be null at
        /// this stage.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Phone == null)
            {
                throw new ArgumentNullException("CreateDeliveryOrder.Phone");
            }
            if (Type == null)
            {
                throw new ArgumentNullException("CreateDeliveryOrder.Type");
            }

            PreCheckArguments(
                Number,
                CreationTime,
                Phone,
                Address,
                Duration,
                Zone, 
                FixedRestrictions,
                ExpectedDeliverTime,
                HasFixedBraratroCardDiscounts,
                Type,
                Client,
                DeliveryOperator);
        }

        /// <summary>
        /// Forwards to the static PreCheck, which CreateDeliveryOrderWithPredefinedId also calls,
        /// so both actions share one set of rules.
        /// </summary>
        private void PreCheckArguments(
            [AutoGenerated] int? number,
            [AutoGenerated] DateTime creationTime,
            [AutoGenerated] string phone,
            [AutoGenerated] V7ApiEntities.Brd.AddressDto address,
            [AutoGenerated] TimeSpan? duration,
            [AutoGenerated] string zone,
            [AutoGenerated] bool fixedRestrictions,
            [AutoGenerated] DateTime? expectedDeliverTime,
            [AutoGenerated] bool hasFixedBraratroCardDiscounts,
            [AutoGenerated] V7ApiEntities.Organization.IOrderType type,
            [AutoGenerated] IClientStub client,
            [AutoGenerated] V7ApiEntities.Security.IUser deliveryOperator)
        {
            PreCheck(
                number,
                creationTime,
                phone,
                address,
                duration,
                zone,
                fixedRestrictions,
                expectedDeliverTime,
                hasFixedBraratroCardDiscounts,
                type,
                client,
                deliveryOperator);
        }

        /// <summary>
        /// Same forwarding for the second stage, now with the internal order type, customer builder
        /// and user in place of the API objects.
        /// </summary>
        private void CheckArguments(
            [AutoGenerated] int? number,
            [AutoGenerated] DateTime creationTime,
            [AutoGenerated] string phone,
            [AutoGenerated] V7ApiEntities.Brd.AddressDto address,
            [AutoGenerated] TimeSpan? duration,
            [AutoGenerated] string zone, 
            [AutoGenerated] bool fixedRestrictions,
            [AutoGenerated] DateTime? expectedDeliverTime,
            [AutoGenerated] bool hasFixedBraratroCardDiscounts,
            [AutoGenerated] V7InternalApiEntities.IOrderType type,
            [AutoGenerated] ICustomerBuilder client,
            [AutoGenerated] V7InternalApiEntities.IUser deliveryOperator,
            SessionContext context)
        {
            Check(
                number,
                creationTime,
                phone,
                address,
                duration,
                zone,
                fixedRestrictions,
                expectedDeliverTime,
                hasFixedBraratroCardDiscounts,
                type,
                client,
                deliveryOperator,
                context);
        }

        /// <summary>
        /// Resolves the references, checks them, creates the order and records the outcome. i is
        /// this action's index and the key under which both dictionaries receive the result.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
                              IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var number = Number; // can be null
            var creationTime = CreationTime;
            var phone = Phone;
            var address = Address;
            var duration = Duration;
            var zone = Zone; 
            var fixedRestrictions = FixedRestrictions;
            var expectedDeliverTime = ExpectedDeliverTime;
            var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            // Type is resolved without a null test because PreCheckArguments has already rejected
            // a null Type; Client and DeliveryOperator stay null when absent. createdEntities is
            // passed so that a client stub can be resolved against entities that earlier actions
            // stored under their indexes.
            var type = EditSessionWriter.GetOrderType(Type);
            var client = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            var deliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);

            // Checking must come before Apply, because Apply creates and locks the delivery in the
            // same call.
            CheckArguments(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime,
                           hasFixedBraratroCardDiscounts, type, client, deliveryOperator, context);
            var actionResult = Apply(number, creationTime, phone, address, duration, zone, 
                                     fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator,
                                     context);
            // The lock holder joins the session's locks. The entity is stored under index i, in
            // the delivery-order cache keyed by its id, and in the changed-order list, and the
            // full result is stored under index i.
            context.LocksOnEntities.Add(actionResult.LockHolder);
            createdEntities[i] = actionResult.Entity;
            context.CachedEntities.DeliveryOrders[actionResult.Entity.Id] = actionResult.Entity;
            actionNumbersToCreatedApiEntities[i] = actionResult;
            context.CachedEntities.AddChangedDeliveryOrder(actionResult.Entity);
        }

        /// <summary>
        /// Only a client given as a new-entity stub is checked against the session number and
        /// action index; a stub for an existing client and a null client are both skipped.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client != null && Client is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
            }
        }
    }
}
