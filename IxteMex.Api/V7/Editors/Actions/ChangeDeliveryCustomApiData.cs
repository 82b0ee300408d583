/*
 * Replaces the custom API data string on one delivery order within an edit session. WriteChanges
 * resolves the order's builder from entities created earlier in the session or from the cached
 * entities, assigns the string, then registers the order as changed. Order is the only lockable
 * entity, reported only when it implements IEntity, and no permissions are required.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeDeliveryCustomApiData : IEditActionBase
	{
		public String CustomApiData { get; set; }

		public IDeliveryOrderStub Order { get; set; }

		#region IEditActionBase

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// An order stub that is not an IEntity yields nothing, so no entity Id is offered for
		/// locking.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			var order = Order as IEntity;
			if (order != null)
			{
				yield return order.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only a missing order is rejected; a null CustomApiData passes this check and is
			// assigned as it is.
			if (Order == null)
				throw new ArgumentNullException("ChangeDeliveryCustomApiData.Order");
		}
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var customApiDataValue = CustomApiData;
			var orderEditor = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);

			Apply(customApiDataValue, orderEditor, context);

			context.CachedEntities.AddChangedDeliveryOrder(orderEditor);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New-entity stubs are checked against the session number and action index; any other
			// stub is checked as an existing IDeliveryOrderEntity.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);
			}
		}

		private static void Apply(String customApiData, IDeliveryOrderBuilder order, SessionContext context)
		{
			order.Delivery.CustomApiData = customApiData;
		}
		#endregion

		public override string ToString()
		{
			// Shows the order's Id when it is an IEntity, otherwise its own text, otherwise the
			// word null.
			return GetType().Name + ": CustomApiData=\"" + CustomApiData + "\", Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
		}
	}
}
