/*
 * Defines an edit action that creates a delivery order with an order id and a delivery id chosen
 * by the caller, and holds the creation logic that CreateDeliveryOrder also uses. Its interface
 * PreCheckArguments requires a non-null Phone and Type and non-empty ids, then applies
 * CreateDeliveryOrder.PreCheck to the raw values. WriteChanges resolves the order type, client and
 * operator, and records both ids in context.UsedPredefinedId while running
 * CreateDeliveryOrder.Check. It then calls Apply, which works out the delivery time and duration,
 * creates and locks the delivery, fills its builder, and returns the locked result that
 * WriteChanges stores in the session context and the caller's dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
    /// Differs from CreateDeliveryOrder only in carrying Id and DeliveryId and in checking and
    /// recording them.
    /// </summary>
    [Serializable]
    internal sealed class CreateDeliveryOrderWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Static so that CreateDeliveryOrder can call it with generated ids. It expects the checks
        /// to have passed already and type to be non-null.
        /// </summary>
        internal static LockedActionResult<IDeliveryOrderBuilder> Apply(
            Guid id,
            Guid deliveryId,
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
            // The default duration depends on whether the type is courier delivery, and an
            // explicit duration overrides it. Both values are truncated to whole minutes, so a
            // duration of 45 minutes 50 seconds gives 45.
            var defaultDeliveryDurationInMins = (long)EditSessionWriter.GetDefaultDeliveryDuration(type.OrderServiceType == V7InternalApiEntities.OrderServiceTypes.DeliveryByCourier).TotalMinutes;
            var maximumDeliveryDurationInMins = duration != null ? (long)duration.Value.TotalMinutes : defaultDeliveryDurationInMins;
            // Without an expected time, the target is the local current time plus that duration.
            // For example, a duration of 45 minutes and no expected time gives DateTime.Now plus
            // 45 minutes, and IsAsap is then set to true below.
            var deliverTime = expectedDeliverTime ?? DateTime.Now.AddMinutes(maximumDeliveryDurationInMins);
            // The caller's order id and delivery id go to the create call, which returns a lock
            // holder whose Target provides the builder.
            var lockHolder = ServiceFactory.Instance.Deliveries.CreateDelivery(
                creationTime,
                deliverTime,
                deliveryOperator,
                type,
                number,
                id,
                deliveryId);

            // If the lock did not succeed, the action stops with CannotCreateEntityException
            // before any builder field is set.
            if (!lockHolder.IsSuccessLock)
            {
                throw new CannotCreateEntityException();
            }

            // The customer id is null when there is no client. The email is copied only when the
            // client has at least one email, and it becomes null when GetMainEmail yields none.
            var builder = lockHolder.Target.CreateBuilder();
            builder.Delivery.CustomerId = client?.Id;
            if (client != null && client.Emails.Any())
            {
                builder.Delivery.Email = client.GetMainEmail()?.Value;
            }
            builder.Delivery.Phone = phone;
            // The address is converted only when given, so an order without an address keeps a
            // null address on the delivery.
            builder.Delivery.Address = address != null ? EditSessionWriter.ConvertAddress(address) : null;
            builder.Delivery.Zone = zone;
            // IsAsap is true exactly when no expected time was given, which matches the way
            // deliverTime was computed above.
            builder.Delivery.IsAsap = expectedDeliverTime == null;
            builder.Delivery.DeliveryDurationInMinutes = maximumDeliveryDurationInMins;
            if (duration != null)
            {
                builder.Delivery.FixedRestrictions = fixedRestrictions; // Если не указать duration, то будет сохранено значение по умолчанию false. В противном случае будет сохранено значение fixedRestrictions
            }
            // The card discount flag is set whether or not a client is present.
            builder.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;

            // When there is a client, the builder and the client's customer form are queued on the
            // session cache for a BraratroCard update.
            if (client != null)
            {
                context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(builder, client.ToCustomer());
            }

            // The result wraps the lock holder around the builder; its projection builds the API
            // entity from the delivery order entity with a default Maybe customer value.
            return ActionResult.FromLockedEntity<IDeliveryOrderBuilder, V7InternalApiEntities.Deliveries.IDeliveryOrderEntity>(
                lockHolder.WrapWith(builder),
                (p, e) => p.CreateFrom(e, default(Maybe<V7InternalApiEntities.ICustomerEntity>)));
        }

        /// <summary>
        /// Id and DeliveryId are the caller-supplied order and delivery ids and must not be
        /// Guid.Empty; the remaining properties mirror those of CreateDeliveryOrder.
        /// </summary>
        [IsSerializable]
        public Guid Id { get; set; }
        [IsSerializable]
        public Guid DeliveryId { get; set; }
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
        /// No existing entity is declared for locking; the new delivery is locked by the create
        /// call in Apply.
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
        /// Phone and Type are required here, and the exception names use the CreateDeliveryOrder
        /// prefix.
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
                Id,
                DeliveryId,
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

        private void PreCheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] Guid deliveryId,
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
            // Both ids are checked before the shared rules, so an empty id fails with
            // ArgumentOutOfRangeException whatever the other values are.
            if (id == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of delivery order cannot be Guid.Empty.");
            }

            if (deliveryId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException(nameof(deliveryId), deliveryId, "Id of delivery cannot be Guid.Empty.");
            }

            CreateDeliveryOrder.PreCheck(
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

        private void CheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] Guid deliveryId,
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
            // Both ids are added to context.UsedPredefinedId before the shared check runs, so they
            // are recorded even when Check then throws.
            context.UsedPredefinedId.Add(id);
            context.UsedPredefinedId.Add(deliveryId);

            CreateDeliveryOrder.Check(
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
        /// Same sequence as CreateDeliveryOrder.WriteChanges, but with the caller's ids.
        /// CheckArguments must run before Apply, both to check the values and to record the ids.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
                                          IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var deliveryId = DeliveryId;
            var number = Number; // can be null
            var creationTime = CreationTime;
            var phone = Phone;
            var address = Address;
            var duration = Duration;
            var zone = Zone; 
            var fixedRestrictions = FixedRestrictions;
            var expectedDeliverTime = ExpectedDeliverTime;
            var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            var type = EditSessionWriter.GetOrderType(Type);
            var client = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            var deliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);

            CheckArguments(id, deliveryId, number, creationTime, phone, address, duration, zone, fixedRestrictions,
                           expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator, context);
            var actionResult = Apply(id, deliveryId, number, creationTime, phone, address, duration, zone, 
                                     fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator,
                                     context);
            // Registers the lock and the new entity in the same way as CreateDeliveryOrder, keyed
            // by action index i and by entity id.
            context.LocksOnEntities.Add(actionResult.LockHolder);
            createdEntities[i] = actionResult.Entity;
            context.CachedEntities.DeliveryOrders[actionResult.Entity.Id] = actionResult.Entity;
            actionNumbersToCreatedApiEntities[i] = actionResult;
            context.CachedEntities.AddChangedDeliveryOrder(actionResult.Entity);
        }

        /// <summary>
        /// Only a client given as a new-entity stub is checked against the session number and
        /// action index; stubs for existing clients and a null client are skipped.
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
