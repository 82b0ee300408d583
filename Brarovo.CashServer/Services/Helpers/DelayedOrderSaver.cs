/*
 * Defers saving an order builder. Each AddChanges call merges its lock token into the pending one
 * and records the order entity stored at that moment. FlushUnsavedChanges saves the builder's
 * order with the merged token only if the stored entity is still that same instance. Either way it
 * then clears both fields, so a flush with no AddChanges before it does nothing.
 */
using System;

using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services.Helpers
{
	public sealed class DelayedOrderSaver : IOrderMultiSaver
	{
		private readonly IBaseOrderBuilder orderBuilder;
		/// <summary>
		/// Null means no changes are pending.
		/// </summary>
		private IBaseOrderEntity baseOfUnsavedChanges;
		private ILockedObjectsToken tokenForUnsavedChanges = LockedObjectsTokenExtensions.Empty;

		public DelayedOrderSaver(IBaseOrderBuilder orderBuilder)
		{
			if (orderBuilder == null)
			{
				throw new ArgumentNullException(nameof(orderBuilder));
			}
			this.orderBuilder = orderBuilder;
		}

		public void AddChanges(IBaseOrderBuilder order, ILockedObjectsToken token)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}

			// Only the builder given to the constructor is accepted, because a flush saves that
			// builder.
			if (!ReferenceEquals(order, this.orderBuilder))
			{
				throw new ArgumentException("Cannot add changes to another instance of the builder.", nameof(order));
			}

			tokenForUnsavedChanges = tokenForUnsavedChanges.Concat(token);
			// Each call replaces the recorded base, so the flush compares against the state seen
			// at the last AddChanges.
			baseOfUnsavedChanges = GetLastSavedState();
		}

		public void FlushUnsavedChanges()
		{
			if (baseOfUnsavedChanges == null)
			{
				return;
			}

			if (ReferenceEquals(GetLastSavedState(), baseOfUnsavedChanges))// база до наших изменений не изменилась -> заказ можно сохранить как builder свеже сформированный
			{
				orderBuilder.ToBaseOrder().Save(tokenForUnsavedChanges);
			}

			// Cleared whether or not the save ran; if the stored entity changed, the pending
			// changes are dropped without a save.
			baseOfUnsavedChanges = null;
			tokenForUnsavedChanges = LockedObjectsTokenExtensions.Empty;
		}

		private IBaseOrderEntity GetLastSavedState()
		{
			return ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
		}
	}
}
