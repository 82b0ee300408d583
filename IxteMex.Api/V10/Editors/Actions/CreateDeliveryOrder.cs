/*
 * Describes one edit-session action that creates a delivery order. An order with an address is a
 * courier delivery, and one without an address is a self-service pickup. Validation runs in two
 * stages on two sets of types. PreCheck sees the API-side order type, client stub and user, and
 * checks the times, the phone, the shape of the address and the configured delivery service mode.
 * Check runs inside WriteChanges on the resolved service objects; it matches the address against
 * the order type and checks that the street exists for this session. WriteChanges resolves the
 * references, runs Check, and delegates creation to CreateDeliveryOrderWithPredefinedId with
 * freshly generated ids. It then registers the returned lock and publishes the order to the
 * session maps and cache.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Framework;
using System;
using IxteMex.Api.Data.Brd;

using IOrderType = IxteMex.Api.Data.Organization.IOrderType;
using IUser = IxteMex.Api.Data.Security.IUser;
using OrderServiceTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;
using AddressDto = IxteMex.Api.Data.Brd.AddressDto;
using DeliverySettingsServiceType = Brarovo.Data.DeliverySettingsServiceType;

namespace IxteMex.Api.V10.Editors.Actions {
    [Serializable]
    internal sealed class CreateDeliveryOrder : IEditActionBase {
        /// <summary>
        /// Stage one. It uses only the argument values and the service configuration, not the
        /// session. It expects a non-null type, which the explicit PreCheckArguments guarantees
        /// before calling it.
        /// </summary>
        internal static void PreCheck(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, IOrderType type, IClientStub client, IUser deliveryOperator) {
            // The order type must name a concrete delivery service; a type whose API service type
            // is Common is refused outright.
            if(type.OrderServiceType == IxteMex.Api.Data.Organization.OrderServiceTypes.Common) throw new ConstraintViolationException("Order service type of order type cannot be 'Common'.");

            EditSessionWriter.CheckDateTimeIsSqlCompatible(creationTime, nameof(creationTime));
            if(expectedDeliverTime != null) EditSessionWriter.CheckDateTimeIsSqlCompatible(expectedDeliverTime.Value, nameof(expectedDeliverTime));
            EditSessionWriter.PrecheckPhone(phone);
            if(phoneExtension != null) EditSessionWriter.PrecheckPhoneExtension(phoneExtension);

            // Whether an address is present decides the delivery kind, which is tested against the
            // configured mode. For example, under SELF_SERVICE_ONLY any address throws, and under
            // COURIER_ONLY a null address throws.
            if(address != null) {
                if(ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY) throw new ConstraintViolationException("Cannot create courier delivery: current delivery service mode is self-service only.");

                EditSessionWriter.PrecheckAddress(address, requireLine1WhenStreetEmpty: true);
            } else {
                if(ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY) throw new ConstraintViolationException("Cannot create self-service delivery: current delivery service mode is courier-service only.");
            }

            // Example: FixedRestrictions = true with Duration = null throws, while
            // FixedRestrictions = false accepts any Duration, including null.
            if(fixedRestrictions && duration == null) throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
        }

        /// <summary>
        /// Stage two. It runs on the resolved service-side order type, customer builder and user,
        /// and can consult the session context.
        /// </summary>
        internal static void Check(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, Brarovo.CashServer.Services.Data.IOrderType type, ICustomerBuilder client, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context) {
            // The address must agree with the order type. A courier type with no address throws,
            // and a pickup type with an address throws.
            if(address == null && type.OrderServiceType == OrderServiceTypes.DeliveryByCourier) throw new ConstraintViolationException("Cannot create courier-service delivery without address.");
            if(address != null && type.OrderServiceType == OrderServiceTypes.DeliveryPickup) throw new ConstraintViolationException("Cannot create self-service delivery with address.");

            // The street id is checked against the session context, not only against its own
            // format.
            if(address != null) EditSessionWriter.CheckAddressStreetExist(address.StreetId, context);

            // Repeats the duration rule from PreCheck, so Check also enforces it on its own.
            if(fixedRestrictions && duration == null) throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
        }

        private static LockedActionResult<IDeliveryOrderBuilder> Apply(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, Brarovo.CashServer.Services.Data.IOrderType type, ICustomerBuilder client, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context) {
            // Two new Guids are generated on every call, so each application of this action yields
            // new ids that the caller cannot choose.
            return CreateDeliveryOrderWithPredefinedId.Apply(Guid.NewGuid(), Guid.NewGuid(), number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
        }

        public int? Number { get; set; }
        public DateTime CreationTime { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Null means a self-service pickup; non-null means a courier delivery. Both PreCheck and
        /// Check test this against the delivery mode and the order type.
        /// </summary>
        public AddressDto Address { get; set; }
        public TimeSpan? Duration { get; set; }
        public string Zone { get; set; }
        /// <summary>
        /// When true, Duration must be non-null; both validation stages enforce this.
        /// </summary>
        public bool FixedRestrictions { get; set; }
        public DateTime? ExpectedDeliverTime { get; set; }
        public bool HasFixedBraratroCardDiscounts { get; set; }
        public string PhoneExtension { get; set; }
        public IOrderType Type { get; set; }
        /// <summary>
        /// It may be null, an existing client, or a stub for a client created by an earlier action
        /// in the same session.
        /// </summary>
        public IClientStub Client { get; set; }
        public IUser DeliveryOperator { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            // The only permission this action demands.
            yield return Permission.CAN_EDIT_DELIVERY;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            // Check null on arguments that will raise exception immediately
            if (Phone == null) throw new ArgumentNullException($"{nameof(CreateDeliveryOrder)}.{nameof(Phone)}");
            // Type is checked here because PreCheck reads type.OrderServiceType at once and would
            // otherwise fail with a null reference.
            if (Type == null) throw new ArgumentNullException($"{nameof(CreateDeliveryOrder)}.{nameof(Type)}");

            PreCheckArguments(Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
        }

        private void PreCheckArguments([AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] string zone, [AutoGenerated] bool fixedRestrictions, [AutoGenerated] DateTime? expectedDeliverTime, [AutoGenerated] bool hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, [AutoGenerated] IOrderType type, [AutoGenerated] IClientStub client, [AutoGenerated] IUser deliveryOperator) {
            PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator);
        }

        private void CheckArguments([AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] string zone, [AutoGenerated] bool fixedRestrictions, [AutoGenerated] DateTime? expectedDeliverTime, [AutoGenerated] bool hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, [AutoGenerated] Brarovo.CashServer.Services.Data.IOrderType type, [AutoGenerated] ICustomerBuilder client, [AutoGenerated] Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context) {
            Check(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            var __Number = this.Number;
            var __CreationTime = this.CreationTime;
            var __Phone = this.Phone;
            var __Address = this.Address;
            var __Duration = this.Duration;
            var __Zone = this.Zone;
            var __FixedRestrictions = this.FixedRestrictions;
            var __ExpectedDeliverTime = this.ExpectedDeliverTime;
            var __HasFixedBraratroCardDiscounts = this.HasFixedBraratroCardDiscounts;
            var __PhoneExtension = this.PhoneExtension;
            // Type is always resolved to the service-side order type. Client and DeliveryOperator
            // are resolved only when set, and stay null otherwise.
            var __Type = EditSessionWriter.GetOrderType(Type);
            // The resolver receives createdEntities and the session cache, the same maps that this
            // method and other actions fill with the entities they create.
            var __Client = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            var __DeliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);

            CheckArguments(__Number, __CreationTime, __Phone, __Address, __Duration, __Zone, __FixedRestrictions, __ExpectedDeliverTime, __HasFixedBraratroCardDiscounts, __PhoneExtension, __Type, __Client, __DeliveryOperator, context);
            // Apply runs only if CheckArguments did not throw, so every rule of stage two holds
            // for the values passed on.
            var result = Apply(__Number, __CreationTime, __Phone, __Address, __Duration, __Zone, __FixedRestrictions, __ExpectedDeliverTime, __HasFixedBraratroCardDiscounts, __PhoneExtension, __Type, __Client, __DeliveryOperator, context);
            // Unlike the entity maps below, the lock holder is handed to the session context,
            // which keeps it in LocksOnEntities.
            context.LocksOnEntities.Add(result.LockHolder);
            createdEntities[i] = result.Entity;
            context.CachedEntities.DeliveryOrders[result.Entity.Id] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // The new order is stored under index i for later actions, cached by its Id and marked
            // as changed.
            context.CachedEntities.AddChangedDeliveryOrder(result.Entity);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            // Only a client given as a new-entity stub is checked against this session number and
            // action index; null or existing clients skip the check.
            if (Client is INewEntityStub) EditSessionWriter.CheckNewEntityStub((NewEntityStub) Client, sessionNumber, actionIndex);
        }

        public override string ToString() {
            // References print their Id when they have one. A Client that is not an IEntity falls
            // back to its own ToString, and a null reference prints as the word null.
            return $"{GetType().Name}: Number=\"{Number}\", CreationTime=\"{CreationTime}\", Phone=\"{Phone}\", Address=\"{Address}\", Duration=\"{Duration}\", Zone=\"{Zone}\", FixedRestrictions=\"{FixedRestrictions}\", ExpectedDeliverTime=\"{ExpectedDeliverTime}\", HasFixedBraratroCardDiscounts=\"{HasFixedBraratroCardDiscounts}\", PhoneExtension=\"{PhoneExtension}\", Type=\"{Type?.Id.ToString() ?? Type?.ToString() ?? "null"}\", Client=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\", DeliveryOperator=\"{DeliveryOperator?.Id.ToString() ?? DeliveryOperator?.ToString() ?? "null"}\"";
        }
    }
}
