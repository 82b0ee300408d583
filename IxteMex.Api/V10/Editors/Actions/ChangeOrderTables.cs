/*
 * An edit-session action that moves an order to a different set of tables. PreCheckArguments
 * validates the raw stubs. WriteChanges then resolves the order stub and the table stubs to
 * builder and service objects, runs CheckArguments, and applies the change through the orders
 * service. Finally it records the order as changed in the session cache. When the target tables
 * lie in a different restaurant section from the order's current one, cooking places for the order
 * items are collected for the new section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Stubs = IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Editors.Actions
{
    using IxteMex.Api.Data.Organization.Sections;
    using Brarovo.CashServer.Services.Data.Orders;

    [Serializable]
    internal sealed class ChangeOrderTables : IEditActionBase
    {
        public IxteMex.Api.Editors.Stubs.IOrderStub Order { get; set; }

        public IReadOnlyList<ITable> Tables { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order's Id only when Order implements IEntity; otherwise nothing is yielded
        /// and no entity is offered for locking.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IxteMex.Api.Data.Common.IEntity entityOrder)
            {
                yield return entityOrder.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permission is required up front; the printed-items permission is checked in
            // CheckArguments, and only when the order has printed, not deleted products.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException(nameof(ChangeOrderTables) + "." + nameof(Order));
            }

            if (Tables == null)
            {
                throw new ArgumentNullException(nameof(ChangeOrderTables) + "." + nameof(Tables));
            }

            // The null checks above run first so the private check can count and enumerate Tables
            // without guarding against null.
            PreCheckArguments(Order, Tables);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Resolves the stub to an order builder from the entities created earlier in the
            // session and from the session cache.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var tables = Tables.Select(s => EditSessionWriter.GetTable(s)).ToList();

            // Validation runs before Apply so a failed constraint stops the action before the
            // orders service is called, and the order is added to the changed orders only after
            // Apply returns.
            CheckArguments(order, tables, context);
            Apply(order, tables, context);

            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub is checked against the session number and action index; any other
            // stub must refer to an existing order entity.
            if (Order is Stubs.INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        public override string ToString()
        {
            // Shows the order's Id when it is an entity, else the stub's own text, else "null",
            // followed by the table count or "null".
            return $"{GetType().Name}: Order=\"{(Order as IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Tables within {(Tables == null ? "null" : Tables.Count)} items";
        }

        private static void Apply(IBaseOrderBuilder orderBuilder, IReadOnlyList<Brarovo.CashServer.Services.Data.ITable> tables, SessionContext context)
        {
            // Tables is non-empty and CheckArguments allows at most one distinct section among the
            // tables, so the first table's section stands for all of them.
            var section = tables.First().GetSection();
            Dictionary<IProduct, (Brarovo.CashServer.Services.Data.IRestaurantSection SectionWithCookingPlaceType, IReadOnlyList<Brarovo.CashServer.Services.Data.IRestaurantSection> CookingPlaces)> cookingPlaces = null;
            try
            {
                // When the section is unchanged, cookingPlaces stays null and is passed as null to
                // ChangeOrderTables.
                if (!section.Equals(orderBuilder.RestaurantSection))
                {
                    cookingPlaces = ServiceFactory.Instance.Orders.CollectCookingPlaces(orderBuilder.Items, section);
                }
            }
            catch (CookingPlaceTypeNotConfiguredException e)
            {
                // A missing cooking place type configuration is rethrown as EntityUsingException
                // carrying the order number, order id and target section name.
                throw new EntityUsingException(orderBuilder.Id, $"Cannot move the order #{orderBuilder.Number} ({orderBuilder.Id}) to another restaurant section \"{section.Name}\". {e.Message}");
            }

            ServiceFactory.Instance.Orders.ChangeOrderTables(orderBuilder, new TablesList(tables), cookingPlaces);
        }

        private void PreCheckArguments([AutoGenerated] IxteMex.Api.Editors.Stubs.IOrderStub order, [AutoGenerated] IReadOnlyList<ITable> tables)
        {
            // Rejecting an empty list and null items here keeps the later First() calls and the
            // section lookups from failing.
            if (tables.Count == 0)
            {
                throw new ArgumentException(nameof(ChangeOrderTables) + '.' + nameof(Tables) + " is empty.");
            }

            if (tables.Any(table => table == null))
            {
                throw new ArgumentException(nameof(ChangeOrderTables) + '.' + nameof(Tables) + " contains null items.");
            }
        }

        private void CheckArguments([AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IReadOnlyList<Brarovo.CashServer.Services.Data.ITable> tables, SessionContext context)
        {
            if (order is IDeliveryOrderBuilder)
            {
                throw new ConstraintViolationException("Operation ChangeOrderTables cannot be applied to a delivery order.");
            }

            // The query is deferred, so it is enumerated again at each use below; for example,
            // tables in sections A, A and B give two distinct sections and the action is rejected.
            var sections = tables.Select(table => table.TryGetSection()).Distinct();
            if (sections.AtLeast(2))
            {
                throw new ConstraintViolationException("Cannot change tables of order belonging different sections.");
            }

            EditSessionWriter.CheckCollectionDoesNotContainDuplicates(tables, nameof(tables));
            EditSessionWriter.CheckTablesAreNotDeleted(tables, nameof(ChangeOrderTables));

            // The group of the order's current section, read from its first current table, must
            // equal the group of the target section.
            var srcGroup = order.Tables.First().TryGetSection()
                .Group;
            var dstGroup = sections.First().Group;
            if (!dstGroup.Equals(srcGroup))
            {
                throw new ConstraintViolationException(
                    "Cannot change tables. Tables section refer to {0} group. It's not available in {1} group.", dstGroup.Name, srcGroup.Name);
            }

            // Asking to move the order onto the tables it already occupies is treated as an
            // argument error rather than a no-op.
            if (order.Tables.Equals(new TablesList(tables)))
            {
                throw new ArgumentException("The order is already on specified tables.", nameof(tables));
            }

            // A running time-based service blocks the move until it is stopped.
            var startedTimePayService = order.TryGetStartedTimePayService();
            if (startedTimePayService != null)
            {
                throw new ConstraintViolationException($"There is a time-based service '{startedTimePayService.GetName()}' ({startedTimePayService.Id}) in the order. The time-based service must be stopped to perform the operation.");
            }

            if (ServiceFactory.Instance.Orders.HasPrintedNotDeletedProducts(order))
            {
                EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
            }

            // Status and access checks come last, after the table and service constraints.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }
    }
}
