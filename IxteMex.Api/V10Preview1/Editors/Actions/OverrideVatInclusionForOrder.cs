/*
 * Sets the order-level VAT inclusion override as one edit-session action. PreCheckArguments
 * requires only the order stub. WriteChanges resolves the stub to a builder and checks that the
 * order is New and accessible to the user. It then assigns IsVatIncluded to IsVatIncludedOverride
 * and registers the order as changed.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	internal sealed class OverrideVatInclusionForOrder : IEditActionBase
	{
		/// <summary>
		/// Null is not rejected anywhere in this action and is assigned as-is to
		/// IsVatIncludedOverride.
		/// </summary>
		public bool? IsVatIncluded { get; set; }

		public IOrderStub Order { get; set; }

		string IEditActionBase.Description
		{
			get {
				return GetType().Name;
			}
		}

		/// <summary>
		/// Yields the Id only when the stub is an existing IEntity; a new-order stub yields nothing
		/// to lock.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity orderEntity)
				yield return orderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
				throw new ArgumentNullException("OverrideVatInclusionForOrder.Order");
		}

		/// <summary>
		/// Checks only the order's status and the user's access; if either check throws,
		/// WriteChanges stops before Apply.
		/// </summary>
		private void CheckArguments([NotNull] bool? isVatIncluded,
			[NotNull] IBaseOrderBuilder order,
			SessionContext context)
		{
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var isVatIncluded = IsVatIncluded;
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The check must come before Apply, so that a rejected order is neither modified nor
			// added to the changed orders.
			CheckArguments(isVatIncluded, order, context);
			Apply(isVatIncluded, order, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		private static void Apply(bool? isVatIncluded, IBaseOrderBuilder order, SessionContext context)
		{
			order.IsVatIncludedOverride = isVatIncluded;
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new-order stub is checked against the session number and action index; an existing
			// one is checked as IBaseOrderEntity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}

		public override string ToString()
        {
            // The order is shown by its Id when it is an IEntity, otherwise by its ToString, or as
            // "null".
            return
                $"{GetType().Name}: IsVatIncluded=\"{IsVatIncluded}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }
	}
}
