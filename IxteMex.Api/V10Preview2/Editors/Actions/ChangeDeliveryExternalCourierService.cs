/*
 * Assigns an external courier service, given by id and name, to a delivery order that is either
 * new in this edit session or already exists. PreCheckArguments rejects a missing name or order,
 * and CheckEntityStubs validates the order stub. WriteChanges resolves the stub to an order
 * builder, applies the change and records the order as changed in the session cache. Apply allows
 * the change only while the delivery is Unconfirmed, New or Waiting and the order type is courier
 * delivery. No permissions are demanded.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeDeliveryExternalCourierService : IEditActionBase
    {
        public Guid ServiceId { get; set; }
        
        public string ServiceName { get; set; }

        /// <summary>
        /// Новый или существующий заказ
        /// </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Locks the order's Id only when the stub implements IEntity; otherwise the sequence is
        /// empty.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity orderEntity)
            {
                yield return orderEntity.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// ServiceId is not validated here; only a null ServiceName or Order is rejected before
        /// anything is written.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (ServiceName == null) throw new ArgumentNullException("ChangeDeliveryExternalCourierService.ServiceName");
            if (Order == null) throw new ArgumentNullException("ChangeDeliveryExternalCourierService.Order");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var serviceId = ServiceId;
            var serviceName = ServiceName;
            // Resolves the stub using both the entities created by earlier actions in this session
            // and the session's entity cache.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(serviceId, serviceName, order, context);
            // Runs only after Apply succeeds, so an order rejected by Apply is never recorded as
            // changed.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-order stub is checked against the session and action numbers; anything else is
            // checked as a reference to an existing delivery order entity.
            if (Order is INewEntityStub stub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)stub, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        public override string ToString()
        {
            // Order is printed by Id when it is an entity, else by its own ToString, else as
            // "null".
            return $"{GetType().Name}: {nameof(ServiceId)}=\"{ServiceId}\", {nameof(ServiceName)}=\"{ServiceName}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }

        private static void Apply(Guid serviceId, string serviceName, IDeliveryOrderBuilder order, SessionContext context)
        {
            // The status check runs first, so an order in any other status fails with
            // EntityUsingException before the type checks.
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting))
                throw new EntityUsingException(
                    order.Id,
                    "Can change courier only if delivery is Unconfirmed, New or Waiting");

            // OrderType is null-checked before its OrderServiceType is read.
            if (order.OrderType == null)
                throw new ConstraintViolationException(
                    "Can not change courier on delivery without type, id = {0}.", order.Id);
            if (order.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
                throw new ConstraintViolationException(
                    "Can change courier only if delivery OrderServiceType is DeliveryByCourier, id = {0}.", order.Id);

            var isCapacity = new ExternalCourierServiceData(
                new ExternalCourierService(serviceId, serviceName, null, null, true, null, null)
            );

            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(order, isCapacity, context.User);
        }
    }
}
