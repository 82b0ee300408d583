/*
 * Defines an edit action that sets the split-between-persons flag on a delivery order.
 * PreCheckArguments rejects a missing Order, and CheckEntityStubs validates it as either a
 * new-entity stub or an existing delivery order. WriteChanges resolves the order to a builder,
 * sets the flag through Apply, and registers the order as changed in the session cache. The action
 * asks for no permissions and locks the order's Id only when the stub is an IEntity.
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
internal sealed class ChangeDeliverySplitBetweenPersons : IEditActionBase {

	private static void Apply(//language=cs[apply]
		bool splitBetweenPersons,
		Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder order,
		SessionContext context)
	{
		order.Delivery.SplitBetweenPersons = splitBetweenPersons;
	}

	public bool SplitBetweenPersons { get; set; }

	public IDeliveryOrderStub Order { get; set; }

	string IEditActionBase.Description
	{
		get { return GetType().Name; }
	}

	IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
	{
		var orderEntity = Order as IEntity;
		// A stub that is not an IEntity, such as one for an order still being created, yields no
		// id, so nothing is locked.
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
			throw new ArgumentNullException("ChangeDeliverySplitBetweenPersons.Order");
	}

	void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
	{
		var splitBetweenPersons = SplitBetweenPersons;
		// Passing both the created-entities map and the cache lets the stub resolve to an order
		// built earlier in this session or to a cached one.
		var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
		Apply(splitBetweenPersons, order, context);
		context.CachedEntities.AddChangedDeliveryOrder(order);
	}

	void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
	{
		if( Order is INewEntityStub )
		{
			// Casting through object means a stub that implements INewEntityStub but is not a
			// NewEntityStub throws InvalidCastException here.
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)(object)Order, sessionNumber, actionIndex);
			return;
		}
		EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(Order);
	}

	public override string ToString()
	{
		var orderEntity = Order as IEntity;
		// An IEntity order prints its Id, any other order prints its own ToString, and a null
		// Order prints "null".
		var orderText = orderEntity == null ? Order?.ToString() ?? "null" : orderEntity.Id.ToString();
		return string.Format("{0}: SplitBetweenPersons=\"{1}\", Order=\"{2}\"", GetType().Name, SplitBetweenPersons, orderText);
	}

}

}
