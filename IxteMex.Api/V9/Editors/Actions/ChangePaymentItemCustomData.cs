/*
 * An edit action that replaces the custom data string on one payment item of an order. Checking
 * runs in two stages: PreCheckArguments works on the raw stubs before any entity is resolved,
 * while WriteChanges resolves the order and payment item, checks their current state through
 * CheckArguments, and then assigns the value through Apply. The order is then registered as
 * changed in the session cache. No permissions are required, and a lock is requested only for an
 * order stub that implements IEntity.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
[Serializable]
internal sealed class ChangePaymentItemCustomData : IEditActionBase
{
	/// <summary>
	/// The cast cannot fail here because WriteChanges calls CheckArguments first, and that throws
	/// for any item that is not an IExternalPaymentItem. A null customData is stored as given.
	/// </summary>
	private static void Apply(
		[CanBeNull] string customData,
		[NotNull] IPaymentItem paymentItem,
		[NotNull] IBaseOrderBuilder order,
		SessionContext context)
	{
		var paymentItemExtended = (IExternalPaymentItem)paymentItem;
		paymentItemExtended.CustomData = customData;
	}

	public string CustomData { get; set; }
	public IPaymentItemStub PaymentItem { get; set; }
	public IOrderStub Order { get; set; }

	string IEditActionBase.Description => GetType().Name;

	IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
	{
		// A stub that does not implement IEntity gives a null id, so the sequence is empty and no
		// lock is requested for the order.
		var orderId = (Order as IEntity)?.Id;
		if (orderId != null)
		{
			yield return orderId.Value;
		}
	}

	IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
	{
		return Array.Empty<Permission>();
	}

	void IEditActionBase.PreCheckArguments(SessionContext context)
	{
		// These null checks let the later steps pass both stubs on as non-null.
		if (PaymentItem == null)
		{
			throw new ArgumentNullException(nameof(ChangePaymentItemCustomData) + "." + nameof(PaymentItem));
		}

		if (Order == null)
		{
			throw new ArgumentNullException(nameof(ChangePaymentItemCustomData) + "." + nameof(Order));
		}

		PreCheckArguments(CustomData, PaymentItem, Order);
	}

	/// <summary>
	/// Only the custom data value can be checked at this stage. Status and type checks need the
	/// resolved entities, so they run later in CheckArguments.
	/// </summary>
	private void PreCheckArguments([CanBeNull] string customData, [NotNull] IPaymentItemStub paymentItem, [NotNull] IOrderStub order)
	{
		EditSessionWriter.CheckPaymentItemCustomData(customData);
	}

	/// <summary>
	/// The checks run in order and the first failure throws: the item must be New, not processed
	/// externally, and of a plugin (IExternalPaymentItem) type, and the order must be open with no
	/// fiscalization error.
	/// </summary>
	private void CheckArguments([CanBeNull] string customData, [NotNull] IPaymentItem paymentItem, [NotNull] IBaseOrderBuilder order, SessionContext context)
	{
		if (paymentItem.Status != PaymentItemStatus.New)
		{
			throw new ConstraintViolationException("Cannot edit payment item in status {0}.", paymentItem.Status);
		}
		if (paymentItem.IsProcessedExternally)
		{
			throw new ConstraintViolationException("Cannot edit customData of processed external payment item.");
		}
		if (!(paymentItem is IExternalPaymentItem))
		{
			throw new ConstraintViolationException("Cannot edit customData of payment item of non-plugin payment type.");
		}
		EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
		EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
	}

	void IEditActionBase.WriteChanges(
		SessionContext context,
		IDictionary<int, object> createdEntities,
		IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
		int i)
	{
		var customData = CustomData;
		var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
		// The lambda converts the stub against the order resolved on the previous line, so the
		// order has to be obtained first.
		var paymentItem = EditSessionWriter.GetPaymentItem(createdEntities, PaymentItem, () => EditSessionWriter.ConvertPaymentItem(PaymentItem, order));

		CheckArguments(customData, paymentItem, order, context);

		Apply(customData, paymentItem, order, context);

		context.CachedEntities.AddChangedOrder(order);
	}

	/// <summary>
	/// New stubs of either kind are checked against the session number and action index. An
	/// existing order stub is checked as an IBaseOrderEntity, while an existing payment item stub
	/// gets no check here.
	/// </summary>
	void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
	{
		if (PaymentItem is INewEntityStub)
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)PaymentItem, sessionNumber, actionIndex);
		}

		if (Order is INewEntityStub)
		{
			EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
		}
		else
		{
			EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
		}
	}

	/// <summary>
	/// Each stub is shown by its entity id when it has one, otherwise by its own ToString, and as
	/// "null" when it is missing.
	/// </summary>
	public override string ToString() => GetType().Name + ": CustomData=\"" + CustomData
		+ "\", PaymentItem=\"" + ((PaymentItem as IEntity)?.Id.ToString() ?? PaymentItem?.ToString() ?? "null")
		+ "\", Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") + "\"";
}

}
