/*
 * Decides whether a payment type may be added to the order on the payment screen, creates and
 * initializes the matching payment item, applies a discount linked to the payment type, and
 * handles a failed unprocessing of order items. CanSetPaymentType runs a chain of checks and
 * returns false at the first one that refuses. Some of these checks ask the user and, on consent,
 * remove conflicting payment items, then call ModelUpdate so that later checks read the refreshed
 * model. TryInitPaymentItem creates the item through the order services and initializes it while
 * card processing and external payment screen editing are suspended. The item is added to the
 * order builder only after initialization succeeds.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using LockInfo = Brarovo.CashServer.Services.Data.LockInfo;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;

namespace IxteMex.Controllers
{
	internal sealed partial class PaymentScreenController :
		ControllerWithLocks,
		IPaymentScreenController,
		IDisposable
	{
		/// <summary>
		/// Returns true when paymentType may be added to the order. The checks run in a fixed
		/// order, and some of them remove existing payment items before the method reaches its
		/// result.
		/// </summary>
		private bool CanSetPaymentType(
			IPaymentType paymentType,
			IAdditionalCurrency additionalCurrency,
			LockInfo.ILockedObjectsToken token)
		{
			if (!CheckNotFinishedPaymentTransactions(paymentType))
				return false;

			var isEInvoiceOrderParam = model.Order.VatInvoiceParameters?.IsEInvoice;
			var isEInvoiceParam = model.Order.DetailedVatInvoiceParameters?
				.Values.Any(x => x.IsEInvoice) ?? false;
			// A type that prints no cheque is refused when the order's VAT invoice parameters or
			// any detailed VAT invoice entry is marked as an e-invoice. Comparing with true treats
			// missing order parameters as not an e-invoice.
			if (!paymentType.PrintCheque && (isEInvoiceOrderParam == true || isEInvoiceParam))
			{
				ViewManager.MessageBox.ShowError(string.Format(PaymentPageLocalResources.UnableToAddPaymentToOrderWithEInvice, paymentType.Name));
				return false;
			}

			// Refused for a delivery order whose delivery has no customer id when the type matches
			// IsBraratroCard51.
			if (model.Order is IDeliveryOrder deliveryOrder
				&& !deliveryOrder.Delivery.CustomerId.HasValue
				&& paymentType.IsBraratroCard51())
			{
				ViewManager.MessageBox.ShowWarning(PaymentPageLocalResources.UnableToAddBraratroCardPaymentTypeForAnonymousGuest);
				return false;
			}

			// Holds positive items that are neither discounts nor donations. It is taken before
			// any removal below, and the fiscal checks near the end reuse it.
			var writeOffPaymentItems = model
				.PaymentItems
				.Where(p => !p.Type.IsDiscount()
							&& p.Kind != PaymentKind.Donation
							&& p.Sum > decimal.Zero)
				.ToArray();

			// Collects the conflicting items: positive, not prepay, of a different type, and
			// either this item or the new type is not combinable. Two combinable types never
			// conflict.
			var paymentItems =
				writeOffPaymentItems
					.Where(item => item.Kind.NotIn(PaymentKind.Prepay, PaymentKind.Donation)
									&& item.Type != paymentType
									&& item.Sum > decimal.Zero
									&& (!item.Type.Combinable || !paymentType.Combinable))
					.ToList();

			// An order may hold at most one categorised-payment-as-discount item.
			if (paymentType.IsCategorisedPaymentAsDiscount() && model.PaymentItems.Any(item => item.Type.IsCategorisedPaymentAsDiscount()))
			{
				ViewManager.MessageBox.ShowError(DiscountCardLocalResources.OnlyOneCategorisedPaymentAsDiscountCanBeInOrder);
				return false;
			}

			if (paymentItems.Any())
			{
				// A conflict can't be resolved while any positive item is of kind Payment, Cash,
				// Card or WriteOff. Only otherwise is the user offered removal.
				if (writeOffPaymentItems.Any(p => p.Kind.In(PaymentKind.Payment, PaymentKind.Cash, PaymentKind.Card, PaymentKind.WriteOff)))
				{
					ViewManager.MessageBox.ShowError(string.Format(PaymentPageLocalResources.UnableToAddPaymentToOrderWithAutomaticPayments, paymentType.Name));
					return false;
				}

				// The wording depends on which side is not combinable.
				var question = paymentType.Combinable
					? PaymentPageLocalResources.UnableToAddPaymentTypeToNotCombinableType
					: PaymentPageLocalResources.UnableToAddNotCombinablePaymentType;

				if (!ViewManager.MessageBox.ShowYesNo(question, CommonUILocalResources.Warning))
					return false;

				// Stops at the first item that TryDeletePaymentAsExternal rejects, and items
				// removed before it stay removed.
				foreach (var item in paymentItems)
				{
					if (!TryDeletePaymentAsExternal(item.Item))
						return false;

					paymentOperationsController.RemovePaymentItemAsync(
						model, item.Item, token);
				}

				// Refreshes the model so the checks below see the remaining items.
				ModelUpdate();
			}

			// Types in the WRITEOFF group can't join an order that holds a prepay item.
			if (model.PaymentItems.Any(p => p.Kind == PaymentKind.Prepay) &&
				paymentType.PaymentGroup == PaymentGroup.WRITEOFF)
			{
				ViewManager.MessageBox.ShowError(string.Format(PrepayLocalResources.UnableToAddPaymentToOrderWithPrepay, paymentType.Name));
				return false;
			}

			if (model.PaymentItems.Any(p => p.Kind == PaymentKind.Donation) &&
				paymentType.PaymentGroup == PaymentGroup.WRITEOFF)
			{
				ViewManager.MessageBox.ShowError(string.Format(PrepayLocalResources.UnableToAddPaymentToOrderWithDonation, paymentType.Name));
				return false;
			}

			// SingleOrDefault throws InvalidOperationException when more than one item matches.
			var preliminaryPaymentItem = model
				.PaymentItems
				.SingleOrDefault(p => p.Kind == PaymentKind.Preliminary
									  && !p.Type.IsMultipleItemsSupported()
									  && p.Item.IsSameTypeAndCurrency(paymentType, additionalCurrency));

			if (preliminaryPaymentItem != null)
			{
				if (ZeroRemainingSumWithChange())
					return false;

				var preliminaryItemWarning =
					string.Format(
						PaymentPageLocalResources.PreliminaryItemWarningFormat,
						paymentType.GetNameWithCurrency(additionalCurrency),
						CurrencyHelper.MoneyToString(preliminaryPaymentItem.Sum));

				if (!ShowManagePreliminaryPaymentWarning(preliminaryItemWarning, preliminaryPaymentItem, true, token))
					return false;
			}

			var externalPaymentItem = model
				.PaymentItems
				.SingleOrDefault(p => p.Kind.In(PaymentKind.External, PaymentKind.ExternalTerminal)
									  && !p.Type.IsMultipleItemsSupported()
									  && p.Item.IsSameTypeAndCurrency(paymentType, additionalCurrency));

			// An existing external item of the same type and currency is replaced after the user
			// confirms: it is deleted, removed from the model, and the model is refreshed.
			if (externalPaymentItem != null)
			{
				if (ZeroRemainingSumWithChange())
					return false;

				var externalItemWarning = string.Format(PaymentPageLocalResources.ExternalItemWarningFormat,
					paymentType.GetNameWithCurrency(additionalCurrency),
					CurrencyHelper.MoneyToString(externalPaymentItem.Sum));

				if (!ViewManager.MessageBox.ShowYesNo(externalItemWarning, CommonUILocalResources.Warning))
					return false;

				if (!TryDeletePaymentAsExternal(externalPaymentItem.Item))
					return false;

				paymentOperationsController.RemovePaymentItemAsync(model, externalPaymentItem.Item, LockedObjectsToken);
				ModelUpdate();
			}

			// Negating the sums makes a negative total of these kinds positive. For example, items
			// summing to -100 give 100, and with TotalSum 0 the type is refused without a message.
			if (model.PaymentItems.Where(p => p.Kind.In(PaymentKind.Payment, PaymentKind.Cash, PaymentKind.Card, PaymentKind.WriteOff)).Sum(i => -i.Sum) > decimal.Zero &&
				model.TotalSum <= decimal.Zero)
			{
				return false;
			}

			// The fiscal combination checks run only when items already exist and the order's cash
			// register reports IsOfdVersionHigher10.
			if (model.PaymentItems.Any() && model.GetCashRegisterFor(model.OrderBuilder.Id).IsOfdVersionHigher10)
			{
				if (!model.PaymentItems.Select(pi => pi.Item).ToArray().IsFiscallyCombinableWithPrepay(paymentType))
				{
					MessageBox.ShowWarning(PaymentPageLocalResources.WrongPaymentTypeCombination);
					return false;
				}

				// Discount types skip the cheque-printing consistency checks below.
				if (paymentType.IsDiscount())
				{
					return true;
				}

				//Нельзя добавлять виртуальный платеж ОФД к оплатам без печати чеков
				if (paymentType.PrintCheque)
				{
					if (writeOffPaymentItems.Any(pi => !pi.Type.PrintCheque))
					{
						var warningPaymentItms = writeOffPaymentItems
							.Where(pi => !pi.Type.PrintCheque)
							.Select(i => i.Item)
							.ToArray();

						if (!MessageBox.ShowYesNo(string.Format(PaymentPageLocalResources.UnableToAddFiscalPaymentToNonFiscal,
							warningPaymentItms.GetString()), CommonUILocalResources.Warning))
						{
							return false;
						}

						foreach (var pi in warningPaymentItms)
						{
							if (!TryDeletePaymentAsExternal(pi))
								return false;

							paymentOperationsController.RemovePaymentItemSync(model, pi, LockedObjectsToken);
						}

						ModelUpdate();
					}
				}

				// This mirrors the previous block: a type without cheque printing forces the
				// removal of items that print cheques, after the user confirms.
				if (!paymentType.PrintCheque)
				{
					if (writeOffPaymentItems.Any(pi => pi.Type.PrintCheque))
					{
						var warningPaymentItms = writeOffPaymentItems
							.Where(pi => pi.Type.PrintCheque)
							.Select(i => i.Item)
							.ToArray();

						if (!MessageBox.ShowYesNo(string.Format(PaymentPageLocalResources.UnableToAddNonFiscalPaymentToFiscal,
							warningPaymentItms.GetString()), CommonUILocalResources.Warning))
						{
							return false;
						}

						foreach (var pi in warningPaymentItms)
						{
							if (!TryDeletePaymentAsExternal(pi))
								return false;

							paymentOperationsController.RemovePaymentItemSync(model, pi, LockedObjectsToken);
						}

						ModelUpdate();
					}
				}
			}

			return true;
		}

		/// <summary>
		/// On success, the item has been created, initialized and added to orderBuilder. On a
		/// configuration error, paymentItem stays null.
		/// </summary>
		private bool TryInitPaymentItem(
			IBaseOrderBuilder orderBuilder,
			IPaymentType paymentType,
			IAdditionalCurrency additionalCurrency,
			Guid? guestId,
			out IPaymentItem paymentItem)
		{
			paymentItem = null;
			try
			{
				// A cash type with an additional currency is created with that currency and its
				// rate from model.CurrencyRates. Every other case uses the plain overload.
				paymentItem = paymentType is ICashPaymentType cashPaymentType && additionalCurrency != null
					? Controller.Services.Orders.CreatePaymentItem(
						cashPaymentType,
						new CurrencyInfo(additionalCurrency, model.CurrencyRates[additionalCurrency]),
						guestId)
					: Controller.Services.Orders.CreatePaymentItem(paymentType, guestId);
			}
			catch (ExternalPaymentTypeConfigurationException ex)
			{
				// An empty message sends nothing, but the method still fails.
				if (!string.IsNullOrEmpty(ex.Message))
					Controller.Services.UserInteraction.SendErrorMessage(ex.Message);
				return false;
			}

			// Both scopes are disposed on every return path inside this block.
			using (WithoutCardProcessing())
			using (SuspendExternalPaymentScreenEdit())
			{
				Log.Info($"Initing payment item: {paymentItem}");
				var paymentInitializationController = Controller.Controllers.GetPaymentInitialization();
				if (!PerformInitPaymentItem(orderBuilder, paymentItem, paymentInitializationController))
					return false;
				// Items that need no further initialization are added immediately and the order
				// prices are left as they are.
				if (!(paymentItem is IInitializablePaymentItem initializablePaymentItem))
				{
					Controller.Services.Payment.AddPaymentItem(orderBuilder, paymentItem);
					return true;
				}
				// Initializable items go through interactive, non-forced processing first. Prices
				// are invalidated only after such an item is added.
				if (!paymentInitializationController.ProcessInitializablePayment(
					paymentItem, orderBuilder, PaymentCreationPath.PaymentPage, force: false, interactive: true))
					return false;
				Controller.Services.Payment.AddPaymentItem(orderBuilder, paymentItem);
				model.InvalidateOrderPrices();
				return true;
			}
		}

		/// <summary>
		/// The type's discount is added automatically only when it is active, applies to the
		/// order's restaurant section and service type, and the order is still NEW.
		/// </summary>
		private void SetPaymentTypeDiscount(IBaseOrderBuilder orderBuilder, IPaymentType type)
		{
			if (type?.Discount != null &&
				type.Discount.IsActive() &&
				type.Discount.CanApplyFor(model.Order.RestaurantSection) &&
				type.Discount.CanApplyFor(model.Order.GetOrderServiceType()) &&
				model.Order.Status == OrderStatus.NEW)
			{
				try
				{
					var item = type.Discount.CreateDiscountItem(DiscountSource.Auto, null);
					Controller.Services.Discounts.AddOrderDiscountItemIfNotExists(orderBuilder, item);
					model.InvalidateAppliedDiscounts();
				}
				catch (BrarovoException ex)
				{
					ViewManager.MessageBox.ShowError(ex.Message);
				}
			}
		}

		private static bool NeedProcessToRemove(ServiceOrderItemState status)
		{
			return status == ServiceOrderItemState.Processed || status == ServiceOrderItemState.Processed;
		}

		/// <summary>
		/// Returns false when the user declines to leave. Otherwise it tries to cancel the bill for
		/// an order in BILL status and shows any error. It then marks the order as closing and
		/// returns true even if the cancellation failed.
		/// </summary>
		private bool UnprocessingFailedHandler(Exception e, IUser currentUser)
		{
			if (!ViewManager.MessageBox.ShowYesNo(e.Message + ". " + CashPageLocalResources.ExitFromCashPage, CommonLocalResources.Error))
				return false;
			if (model.Order.Status == OrderStatus.BILL)
			{
				try
				{
					Controller.Services.Orders.CancelBill(model.OrderBuilder, currentUser, false, LockedObjectsToken);
					ModelUpdate();
				}
				catch (Exception exception)
				{
					ViewManager.MessageBox.ShowError(exception.Message);
				}
			}
			orderClosing = true;
			return true;
		}
	}
}
