/*
 * Defines a serializable edit action that creates a delivery order from API-side values.
 * PreCheckArguments validates the raw values first: non-null phone and type, an order service type
 * other than Common, the shared date, phone and address checks, and whether the configured
 * delivery mode allows an order with or without an address. WriteChanges then resolves the type,
 * client and operator into cash-server entities and runs Check against them. It then delegates
 * creation to CreateDeliveryOrderWithPredefinedId and records the result in the session context,
 * so later actions in the same session can refer to the new order.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

using static IxteMex.Api.V8.Editors.EditSessionWriter;
using IxteMexApiV8::IxteMex.Api.Data.Brd;

using IOrderType = IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType;
using OrderServiceTypes = IxteMexApiV8::IxteMex.Api.Data.Organization.OrderServiceTypes;
using IUser = IxteMexApiV8::IxteMex.Api.Data.Security.IUser;
using CashServerData = Brarovo.CashServer.Services.Data;
using AddressDto = IxteMexApiV8::IxteMex.Api.Data.Brd.AddressDto;

namespace IxteMex.Api.V8.Editors.Actions
{
	[Serializable]
	internal sealed class CreateDeliveryOrder : IEditActionBase
	{
		/// <summary>
		/// Works only on API-side types, before any stub is resolved. The presence of an address
		/// decides the kind of delivery. With an address, SELF_SERVICE_ONLY mode rejects it.
		/// Without one, COURIER_ONLY mode rejects it. Any other mode accepts both.
		/// </summary>
		internal static void PreCheck(Int32? number, DateTime creationTime, String phone, AddressDto address, TimeSpan? duration, DateTime expectedDeliverTime, Boolean hasFixedBraratroCardDiscounts, IOrderType type, IClientStub client, IUser deliveryOperator)
		{
			if (type.OrderServiceType == OrderServiceTypes.Common)
			{
				throw new ConstraintViolationException("Order service type of order type cannot be 'Common'.");
			}

			CheckDateTimeIsSqlCompatible(creationTime, "creationTime");
			CheckDateTimeIsSqlCompatible(expectedDeliverTime, "expectedDeliverTime");

			PrecheckPhone(phone);
			if (address != null)
			{
				if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.SELF_SERVICE_ONLY)
					throw new ConstraintViolationException("Cannot create courier delivery: current delivery service mode is self-service only.");
				
				PrecheckAddress(address);
			}
			else
			{
				if (ServiceFactory.Instance.Config.DeliverySettings.ServiceType == DeliverySettingsServiceType.COURIER_ONLY)
					throw new ConstraintViolationException("Cannot create self-service delivery: current delivery service mode is courier-service only.");
			}
		}

		/// <summary>
		/// Runs after resolution against the cash-server order type and requires the address to
		/// match it. DeliveryByCourier with a null address throws, and DeliveryPickup with an
		/// address throws. Any other service type passes either way.
		/// </summary>
		internal static void Check(Int32? number, DateTime creationTime, String phone, AddressDto address, TimeSpan? duration, DateTime expectedDeliverTime, Boolean hasFixedBraratroCardDiscounts, CashServerData.IOrderType type, ICustomerBuilder client, CashServerData.IUser deliveryOperator, SessionContext context)
		{
			if (address == null && type.OrderServiceType == CashServerData.OrderServiceTypes.DeliveryByCourier)
			{
				throw new ConstraintViolationException("Cannot create courier-service delivery without address.");
			}
			if (address != null && type.OrderServiceType == CashServerData.OrderServiceTypes.DeliveryPickup)
			{
				throw new ConstraintViolationException("Cannot create self-service delivery with address.");
			}
		}


		private static LockedActionResult<IDeliveryOrderBuilder> Apply(Int32? number, DateTime creationTime, String phone, AddressDto address, TimeSpan? duration, DateTime expectedDeliverTime, Boolean hasFixedBraratroCardDiscounts, CashServerData.IOrderType type, ICustomerBuilder client, CashServerData.IUser deliveryOperator, SessionContext context)
		{
			// Two fresh GUIDs are generated on every call, so each write of this action yields new
			// ids.
			return CreateDeliveryOrderWithPredefinedId.Apply(Guid.NewGuid(), Guid.NewGuid(), number, creationTime, phone, address, duration, expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator, context);
		}



		public Int32? Number { get; set; }
		public DateTime CreationTime { get; set; }
		public String Phone { get; set; }
		public AddressDto Address { get; set; }
		public TimeSpan? Duration { get; set; }
		public DateTime ExpectedDeliverTime { get; set; }
		public Boolean HasFixedBraratroCardDiscounts { get; set; }
		public IOrderType Type { get; set; }
		public IClientStub Client { get; set; }
		public IUser DeliveryOperator { get; set; }
		/// <summary>
		/// The description is just the class name, such as "CreateDeliveryOrder".
		/// </summary>
		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Yields nothing, because the action names no existing entity that must be locked before
		/// it runs.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// The single permission needed to run this action.
			yield return Permission.CAN_EDIT_DELIVERY;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Phone and Type are tested here because PreCheck reads type.OrderServiceType
			// directly, and the phone is passed to the phone check. Address, Client and
			// DeliveryOperator may be null.
			if (Phone == null)
			{
				throw new ArgumentNullException("CreateDeliveryOrder.Phone");
			}
			if (Type == null)
			{
				throw new ArgumentNullException("CreateDeliveryOrder.Type");
			}
			PreCheckArguments(Number, CreationTime, Phone, Address, Duration, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, Type, Client, DeliveryOperator);
		}

		private void PreCheckArguments([AutoGenerated] Int32? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] String phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] DateTime expectedDeliverTime, [AutoGenerated] Boolean hasFixedBraratroCardDiscounts, [AutoGenerated] IOrderType type, [AutoGenerated] IClientStub client, [AutoGenerated] IUser deliveryOperator)
		{
			PreCheck(number, creationTime, phone, address, duration, expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator);
		}

		private void CheckArguments([AutoGenerated] Int32? number, [AutoGenerated] DateTime creationTime, [AutoGenerated] String phone, [AutoGenerated] AddressDto address, [AutoGenerated] TimeSpan? duration, [AutoGenerated] DateTime expectedDeliverTime, [AutoGenerated] Boolean hasFixedBraratroCardDiscounts, [AutoGenerated] CashServerData.IOrderType type, [AutoGenerated] ICustomerBuilder client, [AutoGenerated] CashServerData.IUser deliveryOperator, SessionContext context)
		{
			Check(number, creationTime, phone, address, duration, expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator, context);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{

			var number = Number;
			var creationTime = CreationTime;
			var phone = Phone;
			var address = Address;
			var duration = Duration;
			var expectedDeliverTime = ExpectedDeliverTime;
			var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
			// Type is resolved without a null guard, since PreCheckArguments already rejected a
			// null Type. Client and operator stay null when unset. GetClient receives
			// createdEntities, so a client created by an earlier action in this session can be
			// used.
			var type = GetOrderType(Type);
			var client = Client == null ? null : GetClient(createdEntities, context.CachedEntities, Client);
			var deliveryOperator = DeliveryOperator == null ? null : GetUser(DeliveryOperator);

			// Runs before Apply, so an address that contradicts the resolved order type throws
			// before any order is created.
			CheckArguments(number, creationTime, phone, address, duration, expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator, context);

			var result = Apply(number, creationTime, phone, address, duration, expectedDeliverTime, hasFixedBraratroCardDiscounts, type, client, deliveryOperator, context);

			// Keeps the lock returned by creation in the session context, where it stays held with
			// the session's other locks.
			context.LocksOnEntities.Add(result.LockHolder);
			// Stored under this action's index i, so a later action can resolve a stub that points
			// at this new order.
			createdEntities[i] = result.Entity;
			// Cached by the new entity's Id, next to being flagged as changed below.
			context.CachedEntities.DeliveryOrders[result.Entity.Id] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			context.CachedEntities.AddChangedDeliveryOrder(result.Entity);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
            // Only a client given as a new-entity stub is checked against the session number and
            // action index. A reference to an existing client skips this check.
            if(Client != null && Client is INewEntityStub)
            {
                CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
            }
		}

		public override string ToString()
		{
			// Client prints its Id when it is an IEntity, otherwise its own ToString, otherwise
			// "null". Type and DeliveryOperator print their Id or "null".
			return $"{GetType().Name}: Number=\"{Number}\", CreationTime=\"{CreationTime}\", Phone=\"{Phone}\", Address=\"{Address}\", Duration=\"{Duration}\", ExpectedDeliverTime=\"{ExpectedDeliverTime}\", HasFixedBraratroCardDiscounts=\"{HasFixedBraratroCardDiscounts}\", Type=\"{Type?.Id.ToString() ?? "null"}\", Client=\"{(Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null"}\", DeliveryOperator=\"{DeliveryOperator?.Id.ToString() ?? "null"}\"";
		}

	}
}
