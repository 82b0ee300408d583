/*
 * Serializable edit action that records carrier task data on a delivery order during an edit
 * session. PreCheckArguments rejects a missing Order, and CheckEntityStubs validates the stub as
 * either new or existing. WriteChanges then resolves the stub to a builder, passes it to Apply and
 * registers the builder as changed.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using Brarovo.Data;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed partial class ChangeDeliveryCustomApiData : IEditActionBase
	{
		public string CustomApiData {get;set;}

		public IDeliveryOrderStub Order {get;set;}

		string 
			IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		IEnumerable<Guid> 
			IEditActionBase.GetLockableEntitiesIds()
		{
			// A stub that does not implement IEntity yields no id, so no lock is requested for it.
			if (Order is IEntity entity) yield return entity.Id;
		}

		IEnumerable<Permission> 
			IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void 
			IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if(Order == null)
				throw new ArgumentNullException("ChangeDeliveryCustomApiData.Order");
		}

		void 
			IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var customApiData = CustomApiData;
			// Resolves the stub into a builder, looking at both entities created earlier in this
			// session and the cached entities.
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			Apply(customApiData, order, context);
			// This runs after Apply, so the builder is recorded with the new value already set.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void
			IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub newEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// Shows the order id when the stub is an entity, otherwise its own string form, or
			// "null" when Order is absent.
			return $"{GetType().Name}: CustomApiData=\"{CustomApiData}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}


		// ВАЖНО: Здесь не должно добавляться код, который изменяет состояние заказа.
		// Код изменения состояния заказов должен разместиться в Apply.
	}
}
