/*
 * Sets an order's waiter as one action of an edit session. PreCheckArguments rejects a missing
 * Order or Waiter, and CheckEntityStubs checks the order stub. WriteChanges then resolves the
 * order and user, runs the checks in CheckArguments, calls Apply and registers the order in the
 * session cache as changed.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

	/// <summary>
	/// The operation changes <see cref="IOrder.Waiter"/>.
	/// </summary>
	[Serializable]
	[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Too late to change.")]
	[SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Too late to change.")]
	internal sealed partial class ChangeOrderWaiter : IEditActionBase
	{
		/// <summary>
		/// Returns without calling the service when the new waiter's Id equals the current one, so
		/// assigning the same waiter changes nothing.
		/// </summary>
		static void Apply(IBaseOrderBuilder order, IUser waiter, SessionContext context)
		{
			if (order.Waiter.Id == waiter.Id)
			{
				return;
			}

			ServiceFactory.Instance.Orders.ChangeWaiter(order, waiter, false);
		}
		/// <summary>
		/// Runs the cashier, waiter, status, delivery, access-permission and deleted-user checks on
		/// resolved entities, before Apply touches the order.
		/// </summary>
		private void CheckArguments(IBaseOrderBuilder order, IUser waiter, SessionContext context)
		{
			EditSessionWriter.CheckCashier(context.User);
			EditSessionWriter.CheckOrderWaiterForChanging(waiter);
			EditSessionWriter.CheckOrderStatusIsNotClosedOrDeleted(order.Status);
			EditSessionWriter.CheckOrderIsNotDelivery(order);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckUserIsNotDeleted(waiter);
		}
		/// <summary>
		/// The <see cref="IOrder"/> to change.
		/// </summary>
		public IOrderStub Order { get; set; }
		/// <summary>
		/// The <see cref="IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser"/> to set as <see cref="IOrder.Waiter"/>.
		/// </summary>
		public IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser Waiter { get; set; }
		string IEditActionBase.Description => GetType().Name;
		/// <summary>
		/// Yields the order's Id only when Order is an IEntity, so an Order that is not an IEntity
		/// adds no lockable Id.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity)
			{
				yield return entity.Id;
			}
		}
		/// <summary>
		/// The empty array adds no permission demands here; user-level checks happen in
		/// CheckArguments instead.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return new Permission[] { };
		}
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("ChangeOrderWaiter.Order");
			}
			if (Waiter == null)
			{
				throw new ArgumentNullException("ChangeOrderWaiter.Waiter");
			}
		}
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// The order may come from createdEntities, so it can be an order created earlier in
			// the same session.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var waiter = EditSessionWriter.GetUser(Waiter);
			CheckArguments(order, waiter, context);
			Apply(order, waiter, context);
			// Runs even when Apply returned early because the waiter was unchanged.
			context.CachedEntities.AddChangedOrder(order);
		}
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New-entity stubs are checked against the session number and action index; any other
			// Order must be an existing IBaseOrderEntity.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}
		/// <summary>
		/// Each part prints the entity Id if present, else the object's own ToString, else "null".
		/// </summary>
		public override string ToString() => $"{GetType().Name}: Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Waiter=\"{(Waiter as IEntity)?.Id.ToString() ?? Waiter?.ToString() ?? "null"}\"";
	}
}
