/*
 * Describes an edit-session action that adds a payment item to an order as externally processed
 * and externally fiscalized, with the order and guest given as stubs until the session writes
 * them. PreCheckArguments works on the raw stubs. It rejects a null payment type or order and an
 * unlicensed context, then checks the sum through the shared core. WriteChanges resolves the stubs
 * to the live order, guest and payment type, and runs the order-dependent checks in
 * CheckArgumentsCore. It then passes a freshly generated Guid to
 * AddExternalFiscalizedPaymentItemWithPredefinedId.Apply, stores the result under the action's
 * index and marks the order as changed in the session cache.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Data;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Collections.Domain;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IAdditionalCurrency = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>Добавляет в существующий заказ внешний платеж, исполненный фискально</summary>
	/// <see cref="AddExternalFiscalizedPaymentItem"/>
	[Serializable]
	internal sealed class AddExternalFiscalizedPaymentItem : IEditActionBase
	{
		/// <summary>
		/// Shared with the predefined-id action, so both validate the sum through the same
		/// EditSessionWriter.CheckPaymentSum call before any entity is resolved.
		/// </summary>
		static internal void PreCheckArgumentsCore(decimal paymentSum)
		{
			EditSessionWriter.CheckPaymentSum(paymentSum);
		}

		/// <summary>
		/// Order-dependent checks, also shared with the predefined-id action. They run inside
		/// WriteChanges after the stubs are resolved, because they need the live order, its payment
		/// items and its guests. Any failure throws before anything is added.
		/// </summary>
		static internal void CheckArgumentsCore(IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, IAdditionalCurrency currency)
		{
			EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
			EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
			EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order, true);

			// The payment type must allow external processing and must print a cheque; a type
			// lacking either flag is refused with ConstraintViolationException naming the type.
			if (!paymentType.CanBeExternalProcessed())
			{
				throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as fiscalized externally. PaymentType should be CanBeExternalProcessed.", paymentType.Name, paymentType.Id);
			}

			if (!paymentType.PrintCheque)
			{
				throw new ConstraintViolationException("Payment item of type {0} {1} cannot be added as fiscalized externally. PaymentType should be fiscal.", paymentType.Name, paymentType.Id);
			}

			// When the type does not support multiple items, any existing item matched by
			// IsSameTypeAndCurrency with a null currency argument blocks the add. For example, a
			// second item of such a type fails whatever its sum.
			if (!paymentType.IsMultipleItemsSupported() && order.GetPaymentItems().Any(paymentItem => paymentItem.IsSameTypeAndCurrency(paymentType, null)))
			{
				throw new ConstraintViolationException("Order {0} ({1}) already has payment item of type {2} ({3}). Only single payment item of each payment type is allowed.", order.Number, order.Id, paymentType.GetNameWithCurrency(null), paymentType.Id);
			}

			// A null guest passes this check, and Apply then hands a null guest id to
			// CreatePaymentItem; a non-null guest must be in this order's Guests.
			if (guest != null && !order.Guests.Contains(guest))
			{
				throw new ArgumentException(String.Format("Order #{0} ({1}) doesn't contain guest “{2}” ({3}).", order.Number, order.Id, guest.Name, guest.Id), nameof(guest));
			}

			// An additional currency is accepted only for ICashPaymentType types; any other type
			// must come with a null Currency.
			if (!(paymentType is ICashPaymentType) && currency != null)
			{
				throw new ArgumentException("Additional currency may be applied for cash payments only.");
			}
		}

		/// <summary>
		/// Generates the item id here and reuses the predefined-id creation path, so both actions
		/// create, flag and add the item the same way.
		/// </summary>
		static private ActionResult<IPaymentItem> Apply(decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency,
			IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
		{
			return AddExternalFiscalizedPaymentItemWithPredefinedId.Apply(Guid.NewGuid(), paymentSum, additionalData, currency, paymentType, order, guest, context);
		}

		public decimal PaymentSum { get; set; }

		public IPaymentItemAdditionalData AdditionalData { get; set; }

		public IAdditionalCurrency Currency { get; set; }

		public IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType PaymentType { get; set; }

		public IOrderStub Order { get; set; }

		public IOrderGuestItemStub Guest { get; set; }

		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Yields the order's id for locking only when the order stub is an IEntity; otherwise
		/// nothing is locked.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity)
			{
				yield return entity.Id;
			}
		}

		/// <summary>
		/// No permissions are demanded; the licence check on PaymentCreating in PreCheckArguments
		/// is what gates this action.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (PaymentType == null)
			{
				throw new ArgumentNullException($"{nameof(AddExternalFiscalizedPaymentItem)}.{nameof(PaymentType)}");
			}

			if (Order == null)
			{
				throw new ArgumentNullException($"{nameof(AddExternalFiscalizedPaymentItem)}.{nameof(Order)}");
			}

			// Passes only when the context's allowed operations include the PaymentCreating flag.
			if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
			{
				throw new LicenseRestrictionException("Method “AddExternalFiscalizedPaymentItem” isn't licensed.");
			}

			PreCheckArguments(PaymentSum, AdditionalData, Currency, PaymentType, Order, Guest);
		}

		private void PreCheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency,
			[AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
		{
			PreCheckArgumentsCore(paymentSum);
		}

		private void CheckArguments([AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency,
			[AutoGenerated] IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, SessionContext context)
		{
			CheckArgumentsCore(paymentType, order, guest, currency);
		}

		/// <summary>
		/// Resolves each stub against entities created earlier in the session and against the
		/// session cache, then checks and applies. The result is stored at index i in both
		/// dictionaries.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var paymentSum = PaymentSum;
			var additionalData = AdditionalData;
			var currency = Currency;
			var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// Guest is optional; its conversion lambda binds the guest stub to the already
			// resolved order, which is why the order is resolved first.
			var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

			CheckArguments(paymentSum, additionalData, currency, paymentType, order, guest, context);
			var apiEntity = Apply(paymentSum, additionalData, currency, paymentType, order, guest, context);
			createdEntities[i] = apiEntity.Entity;
			actionNumbersToCreatedApiEntities[i] = apiEntity;
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// An order stub is checked either as a new entity (against session number and action
		/// index) or as an existing IBaseOrderEntity; a guest stub is checked only when it is new.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

			if (Guest is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
		}

		/// <summary>
		/// Entity stubs print their Id, other values their ToString(), nulls print "null", and
		/// Currency prints only its Id.
		/// </summary>
		public override string ToString()
		{
			return $"{GetType().Name}: {nameof(PaymentSum)}=\"{PaymentSum}\", {nameof(AdditionalData)}=\"{AdditionalData}\", {nameof(Currency)}=\"{Currency?.Id}\", {nameof(PaymentType)}=\"{(PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(Guest)}=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
		}
	}
}
