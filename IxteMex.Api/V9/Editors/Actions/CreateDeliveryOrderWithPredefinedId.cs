/*
 * Creates a delivery order whose order id and delivery id are chosen by the caller, as one action
 * of an edit session. PreCheckArguments validates the stub-typed properties. WriteChanges resolves
 * them to service-side objects, then calls CheckArguments, which records both ids as used in the
 * session. It then calls Apply, which creates and locks the delivery and fills in its builder. The
 * lock holder and the resulting entity are stored in the session context and in the per-action
 * maps under the action index.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
    [Serializable]
    internal sealed class CreateDeliveryOrderWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Creates the delivery through the service factory using the given ids, then copies the
        /// contact, address, timing and card-discount settings onto the locked delivery's builder.
        /// Throws CannotCreateEntityException if the lock is not obtained.
        /// </summary>
        internal static LockedActionResult<Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder> Apply(Guid id, Guid deliveryId, int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, Boolean fixedRestrictions, DateTime? expectedDeliverTime, Boolean hasFixedBraratroCardDiscounts, string phoneExtension, Brarovo.CashServer.Services.Data.IOrderType type, Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
        {
            // The default duration depends only on whether the order type is delivery by courier.
            // The cast to long drops any fractional minutes.
            var deliveryDurationMinutes = (long)EditSessionWriter.GetDefaultDeliveryDuration(type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier).TotalMinutes;
            // An explicit duration wins over the default. For example, 45.5 minutes gives 45, and
            // null gives the default's whole minutes.
            var durationMinutes = duration.HasValue ? (long)duration.Value.TotalMinutes : deliveryDurationMinutes;
            // Without an expected time, the delivery is due at local now plus the duration. For
            // example, at 12:00 with a 45-minute duration it is due at 12:45.
            var expectedDelTime = expectedDeliverTime ?? DateTime.Now.AddMinutes(durationMinutes);
            var lockedDelivery = Brarovo.CashServer.Services.ServiceFactory.Instance.Deliveries.CreateDelivery(creationTime, expectedDelTime, deliveryOperator, type, number, id, deliveryId);
            // A failed lock aborts the action before the builder is touched, so nothing is stored
            // in the session.
            if (!lockedDelivery.IsSuccessLock)
                throw new CannotCreateEntityException();

            var deliveryBuilder = lockedDelivery.Target.CreateBuilder();
            // With no client, CustomerId is null.
            deliveryBuilder.Delivery.CustomerId = client?.Id;
            // The email is copied only when the client has at least one email. It is still null if
            // no main email is found.
            if (client != null && client.Emails.Any())
                deliveryBuilder.Delivery.Email = client.GetMainEmail()?.Value;
            deliveryBuilder.Delivery.Phone = phone;
            deliveryBuilder.Delivery.PhoneExtension = phoneExtension;
            // A null address stays null instead of being converted.
            deliveryBuilder.Delivery.Address = address == null ? null : EditSessionWriter.ConvertAddress(address);
            deliveryBuilder.Delivery.Zone = zone;
            // The order counts as ASAP whenever no expected time was supplied, even though an
            // expected time was computed above.
            deliveryBuilder.Delivery.IsAsap = !expectedDeliverTime.HasValue;
            deliveryBuilder.Delivery.DeliveryDurationInMinutes = durationMinutes;
            // FixedRestrictions is written only with an explicit duration. Otherwise the builder
            // keeps whatever value CreateDelivery gave it.
            if (duration.HasValue)
            {
                deliveryBuilder.Delivery.FixedRestrictions = fixedRestrictions;
            }
            deliveryBuilder.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;

            // Only orders with a client are queued for the card update, paired with the client
            // converted to a customer.
            if (client != null)
            {
                context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(deliveryBuilder, client.ToCustomer());
            }

            // Pairs the lock with the builder. The converter builds the API entity from the
            // service entity with an empty customer Maybe.
            return ActionResult.FromLockedEntity<Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder, Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(
                lockedDelivery.WrapWith(deliveryBuilder),
                (p, e) => p.CreateFrom(e, default(Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)));
        }

        public Guid Id { get; set; }

        public Guid DeliveryId { get; set; }

        public int? Number { get; set; }

        public DateTime CreationTime { get; set; }

        public string Phone { get; set; }

        public AddressDto Address { get; set; }

        public TimeSpan? Duration { get; set; }

        public string Zone { get; set; }

        public Boolean FixedRestrictions { get; set; }

        public DateTime? ExpectedDeliverTime { get; set; }

        public Boolean HasFixedBraratroCardDiscounts { get; set; }

        public string PhoneExtension { get; set; }

        public IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType Type { get; set; }

        public IxteMexApiV9::IxteMex.Api.Editors.Stubs.IClientStub Client { get; set; }

        public IxteMexApiV9::IxteMex.Api.Data.Security.IUser DeliveryOperator { get; set; }

        /// <summary>
        /// The description is the runtime type name, here CreateDeliveryOrderWithPredefinedId.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields an empty sequence, because the delivery does not exist yet and there is nothing
        /// to lock in advance.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        /// <summary>
        /// Running this action needs only the delivery-edit permission.
        /// </summary>
        IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
        {
            yield return Brarovo.Data.Permission.CAN_EDIT_DELIVERY;
        }

        /// <summary>
        /// Phone and Type are rejected here when null; the other checks run in the private
        /// overload.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Phone == null)
                throw new ArgumentNullException("CreateDeliveryOrder.Phone");
            if (Type == null)
                throw new ArgumentNullException("CreateDeliveryOrder.Type");

            PreCheckArguments(Id, DeliveryId, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
        }

        /// <summary>
        /// Rejects empty ids for both the order and the delivery, then hands the remaining
        /// arguments to the shared CreateDeliveryOrder checks.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] Guid deliveryId, [AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] string zone, [AutoGenerated] Boolean fixedRestrictions, [AutoGenerated] DateTime? expectedDeliverTime, [AutoGenerated] Boolean hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType type, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Editors.Stubs.IClientStub client, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Security.IUser deliveryOperator)
        {
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of delivery order cannot be Guid.Empty.");
            if (deliveryId == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(deliveryId), deliveryId, "Id of delivery cannot be Guid.Empty.");

            CreateDeliveryOrder.PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator);
        }

        /// <summary>
        /// Receives the already resolved service-side objects plus the session context, unlike
        /// PreCheckArguments, which sees the raw stubs.
        /// </summary>
        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] Guid deliveryId, [AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] string zone, [AutoGenerated] Boolean fixedRestrictions, [AutoGenerated] DateTime? expectedDeliverTime, [AutoGenerated] Boolean hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, [AutoGenerated] Brarovo.CashServer.Services.Data.IOrderType type, [AutoGenerated] Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, [AutoGenerated] Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
        {
            // Both ids are added to the session's UsedPredefinedId before the shared checks run.
            context.UsedPredefinedId.Add(id);
            context.UsedPredefinedId.Add(deliveryId);

            CreateDeliveryOrder.Check(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
        }

        /// <summary>
        /// Reads the properties into locals, resolves the stubs, checks, applies, and then records
        /// the result under action index i in every session map.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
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
            // Type is resolved without a null check, so it relies on PreCheckArguments having
            // rejected a null Type.
            var type = EditSessionWriter.GetOrderType(Type);
            // Client resolution is given createdEntities and the cached entities, so a client stub
            // may be matched among entities created earlier in this session.
            var client = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            var deliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);
            CheckArguments(id, deliveryId, number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
            var result = Apply(id, deliveryId, number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
            // The lock holder is stored in the session context rather than released here.
            context.LocksOnEntities.Add(result.LockHolder);
            // The same entity goes into createdEntities and into the DeliveryOrders cache keyed by
            // its id, while the full locked result goes into actionNumbersToCreatedApiEntities.
            createdEntities[i] = result.Entity;
            context.CachedEntities.DeliveryOrders[result.Entity.Id] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;

            // Also registers the new order as changed in the cached entities.
            context.CachedEntities.AddChangedDeliveryOrder(result.Entity);
        }

        /// <summary>
        /// Only a client given as a new-entity stub is checked, with the session number and action
        /// index. Existing-client stubs and the other properties are not checked here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // Entity-valued properties print their Id when they implement IEntity, otherwise their
            // ToString, and "null" when absent.
            return string.Format("{0}: Id=\"{1}\", DeliveryId=\"{2}\", Number=\"{3}\", CreationTime=\"{4}\", Phone=\"{5}\", Address=\"{6}\", Duration=\"{7}\", Zone=\"{8}\", FixedRestrictions=\"{9}\", ExpectedDeliverTime=\"{10}\", HasFixedBraratroCardDiscounts=\"{11}\", PhoneExtension=\"{12}\", Type=\"{13}\", Client=\"{14}\", DeliveryOperator=\"{15}\"", GetType().Name, Id, DeliveryId, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type is IEntity ? Type.Id.ToString() : Type?.ToString() ?? "null", Client is IEntity ? Client.Id.ToString() : Client?.ToString() ?? "null", DeliveryOperator is IEntity ? DeliveryOperator.Id.ToString() : DeliveryOperator?.ToString() ?? "null");
        }
    }
}
