/*
 * Moves a delivery from New back to Unconfirmed as an edit-session action. Unlike the other status
 * transitions, Apply here also reads the order's status. WriteChanges resolves the delivery and
 * its order from the created entities and the shared CachedEntities, applies the change, and then
 * records the order as changed in that cache.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;

namespace IxteMex.Api.V4.Editors.Actions
{
	/// <summary>
	/// Снять подтверждение заказа на доставку. Доступ извне для этого класса закрыт.
	/// </summary>
	[Serializable]
	internal sealed class SetDeliveryUnconfirmed : IEditActionBase
	{
		/// <summary>
		/// Доставка или её заглушка.
		/// </summary>
		public IDeliveryStub Delivery { get; set; }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only an existing delivery yields its order id. The iterator runs lazily and yields
			// nothing for other stubs.
			if (Delivery is ExistingEntityStub)
				yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Delivery == null)
				throw new ArgumentNullException(nameof(Actions.SetDeliveryUnconfirmed) + "." + nameof(Delivery));
		}

		private static void Apply(IDelivery delivery, IDeliveryOrderBuilder order, SessionContext context)
		{
			// Both conditions are required. A delivery in New whose order status is anything other
			// than NEW is rejected too, even though the message mentions only the delivery.
			if (delivery.Status != DeliveryStatus.New || order.Status != OrderStatus.NEW)
				throw new EntityUsingException(delivery.Id, "Can unconfirm only if delivery is New.");

			delivery.Status = DeliveryStatus.Unconfirmed;
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i)
		{
			var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
			var order = Delivery.GetOrder(delivery, context.CachedEntities);

			Apply(delivery, order, context);

			// This is skipped whenever Apply throws, so the order is registered only after a
			// successful transition.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only new-entity stubs are checked against the session number and action index.
			if (Delivery is NewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
		}
	}
}
