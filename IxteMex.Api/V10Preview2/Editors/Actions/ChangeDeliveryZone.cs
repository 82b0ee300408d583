/*
 * Defines an edit action that sets the zone text on a delivery order's delivery. WriteChanges
 * resolves the Order stub to a builder through EditSessionWriter, assigns Zone in Apply, and marks
 * the order as changed in the session cache. CheckEntityStubs accepts either a new-entity stub or
 * an existing delivery order entity. PreCheckArguments only checks Order, so Zone is written
 * exactly as given.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.Deliveries;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10Preview2.Editors.Actions {
    using IxteMexApiV10::IxteMex.Api;
[Serializable]
internal sealed class ChangeDeliveryZone : IEditActionBase {

	private static void Apply(//language=cs[apply]
		string zone,
		Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order,
		SessionContext context)
	{
		order.Delivery.Zone = zone;
	}

	/// <summary>
	/// There is no null or empty check, so a null Zone is assigned to the delivery as is.
	/// </summary>
	public string Zone { get; set; }

	public IDeliveryOrderStub Order { get; set; }

	string IEditActionBase.Description
	{
		get { return GetType().Name; }
	}

	IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
	{
		var orderEntity = Order as IEntity;
		if( orderEntity != null )
			yield return orderEntity.Id;
	}

	IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
	{
		return Array.Empty<Permission>();
	}

	void IEditActionBase.PreCheckArguments(SessionContext context)
	{
		if( Order == null )
			throw new ArgumentNullException("ChangeDeliveryZone.Order");
	}

	void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
	{
		var zone = Zone;
		var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
		Apply(zone, order, context);
		// The order is marked as changed in the cache after the zone is set.
		context.CachedEntities.AddChangedDeliveryOrder(order);
	}

	void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
	{
		if( Order is INewEntityStub )
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
			return;
		}
		EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
	}

	public override string ToString()
	{
		var orderEntity = Order as IEntity;
		var orderText = orderEntity == null ? Order?.ToString() ?? "null" : orderEntity.Id.ToString();
		// String concatenation turns a null Zone into empty text, so the output contains Zone="".
		return GetType().Name + ": Zone=\"" + Zone + "\", Order=\"" + orderText + "\"";
	}

}

}
