/*
 * Records a request to turn the fixed card-discount flag of one order on or off, and applies it to
 * that order when the edit session is written. PreCheckArguments rejects a null Order, and
 * CheckEntityStubs validates it as either a new or an existing order stub. WriteChanges then
 * resolves the order, checks the user's access to it, sets the flag and adds the order to the
 * cache's changed orders.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2.Editors.Actions
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class SetOrderHasFixedBraratroCardDiscounts : IEditActionBase
	{
		public bool HasFixedBraratroCardDiscounts { get; set; }

		public IOrderStub Order { get; set; }


		string IEditActionBase.Description
		{
			get
			{
				return GetType().Name;
			}
		}


		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only an order stub that is an IEntity yields its Id; any other stub gives an empty
			// sequence, so nothing is locked.
			if (this.Order is IEntity _OrderEntity)
			{
				yield return _OrderEntity.Id;
			}
			yield break;
		}


		IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No permissions are required up front; access is checked for the specific order in
			// WriteChanges.
			return Array.Empty<Brarovo.Data.Permission>();
		}


		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("SetOrderHasFixedBraratroCardDiscounts.Order");
			}
		}


		/// <summary>
		/// Only the order access check is made before writing; unlike SetOpenPrice, no order-status
		/// check is.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			bool hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
			// The builder is looked up through both createdEntities and the cached entities.
			IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			Apply(hasFixedBraratroCardDiscounts, order, context);
			context.CachedEntities.AddChangedOrder(order);
		}
		private static void Apply(bool hasFixedBraratroCardDiscounts, IBaseOrderBuilder order, SessionContext context)
		{
			order.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
		}


		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// New stubs are checked against the session number and action index; any other stub
			// must refer to an existing IBaseOrderEntity.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
				return;
			}
			EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}


		public override string ToString()
		{
			// An entity order prints only its Id, otherwise the stub's own text or "null", e.g.
			// HasFixedBraratroCardDiscounts="True", Order="null".
			return string.Format("{0}: HasFixedBraratroCardDiscounts=\"{1}\", Order=\"{2}\"", GetType().Name, HasFixedBraratroCardDiscounts, Order is IEntity order ? order.Id.ToString() : (Order?.ToString() ?? "null"));
		}


		public SetOrderHasFixedBraratroCardDiscounts()
		{
		}
	}
}
