/*
 * Stores or clears an order's receipt additional info within an edit session. WriteChanges
 * resolves the order builder and checks that the order is open and accessible and that any
 * non-blank phone passes the precheck. It then converts the API value with ConvertFromApi, assigns
 * it to the order and registers the order as changed. No permissions are declared, and only an
 * existing order's id is offered for locking.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using V900 = IxteMex.Api.V9;
using IxteMex.Api.V9.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// Edit action that replaces or clears the extra receipt details of an open order, for a user
	/// with access to the order.
	/// </summary>
	[Serializable]
	internal sealed class SetChequeAdditionalInfo : IEditActionBase
	{
		private static void Apply([CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo, [NotNull] IBaseOrderBuilder order, SessionContext context)
		{
			// ConvertFromApi is an extension call, so a null argument does not by itself throw;
			// the converter decides what null becomes.
			order.ChequeAdditionalInfo = chequeAdditionalInfo.ConvertFromApi();
		}

		public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

		public IOrderStub Order { get; set; }

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if(Order is IEntity orderEntity) yield return orderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Only Order is required here; a null ChequeAdditionalInfo is accepted.
			if(Order == null) throw new ArgumentNullException("SetChequeAdditionalInfo.Order");
		}

		private void CheckArguments(ChequeAdditionalInfo chequeAdditionalInfo, IBaseOrderBuilder order, SessionContext context)
		{
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

			// Null skips the phone validation, since clearing the info needs no phone check.
			if (chequeAdditionalInfo == null) return; // null is allowed - info is removed

			// Blank or whitespace-only phones skip the precheck, so a value of three spaces passes
			// unchecked.
			if (!string.IsNullOrWhiteSpace(chequeAdditionalInfo.Phone))
				EditSessionWriter.PrecheckPhone(chequeAdditionalInfo.Phone);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Read once into a local so the same value is both validated and applied.
			var chequeAdditionalInfo = ChequeAdditionalInfo;
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

			CheckArguments(chequeAdditionalInfo, order, context);

			Apply(chequeAdditionalInfo, order, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if(Order is INewEntityStub os) EditSessionWriter.CheckNewEntityStub((NewEntityStub) os,  sessionNumber, actionIndex);
			else EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}

		public override string ToString()
		{
			// A null ChequeAdditionalInfo interpolates as empty text, giving
			// ChequeAdditionalInfo="".
			return $"{GetType().Name}: ChequeAdditionalInfo=\"{ChequeAdditionalInfo}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}
	}
}
