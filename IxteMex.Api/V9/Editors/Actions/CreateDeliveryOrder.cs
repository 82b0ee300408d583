/*
 * Records a request to create a delivery order and writes it into an edit session, validating in
 * two stages. PreCheckArguments needs no session data: it null-checks Phone and Type, then
 * PreCheck rejects a 'Common' order type, checks dates, phone and extension, and matches the
 * presence of an address against the configured delivery service mode. WriteChanges resolves Type,
 * Client and DeliveryOperator into service-side objects and runs Check against the resolved order
 * type and the session context. Apply then creates the order, and its lock holder is kept in the
 * context. The action needs CAN_EDIT_DELIVERY and locks no existing entities up front.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10;
using CashServerOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using CashServerOrderServiceTypes = Brarovo.CashServer.Services.Data.OrderServiceTypes;
using CashServerUser = Brarovo.CashServer.Services.Data.IUser;
using AddressDto = IxteMexApiV9::IxteMex.Api.Data.Brd.AddressDto;
using DeliverySettingsServiceType = Brarovo.Data.DeliverySettingsServiceType;

namespace IxteMex.Api.V9.Editors.Actions {

	/// <summary>
	/// Serializable; the properties are plain auto-properties, and all validation runs in PreCheck
	/// and Check.
	/// </summary>
	[Serializable]
	internal sealed class CreateDeliveryOrder : IEditActionBase {

		/// <summary>
		/// Static and internal, taking every value as a parameter; number, zone,
		/// hasFixedBraratroCardDiscounts, client and deliveryOperator are accepted but not
		/// inspected here.
		/// </summary>
		internal static void PreCheck(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, IOrderType type, IClientStub client, IUser deliveryOperator) {
			// type is dereferenced without a null check; PreCheckArguments rejects a null Type
			// before calling in.
			if (type.OrderServiceType == OrderServiceTypes.Common) {
				throw new ConstraintViolationException("Order service type of order type cannot be 'Common'.");
			}
			// creationTime is always checked, while expectedDeliverTime is checked only when
			// present.
			EditSessionWriter.CheckDateTimeIsSqlCompatible(creationTime, "creationTime");
			if (expectedDeliverTime.HasValue) {
				EditSessionWriter.CheckDateTimeIsSqlCompatible(expectedDeliverTime.Value, "expectedDeliverTime");
			}
			EditSessionWriter.PrecheckPhone(phone);
			// A null extension is allowed and skips its check; the phone itself was null-checked
			// earlier.
			if (phoneExtension != null) {
				EditSessionWriter.PrecheckPhoneExtension(phoneExtension);
			}
			// Matches the address against the global delivery mode. With an address,
			// SELF_SERVICE_ONLY throws; without one, COURIER_ONLY throws; any other mode accepts
			// both.
			if (address != null) {
				if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY) {
					throw new ConstraintViolationException("Cannot create courier delivery: current delivery service mode is self-service only.");
				}
				// Passes requireLine1WhenStreetEmpty: true to the shared address check.
				EditSessionWriter.PrecheckAddress(address, requireLine1WhenStreetEmpty: true);
			}
			else if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY) {
				throw new ConstraintViolationException("Cannot create self-service delivery: current delivery service mode is courier-service only.");
			}
			// Example: fixedRestrictions = true with duration = null throws, while
			// fixedRestrictions = false accepts any duration, including null.
			if (fixedRestrictions && !duration.HasValue) {
				throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
			}
		}

		/// <summary>
		/// Write-time counterpart of PreCheck, working on resolved service-side types and the
		/// session context.
		/// </summary>
		internal static void Check(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, CashServerOrderType type, ICustomerBuilder client, CashServerUser deliveryOperator, SessionContext context) {
			// Here the address is matched against the order type's own service type rather than
			// the global config: courier orders need an address, and pickup orders must not have
			// one.
			if (address == null && type.OrderServiceType == CashServerOrderServiceTypes.DeliveryByCourier) {
				throw new ConstraintViolationException("Cannot create courier-service delivery without address.");
			}
			if (address != null && type.OrderServiceType == CashServerOrderServiceTypes.DeliveryPickup) {
				throw new ConstraintViolationException("Cannot create self-service delivery with address.");
			}
			// Street existence is checked against session data, so it runs here rather than in
			// PreCheck, which has no context.
			if (address != null) {
				EditSessionWriter.CheckAddressStreetExist(address.StreetId, context);
			}
			// Same duration rule as in PreCheck, enforced again on the write path.
			if (fixedRestrictions && !duration.HasValue) {
				throw new ConstraintViolationException("Delivery duration not null value must be specified when fixedRestrictions's set to true.");
			}
		}

		/// <summary>
		/// Delegates to CreateDeliveryOrderWithPredefinedId with two fresh Guids, so each call
		/// yields new ids; the result carries a lock holder as well as the entity.
		/// </summary>
		private static LockedActionResult<IDeliveryOrderBuilder> Apply(int? number, DateTime creationTime, string phone, AddressDto address, TimeSpan? duration, string zone, bool fixedRestrictions, DateTime? expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, CashServerOrderType type, ICustomerBuilder client, CashServerUser deliveryOperator, SessionContext context) {
			return CreateDeliveryOrderWithPredefinedId.Apply(Guid.NewGuid(), Guid.NewGuid(), number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public int? Number {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public DateTime CreationTime {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public string Phone {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public AddressDto Address {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public TimeSpan? Duration {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public string Zone {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public bool FixedRestrictions {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public DateTime? ExpectedDeliverTime {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public bool HasFixedBraratroCardDiscounts {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public string PhoneExtension {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public IOrderType Type {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public IClientStub Client {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IEditSession.CreateDeliveryOrder"/>
		public IUser DeliveryOperator {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		string IEditActionBase.Description {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GetType().Name; }
		}

		/// <summary>
		/// Returns an empty sequence, so nothing existing is locked before writing.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			yield break;
		}

		/// <summary>
		/// Callers need CAN_EDIT_DELIVERY to run this action.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			yield return Permission.CAN_EDIT_DELIVERY;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			// Phone and Type are the only fields rejected for null here; PreCheck dereferences
			// type and passes phone to PrecheckPhone.
			if (Phone == null) {
				throw new ArgumentNullException(GetType().Name + ".Phone");
			}
			if (Type == null) {
				throw new ArgumentNullException(GetType().Name + ".Type");
			}
			this.PreCheckArguments(Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
		}
		private void PreCheckArguments(
			[AutoGenerated]
			int? number, 
			[AutoGenerated]
			DateTime creationTime, 
			[AutoGenerated]
			string phone, 
			[AutoGenerated]
			AddressDto address, 
			[AutoGenerated]
			TimeSpan? duration, 
			[AutoGenerated]
			string zone, 
			[AutoGenerated]
			bool fixedRestrictions, 
			[AutoGenerated]
			DateTime? expectedDeliverTime, 
			[AutoGenerated]
			bool hasFixedBraratroCardDiscounts, 
			[AutoGenerated]
			string phoneExtension, 
			[AutoGenerated]
			IOrderType type, 
			[AutoGenerated]
			IClientStub client, 
			[AutoGenerated]
			IUser deliveryOperator			) {
			// Forwards every value unchanged to the static PreCheck.
			CreateDeliveryOrder.PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator);
		}

		private void CheckArguments(
			[AutoGenerated]
			int? number, 
			[AutoGenerated]
			DateTime creationTime, 
			[AutoGenerated]
			string phone, 
			[AutoGenerated]
			AddressDto address, 
			[AutoGenerated]
			TimeSpan? duration, 
			[AutoGenerated]
			string zone, 
			[AutoGenerated]
			bool fixedRestrictions, 
			[AutoGenerated]
			DateTime? expectedDeliverTime, 
			[AutoGenerated]
			bool hasFixedBraratroCardDiscounts, 
			[AutoGenerated]
			string phoneExtension, 
			[AutoGenerated]
			CashServerOrderType type, 
			[AutoGenerated]
			ICustomerBuilder client, 
			[AutoGenerated]
			CashServerUser deliveryOperator, 
			SessionContext context			) {
			CreateDeliveryOrder.Check(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			int? localNumber = Number;
			DateTime localCreationTime = CreationTime;
			string localPhone = Phone;
			AddressDto localAddress = Address;
			TimeSpan? localDuration = Duration;
			string localZone = Zone;
			bool localFixedRestrictions = FixedRestrictions;
			DateTime? localExpectedDeliverTime = ExpectedDeliverTime;
			bool localHasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
			string localPhoneExtension = PhoneExtension;
			// Type is always resolved, while Client and DeliveryOperator are optional and stay
			// null when unset.
			CashServerOrderType localType = EditSessionWriter.GetOrderType(Type);
			// GetClient receives createdEntities and the session cache along with the client
			// reference, which may be a new-entity stub.
			ICustomerBuilder localClient = Client == null ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			CashServerUser localDeliveryOperator = DeliveryOperator == null ? null : EditSessionWriter.GetUser(DeliveryOperator);
			// Check runs on the resolved values and throws before Apply, so a failed check writes
			// nothing from this method.
			this.CheckArguments(localNumber, localCreationTime, localPhone, localAddress, localDuration, localZone, localFixedRestrictions, localExpectedDeliverTime, localHasFixedBraratroCardDiscounts, localPhoneExtension, localType, localClient, localDeliveryOperator, context);
			LockedActionResult<IDeliveryOrderBuilder> result = Apply(localNumber, localCreationTime, localPhone, localAddress, localDuration, localZone, localFixedRestrictions, localExpectedDeliverTime, localHasFixedBraratroCardDiscounts, localPhoneExtension, localType, localClient, localDeliveryOperator, context);
			// The lock holder is kept in the session context; only the entity and result go into
			// the maps below.
			context.LocksOnEntities.Add(result.LockHolder);
			// createdEntities keeps the builder at action index i.
			createdEntities[i] = result.Entity;
			// Cached by the new order's id and then marked changed.
			context.CachedEntities.DeliveryOrders[result.Entity.Id] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			context.CachedEntities.AddChangedDeliveryOrder(result.Entity);
		}

		/// <summary>
		/// Only a client given as a new-entity stub is checked, using the session number and this
		/// action's index; references to existing clients and a null Client skip the check.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			if (Client is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}

		public override string ToString() {
			// Reference fields print as their Id. A null reference makes the ?. expression yield
			// null, which string.Format renders as empty, for example Client="".
			string result = string.Format("{0}: Number=\"{1}\", CreationTime=\"{2}\", Phone=\"{3}\", Address=\"{4}\", Duration=\"{5}\", Zone=\"{6}\", FixedRestrictions=\"{7}\", ExpectedDeliverTime=\"{8}\", HasFixedBraratroCardDiscounts=\"{9}\", PhoneExtension=\"{10}\", Type=\"{11}\", Client=\"{12}\", DeliveryOperator=\"{13}\"", GetType().Name, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type == null ? Type?.ToString() : Type.Id.ToString(), Client == null ? Client?.ToString() : Client.Id.ToString(), DeliveryOperator == null ? DeliveryOperator?.ToString() : DeliveryOperator.Id.ToString());
			return result;
		}
	}
}
