/*
 * Sets the custom API data string on a delivery order's delivery as one action of an edit session.
 * PreCheckArguments requires Order to be set. WriteChanges resolves the Order stub to a delivery
 * order builder through EditSessionWriter, using the session's created and cached entities, then
 * assigns the string and records the order as changed in the session cache. At most one id is
 * offered for locking, and no permissions are demanded.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Editors.Actions
{
    [Serializable]
    internal sealed class ChangeDeliveryCustomApiData : IEditActionBase
    {
        #region Properties

        /// <summary>
        /// custom api data
        /// </summary>
        public string CustomApiData { get; set; }

        /// <summary>
        /// delivery order
        /// </summary>
        public IxteMexApiV8::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub Order { get; set; }

        #endregion

        #region Члены IEditActionBase

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an Order that is an IEntity contributes its id; otherwise nothing is locked.
            var deliveryOrder = Order as IEntity;

            if (deliveryOrder != null)
                yield return deliveryOrder.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("ChangeDeliveryCustomApiData.Order");
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var customApiData = CustomApiData;
            // The stub may refer to an order created earlier in this session, which is why
            // createdEntities is passed along with the cache.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

            Apply(customApiData, order, context);

            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // New-entity stubs are validated against the session number and action index; any
            // other stub is validated as an existing IDeliveryOrderEntity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
        }

        #endregion

        private static void Apply(string customApiData, IDeliveryOrderBuilder order, SessionContext context)
        {
            // The value is assigned as given, including null or empty, with no checks.
            order.Delivery.CustomApiData = customApiData;
        }

        #region Object Members

        public override string ToString()
        {
            return GetType().Name + ": "
                + "CustomApiData=\"" + CustomApiData + "\""
                + ", Order=\"" + (Order != null ? Order.Id.ToString() : ((Object)Order ?? "null").ToString()) + "\"";
        }

        #endregion
    }
}
