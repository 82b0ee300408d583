/*
 * Serializable edit action that marks a delivery as Delivered, but only when it is OnWay.
 * WriteChanges turns the Order stub into a builder, looking it up among entities created earlier
 * in the session and the session cache. Apply validates the status and sets the new one, and the
 * builder is then recorded as a changed delivery order. The other members report the order Id to
 * lock, require no permissions, reject a null Order and pass new-entity stubs on for checking.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;

namespace IxteMex.Api.V5.Editors.Actions
{
    using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
    /// <summary>
    /// Represents <see cref="Editors.IEditSession.SetDeliveryDelivered"/> method in serialized form.
    /// </summary>
    [Serializable]
    internal sealed class SetDeliveryDelivered : IEditActionBase
    {
        /// <summary>
        /// Delivery order to set status Delivered.
        /// </summary>
        public IDeliveryOrderStub Order
        {
            get;
            set;
        }

        #region static Apply() methods

        /// <summary>
        /// Only OnWay passes. For example, a delivery that is New, Unconfirmed or already Delivered
        /// throws EntityUsingException with the order Id and is left unchanged, so delivering twice
        /// fails.
        /// </summary>
        private static void Apply(IDeliveryOrderBuilder order, SessionContext context)
        {
            if (order.Delivery.Status != DeliveryStatus.OnWay)
            {
                throw new EntityUsingException(order.Id, "Can deliver only if delivery is OnWay.");
            }
            order.Delivery.Status = DeliveryStatus.Delivered;
        }

        #endregion

        #region IEditActionBase members

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // The null check is deferred until enumeration, because this is an iterator; a null
            // Order gives an empty sequence.
            IEntity orderStub = Order;
            if (orderStub != null)
            {
                yield return orderStub.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // This action requires no permission of its own.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                // The qualified name marks which action's Order property was null.
                throw new ArgumentNullException("SetDeliveryDelivered.Order");
            }
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<Int32, Object> createdEntities,
            IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities,
            Int32 i)
        {
            IDeliveryOrderBuilder order =
                EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            // The check and write come before registering the change, so a rejected order is never
            // added to the changed set.
            Apply(order, context);

            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
        {
            if (Order is INewEntityStub)
            {
                // Stubs that are not new-entity stubs skip this check.
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
        }

        #endregion
    }
}
