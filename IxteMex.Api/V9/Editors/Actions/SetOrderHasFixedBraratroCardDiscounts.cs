/*
 * An edit action that sets the fixed-discount flag on an order's card info. The Order stub is
 * validated by CheckEntityStubs and null-checked by PreCheckArguments. GetLockableEntitiesIds
 * reports the order's Id for locking. WriteChanges resolves the order from entities created in the
 * session or from the context cache, checks the user's access, writes the flag and records the
 * order as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Data;

using ApiData = IxteMexApiV9::IxteMex.Api.Data;
using ApiExceptions = IxteMexApiV9::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V9.Editors.Actions
{
    /// <summary>
    /// Sets whether an order's loyalty-card discounts are fixed, for a user with access to the
    /// order, with no checks on order status or delivery mode.
    /// </summary>
    [Serializable]
    internal sealed class SetOrderHasFixedBraratroCardDiscounts : IEditActionBase
    {
        private static void Apply(bool hasFixedBraratroCardDiscounts, IBaseOrderBuilder order, SessionContext context)
        {
            // The value is stored exactly as given, with no dependence on the order's current
            // state.
            order.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
        }

        public bool HasFixedBraratroCardDiscounts { get; set; }
        
        public IOrderStub Order { get; set; }


        string IEditActionBase.Description
        {
            get { return this.GetType().Name; }
        }


        /// <summary>
        /// Only an Order that implements IEntity has an Id to lock; any other stub yields an empty
        /// sequence.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is ApiData.Common.IEntity orderEntity)
                yield return orderEntity.Id;
        }


        /// <summary>
        /// No permission is demanded up front; access is instead enforced per order inside
        /// WriteChanges.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }


        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (this.Order == null)
            {
                throw new ArgumentNullException("SetOrderHasFixedBraratroCardDiscounts.Order");
            }
        }
        
        
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            // The stub may refer to an order created earlier in the same session, so
            // createdEntities is searched alongside the cache.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // The flag is written without any validation beyond the null check in
            // PreCheckArguments and the order access check.
            Apply(hasFixedBraratroCardDiscounts, order, context);

            // Registering the order as changed lets the session pick up the modified flag.
            context.CachedEntities.AddChangedOrder(order);
        }


        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against the session and action position, while an
            // existing one is checked as an order entity.
            if (this.Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)this.Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }
        

        public override string ToString()
        {
            return string.Format(
                "{0}: HasFixedBraratroCardDiscounts=\"{1}\", Order=\"{2}\"",
                GetType().Name,
                HasFixedBraratroCardDiscounts,
                (Order as ApiData.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null");
        }
    }
}
