/*
 * Serializable edit action that adds a list of identifier codes to one unit of an order product
 * item. PreCheckArguments rejects missing arguments and duplicate code ids. CheckEntityStubs
 * validates the order and item stubs. WriteChanges resolves the real order and item builders,
 * checks access, the existing code count and whether the product accepts marking codes, then
 * applies the converted codes and records the order as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V9.Extensions;
using OrderItemIdentifierCode = IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemIdentifierCode;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class AddIdentifierCodesToOrderItemUnit : IEditActionBase
	{

		[CanBeNull]
		public List<OrderItemIdentifierCode> Codes { get; set; }

		[CanBeNull]
		public IOrderStub Order { get; set; }

		[CanBeNull]
		public IOrderProductItemStub OrderItem { get; set; }


		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Only the order is locked, and only when it is an IEntity; otherwise nothing is yielded.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity)
			{
				yield return entity.Id;
			}
		}

		/// <summary>
		/// No permissions are declared; order access is checked later against the session user in
		/// CheckArguments.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Codes == null)
				throw new ArgumentNullException("AddIdentifierCodesToOrderItemUnit.Codes");
			if (Order == null)
				throw new ArgumentNullException("AddIdentifierCodesToOrderItemUnit.Order");
			if (OrderItem == null)
				throw new ArgumentNullException("AddIdentifierCodesToOrderItemUnit.OrderItem");

			// The null checks above guarantee the private overload receives non-null arguments.
			PreCheckArguments(Codes, Order, OrderItem);
		}

		private void PreCheckArguments(List<OrderItemIdentifierCode> codes, IOrderStub order, IOrderProductItemStub orderItem)
		{
			EditSessionWriter.CheckNoDuplicateCodeIds(codes);
		}

		private void CheckArguments(List<OrderItemIdentifierCode> codes, IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, SessionContext context)
		{
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckExcessIdentifierCodes(orderItem, 1);
			EditSessionWriter.CheckProductCanSetMarkingCodes(orderItem.Dish, codes.Select(code => code.ConvertToBrarovo()).ToList());
		}

		private static void Apply(List<OrderItemIdentifierCode> codes, IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, SessionContext context)
		{
			// The codes are converted here again, separately from the list built in
			// CheckArguments.
			orderItem.AddIdentifierCodesToUnit(codes.Select(code => code.ConvertToBrarovo()).ToList());
			orderItem.IsCommodityMarkScanningSkipped = false;
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var arg_codes = Codes;
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The order is resolved first because the fallback converter for a not-yet-created
			// item needs it.
			var orderItem = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
			CheckArguments(arg_codes, order, orderItem, context);
			Apply(arg_codes, order, orderItem, context);
			// Marks the order as changed in the cached entities.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New stubs are cast through object to NewEntityStub. An existing order is checked as
			// IBaseOrderEntity, while an existing item stub gets no check here.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			if (OrderItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)OrderItem, sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			// Prefers the entity Id, then ToString(), then "null". For example, three codes and
			// missing stubs give "Codes within 3 items, Order=\"null\", ...".
			return $"{GetType().Name}: Codes within {Codes?.Count() as object ?? "null"} items, Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", OrderItem=\"{(OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null"}\"";
		}
	} //class AddIdentifierCodesToOrderItemUnit
}
