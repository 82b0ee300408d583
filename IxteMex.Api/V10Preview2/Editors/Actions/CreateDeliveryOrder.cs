/*
 * Defines an edit action that creates a delivery order, validating its arguments in two stages
 * around session writing. PreCheckArguments works on the raw API values: it requires Phone and
 * Type, rejects a Common order service type, checks dates and phone format, and matches the
 * presence of an address against the configured delivery service mode. WriteChanges then resolves
 * the API type, client and user into service entities and runs Check against the resolved order
 * type and session context. It hands creation to CreateDeliveryOrderWithPredefinedId with two
 * fresh Guids and records the lock and the new order in the session state.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Framework;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using AddressDto = IxteMexApiV10::IxteMex.Api.Data.Brd.AddressDto;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
    using IUser = Brarovo.CashServer.Services.Data.IUser;

    //Метод подразумевает пре- и пост-проверки аргументов
    [Serializable]
    sealed class CreateDeliveryOrder : IEditActionBase
    {
        /// <summary>
        /// Uses only API-level types, so it needs no session lookups; the Type null check in
        /// PreCheckArguments must come first because the first line dereferences type.
        /// </summary>
        internal static void PreCheck(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType type, IClientStub client, IxteMexApiV10::IxteMex.Api.Data.Security.IUser deliveryOperator)
        {
            if (type.OrderServiceType == IxteMexApiV10::IxteMex.Api.Data.Organization.OrderServiceTypes.Common) throw new ConstraintViolationException("Order service type of order type cannot be 'Common'.");
            EditSessionWriter.CheckDateTimeIsSqlCompatible(creationTime, nameof(creationTime));
            if (expectedDeliverTime != null) EditSessionWriter.CheckDateTimeIsSqlCompatible(expectedDeliverTime.Value, nameof(expectedDeliverTime));
            EditSessionWriter.PrecheckPhone(phone);
            if (phoneExtension != null) EditSessionWriter.PrecheckPhoneExtension(phoneExtension);
            // A non-null address means courier delivery and a null one means self-service. For
            // example, an address combined with SELF_SERVICE_ONLY mode throws here.
            if (address != null)
            {
                if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY) throw new ConstraintViolationException($"Cannot create courier delivery: current delivery service mode is self-service only.");
                EditSessionWriter.PrecheckAddress(address, true);
            }
            else
            {
                if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY) throw new ConstraintViolationException($"Cannot create self-service delivery: current delivery service mode is courier-service only.");
            }
            // With fixedRestrictions true and duration null this throws before anything is
            // written; Check repeats the same rule.
            if ((fixedRestrictions == true) && (duration == null)) throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
        }

        /// <summary>
        /// Runs inside WriteChanges on the resolved service order type, so it can compare the
        /// address with the real service type: DeliveryByCourier without an address or
        /// DeliveryPickup with one throws.
        /// </summary>
        internal static void Check(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, IOrderType type, ICustomerBuilder client, IUser deliveryOperator, SessionContext context)
        {
            if (address == null && type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier) throw new ConstraintViolationException("Cannot create courier-service delivery without address.");
            if (address != null && type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryPickup) throw new ConstraintViolationException("Cannot create self-service delivery with address.");
            // Only the street id is checked here, against the session context; the rest of the
            // address was checked in PreCheck.
            if (address != null) EditSessionWriter.CheckAddressStreetExist(address.StreetId, context);
            if ((fixedRestrictions == true) && (duration == null)) throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
        }

        /// <summary>
        /// Creates two new Guids for every call, so repeated calls never share ids, and returns the
        /// entity together with the lock that guards it.
        /// </summary>
        private static LockedActionResult<IDeliveryOrderBuilder> Apply(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, IOrderType type, ICustomerBuilder client, IUser deliveryOperator, SessionContext context)
        {
            return CreateDeliveryOrderWithPredefinedId.Apply(Guid.NewGuid(), Guid.NewGuid(), number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
        }

        /// <summary>
        /// Filled in by the caller before the session runs; only Phone and Type are required, and
        /// the remaining reference and nullable values may stay null.
        /// </summary>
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
        public IxteMexApiV10::IxteMex.Api.Data.Security.IUser DeliveryOperator { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Returns an empty sequence because the order does not exist yet, so there is nothing to
        /// lock beforehand.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        { yield break; }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        { yield return Permission.CAN_EDIT_DELIVERY; }

        /// <summary>
        /// Both null checks come before PreCheck, which dereferences Type and passes Phone to
        /// PrecheckPhone.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Phone == null)
                throw new ArgumentNullException("CreateDeliveryOrder.Phone");
            if (Type == null)
                throw new ArgumentNullException("CreateDeliveryOrder.Type");

            PreCheckArguments(Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
        }

        private void PreCheckArguments([AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] string zone, [AutoGenerated] bool fixedRestrictions, [AutoGenerated] DateTime? expectedDeliverTime, [AutoGenerated] bool hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, [AutoGenerated] IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType type, [AutoGenerated] IClientStub client, [AutoGenerated] IxteMexApiV10::IxteMex.Api.Data.Security.IUser deliveryOperator)
        {
            PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator);
        }

        private void CheckArguments([AutoGenerated] int? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] string phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] string zone, [AutoGenerated] bool fixedRestrictions, [AutoGenerated] DateTime? expectedDeliverTime, [AutoGenerated] bool hasFixedBraratroCardDiscounts, [AutoGenerated] string phoneExtension, [AutoGenerated] IOrderType type, [AutoGenerated] ICustomerBuilder client, [AutoGenerated] IUser deliveryOperator, SessionContext context)
        {
            Check(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
        }

        /// <summary>
        /// The index i identifies this action within the session and is the key under which the
        /// result is stored. Properties are copied into locals so the same values flow through
        /// resolution, Check and Apply.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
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
            // Resolution goes through createdEntities and the session cache, so the client may be
            // one created by an earlier action in the same session; a null Client stays null.
            var client = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            var deliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);
            CheckArguments(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
            var actionResult = Apply(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
            // The lock holder is kept in the session so the new order stays locked until the
            // session's locks are released.
            context.LocksOnEntities.Add(actionResult.LockHolder);
            // Storing the entity under i lets later actions that refer to this action's result
            // find the created order.
            createdEntities[i] = actionResult.Entity;
            // Caching by Id makes the new order visible to later lookups in the same session.
            context.CachedEntities.DeliveryOrders[actionResult.Entity.Id] = actionResult.Entity;
            actionNumbersToCreatedApiEntities[i] = actionResult;
            context.CachedEntities.AddChangedDeliveryOrder(actionResult.Entity);
        }

        /// <summary>
        /// Only a client given as a new-entity stub needs checking, against the session number and
        /// this action's index; references to existing entities are left alone.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub) EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Type and DeliveryOperator are printed by Id. Client is printed by Id when it is an
        /// IEntity, otherwise by its own ToString, or as "null". The other values use default
        /// formatting, so a null Zone prints as Zone="".
        /// </summary>
        public override string ToString()
        {
            return string.Format(@"{0}: Number=""{1}"", CreationTime=""{2}"", Phone=""{3}"", Address=""{4}"", Duration=""{5}"", Zone=""{6}"", FixedRestrictions=""{7}"", ExpectedDeliverTime=""{8}"", HasFixedBraratroCardDiscounts=""{9}"", PhoneExtension=""{10}"", Type=""{11}"", Client=""{12}"", DeliveryOperator=""{13}""", GetType().Name, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type != null ? Type.Id.ToString() : "null", Client is IEntity clientEntity ? clientEntity.Id.ToString() : Client?.ToString() ?? "null", DeliveryOperator != null ? DeliveryOperator.Id.ToString() : "null");
        }
    }
}
