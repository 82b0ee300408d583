/*
 * Adds a preliminary payment item of a given type and sum to a delivery order inside an edit
 * session. The interface's PreCheckArguments checks that the payment type and order are set, that
 * the license allows payment creation, and that the sum passes its check. CheckEntityStubs
 * validates the order and guest stubs. WriteChanges resolves the stubs into server entities, runs
 * the order-dependent checks and then delegates to AddPreliminaryPaymentItemWithPredefinedId. It
 * stores the result under the action index and marks the order as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;

using CashServerServices = Brarovo.CashServer.Services;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// Добавляет в предварительный заказ доставки строку оплаты и устанавливает её тип в заданный.
	/// </summary>
	[Serializable]
	internal sealed class AddPreliminaryPaymentItem : IEditActionBase
	{
		/// <summary>
		/// Сумма строки оплаты.
		/// </summary>
		/// <remarks>
		/// Обратите внимание, что сумма должна быть задана в валюте, в которую пересчитается заказ.
		/// </remarks>
		public decimal PaymentSum { get; set; }

		/// <summary>
		/// Дополнительные данные, связанные со строкой оплаты.
		/// </summary>
		public IPaymentItemAdditionalData AdditionalData { get; set; }

		/// <summary>
		/// Тип оплаты, задаваемый для предварительной строки оплаты.
		/// </summary>
		public IPaymentType PaymentType { get; set; }

		/// <summary>
		/// Изменяемый заказ доставки.
		/// </summary>
		public IDeliveryOrderStub Order { get; set; }

		/// <summary>
		/// Гость для добавляемой строки оплаты (или null).
		/// </summary>
		public IOrderGuestItemStub Guest { get; set; }

		#region Internal members

		/// <summary>
		/// Holds the sum check that needs no order, so it can run before any stub is resolved.
		/// </summary>
		internal static void PreCheckArgumentsCore(decimal paymentSum)
		{
			EditSessionWriter.CheckPaymentSum(paymentSum);
		}

		/// <summary>
		/// Runs against resolved server entities, so it can inspect the order's status, its
		/// existing payment items and its guests.
		/// </summary>
		internal static void CheckArgumentsCore(CashServerServices.Data.IPaymentType paymentType, IDeliveryOrderBuilder order, CashServerServices.Data.IBaseOrderGuest guest)
		{
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
			// Checks that the payment type is acceptable for this order, passing false as the
			// third argument.
			EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, false);

			// A type without multiple-item support may appear only once per order, so an existing
			// item of the same type and currency blocks the addition.
			if (!paymentType.IsMultipleItemsSupported())
			{
				if (order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
				{
					throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.", order.Number, order.Id, paymentType.GetNameWithCurrency(null), paymentType.Id);
				}
			}

			// A null guest skips this check, and the payment item is then added without a guest.
			if (guest != null && !order.Guests.Contains(guest))
			{
				throw new ArgumentException($@"Order #{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", nameof(guest));
			}
		}

		private static ActionResult<CashServerServices.Data.IPaymentItem> Apply(decimal paymentSum, IPaymentItemAdditionalData additionalData, CashServerServices.Data.IPaymentType paymentType, IDeliveryOrderBuilder order, CashServerServices.Data.IBaseOrderGuest guest, SessionContext context)
		{
			// A fresh Guid is created on every call, so each applied action gets a new payment
			// item id.
			return AddPreliminaryPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, additionalData, paymentType, order, guest, context);
		}

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only an Order stub that implements IEntity contributes an id to lock, and otherwise
		/// nothing is yielded.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity editableOrder)
			{
				yield return editableOrder.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			yield return Permission.CAN_VIEW_AND_EDIT_PREPAY;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (PaymentType == null) throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + ".PaymentType");
			if (Order == null) throw new ArgumentNullException(nameof(AddPreliminaryPaymentItem) + ".Order");
			// PaymentCreating is tested as a bit flag, and if that bit is clear in
			// AllowedOperations the action is rejected before any data is touched.
			if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == IxteMex.Api.Licensing.LicensableOperations.None) throw new LicenseRestrictionException("Method “" + nameof(AddPreliminaryPaymentItem) + "” isn't licensed.");

			PreCheckArguments(PaymentSum, AdditionalData, PaymentType, Order, Guest);
		}

		/// <summary>
		/// Only the sum is validated here; the remaining arguments are checked after resolution in
		/// CheckArgumentsCore.
		/// </summary>
		private void PreCheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IDeliveryOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
		{
			PreCheckArgumentsCore(paymentSum);
		}

		private void CheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] CashServerServices.Data.IPaymentType paymentType, [AutoGenerated] IDeliveryOrderBuilder order, [AutoGenerated] CashServerServices.Data.IBaseOrderGuest guest, SessionContext context)
		{
			CheckArgumentsCore(paymentType, order, guest);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var paymentSum = PaymentSum;
			var additionalData = AdditionalData;
			// Converts the API stubs into server objects, taking entities created by earlier
			// actions in the same session from createdEntities.
			var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
			var order = EditSessionWriter.GetDeliveryOrder(createdEntities, context.CachedEntities, Order);
			// The converter is passed as a lambda, so the guest is converted against the already
			// resolved order only when GetOrderGuestItem invokes it.
			var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

			CheckArguments(paymentSum, additionalData, paymentType, order, guest, context);

			var result = Apply(paymentSum, additionalData, paymentType, order, guest, context);
			// Storing under index i lets later actions in the session find the created payment
			// item by this action's number.
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;

			// Registers the order in the session cache as changed, so the added item is part of
			// the order's saved state.
			context.CachedEntities.AddChangedDeliveryOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub is validated against the session and action index, while an existing one
			// must refer to a delivery order entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IDeliveryOrderEntity>(Order);

			// Only a new guest stub is checked here, and an existing guest is resolved later in
			// WriteChanges.
			if (Guest is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			// Each stub prints its Id when it is an entity, otherwise its own ToString, and "null"
			// when it is unset.
			return $@"{GetType().Name}: {nameof(PaymentSum)}=""{PaymentSum}"", {nameof(AdditionalData)}=""{AdditionalData}"", {nameof(PaymentType)}=""{PaymentType?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}"", {nameof(Order)}=""{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}"", {nameof(Guest)}=""{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}""";
		}

		#endregion
	}
}
