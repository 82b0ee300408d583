/*
 * Sets the external courier service of a delivery order as one action of an edit session.
 * WriteChanges resolves the Order stub to a delivery order builder using the session's created
 * entities and cache. Apply then checks the order and passes a new courier service record to the
 * deliveries service. Finally the order is recorded as changed in the context cache. The action
 * requires no permissions.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryExternalCourierService : IEditActionBase
	{
		public Guid ServiceId { get; set; }

		public string ServiceName { get; set; }

		public IDeliveryOrderStub Order { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// When Order does not implement IEntity, the sequence is empty and no id is offered
			// for locking.
			var entity = Order as IEntity;

			if (entity != null)
			{
				yield return entity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield break;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (ServiceName == null)
			{
				throw new ArgumentNullException("ChangeDeliveryExternalCourierService.ServiceName");
			}

			if (Order == null)
			{
				throw new ArgumentNullException("ChangeDeliveryExternalCourierService.Order");
			}
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var p_serviceId = ServiceId;
			var p_serviceName = ServiceName;
			var p_order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(p_serviceId, p_serviceName, p_order, context);
			// The order is registered as changed only after Apply returns, so an exception from
			// Apply leaves it unregistered.
			context.CachedEntities.AddChangedDeliveryOrder(p_order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var stub = Order;
			// Stubs implementing INewEntityStub are cast to NewEntityStub and checked with the
			// session and action numbers; any other stub is checked as an existing
			// IDeliveryOrderEntity.
			if (stub is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) stub, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(stub);
			}
		}

		private static void Apply(Guid serviceId, string serviceName, IDeliveryOrderBuilder order, SessionContext context)
		{
			// For any status outside these three, EntityUsingException is thrown before the order
			// type is examined.
			if (!order.Delivery.Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting))
			{
				throw new EntityUsingException(order.Id, "Can change courier only if delivery is Unconfirmed, New or Waiting");
			}

			// A missing order type and a service type other than DeliveryByCourier both throw
			// ConstraintViolationException carrying the order id.
			if (order.OrderType == null)
			{
				throw new ConstraintViolationException("Can not change courier on delivery without type, id = {0}.", order.Id);
			}

			if (order.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
			{
				throw new ConstraintViolationException("Can change courier only if delivery OrderServiceType is DeliveryByCourier, id = {0}.", order.Id);
			}

			// Only the id and name come from this action; the other constructor arguments are
			// fixed, and the session user is passed along.
			ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(order, new ExternalCourierServiceData(new ExternalCourierService(serviceId, serviceName, null, null, true, null, null)), context.User);
		}

		public override string ToString()
		{
			// Order is shown by its entity id when it is an IEntity, else by its own ToString,
			// else as "null".
			return string.Format("{0}: ServiceId=\"{1}\", ServiceName=\"{2}\", Order=\"{3}\"", GetType().Name, ServiceId, ServiceName, (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
		}
	}
}
