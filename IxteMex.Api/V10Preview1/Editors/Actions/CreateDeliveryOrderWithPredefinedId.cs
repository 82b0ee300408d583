/*
 * Creates a delivery order inside an edit session, using an order id and a delivery id supplied by
 * the caller instead of generated ones. PreCheckArguments checks the raw API values: Phone and
 * Type must be non-null, and both ids must be non-empty. It then hands the rest to
 * CreateDeliveryOrder.PreCheck. WriteChanges turns the API stubs into service objects and runs
 * CheckArguments, which records both ids in the session context and calls
 * CreateDeliveryOrder.Check. It then calls Apply to create, lock and fill in the entity, and
 * stores the result under action index i, in the context's entity cache and in its lock list.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[System.Serializable]
	internal sealed class CreateDeliveryOrderWithPredefinedId : IEditActionBase
	{
		/// <summary>
		/// Builds the delivery from already resolved service objects. The duration in minutes is
		/// the caller's Duration if given, otherwise the default for the order type. The expected
		/// time is the caller's value if given, otherwise now plus that duration: at 12:00 with a
		/// 60-minute duration it becomes 13:00. Throws CannotCreateEntityException when the service
		/// cannot lock the new entity. The returned result carries both the lock holder and the
		/// builder.
		/// </summary>
		internal static LockedActionResult<Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder> Apply(System.Guid id, System.Guid deliveryId, System.Nullable<int> number, System.DateTime creationTime, string phone, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto address, System.Nullable<System.TimeSpan> duration, string zone, bool fixedRestrictions, System.Nullable<System.DateTime> expectedDeliverTime, bool hasFixedBraratroCardDiscounts, string phoneExtension, Brarovo.CashServer.Services.Data.IOrderType type, Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
		{
			// The flag is true only for DeliveryByCourier order types, so every other service type
			// gets the non-courier default.
			System.TimeSpan deliveryDuration = EditSessionWriter.GetDefaultDeliveryDuration((type.OrderServiceType == Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier));
			long durationMinutes;
			{
				// The cast drops any fraction, so a default of 90.5 minutes counts as 90.
				long defaultMinutes = (long)(deliveryDuration.TotalMinutes);
				long minutes;
				if ((duration.HasValue == false))
					minutes = defaultMinutes;
				else
				{
					// deliveryDuration is overwritten here but is not read again below; from this
					// point on only the minute count matters.
					deliveryDuration = duration.Value;
					minutes = (long)(deliveryDuration.TotalMinutes);
				}

				durationMinutes = minutes;
			}

			long timeSpanInMinutes = durationMinutes;
			// DateTime.Now is local time, so an ASAP order's expected time depends on the server
			// clock.
			System.DateTime _expectedDeliverTime = (expectedDeliverTime.HasValue ? expectedDeliverTime.GetValueOrDefault() : System.DateTime.Now.AddMinutes(timeSpanInMinutes));
			// Both predefined ids go straight to the service, which creates the entity and hands
			// back a lock holder for it.
			Brarovo.CashServer.Services.Data.LockInfo.ILockHolder<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity> createdDelivery = Brarovo.CashServer.Services.ServiceFactory.Instance.Deliveries.CreateDelivery(creationTime, _expectedDeliverTime, deliveryOperator, type, number, id, deliveryId);
			if ((createdDelivery.IsSuccessLock == false))
				throw new IxteMexApiV10Preview1::IxteMex.Api.Exceptions.CannotCreateEntityException();

			Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder createdDeliveryBuilder = createdDelivery.Target.CreateBuilder();
			// With no client, CustomerId is explicitly cleared to null.
			createdDeliveryBuilder.Delivery.CustomerId = (client == null ? null : client.Id);
			// Email is set only when the client has at least one email; if GetMainEmail returns
			// null, the ?. writes null rather than throwing.
			if (((client != null) && System.Linq.Enumerable.Any(client.Emails)))
				createdDeliveryBuilder.Delivery.Email = Brarovo.CashServer.Services.Extensions.CustomerExtensions.GetMainEmail(client)?.Value;

			createdDeliveryBuilder.Delivery.Phone = phone;
			createdDeliveryBuilder.Delivery.PhoneExtension = phoneExtension;
			createdDeliveryBuilder.Delivery.Address = ((address == null) ? (null) : EditSessionWriter.ConvertAddress(address));
			createdDeliveryBuilder.Delivery.Zone = zone;
			// An order counts as ASAP exactly when the caller gave no expected delivery time, even
			// though a computed time is still stored.
			createdDeliveryBuilder.Delivery.IsAsap = new System.Nullable<bool>((expectedDeliverTime.HasValue == false));
			// Always stores the minute count, whether it came from Duration or from the default.
			createdDeliveryBuilder.Delivery.DeliveryDurationInMinutes = timeSpanInMinutes;
			// FixedRestrictions is applied only when an explicit duration was given; otherwise the
			// builder keeps whatever value it already had.
			if (duration.HasValue)
				createdDeliveryBuilder.Delivery.FixedRestrictions = fixedRestrictions;

			createdDeliveryBuilder.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
			// Only orders with a client are queued for the card update, paired with the client's
			// customer form.
			if ((client != null))
				context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(createdDeliveryBuilder, client.ToCustomer());

			// The projector is given an empty Maybe for the customer, so the API view is built
			// from the order entity alone.
			return ActionResult.FromLockedEntity(Brarovo.CashServer.Services.Extensions.LockableExtensions.WrapWith(createdDelivery, createdDeliveryBuilder), ((IxteMex.Api.V10Preview1.Data.Projector p, Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity e) => p.CreateFrom(e, default(Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>))));
		}

		public System.Guid Id
		{
			get;
			set;
		}
		
		public System.Guid DeliveryId
		{
			get;
			set;
		}
		
		public System.Nullable<int> Number
		{
			get;
			set;
		}
		
		public System.DateTime CreationTime
		{
			get;
			set;
		}
		
		public string Phone
		{
			get;
			set;
		}
		
		public IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto Address
		{
			get;
			set;
		}
		
		public System.Nullable<System.TimeSpan> Duration
		{
			get;
			set;
		}
		
		public string Zone
		{
			get;
			set;
		}
		
		public bool FixedRestrictions
		{
			get;
			set;
		}
		
		public System.Nullable<System.DateTime> ExpectedDeliverTime
		{
			get;
			set;
		}
		
		public bool HasFixedBraratroCardDiscounts
		{
			get;
			set;
		}
		
		public string PhoneExtension
		{
			get;
			set;
		}
		
		public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType Type
		{
			get;
			set;
		}
		
		public IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IClientStub Client
		{
			get;
			set;
		}
		
		public IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser DeliveryOperator
		{
			get;
			set;
		}
		
		/// <summary>
		/// The description is just the runtime class name.
		/// </summary>
		string IEditActionBase.Description
		{
			get
			{
				return (GetType().Name);
			}
		}

		/// <summary>
		/// There are no existing entities to lock, because this action creates a new one rather
		/// than editing one.
		/// </summary>
		System.Collections.Generic.IEnumerable<System.Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}
		
		/// <summary>
		/// CAN_EDIT_DELIVERY is the single permission required.
		/// </summary>
		System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield return Brarovo.Data.Permission.CAN_EDIT_DELIVERY;
		}

		/// <summary>
		/// These null checks come first because the shared pre-check below receives Phone and Type
		/// as arguments; the parameter names reported use the CreateDeliveryOrder prefix.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if ((Phone == null))
				throw new System.ArgumentNullException("CreateDeliveryOrder.Phone");

			if ((Type == null))
				throw new System.ArgumentNullException("CreateDeliveryOrder.Type");

			PreCheckArguments(Id, DeliveryId, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, Type, Client, DeliveryOperator);
		}

		private void PreCheckArguments([IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Guid id, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Guid deliveryId, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Nullable<int> number, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.DateTime creationTime, [IxteMex.Api.Extensions.AutoGeneratedAttribute] string phone, [IxteMex.Api.Extensions.AutoGeneratedAttribute] IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto address, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Nullable<System.TimeSpan> duration, [IxteMex.Api.Extensions.AutoGeneratedAttribute] string zone, [IxteMex.Api.Extensions.AutoGeneratedAttribute] bool fixedRestrictions, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Nullable<System.DateTime> expectedDeliverTime, [IxteMex.Api.Extensions.AutoGeneratedAttribute] bool hasFixedBraratroCardDiscounts, [IxteMex.Api.Extensions.AutoGeneratedAttribute] string phoneExtension, [IxteMex.Api.Extensions.AutoGeneratedAttribute] IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType type, [IxteMex.Api.Extensions.AutoGeneratedAttribute] IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IClientStub client, [IxteMex.Api.Extensions.AutoGeneratedAttribute] IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser deliveryOperator)
		{
			// Guid.Empty is refused for both ids, since a predefined id must be a real value.
			if ((id == System.Guid.Empty))
				throw new System.ArgumentOutOfRangeException("id", id, "Id of delivery order cannot be Guid.Empty.");

			if ((deliveryId == System.Guid.Empty))
				throw new System.ArgumentOutOfRangeException("deliveryId", deliveryId, "Id of delivery cannot be Guid.Empty.");

			CreateDeliveryOrder.PreCheck(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator);
		}

		private void CheckArguments([IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Guid id, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Guid deliveryId, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Nullable<int> number, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.DateTime creationTime, [IxteMex.Api.Extensions.AutoGeneratedAttribute] string phone, [IxteMex.Api.Extensions.AutoGeneratedAttribute] IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto address, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Nullable<System.TimeSpan> duration, [IxteMex.Api.Extensions.AutoGeneratedAttribute] string zone, [IxteMex.Api.Extensions.AutoGeneratedAttribute] bool fixedRestrictions, [IxteMex.Api.Extensions.AutoGeneratedAttribute] System.Nullable<System.DateTime> expectedDeliverTime, [IxteMex.Api.Extensions.AutoGeneratedAttribute] bool hasFixedBraratroCardDiscounts, [IxteMex.Api.Extensions.AutoGeneratedAttribute] string phoneExtension, [IxteMex.Api.Extensions.AutoGeneratedAttribute] Brarovo.CashServer.Services.Data.IOrderType type, [IxteMex.Api.Extensions.AutoGeneratedAttribute] Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder client, [IxteMex.Api.Extensions.AutoGeneratedAttribute] Brarovo.CashServer.Services.Data.IUser deliveryOperator, SessionContext context)
		{
			// Both ids are recorded in the session before the shared check runs, so they count as
			// used even if that check then throws.
			context.UsedPredefinedId.Add(id);
			context.UsedPredefinedId.Add(deliveryId);
			CreateDeliveryOrder.Check(number, creationTime, phone, address, duration, zone, fixedRestrictions, expectedDeliverTime, hasFixedBraratroCardDiscounts, phoneExtension, type, client, deliveryOperator, context);
		}

		/// <summary>
		/// Properties are copied into locals first; Type is always resolved, while a null Client or
		/// DeliveryOperator stays null. A Client stub may refer to an entity created earlier in
		/// this session, so createdEntities and the cache are passed to GetClient.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			System.Guid __id = Id;
			System.Guid __deliveryId = DeliveryId;
			System.Nullable<int> __number = Number;
			System.DateTime __creationTime = CreationTime;
			string __phone = Phone;
			IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto __address = Address;
			System.Nullable<System.TimeSpan> __duration = Duration;
			string __zone = Zone;
			bool __fixedRestrictions = FixedRestrictions;
			System.Nullable<System.DateTime> __expectedDeliverTime = ExpectedDeliverTime;
			bool __hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
			string __phoneExtension = PhoneExtension;
			Brarovo.CashServer.Services.Data.IOrderType __type = EditSessionWriter.GetOrderType(Type);
			Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder __client = ((Client == null) ? null : EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client));
			Brarovo.CashServer.Services.Data.IUser __deliveryOperator = ((DeliveryOperator == null) ? null : EditSessionWriter.GetUser(DeliveryOperator));
			// Checks run against the resolved objects before anything is created.
			CheckArguments(__id, __deliveryId, __number, __creationTime, __phone, __address, __duration, __zone, __fixedRestrictions, __expectedDeliverTime, __hasFixedBraratroCardDiscounts, __phoneExtension, __type, __client, __deliveryOperator, context);
			LockedActionResult<Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder> __actionResult = Apply(__id, __deliveryId, __number, __creationTime, __phone, __address, __duration, __zone, __fixedRestrictions, __expectedDeliverTime, __hasFixedBraratroCardDiscounts, __phoneExtension, __type, __client, __deliveryOperator, context);
			// The lock holder is kept in the context so the new entity stays locked beyond this
			// call.
			context.LocksOnEntities.Add(__actionResult.LockHolder);
			// The created builder is stored under this action's index, so later actions can refer
			// to the new entity by index.
			createdEntities[i] = __actionResult.Entity;
			// Cached by the entity's own Id, which is the predefined id; writing to an existing
			// key replaces the entry.
			context.CachedEntities.DeliveryOrders[__actionResult.Entity.Id] = __actionResult.Entity;
			actionNumbersToCreatedApiEntities[i] = __actionResult;
			// Marks the order as changed in the session cache.
			context.CachedEntities.AddChangedDeliveryOrder(__actionResult.Entity);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for entities that are new in this session are checked; a stub that
			// implements INewEntityStub is then cast to the concrete NewEntityStub class.
			if ((Client is IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.INewEntityStub))
				EditSessionWriter.CheckNewEntityStub((((IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.NewEntityStub)(Client))), sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			// Type and DeliveryOperator are shown by Id. Client is shown by Id when it implements
			// IEntity, otherwise by its own ToString, or as "null".
			return (string.Format("{0}: Id=\"{1}\", DeliveryId=\"{2}\", Number=\"{3}\", CreationTime=\"{4}\", Phone=\"{5}\", Address=\"{6}\", Duration=\"{7}\", Zone=\"{8}\", FixedRestrictions=\"{9}\", ExpectedDeliverTime=\"{10}\", HasFixedBraratroCardDiscounts=\"{11}\", PhoneExtension=\"{12}\", Type=\"{13}\", Client=\"{14}\", DeliveryOperator=\"{15}\"", GetType().Name, Id, DeliveryId, Number, CreationTime, Phone, Address, Duration, Zone, FixedRestrictions, ExpectedDeliverTime, HasFixedBraratroCardDiscounts, PhoneExtension, ((Type == null) ? "null" : Type.Id.ToString()), ((Client is IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity) ? ((IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity)((object)Client)).Id.ToString() : (((object)Client)?.ToString() ?? "null")), ((DeliveryOperator == null) ? "null" : DeliveryOperator.Id.ToString())));
		}
	}
}
