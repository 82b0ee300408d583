/*
 * Edit-session action that moves an open, non-delivery order onto a new, non-empty set of tables
 * that all lie in one section. PreCheckArguments rejects a missing order, a missing or empty table
 * list and null items before any entity is loaded. WriteChanges resolves the order builder and
 * each table, runs CheckArguments against that data, and then calls Apply. Apply asks the orders
 * service to change the tables, passing cooking-place moves only when the target section differs
 * from the order's current one. The changed builder is then recorded in the context cache.
 */
extern alias IxteMexApiV9;
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
using Brarovo.Framework.Data;
using Service = Brarovo.CashServer.Services.Data.ITable;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// Changes <see cref="IOrder.Tables">tables of an order</see>. Disposes empty sections and tables.
	/// Available only in edit sessions created with API version 9 or above.
	/// <para>
	/// Version: 9.0.
	/// </para>
	/// </summary>
	[Serializable]
	internal sealed class ChangeOrderTables : IEditActionBase
	{
		/// <inheritdoc cref="ChangeOrderTables.Order"/>
		public IOrderStub? Order { get; set; }

		/// <inheritdoc cref="ChangeOrderTables.Tables"/>
		public IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable>? Tables { get; set; }

		string IEditActionBase.Description => GetType().Name;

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

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null) throw new ArgumentNullException(nameof(ChangeOrderTables) + "." + nameof(Order));
			if (Tables == null) throw new ArgumentNullException(nameof(ChangeOrderTables) + "." + nameof(Tables));

			PreCheckArguments(Order, Tables);
		}

		private void PreCheckArguments(
			IOrderStub? order,
			IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable> tables)
		{
			// An empty list is refused because later steps call First on the resolved tables.
			if (tables.Count == 0)
			{
				throw new ArgumentException($"{nameof(ChangeOrderTables)}.{nameof(Tables)} is empty.");
			}
			if (tables.Any(table => table == null))
			{
				throw new ArgumentException($"{nameof(ChangeOrderTables)}.{nameof(Tables)} contains null items.");
			}
		}

		private void CheckArguments(IBaseOrderBuilder order, IReadOnlyList<Service> tables, SessionContext context)
		{
			// Delivery orders are refused before any table check.
			if (order is IDeliveryOrderBuilder)
			{
				throw new ConstraintViolationException($"Operation {nameof(ChangeOrderTables)} cannot be applied to a delivery order.");
			}

			// The query is lazy and is enumerated again by AtLeast and First below. For example,
			// tables A and B in section S1 plus C in S2 give two distinct sections and are
			// rejected.
			var sections = tables
				.Select(table => table.TryGetSection())
				.Distinct();
			if (sections.AtLeast(2))
			{
				throw new ConstraintViolationException($"Cannot change tables of order belonging different sections.");
			}

			// Duplicate or deleted tables are rejected.
			EditSessionWriter.CheckCollectionDoesNotContainDuplicates(tables, nameof(tables));
			EditSessionWriter.CheckTablesAreNotDeleted(tables, nameof(ChangeOrderTables));


			// The order's current section comes from its first current table, and the new section
			// from the requested tables. Both must belong to the same section group; moving from a
			// group G1 section to a group G2 section throws.
			var initialSection = order.Tables.First().TryGetSection();
			var newSection = sections.First();
			var sectionGroup = newSection.Group;
			if (!sectionGroup.Equals(initialSection.Group))
			{
				throw new ConstraintViolationException(
					$"Cannot change tables. Tables section refer to {sectionGroup.Name} group. It's not available in {initialSection.Group.Name} group.");
			}

			// Moving the order onto the table list it already has is refused with an
			// ArgumentException rather than treated as a no-op.
			if (order.Tables.Equals(new TablesList(tables)))
			{
				throw new ArgumentException($"The order is already on specified tables.", nameof(tables));
			}

			// A started time-based service blocks the move until it is stopped.
			var timeService = order.TryGetStartedTimePayService();
			if (timeService != null)
			{
				throw new ConstraintViolationException($"There is a time-based service '{timeService.GetName()}' " +
				                                       $"({timeService.Id}) in the order. The time-based service " +
				                                       $"must be stopped to perform the operation.");
			}

			// The CAN_MOVE_PRINTED permission is demanded only when the order holds printed
			// products that are not deleted.
			if (ServiceFactory.Instance.Orders.HasPrintedNotDeletedProducts(order))
			{
				EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
			}

			// Unlike the pricing-time action, this one requires an open order.
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object>? createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var orderBuilder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// Tables is non-null here only because PreCheckArguments rejects null; each API table
			// is resolved to a service table.
			var tables = Tables.Select(s => EditSessionWriter.GetTable(s)).ToList();
			CheckArguments(orderBuilder, tables, context);
			Apply(orderBuilder, tables, context);
			context.CachedEntities.AddChangedOrder(orderBuilder);
		}

		private static void Apply(IBaseOrderBuilder orderBuilder, IReadOnlyList<Service> tables, SessionContext context)
		{
			// Taken from the first requested table, so it is the section the order moves to;
			// CheckArguments already ensured that every requested table shares this section.
			var initialSection = tables.First().GetSection();
			// Stays null when the section is unchanged, and null is passed on to the service.
			IReadOnlyDictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)>? cookingPlacesToMove = null;
			try
			{
				// Cooking places are collected only when the target section differs from the
				// order's RestaurantSection.
				if (!initialSection.Equals(orderBuilder.RestaurantSection))
				{
					// Check cooking place when changing table section.
					cookingPlacesToMove = ServiceFactory.Instance.Orders.CollectCookingPlaces(
						orderBuilder.Items, initialSection);
				}
			}
			catch (CookingPlaceTypeNotConfiguredException ex)
			{
				// Rethrows the configuration error as an EntityUsingException naming the order
				// number, id and target section, with the original message appended.
				throw new EntityUsingException(orderBuilder.Id, $"Cannot move the order #{orderBuilder.Number} ({orderBuilder.Id}) to another restaurant section \"{initialSection.Name}\". {ex.Message}");
			}

			// The service performs the actual table change, using the collected cooking-place
			// moves if any.
			ServiceFactory.Instance.Orders.ChangeOrderTables(orderBuilder, new TablesList(tables), cookingPlacesToMove);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub?)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// Only the number of tables is printed, not their ids.
			return $"{GetType().Name}: {nameof(Order)}=\"{(Order is IEntity orderEntity ? orderEntity.Id.ToString() : Order?.ToString() ?? "null")}\", " +
			       $"{nameof(Tables)} within {(Tables == null ? "null" : (object)Tables.Count)} items";
		}
	}
}
