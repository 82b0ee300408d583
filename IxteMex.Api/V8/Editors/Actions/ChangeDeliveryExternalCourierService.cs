/*
 * An edit action that attaches an external courier service, given by id and name, to a delivery
 * order. PreCheckArguments and CheckEntityStubs validate the order stub, and
 * GetLockableEntitiesIds offers its id for locking when the stub is an existing entity.
 * WriteChanges resolves the stub to an order builder, runs Apply's status and type checks, hands
 * the new service data to the deliveries service, and marks the order as changed in the session
 * cache. No permissions are required.
 */
extern alias IxteMexApiV8;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IEntity = IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V8.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryExternalCourierService : IEditActionBase
	{
		private static void Apply(
			Guid serviceId,
			string serviceName,
			IDeliveryOrderBuilder order,
			SessionContext context)
		{
			// A delivery in any status other than these three throws EntityUsingException before
			// anything is changed.
			if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting))
				throw new EntityUsingException(order.Id, $"Can change courier only if delivery is Unconfirmed, New or Waiting");

			// This check must come before the next one, which dereferences OrderType.
			if (order.OrderType == null)
				throw new ConstraintViolationException($"Can not change courier on delivery without type, id = {order.Id}.");

			if (order.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
				throw new ConstraintViolationException("Can change courier only if delivery OrderServiceType is DeliveryByCourier, id = {0}.", order.Id);

			// Apart from the id and the name, the constructor arguments are fixed values: nulls
			// and a single true.
			var serviceData = new ExternalCourierServiceData(new ExternalCourierService(serviceId, serviceName, null, null, true, null, null));

			ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(order, serviceData, context.User);
		}
		
		#pragma warning disable 1591
		
		public Guid ServiceId { get; set; }
		public string ServiceName { get; set; }
		public IDeliveryOrderStub Order { get; set; }
		
		#pragma warning restore 1591

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		System.Collections.Generic.IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// A new-order stub that is not an IEntity yields no id, so nothing is locked for it.
			var id = (Order as IEntity)?.Id;
			if (id != null)
				yield return id.Value;
		}

		System.Collections.Generic.IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// ServiceId is a Guid and cannot be null, so it is not checked and is passed on as
			// given.
			if (ServiceName == null)
				throw new ArgumentNullException("ChangeDeliveryExternalCourierService.ServiceName");

			if (Order == null)
				throw new ArgumentNullException("ChangeDeliveryExternalCourierService.Order");
		}

		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			var serviceId = ServiceId;
			var serviceName = ServiceName;
			// Resolves the stub, whether new or existing, through the session's created entities
			// and the cached entities into the builder that Apply edits.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(serviceId, serviceName, order, context);
			// Runs only after Apply returns, so an order rejected by a check is never recorded as
			// changed.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var entity = Order;
			// New stubs are validated against the session and action index; any other stub must
			// refer to an existing delivery order entity.
			if (entity is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)entity, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(entity);
		}

		public override string ToString()
		{
			// Order is shown by its Id when it is an IEntity, otherwise by its own ToString, or
			// "null".
			return $"{GetType().Name}: ServiceId=\"{ServiceId}\", ServiceName=\"{ServiceName}\", Order=\"{(Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? "null")}\"";
		}
	}
}
