/*
 * Adds an externally processed payment item with a caller-supplied id to an order, as one action
 * of an edit session. PreCheckArguments and CheckEntityStubs validate the API-side stubs.
 * WriteChanges resolves those stubs into service entities, reusing entities created by earlier
 * actions through createdEntities, then runs CheckArguments and Apply. Apply converts a
 * foreign-currency sum, builds the item through the payment type and hands it to the orders
 * service. The result is stored under the action's index so later actions can refer to it.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Editors;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// Добавить выплату во внешней системе.
	/// </summary>
	[Serializable]
	internal sealed class AddExternalPaymentItemWithPredefinedId : IEditActionBase
	{
		/// <summary>
		/// id
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Сумма выплаты в валюте заказа.
		/// </summary>
		public decimal PaymentSum { get; set; }

		/// <summary>
		/// Необходимо ли отправить операцию на обработку в эквайринг.
		/// </summary>
		public bool IsProcessed { get; set; }

		/// <summary>
		/// Дополнительная информация выплаты.
		/// </summary>
		public IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData AdditionalData { get; set; }

		/// <summary>
		/// Дополнительная валюта выплаты.
		/// </summary>
		public IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency Currency { get; set; }

		/// <summary>
		/// Реквизиты организации, принявшей заказ.
		/// </summary>
		public IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

		public IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType PaymentType { get; set; }

		/// <summary>
		/// Either a stub of an existing order or a new-entity stub created earlier in the same
		/// session; CheckEntityStubs handles the two cases differently.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// Optional: when null, Apply passes a null guest id and the payment is not tied to a
		/// guest.
		/// </summary>
		public IOrderGuestItemStub Guest { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Static core shared by WriteChanges; it expects already resolved service entities and
		/// returns the created item with a way to build its API view.
		/// </summary>
		static internal ActionResult<IPaymentItem> Apply(Guid id, decimal paymentSum, bool isProcessed, IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency currency, IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo, IPaymentType paymentType, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
		{
			// Stays equal to the given sum when no currency is set or no usable rate is found, so
			// the sum is then taken as already being in the order currency.
			var paymentSumInCurrentCurrency = paymentSum;

			CurrencyInfo currencyInfo = null;
			if (currency != null)
			{
				// A missing currency yields the default pair, whose Key is null, which the next
				// check filters out.
				var currentCurrencyRate =
					ServiceFactory.
						Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order).
						FirstOrDefault(x => x.Key.Id == currency.Id);
				// A zero rate is ignored as well, leaving currencyInfo null and the sum
				// unconverted.
				if (currentCurrencyRate.Key != null && currentCurrencyRate.Value != decimal.Zero) {
					// currencyInfo keeps the original foreign-currency sum, while the item's Sum
					// below gets the converted value.
					currencyInfo = new CurrencyInfo(currentCurrencyRate.Key, currentCurrencyRate.Value) { Sum = paymentSum };
					paymentSumInCurrentCurrency = CurrencyHelper.GetSumInCurrentCurrency(currencyInfo.Rate, paymentSum);
				}
			}

			IPaymentItem paymentItem;
			try
			{
				paymentItem = paymentType.CreatePaymentItem(id, additionalData, guest?.Id, context.AuthData, currencyInfo);
			}
			catch (ExternalPaymentTypeConfigurationException exception)
			{
				// Rethrows as the API's configuration exception, carrying the payment type id and
				// the original message.
				throw new PaymentTypeConfigurationException(paymentType.Id, exception.Message);
			}

			// These assignments come after creation, so they override whatever CreatePaymentItem
			// set for these fields.
			paymentItem.IsExternal = true;
			paymentItem.IsProcessedExternally = isProcessed;
			paymentItem.Sum = paymentSumInCurrentCurrency;
			paymentItem.OrganizationDetailsInfo = organizationDetailsInfo.ConvertFromApi();

			// Listeners are notified before the item is attached to the order.
			EditSessionWriter.NotifyBeforePaymentAdded(order, paymentItem);
			ServiceFactory.Instance.Orders.AddExternalPaymentItem(order, paymentItem);

			return ActionResult.FromEntity(paymentItem, p => p.CreateFrom(paymentItem, order));
		}

		/// <summary>
		/// Only stubs of existing entities are locked; a new-entity stub yields no id.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IxteMexApiV9::IxteMex.Api.Data.Common.IEntity)
				yield return Order.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No permission is required; access is limited only by the license check in
			// PreCheckArguments.
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (PaymentType == null)
				throw new ArgumentNullException("AddExternalPaymentItem.PaymentType");
			if (Order == null)
				throw new ArgumentNullException("AddExternalPaymentItem.Order");

			// Платежи доступны только в лицензии POS.
			if ((context.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentCreating) == 0)
				throw new LicenseRestrictionException("Method “AddExternalPaymentItem” isn't licensed.");

			// Runs after the null and license checks, so the id and sum checks never see a missing
			// order or payment type.
			PreCheckArguments(Id, PaymentSum, IsProcessed, AdditionalData, Currency, OrganizationDetailsInfo, PaymentType, Order, Guest);
		}

		void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency currency, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest)
		{
			// The id is predefined by the caller, so the empty Guid is refused outright.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException("id", id, @"Id of payment item cannot be Guid.Empty.");
			AddExternalPaymentItem.PreCheckArgumentsCore(paymentSum);
		}

		void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal paymentSum, [AutoGenerated] bool isProcessed, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency currency, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo, [AutoGenerated] IPaymentType paymentType, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, SessionContext context)
		{
			// Records the id in the session's set of used predefined ids before the checks shared
			// with AddExternalPaymentItem run.
			context.UsedPredefinedId.Add(id);
			AddExternalPaymentItem.CheckArgumentsCore(isProcessed, paymentType, order, guest, currency, context);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var innerId = Id;
			var innerPaymentSum = PaymentSum;
			var innerIsProcessed = IsProcessed;
			var innerAdditionalData = AdditionalData;
			var innerCurrency = Currency;
			var innerOrganizationDetailsInfo = OrganizationDetailsInfo;
			// Each property is copied and resolved first; the order must be resolved before the
			// guest because the guest conversion uses innerOrder.
			var innerPaymentType = EditSessionWriter.GetPaymentType(PaymentType);
			var innerOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var innerGuest = Guest == null ? null : EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, innerOrder));

			CheckArguments(innerId, innerPaymentSum, innerIsProcessed, innerAdditionalData, innerCurrency, innerOrganizationDetailsInfo, innerPaymentType, innerOrder, innerGuest,
				context);

			var result = Apply(innerId, innerPaymentSum, innerIsProcessed, innerAdditionalData, innerCurrency, innerOrganizationDetailsInfo, innerPaymentType, innerOrder, innerGuest, context);

			// Stored under action index i, so later actions that reference this action's result
			// can resolve it.
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;

			// Marks the order as changed in the session cache after the payment is added.
			context.CachedEntities.AddChangedOrder(innerOrder);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new stub is checked against the session number and action index; any other order
			// stub must refer to an existing order entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

			// Only a new guest stub is checked; an existing guest stub passes through unchecked
			// here.
			if (Guest is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			// Stubs are shown by id when they are entities, otherwise by their own ToString, or
			// "null"; the currency is shown by id only.
			return string.Format("{0}: Id=\"{1}\", PaymentSum=\"{2}\", IsProcessed=\"{3}\", AdditionalData=\"{4}\", Currency=\"{5}\", OrganizationDetailsInfo=\"{6}\", PaymentType=\"{7}\", Order=\"{8}\", Guest=\"{9}\"",
				GetType().Name, Id, PaymentSum, IsProcessed, AdditionalData, Currency?.Id, OrganizationDetailsInfo, PaymentType?.Id.ToString() ?? PaymentType?.ToString() ?? "null", (Order as IxteMexApiV9::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null", (Guest as IxteMexApiV9::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null");
		}
	}
}
