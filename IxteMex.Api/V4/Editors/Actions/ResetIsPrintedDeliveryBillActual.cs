/*
 * Clears the IsPrintedBillActual flag on one delivery as an edit-session action.
 * GetLockableEntitiesIds, PreCheckArguments and CheckEntityStubs only inspect the Delivery stub.
 * WriteChanges resolves the delivery and its order, sets the flag to false through Apply, and then
 * records the order as changed in the shared CachedEntities.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Api.V4.Extensions;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;

namespace IxteMex.Api.V4.Editors.Actions
{
	[Serializable]
	internal sealed class ResetIsPrintedDeliveryBillActual : IEditActionBase
	{
		public IDeliveryStub Delivery { get; set; }

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// The iterator body runs only when the result is enumerated. Any stub that is not an
			// existing entity yields an empty sequence, so nothing is locked for it.
			if (Delivery is ExistingEntityStub)
				yield return ((ExistingDeliveryStub)Delivery).GetOrderId();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Delivery == null)
				throw new ArgumentNullException(nameof(Actions.ResetIsPrintedDeliveryBillActual) + "." + nameof(Delivery));
		}

		private static void Apply(IDelivery delivery, IDeliveryOrderBuilder order, SessionContext context)
		{
			// The check runs before the assignment, so if it throws, the flag keeps its value.
			EditSessionWriter.CheckDeliveryIsNewOrUnconfirmedForChangingProperty(delivery, (Data.Brd.Delivery d) => d.IsPrintedBillActual);

			delivery.IsPrintedBillActual = false;
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i)
		{
			var delivery = EditSessionWriter.GetDelivery(createdEntities, context.CachedEntities, Delivery);
			var order = Delivery.GetOrder(delivery, context.CachedEntities);

			Apply(delivery, order, context);

			// This line is reached only after Apply returns, so a rejected change leaves the order
			// unregistered.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for new entities are validated, together with the session number and
			// action index.
			if (Delivery is NewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Delivery, sessionNumber, actionIndex);
		}
	}
}
