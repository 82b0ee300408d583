extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using DataOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using AddressDto = IxteMexApiV10::IxteMex.Api.Data.Brd.AddressDto;

namespace IxteMex.Api.V10Preview2.Editors.Actions {
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class CreateDeliveryOrderWithPredefinedId : IEditActionBase {
        /// <summary>
        /// Builds the order from arguments already resolved to service types; the arguments are
        /// checked before this is called.
        /// </summary>
        internal static LockedActionResult<IDeliveryOrderBuilder> Apply(
            Guid id,
            Guid deliveryId,
            int? number,
            DateTime creationTime,
            string phone,
            AddressDto address,
            TimeSpan? duration,
            string zone,
            bool fixedRestrictions,
            DateTime? expectedDeliverTime,
            bool hasFixedBraratroCardDiscounts,
            string phoneExtension,
            Brarovo.CashServer.Services.Data.IOrderType type,
            ICustomerBuilder client,
            Brarovo.CashServer.Services.Data.IUser deliveryOperator,
            SessionContext context) {

            // Duration falls back to the default for the order's service type, courier delivery or
            // not; truncating TotalMinutes to long drops seconds, so a duration of 90.5 seconds
            // becomes 1 minute.
            var defaultDurationInMinutes = (long) EditSessionWriter.GetDefaultDeliveryDuration(type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier).TotalMinutes;
            var durationInMinutes = duration is not null ? (long) duration.Value.TotalMinutes : defaultDurationInMinutes;
            // Without an expected time the order is due now plus the duration, measured in local
            // time, e.g. 10:00 plus 60 minutes gives 11:00.
            var checkedExpectedDeliverTime = expectedDeliverTime ?? DateTime.Now.AddMinutes(durationInMinutes);
            var deliveryOrderHolder = ServiceFactory.Instance.Deliveries.CreateDelivery(creationTime, checkedExpectedDeliverTime, deliveryOperator, type, number, id, deliveryId);
            // A lock that fails to take ends the action here, before any builder fields are
            // written.
            if (!deliveryOrderHolder.IsSuccessLock) {
                throw new CannotCreateEntityException();
            }
            var builder = deliveryOrderHolder.Target.CreateBuilder();
            builder.Delivery.CustomerId = client?.Id;
            if (client != null && client.Emails.Any()) {
                builder.Delivery.Email = client.GetMainEmail()?.Value;
            }
            builder.Delivery.Phone = phone;
            builder.Delivery.PhoneExtension = phoneExtension;
            builder.Delivery.Address = address != null ? EditSessionWriter.ConvertAddress(address) : null;
            builder.Delivery.Zone = zone;
            // ASAP is decided from the caller's input, not from the computed time, so a missing
            // expected time always marks the order ASAP.
            builder.Delivery.IsAsap = !expectedDeliverTime.HasValue;
            builder.Delivery.DeliveryDurationInMinutes = durationInMinutes;
            // FixedRestrictions is written only when an explicit duration was given; otherwise the
            // builder keeps its own value.
            if (duration is not null) {
                builder.Delivery.FixedRestrictions = fixedRestrictions;
            }
            builder.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
            // Orders with a client are queued for a later card update with that client's customer
            // data.
            if (client != null) {
                context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(builder, client.ToCustomer());
            }
            // The returned result carries both the lock holder and the builder; the caller must
            // keep the lock.
            return ActionResult.FromLockedEntity<IDeliveryOrderBuilder, IDeliveryOrderEntity>(deliveryOrderHolder.WrapWith(builder),
                                                 (p, e) => p.CreateFrom(e));
        }

        public Guid Id { get; set; }
        public Guid DeliveryId { get; set; }
        public int? Number { get; set; }
        public DateTime CreationTime { get; set; }
        public string Phone { get; set; }
        public AddressDto Address { get; set; }
        public TimeSpan? Duration { get; set; }
        public string Zone { get; set; }
        public bool FixedRestrictions { get; set; }
        public DateTime? ExpectedDeliverTime { get; set; }
        public bool HasFixedBraratroCardDiscounts { get; set; }
        public string PhoneExtension { get; set; }
        public IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType Type { get; set; }
        public IClientStub Client { get; set; }
        public IUser DeliveryOperator { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// No existing entities are locked up front; the new order is locked while it is being
        /// created.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            yield return Permission.CAN_EDIT_DELIVERY;
        }

        /// <summary>
        /// Phone and Type must be non-null before the generated checks run; the other references
        /// may be null.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (Phone == null) {
                throw new ArgumentNullException("CreateDeliveryOrder.Phone");
            }
            if (Type == null) {
                throw new ArgumentNullException("CreateDeliveryOrder.Type");
            }
            PreCheckArguments(Id, DeliveryId, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions,
                              ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
        }

        /// <summary>
        /// Generated checks need no session state. Both predefined ids must be non-empty; the rest
        /// is checked by the plain create action.
        /// </summary>
        private void PreCheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] Guid deliveryId,
            [AutoGenerated] int? number,
            [AutoGenerated] DateTime creationTime,
            [AutoGenerated] string phone,
            [AutoGenerated] AddressDto address,
            [AutoGenerated] TimeSpan? duration,
            [AutoGenerated] string zone,
            [AutoGenerated] bool fixedRestrictions,
            [AutoGenerated] DateTime? expectedDeliverTime,
            [AutoGenerated] bool hasFixedBraratroCardDiscounts,
            [AutoGenerated] string phoneExtension,
            [AutoGenerated] IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType type,
            [AutoGenerated] IClientStub client,
            [AutoGenerated] IUser deliveryOperator) {

            if (id == Guid.Empty) {
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of delivery order cannot be Guid.Empty.");
            }
            if (deliveryId == Guid.Empty) {
                throw new ArgumentOutOfRangeException(nameof(deliveryId), deliveryId, "Id of delivery cannot be Guid.Empty.");
            }
            CreateDeliveryOrder.PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions,
                                         expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client,
                                         deliveryOperator);
        }

        /// <summary>
        /// Records both ids as used by this session before the shared checks run, so later actions
        /// in the same session can see them.
        /// </summary>
        private void CheckArguments(
            [AutoGenerated] Guid id,
            [AutoGenerated] Guid deliveryId,
            [AutoGenerated] int? number,
            [AutoGenerated] DateTime creationTime,
            [AutoGenerated] string phone,
            [AutoGenerated] AddressDto address,
            [AutoGenerated] TimeSpan? duration,
            [AutoGenerated] string zone,
            [AutoGenerated] bool fixedRestrictions,
            [AutoGenerated] DateTime? expectedDeliverTime,
            [AutoGenerated] bool hasFixedBraratroCardDiscounts,
            [AutoGenerated] string phoneExtension,
            [AutoGenerated] DataOrderType type,
            [AutoGenerated] ICustomerBuilder client,
            [AutoGenerated] Brarovo.CashServer.Services.Data.IUser deliveryOperator,
            SessionContext context) {

            context.UsedPredefinedId.Add(id);
            context.UsedPredefinedId.Add(deliveryId);
            CreateDeliveryOrder.Check(number, creationTime, phone, address, duration, zone, fixedRestrictions,
                                      expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client,
                                      deliveryOperator, context);
        }

        /// <summary>
        /// Order matters: stubs are resolved to real entities, the arguments are checked, and only
        /// then is the order created and locked.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context,
                                          IDictionary<int, object> createdEntities,
                                          IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            var id = Id;
            var deliveryId = DeliveryId;
            var number = Number;
            var creationTime = CreationTime;
            var phone = Phone;
            var address = Address;
            var duration = Duration;
            var zone = Zone;
            var fixedRestrictions = FixedRestrictions;
            var expectedDeliverTime = ExpectedDeliverTime;
            var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            var phoneExtension = PhoneExtension;
            var type = EditSessionWriter.GetOrderType(Type);
            // A client may be an entity created earlier in this session, so it is looked up among
            // the created entities as well as the cached ones.
            var client = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            var deliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);
            CheckArguments(id, deliveryId, number, creationTime, phone, address, duration, zone, fixedRestrictions,
                           expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
            var result = Apply(id, deliveryId, number, creationTime, phone, address, duration, zone, fixedRestrictions,
                               expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
            // The lock is registered on the context, so it stays held past this method.
            context.LocksOnEntities.Add(result.LockHolder);
            createdEntities[i] = result.Entity;
            // Caching by id lets later actions in the session find the new order.
            context.CachedEntities.DeliveryOrders[result.Entity.Id] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedDeliveryOrder(result.Entity);
        }

        /// <summary>
        /// Only a client that is a new-entity stub needs checking against this session and action
        /// index.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Client is INewEntityStub) {
                var clientStub = (NewEntityStub) Client;
                EditSessionWriter.CheckNewEntityStub(clientStub, sessionNumber, actionIndex);
            }
        }

        public override string ToString() {
            return $"{this.GetType().Name}: Id=\"{Id}\", DeliveryId=\"{DeliveryId}\", Number=\"{Number}\", CreationTime=\"{CreationTime}\", Phone=\"{Phone}\", Address=\"{Address}\", Duration=\"{Duration}\", Zone=\"{Zone}\", FixedRestrictions=\"{FixedRestrictions}\", ExpectedDeliverTime=\"{ExpectedDeliverTime}\", HasFixedBraratroCardDiscounts=\"{HasFixedBraratroCardDiscounts}\", PhoneExtension=\"{PhoneExtension}\", Type=\"{(Type is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity typeEntity ? typeEntity.Id.ToString() : Type?.ToString() ?? "null")}\", Client=\"{(Client is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity clientEntity ? clientEntity.Id.ToString() : Client?.ToString() ?? "null")}\", DeliveryOperator=\"{(DeliveryOperator is IxteMexApiV10::IxteMex.Api.Data.Common.IEntity deliveryOperatorEntity ? deliveryOperatorEntity.Id.ToString() : DeliveryOperator?.ToString() ?? "null")}\"";
        }
    }
}
