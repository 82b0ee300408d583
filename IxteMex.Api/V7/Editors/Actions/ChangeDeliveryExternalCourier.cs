/*
 * Edit action that replaces the courier name, phone and comment on a delivery already served by an
 * external courier service. PreCheckArguments rejects a missing Order and limits the comment to
 * 500 characters. CheckEntityStubs validates that Order refers either to an entity created in the
 * session or to an existing delivery. WriteChanges resolves the delivery builder, runs Apply
 * against it and records it as changed in the session cache. The action locks only the delivery
 * and requires no permissions.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary> Changes external courier on delivery order served by an external courier service. </summary>
    [Serializable]
    internal sealed class ChangeDeliveryExternalCourier : IEditActionBase
    {
        /// <summary>
        /// Checks run in a fixed order and the first failure throws. For example, a Waiting
        /// delivery of type DeliveryByCourier with a service assigned passes all checks. A delivery
        /// in any other status fails at the first check, before its type is looked at.
        /// </summary>
        private static void Apply(
            string courierName,
            string courierPhone,
            string courierComment,
            IDeliveryOrderBuilder order,
            SessionContext context)
        {
            if (order.Delivery.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New, DeliveryStatus.Waiting))
            {
                throw new EntityUsingException(
                    order.Id,
                    "Can change courier only if delivery is Unconfirmed, New or Waiting.");
            }

            // Т.к. смена типа доставки производится асинхронно, а редакторы работают сихнронно, тут жепроверки для непустого типа и состояния сервиса доставки.
            if (order.OrderType == null)
            {
                throw new ConstraintViolationException(
                    "Can not change courier on delivery without type, id = {0}.",
                    order.Id);
            }

            // Only courier-delivered orders are accepted, so the status and type checks together
            // define when a courier can be changed.
            if (order.OrderType.OrderServiceType != OrderServiceTypes.DeliveryByCourier)
            {
                throw new ConstraintViolationException(
                    "Can change courier only if delivery OrderServiceType is DeliveryByCourier, id = {0}.",
                    order.Id);
            }

            // The null-conditional rejects both a missing ExternalCourierServiceData and data
            // whose Service is null.
            if (order.Delivery.ExternalCourierServiceData?.Service == null)
            {
                throw new EntityUsingException(order.Id, "Can change courier only if external service assigned.");
            }

            // The old service is read before the data is replaced, so its Id and Name carry over.
            // The other constructor arguments are fixed at null and true rather than copied from
            // oldService.
            IExternalCourierService oldService = order.Delivery.ExternalCourierServiceData.Service;
            var courier = new ExternalCourier(courierName, courierPhone, courierComment);
            // The whole service data object is replaced rather than edited in place, with
            // context.User passed along with the order.
            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(
                order,
                new ExternalCourierServiceData(
                    new ExternalCourierService(
                        oldService.Id,
                        oldService.Name, null, null, true, null, null),
                    courier),
                context.User);
        }

        /// <summary>
        /// Имя курьера.
        /// </summary>
        public string CourierName { get; set; }

        /// <summary>
        /// Телефон курьера.
        /// </summary>
        public string CourierPhone { get; set; }

        /// <summary>
        /// Комментарий курьера.
        /// </summary>
        public string CourierComment { get; set; }

        /// <summary> Доставка для изменения. </summary>
        public IDeliveryOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // When Order is null nothing is yielded, so no lock is requested.
            IEntity entity;
            if ((entity = Order) != null)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // An empty sequence, so this action demands no specific permission.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                // The string is passed as the parameter name, giving
                // "ChangeDeliveryExternalCourier.Order".
                throw new ArgumentNullException($"{nameof(ChangeDeliveryExternalCourier)}.{nameof(Order)}");
            }

            PreCheckArguments(CourierName, CourierPhone, CourierComment, Order);
        }

        private void PreCheckArguments([AutoGenerated] string courierName, [AutoGenerated] string courierPhone, [AutoGenerated] string courierComment, [AutoGenerated] IDeliveryOrderStub order)
        {
            // Only the comment is checked here, with a 500-character limit. Name, phone and order
            // pass through without checks in this method.
            EditSessionWriter.PrecheckStringPropertyConstraints(courierComment, "courierComment", false, 500);
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var courierName = CourierName;
            var courierPhone = CourierPhone;
            var courierComment = CourierComment;
            // The builder is looked up among entities created earlier in the session and in the
            // session cache, so a delivery created by a previous action can be edited too.
            var clone = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(courierName, courierPhone, courierComment, clone, context);
            // This runs only if Apply did not throw, so a rejected change never registers the
            // delivery as changed.
            context.CachedEntities.AddChangedDeliveryOrder(clone);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New-entity stubs are validated against the session number and action index. Any
            // other stub must reference an existing delivery order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        public override string ToString() =>
            $"{GetType().Name}: CourierName=\"{CourierName}\", CourierPhone=\"{CourierPhone}\", CourierComment=\"{CourierComment}\", "
          + $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
    }
}
