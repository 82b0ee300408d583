/*
 * Adds a payment item with a caller-supplied id to an order inside an edit session, marking it as
 * externally processed and fiscalized, and holds the creation logic the generated-id action also
 * calls. Validation mirrors that action, but PreCheckArguments also rejects Guid.Empty, and
 * CheckArguments records the id in UsedPredefinedId before the shared order checks. Apply converts
 * an additional-currency sum into the order's currency when a usable rate exists, builds the item
 * through the payment type and flags it. It then notifies, adds the item to the order and wraps it
 * as an API result.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services.Data;
using System.Collections.Generic;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Common.Collections.Domain;
using Brarovo.Framework.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IAdditionalCurrency = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>Добавляет в существующий заказ внешний платеж, исполненный фискально</summary>
	/// <see cref="AddExternalFiscalizedPaymentItem"/>
	[Serializable]
	internal sealed class AddExternalFiscalizedPaymentItemWithPredefinedId : IEditActionBase
	{
		/// <summary>
		/// Sole creation path for both actions. The item's Sum ends up in the order's currency;
		/// with no currency, or no matching nonzero rate, it is paymentSum unchanged.
		/// </summary>
		static internal ActionResult<IPaymentItem> Apply(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData, IAdditionalCurrency currency,
			IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
		{
			var orderAmount = paymentSum;
			CurrencyInfo currencyInfo = null;
			if (currency != null)
			{
				// Looks up the requested currency among the order's current or fixed rates; when
				// nothing matches, FirstOrDefault gives an entry with a null Key, which the next
				// check catches.
				var rate = ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order).FirstOrDefault(x => x.Key.Id == currency.Id);
				// An unknown currency or a zero rate does not throw. It leaves currencyInfo null
				// and the sum unconverted, so the item is created as if no currency had been
				// given.
				if (rate.Key != null && rate.Value != decimal.Zero)
				{
					// currencyInfo keeps the original sum in the additional currency, while
					// orderAmount receives the value converted by
					// CurrencyHelper.GetSumInCurrentCurrency with that rate.
					currencyInfo = new CurrencyInfo(rate.Key, rate.Value)
					{
						Sum = paymentSum
					};
					orderAmount = Brarovo.Framework.Common.Currency.CurrencyHelper.GetSumInCurrentCurrency(currencyInfo.Rate, paymentSum);
				}
			}

			IPaymentItem paymentItem;
			// A configuration error from an external payment type is rethrown as
			// PaymentTypeConfigurationException carrying the payment type id and the original
			// message.
			try
			{
				paymentItem = paymentType.CreatePaymentItem(id, additionalData, guest?.Id, context.AuthData, currencyInfo);
			}
			catch (ExternalPaymentTypeConfigurationException ex)
			{
				throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
			}

			// All three external flags are set on every item created here. Sum is assigned after
			// creation, so it holds the converted order amount rather than the additional-currency
			// sum.
			paymentItem.IsExternal = true;
			paymentItem.IsProcessedExternally = true;
			paymentItem.IsFiscalizedExternally = true;
			paymentItem.Sum = orderAmount;

			// Notification runs before AddExternalPaymentItem, with the item already carrying its
			// final flags and sum.
			EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
			ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);
			// Wraps the service item; the lambda builds the API view from that item and its order.
			return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
		}

		/// <summary>
		/// Caller-supplied payment item id; Guid.Empty is refused in PreCheckArguments.
		/// </summary>
		public Guid Id { get; set; }

		public decimal PaymentSum { get; set; }

		public IPaymentItemAdditionalData AdditionalData { get; set; }

		public IAdditionalCurrency Currency { get; set; }

		public IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType PaymentType { get; set; }

		public IOrderStub Order { get; set; }

		public IOrderGuestItemStub Guest { get; set; }

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity)
			{
				yield return entity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

		/// <summary>
		/// Same stub-level null and licence checks as the generated-id action, followed by the id
		/// check in the private overload.
		/// </summary>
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

			if (!context.AllowedOperations.HasFlag(IxteMex.Api.Licensing.LicensableOperations.PaymentCreating))
			{
				throw new LicenseRestrictionException("Method “AddExternalFiscalizedPaymentItem” isn't licensed.");
			}

			PreCheckArguments(Id, PaymentSum, AdditionalData, Currency, PaymentType, Order, Guest);
		}

		private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency,
			[AutoGenerated] IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
		{
			// Guid.Empty is refused up front, before any stub is resolved or any order touched.
			if (id == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException(nameof(id), id, $"Id of payment item cannot be {nameof(Guid)}.{nameof(Guid.Empty)}.");
			}

			AddExternalFiscalizedPaymentItem.PreCheckArgumentsCore(paymentSum);
		}

		private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] IPaymentItemAdditionalData additionalData, [AutoGenerated] IAdditionalCurrency currency,
			[AutoGenerated] IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, SessionContext context)
		{
			// The id is recorded in UsedPredefinedId before the shared checks, so it stays
			// recorded even if one of those checks then throws.
			context.UsedPredefinedId.Add(id);
			AddExternalFiscalizedPaymentItem.CheckArgumentsCore(paymentType, order, guest, currency);
		}

		/// <summary>
		/// Same resolve, check, apply and record sequence as the generated-id action, with Id
		/// carried through so the item is created under it.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id = Id;
			var paymentSum = PaymentSum;
			var additionalData = AdditionalData;
			var currency = Currency;
			var paymentType = EditSessionWriter.GetPaymentType(PaymentType);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var guest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));

			CheckArguments(id, paymentSum, additionalData, currency, paymentType, order, guest, context);
			var apiEntity = Apply(id, paymentSum, additionalData, currency, paymentType, order, guest, context);
			createdEntities[i] = apiEntity.Entity;
			actionNumbersToCreatedApiEntities[i] = apiEntity;
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// Same stub checks as the generated-id action: the order is checked as new or existing,
		/// and the guest only when it is new.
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
		/// Same format as the generated-id action, with Id printed first.
		/// </summary>
		public override string ToString()
		{
			return $"{GetType().Name}: {nameof(Id)}=\"{Id}\", {nameof(PaymentSum)}=\"{PaymentSum}\", {nameof(AdditionalData)}=\"{AdditionalData}\", {nameof(Currency)}=\"{Currency?.Id}\", {nameof(PaymentType)}=\"{(PaymentType as IEntity)?.Id.ToString() ?? PaymentType?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(Guest)}=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\"";
		}
	}
}
