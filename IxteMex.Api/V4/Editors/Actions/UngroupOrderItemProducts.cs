/*
 * Clears the mix flag on every member of one mix group in an order, given the complete list of
 * that group's order items. WriteChanges resolves each item stub and the order. CheckArguments
 * then rejects an empty or duplicated list, time-pay services, printed items and users without
 * access. Apply locates the group within one guest's items and turns HasMix off for all its
 * members. The changed order is then recorded in the session's cached entities.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;

namespace IxteMex.Api.V4.Editors.Actions
{
    [Serializable]
    internal sealed class UngroupOrderItemProducts : IEditActionBase
    {
        #region IEditActionBase Implementation

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order's ID is yielded; the item stubs add nothing to the lock set.
            if (Order is ExistingEntityStub order) yield return order.Id;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (OrderItemProducts == null)
                throw new ArgumentNullException(nameof(UngroupOrderItemProducts) + '.' + nameof(OrderItemProducts));

            if (Order == null)
                throw new ArgumentNullException(nameof(UngroupOrderItemProducts) + '.' + nameof(Order));
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities,
            int i)
        {
            // Select keeps the caller's order and any repeated stubs, so the resolved list still
            // holds duplicates for CheckArguments to detect.
            var orderItemProductsList =
                OrderItemProducts.Select(s => EditSessionWriter.GetOrderItemProduct(createdEntities, context.CachedEntities, s))
                                 .ToList();
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

            CheckArguments(orderItemProductsList, order, context);

            Apply(orderItemProductsList, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // Only new-entity item stubs are checked; existing item stubs pass without a check
            // here.
            foreach (var p in OrderItemProducts)
            {
                if (p is NewEntityStub)
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)p, sessionNumber, actionIndex);
            }

            if (Order is ExistingEntityStub)
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>((ExistingEntityStub)Order);
            else
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
        }
        
        #endregion

        private static void Apply(List<IRootOrderItemBuilder> orderItemProducts, IBaseOrderBuilder order, SessionContext context)
        {
            // Indexing the first element is safe because WriteChanges runs CheckArguments, which
            // rejects an empty list, before Apply.
            var groupMember = orderItemProducts[0];
            var guestId = groupMember.GuestId;
            if (orderItemProducts.Any(orderItem => orderItem.GuestId != guestId))
                throw new ArgumentException("Order item products belong to different guests.", nameof(orderItemProducts));

            // Mix groups are built only from this guest's items. SingleOrDefault throws
            // InvalidOperationException if more than one group contains groupMember.
            var group =
                order.Items.Where(orderItem => orderItem.GuestId == guestId)
                     .GetMixGroups<IRootOrderItemBuilder, ICookingOrderItemBuilder>()
                     .SingleOrDefault(g => g.Contains<IRootOrderItemBuilder>(groupMember));
            if (group == null)
                throw new ArgumentException(
                    "Order item products list contains elements, which isn't member of any group.",
                    nameof(orderItemProducts));
            // The list must match the group exactly. For a group of items A, B and C, passing A
            // and B fails here, while passing A, B and C in any order succeeds.
            if (!group.SetEqual<IRootOrderItemBuilder>(orderItemProducts))
                throw new ArgumentException(
                    "Order item products list contains elements from different groups.",
                    nameof(orderItemProducts));

            // HasMix is cleared on the group's own members, which at this point are the same items
            // as the requested list.
            group.ForEach(orderItem => { orderItem.HasMix = false; });
        }

        private static void CheckArguments(List<IRootOrderItemBuilder> orderItemProducts, IBaseOrderBuilder order, SessionContext context)
        {
            if (orderItemProducts.Count == 0)
                throw new ArgumentException("Order item products list is empty.", nameof(orderItemProducts));
            if (orderItemProducts.HasDuplicates())
                throw new ArgumentException("Order item products list contains duplicated elements.", nameof(orderItemProducts));
            if (orderItemProducts.Any(orderItem => orderItem is ITimePayServiceOrderItemBuilder))
                throw new ArgumentException("Order item products list contains time pay service element. Time pay services aren't intended to be cooked, so combining them into group is meaningless.", nameof(orderItemProducts));
            // One printed item, meaning one with PrintTime set, fails the whole request even if
            // the other items are unprinted.
            if (orderItemProducts.Any(orderItem => orderItem.PrintTime.HasValue))
                throw new ArgumentException("Order item products list contains printed element. Products cannot be grouped after printing.", nameof(orderItemProducts));

            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        #region Properties

        public List<IOrderItemProductStub> OrderItemProducts { get; set; }

        public IOrderStub Order { get; set; }

        #endregion
    }
}
