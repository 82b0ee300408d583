/*
 * Creates a delivery order and its delivery under identifiers the caller supplies. The session
 * first calls PreCheckArguments on the raw properties. That call rejects a null phone or type and
 * empty ids, and passes the remaining checks to CreateDeliveryOrder.PreCheck. WriteChanges then
 * turns the type, client stub and operator into service objects, runs CheckArguments, and calls
 * Apply. CheckArguments records both ids in the session's used-id set before it calls
 * CreateDeliveryOrder.Check. Apply creates a locked delivery and fills its builder, and
 * WriteChanges stores the lock, entity and result in the session context and in the dictionaries
 * keyed by the action index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using AddressDto = IxteMex.Api.Data.Brd.AddressDto;
using IEntity = IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    /// Holds one action's arguments as settable properties, which the interface methods below read
    /// in order.
    /// </summary>
    [Serializable]
    internal sealed class CreateDeliveryOrderWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Works on already-converted service objects, so WriteChanges must resolve stubs before
        /// calling it; it returns the lock holder together with the filled builder.
        /// </summary>
        internal static LockedActionResult<IDeliveryOrderBuilder> Apply(
            Guid id, Guid deliveryId, int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration,
            string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension,
            Brarovo.CashServer.Services.Data.IOrderType type, Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context) 
        {
            // The default duration depends on whether the order type is courier delivery, and the
            // long cast truncates it to whole minutes, so 1 h 30 min 30 s becomes 90.
            var defaultDurationTotalMinutes = (long)EditSessionWriter.GetDefaultDeliveryDuration(type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier).TotalMinutes;
            // An explicit duration is truncated the same way, so 45.9 minutes is stored as 45.
            var durationTotalMinutes = duration == null ? defaultDurationTotalMinutes : (long)duration.Value.TotalMinutes;

            // Without an expected time, the target is local now plus the duration, for example
            // 12:00 plus 60 minutes gives 13:00.
            DateTime expectedDeliverTimeOrMin = expectedDeliverTime ?? DateTime.Now.AddMinutes(durationTotalMinutes);

            var lockHolder = ServiceFactory.Instance.Deliveries.CreateDelivery(
                creationTime, expectedDeliverTimeOrMin, deliveryOperator, type, number, id, deliveryId);
            // A failed lock stops the action before any builder field is written.
            if (!lockHolder.IsSuccessLock)
                throw new CannotCreateEntityException();
            var builder = lockHolder.Target.CreateBuilder();

            builder.Delivery.CustomerId = client?.Id;
            // A null client or a client with no emails leaves Email unset; GetMainEmail may also
            // yield null.
            if (client?.Emails.Any() ?? false)
                builder.Delivery.Email = client.GetMainEmail()?.Value;
            builder.Delivery.Phone = phone;
            builder.Delivery.PhoneExtension = phoneExtension;
            // An address is converted only when one is given, otherwise it is cleared to null.
            builder.Delivery.Address = address != null ? EditSessionWriter.ConvertAddress(address) : null;
            builder.Delivery.Zone = zone;
            // ASAP depends only on whether the caller gave a time, even though a target time was
            // computed above.
            builder.Delivery.IsAsap = !expectedDeliverTime.HasValue;
            builder.Delivery.DeliveryDurationInMinutes = durationTotalMinutes;
            // FixedRestrictions is written only alongside an explicit duration; otherwise the
            // builder keeps whatever value it already has.
            if (duration != null)
                builder.Delivery.FixedRestrictions = fixedRestrictions;
            builder.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;

            // Registers the order with its client in the session cache for the card update, which
            // is skipped when there is no client.
            if (client != null)
                context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(builder, client.ToCustomer());

            // The converter builds the API entity from the service entity with an empty customer
            // Maybe.
            return ActionResult.FromLockedEntity<IDeliveryOrderBuilder, IDeliveryOrderEntity>(lockHolder.WrapWith(builder),
                (p, e) => p.CreateFrom(e, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)));
        }

        /// <summary>
        /// Must not be Guid.Empty; it is also recorded as a used predefined id during
        /// CheckArguments.
        /// </summary>
        public Guid Id { get; set; }

        public Guid DeliveryId { get; set; }

        public int? Number { get; set; }

        public DateTime CreationTime { get; set; }

        public string Phone { get; set; }

        public AddressDto Address { get; set; }

        /// <summary>
        /// Null means Apply uses the default duration for the order type and leaves
        /// FixedRestrictions untouched.
        /// </summary>
        public TimeSpan? Duration { get; set; }

        public string Zone { get; set; }

        public bool FixedRestrictions { get; set; }

        /// <summary>
        /// Null marks the order as ASAP.
        /// </summary>
        public DateTime? ExpectedDeliverTime { get; set; }

        public bool HasFixedBraratroCardDiscounts { get; set; }

        public string PhoneExtension { get; set; }

        public IOrderType Type { get; set; }

        /// <summary>
        /// May be a stub for a client created earlier in the same session; WriteChanges resolves it
        /// through createdEntities.
        /// </summary>
        public IClientStub Client { get; set; }

        public IUser DeliveryOperator { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields no ids, so the action asks for no locks on existing entities in advance.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        /// <summary>
        /// CAN_EDIT_DELIVERY is the single permission required.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            yield return Permission.CAN_EDIT_DELIVERY;
        }

        /// <summary>
        /// Runs before any conversion; Phone and Type are checked for null here, before the shared
        /// checks.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Phone == null)
                throw new ArgumentNullException($"{nameof(CreateDeliveryOrder)}.{nameof(Phone)}");
            if (Type == null)
                throw new ArgumentNullException($"{nameof(CreateDeliveryOrder)}.{nameof(Type)}");

            PreCheckArguments(
                Id, DeliveryId, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime,
                HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
        }

        private void PreCheckArguments(
            [AutoGenerated] Guid id, [AutoGenerated] Guid deliveryId, [AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, 
            [AutoGenerated] string phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, 
            [AutoGenerated] string zone, [AutoGenerated] bool fixedRestrictions, [AutoGenerated] DateTime? expectedDeliverTime,
            [AutoGenerated] bool hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, [AutoGenerated] IOrderType type, 
            [AutoGenerated] IClientStub client, [AutoGenerated] IUser deliveryOperator) 
        {
            // Both ids come from the caller, so an empty Guid for either one is rejected with the
            // offending value.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, $"Id of delivery order cannot be {nameof(Guid)}.{nameof(Guid.Empty)}.");
            if (deliveryId == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(deliveryId), deliveryId, $"Id of delivery cannot be {nameof(Guid)}.{nameof(Guid.Empty)}.");

            // Every argument except the two ids goes to the shared delivery-order checks.
            CreateDeliveryOrder.PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, 
                hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator);
        }

        private void CheckArguments(
            [AutoGenerated] Guid id, [AutoGenerated] Guid deliveryId, [AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, 
            [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] string zone, [AutoGenerated] bool fixedRestrictions, 
            [AutoGenerated] DateTime? expectedDeliverTime, [AutoGenerated] bool hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, 
            [AutoGenerated] Brarovo.CashServer.Services.Data.IOrderType type, [AutoGenerated] Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, 
            [AutoGenerated] Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context) 
        {
            // Both ids are added to the session's used set before the shared checks run.
            context.UsedPredefinedId.Add(id);
            context.UsedPredefinedId.Add(deliveryId);

            CreateDeliveryOrder.Check(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, 
                hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
        }

        /// <summary>
        /// The index i is the slot in both dictionaries where this action's results are stored.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var convertedId = Id;
            var convertedDeliveryId = DeliveryId;
            var convertedNumber = Number;
            var convertedCreationTime = CreationTime;
            var convertedPhone = Phone;
            var convertedAddress = Address;
            var convertedDuration = Duration;
            var convertedZone = Zone;
            var convertedFixedRestrictions = FixedRestrictions;
            var convertedExpectedDeliverTime = ExpectedDeliverTime;
            var convertedHasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            var convertedPhoneExtension = PhoneExtension;
            // The type is always converted; client and operator stay null when absent, and a
            // client may come from entities created earlier in this session.
            var convertedType = EditSessionWriter.GetOrderType(Type);
            var convertedClient = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            var convertedDeliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);
            // Checks run on the converted values, so they see service objects rather than stubs.
            CheckArguments(convertedId, convertedDeliveryId, convertedNumber, convertedCreationTime, convertedPhone, convertedAddress, convertedDuration, 
                convertedZone, convertedFixedRestrictions, convertedExpectedDeliverTime, convertedHasFixedBraratroCardDiscounts, convertedPhoneExtension, 
                convertedType, convertedClient, convertedDeliveryOperator, context);
            var entity = CreateDeliveryOrderWithPredefinedId.Apply(convertedId, convertedDeliveryId, convertedNumber, convertedCreationTime, convertedPhone, convertedAddress, convertedDuration, 
                convertedZone, convertedFixedRestrictions, convertedExpectedDeliverTime, convertedHasFixedBraratroCardDiscounts, convertedPhoneExtension, 
                convertedType, convertedClient, convertedDeliveryOperator, context);
            // The lock is kept in the session's lock list together with the locks of other
            // actions.
            context.LocksOnEntities.Add(entity.LockHolder);
            createdEntities[i] = entity.Entity;
            // The entity is cached by its id, so later actions in the same session can look it up.
            context.CachedEntities.DeliveryOrders[entity.Entity.Id] = entity.Entity;
            actionNumbersToCreatedApiEntities[i] = entity;
            // The order is also marked as changed in the session cache.
            context.CachedEntities.AddChangedDeliveryOrder(entity.Entity);
        }

        /// <summary>
        /// Only a client stub that is a new-entity stub is checked against the session number and
        /// action index; other stubs pass unchecked.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            const string Format = "{0}: " +
                "Id=\"{1}\", " +
                "DeliveryId=\"{2}\", " +
                "Number=\"{3}\", " +
                "CreationTime=\"{4}\", " +
                "Phone=\"{5}\", " +
                "Address=\"{6}\", " +
                "Duration=\"{7}\", " +
                "Zone=\"{8}\", " +
                "FixedRestrictions=\"{9}\", " +
                "ExpectedDeliverTime=\"{10}\", " +
                "HasFixedBraratroCardDiscounts=\"{11}\", " +
                "PhoneExtension=\"{12}\", " +
                "Type=\"{13}\", " +
                "Client=\"{14}\", " +
                "DeliveryOperator=\"{15}\"";
            // Type, Client and DeliveryOperator print their Id when available, otherwise their
            // ToString, or the text null when absent.
            return string.Format(Format, GetType().Name, 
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
                PhoneExtension, 
                Type?.Id.ToString() ?? Type?.ToString() ?? "null", 
                (Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null", 
                (DeliveryOperator as IEntity)?.Id.ToString() ?? DeliveryOperator?.ToString() ?? "null");
        }
    }
}
