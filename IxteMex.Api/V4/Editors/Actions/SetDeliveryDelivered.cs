/*
 * Moves a delivery from OnWay to Delivered as an edit-session action. The stub-only checks
 * (GetLockableEntitiesIds, PreCheckArguments, CheckEntityStubs) touch no data. WriteChanges
 * resolves the delivery and its order through EditSessionWriter and the shared CachedEntities,
 * applies the transition, and then records the order as changed.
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
	/// Изменить состояние заказа на доставку. Доступ извне для этого класса закрыт.
	/// </summary>
	[Serializable]
	internal sealed class SetDeliveryDelivered : IEditActionBase
	{
		/// <summary>
		/// Доставка или её заглушка.
		/// </summary>
		public IDeliveryStub Delivery { get; set; }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// This yields the order id of an existing delivery. Any other stub yields an empty
			// sequence when enumerated.
			if (Delivery is ExistingEntityStub)
				yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// The thrown parameter name reads "SetDeliveryDelivered.Delivery".
			if (Delivery == null)
				throw new ArgumentNullException(nameof(Actions.SetDeliveryDelivered) + "." + nameof(Delivery));
		}

		private static void Apply(IDelivery delivery, IDeliveryOrderBuilder order, SessionContext context)
		{
			// OnWay becomes Delivered. Any other status, Delivered, New and Unconfirmed included,
			// throws EntityUsingException, so repeating the action fails.
			if (delivery.Status != DeliveryStatus.OnWay)
				throw new EntityUsingException(delivery.Id, "Can deliver only if delivery is OnWay.");

			delivery.Status = DeliveryStatus.Delivered;
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i)
		{
			var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
			var order = Delivery.GetOrder(delivery, context.CachedEntities);

			Apply(delivery, order, context);

			// This runs only after Apply returns without throwing, so a rejected delivery leaves
			// the cache's changed orders untouched.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only new-entity stubs are validated, using the session number and action index.
			if (Delivery is NewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
		}
	}
}
