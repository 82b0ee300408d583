/*
 * Overwrites the custom API data string on a delivery order as one action in an edit session.
 * PreCheckArguments requires only that Order is set. CheckEntityStubs validates the stub as a new
 * or an existing entity. WriteChanges resolves the stub to an order builder, assigns the value and
 * marks the order as changed. No check is made on the string itself, so a null or empty value is
 * stored as given.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [Serializable]
    internal sealed class ChangeDeliveryCustomApiData : IEditActionBase
    {
        /// <summary>
        /// Replaces any earlier value outright, including with null. The context parameter is not
        /// used.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        private static void Apply(String customApiData, 
                                  IDeliveryOrderBuilder order,
                                  SessionContext context)
        {
            order.Delivery.CustomApiData = customApiData;
        }

        #region IEditActionBase members

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Yields the order's Id only for an existing entity. A new-entity stub yields nothing
            // to lock.
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // This action needs no permissions from the caller.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Order is the only argument checked, and any CustomApiData value, null included,
            // passes.
            if (Order == null)
            {
                throw new ArgumentNullException(@"ChangeDeliveryCustomApiData.Order");
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        void IEditActionBase.WriteChanges(SessionContext context,
                                          IDictionary<int, Object> createdEntities,
                                          IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
                                          int i)
        {
            var customApiData = CustomApiData;
            // Passes the entities created in this session and the cache, so the stub may point at
            // a new or an existing order.
            var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
            Apply(customApiData, order, context);
            // Records the modified order as changed in the session cache after the assignment.
            context.CachedEntities.AddChangedDeliveryOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
            }
        }

        #endregion IEditActionBase members

        public override String ToString()
        {
            // A null CustomApiData becomes an empty string in the concatenation, so it prints as
            // CustomApiData="" and cannot be told apart from an empty value.
            return GetType().Name + @": CustomApiData=""" + CustomApiData + @""", Order=""" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? @"null") + @"""";
        }

        #region Auto-generated
        public String CustomApiData { get; set; }

        public IDeliveryOrderStub Order { get; set; }
        #endregion Auto-generated
    }
}
