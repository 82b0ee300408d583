extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using AddressDto = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto;

namespace IxteMex.Api.V10Preview1.Editors.Actions {
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
    /// Creates delivery order in RMS and <see cref="IDeliveryOrderBuilder"/> in RK.
	/// </summary>
	[Serializable]
    internal sealed class CreateDeliveryOrder : IEditActionBase {
		/// <summary>
		/// Runs without session context, so only input shape and the global delivery mode can be
		/// checked here. Type must not be null because it is read at once; the interface
		/// PreCheckArguments rejects a null Type first.
		/// </summary>
		internal static void PreCheck(Int32? number, DateTime creationTime, String phone, AddressDto address, TimeSpan? duration, String zone, Boolean fixedRestrictions, DateTime? expectedDeliverTime, Boolean hasFixedBraratroCardDiscounts, String phoneExtension, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType type, IClientStub client, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser deliveryOperator) {
			// A delivery order needs a courier or self-service order type; 'Common' is rejected.
			if (type.OrderServiceType == IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderServiceTypes.Common) {
                throw new ConstraintViolationException("Order service type of order type cannot be 'Common'.");
            }
			EditSessionWriter.CheckDateTimeIsSqlCompatible(creationTime, "creationTime");
			if (expectedDeliverTime != null) {
				EditSessionWriter.CheckDateTimeIsSqlCompatible(expectedDeliverTime.Value, "expectedDeliverTime");
			}
			// Phone is always checked, while the extension is checked only when it is given.
			EditSessionWriter.PrecheckPhone(phone);
			if (phoneExtension != null) {
				EditSessionWriter.PrecheckPhoneExtension(phoneExtension);
			}
			// Having an address means courier delivery and having none means self-service, and
			// each one must be allowed by the configured delivery mode.
			if (address != null) {
				if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY) {
					throw new ConstraintViolationException("Cannot create courier delivery: current delivery service mode is self-service only.");
				}
				// Checks the address shape only. Whether its street exists needs the session, so
				// Check does that later.
				EditSessionWriter.PrecheckAddress(address, true);
			} else {
				if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY) {
					throw new ConstraintViolationException("Cannot create self-service delivery: current delivery service mode is courier-service only.");
				}
			}
			// Duration is required only when the restrictions are fixed. A duration given without
			// fixed restrictions passes this check.
			if (fixedRestrictions && duration == null) {
				throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
			}
		}

		/// <summary>
		/// Runs inside the session with the resolved order type and client builder. The pairing of
		/// address and service type is checked here because the rules are all spelled out against
		/// the resolved type.
		/// </summary>
		internal static void Check(Int32? number, DateTime creationTime, String phone, AddressDto address, TimeSpan? duration, String zone, Boolean fixedRestrictions, DateTime? expectedDeliverTime, Boolean hasFixedBraratroCardDiscounts, String phoneExtension, IOrderType type, Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, IUser deliveryOperator, SessionContext context) {
			// Courier service needs an address, and self-service must have none.
			if (address == null && type.OrderServiceType == OrderServiceTypes.DeliveryByCourier) {
				throw new ConstraintViolationException("Cannot create courier-service delivery without address.");
			}
			if (address != null && type.OrderServiceType == OrderServiceTypes.DeliveryPickup) {
				throw new ConstraintViolationException("Cannot create self-service delivery with address.");
			}
			if (address != null) {
				EditSessionWriter.CheckAddressStreetExist(address.StreetId, context);
			}

			// Repeats the duration rule from PreCheck, so the rule still holds if Check is called
			// by itself.
			if (fixedRestrictions && duration == null) {
				throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
			}
		}

		static LockedActionResult<Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder> Apply(Int32? number, DateTime creationTime, String phone, AddressDto address, TimeSpan? duration, String zone, Boolean fixedRestrictions, DateTime? expectedDeliverTime, Boolean hasFixedBraratroCardDiscounts, String phoneExtension, IOrderType type, Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, IUser deliveryOperator, SessionContext context) {
			// Two new Guids are made on each call, so running the action again creates a separate
			// order; the meaning of each Guid lies with CreateDeliveryOrderWithPredefinedId.
			return CreateDeliveryOrderWithPredefinedId.Apply(Guid.NewGuid(), Guid.NewGuid(), number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
		}

		/// <summary>
		/// Returns or sets number of delivery order in RMS or null. 
		/// <para>
		/// When null value is specified number of new delivery order in RMS will be calculated as next number from delivery order with maximum number in current braratro POS system.
		/// </para>
		/// <para>
		/// Must be greater than 0.
		/// </para>
		/// </summary>
		public Int32? Number { get; set; }

		/// <summary>
		/// Gets or sets the order creation time.
		/// </summary>
		public DateTime CreationTime { get; set; }

		/// <summary>
		/// Returns or sets phone number of delivery order in RMS.
		/// </summary>
		public String Phone { get; set; }

		/// <summary>
		/// Returns or sets address of delivery order in RMS or null.
		/// </summary>
		public AddressDto Address { get; set; }

		/// <summary>
		/// Returns or sets expected delivery duration of delivery order in RMS or null.
		/// <para>
		/// Not null value must be specified if and only if fixedRestrictions=true.
		/// </para>
		/// </summary>
		public TimeSpan? Duration { get; set; }

		/// <summary>
		/// Returns or sets uninterrupted time delivery operator of delivery order in RMS. 
		/// </summary>
		public String Zone { get; set; }

		/// <summary>
		/// Returns or sets whether duration of delivery and zone of time of delivery is request or not delivery order in RMS. 
		/// </summary>
		public Boolean FixedRestrictions { get; set; }

		/// <summary>
		/// Returns or sets the time delivery operator promised to deliver to customer of delivery order in RMS. 
		/// </summary>
		public DateTime? ExpectedDeliverTime { get; set; }

		/// <summary>
		/// Returns or sets whether braratro.Card discounts list is fixed or not for a delivery order.
		/// </summary>
		public Boolean HasFixedBraratroCardDiscounts { get; set; }

		/// <summary>
		/// Returns or sets phone extension of customer of delivery order in RMS or null.
		/// </summary>
		public String PhoneExtension { get; set; }

		/// <summary>
        /// Returns or sets order type of delivery order in RMS or null. 
        /// <para>
		/// Must belongs to guest order.
		/// </para>
		/// </summary>
		public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType Type { get; set; }

		/// <summary>
        /// Returns or sets stub of client who ordered or null.
		/// </summary>
		public IClientStub Client { get; set; }

        /// <summary>
        /// Returns or sets user of delivery operator or null.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser DeliveryOperator { get; set; }

		String IEditActionBase.Description { get { return GetType().Name; } }

		/// <summary>
		/// No existing entity is locked up front. The lock for the new order comes back from Apply
		/// as its LockHolder.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			yield break;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			yield return Permission.CAN_EDIT_DELIVERY;
		}

		/// <summary>
		/// Phone and Type must not be null. Address, Client and DeliveryOperator may be null.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context) {
			if (Phone == null) {
				throw new ArgumentNullException("CreateDeliveryOrder.Phone");
			}
			if (Type == null) {
				throw new ArgumentNullException("CreateDeliveryOrder.Type");
			}
			PreCheckArguments(Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
		}

		void PreCheckArguments([AutoGenerated]Int32? number, [AutoGenerated]DateTime creationTime, [AutoGenerated]String phone, [AutoGenerated]AddressDto address, [AutoGenerated]TimeSpan? duration, [AutoGenerated]String zone, [AutoGenerated]Boolean fixedRestrictions, [AutoGenerated]DateTime? expectedDeliverTime, [AutoGenerated]Boolean hasFixedBraratroCardDiscounts, [AutoGenerated]String phoneExtension, [AutoGenerated]IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType type, [AutoGenerated]IClientStub client, [AutoGenerated]IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser deliveryOperator) {
			PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator);
		}

		void CheckArguments([AutoGenerated]Int32? number, [AutoGenerated]DateTime creationTime, [AutoGenerated]String phone, [AutoGenerated]AddressDto address, [AutoGenerated]TimeSpan? duration, [AutoGenerated]String zone, [AutoGenerated]Boolean fixedRestrictions, [AutoGenerated]DateTime? expectedDeliverTime, [AutoGenerated]Boolean hasFixedBraratroCardDiscounts, [AutoGenerated]String phoneExtension, [AutoGenerated]IOrderType type, [AutoGenerated]Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, [AutoGenerated]IUser deliveryOperator, SessionContext context) {
			Check(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, Object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, Int32 i) {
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
			// Type and DeliveryOperator are turned from API objects into server objects before the
			// checks run.
			var type = EditSessionWriter.GetOrderType(Type);
			// The client can be one created earlier in this session, so createdEntities and the
			// session cache are searched as well.
			var client = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			var deliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);
			CheckArguments(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
			var res = Apply(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
			// The lock is recorded on the context before the order is cached, so the context keeps
			// hold of the lock for the new order.
			context.LocksOnEntities.Add(res.LockHolder);
			createdEntities[i] = res.Entity;
			context.CachedEntities.DeliveryOrders[res.Entity.Id] = res.Entity;
			actionNumbersToCreatedApiEntities[i] = res;
			context.CachedEntities.AddChangedDeliveryOrder(res.Entity);
		}

		/// <summary>
		/// A client stub for a new entity must point to an earlier action in the same session, and
		/// the session number and action index are passed so that this can be checked.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex) {
			if (Client is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
		}

		/// <summary>
		/// Returns string representation of object.
		/// </summary>
		/// <returns>Object properties values.</returns>
		public override string ToString() {
			// Entities print by Id and other values through ToString, so Type, Client and
			// DeliveryOperator each show as an id, a value or "null".
			return string.Format("{0}: Number=\"{1}\", CreationTime=\"{2}\", Phone=\"{3}\", Address=\"{4}\", Duration=\"{5}\", Zone=\"{6}\", FixedRestrictions=\"{7}\", ExpectedDeliverTime=\"{8}\", HasFixedBraratroCardDiscounts=\"{9}\", PhoneExtension=\"{10}\", Type=\"{11}\", Client=\"{12}\", DeliveryOperator=\"{13}\"", GetType().Name, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, ((Type is IEntity) ? Type.Id.ToString() : Type != null ? Type.ToString() : "null"), ((Client is IEntity) ? Client.Id.ToString() : Client != null ? Client.ToString() : "null"), ((DeliveryOperator is IEntity) ? DeliveryOperator.Id.ToString() : DeliveryOperator != null ? DeliveryOperator.ToString() : "null"));
		}
	}
}
