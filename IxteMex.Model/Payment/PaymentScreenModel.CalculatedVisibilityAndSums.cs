/*
 * Static calculators that turn the model's payment items, order, totals and split-pay state into
 * the sums, flags and strings the payment screen shows. Each method takes the whole model and
 * reads its properties. Many of those properties share a name with another calculator here, such
 * as PrepaySum, CurrentResultSum, PaymentsWithoutChangeSum, IsChange and TotalRemainingSum. Prepay
 * and ExternalNonProcessed items are left out of most payment sums. When split info is present,
 * several results use the selected guest's totals instead of the order's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.Data;
using Brarovo.Framework.Attributes.Debug;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.Wpf.Services;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BonusSystem;
using IxteMex.Model.Bonus;
using IxteMex.Model.OrdersAndSessions.PaymentsFlow;
using IxteMex.Model.Operations;
using IxteMex.Model.Operations.DataIntegration;
using IxteMex.Model.Operations.OrderPayment;
using IxteMex.Model.Operations.ReturnOrReceiveProductPayments;
using IxteMex.Model.Resources;
using IxteMex.Model.Utils;
using IxteMex.Model.Utils.EventBusSource;
using Brarovo.Framework.Data;

namespace IxteMex.Model.Payment
{
	internal sealed partial class PaymentScreenModel : DisposableModelBase<PaymentScreenModel>, IPaymentScreenModel
	{
		/// <summary>
		/// Picks open-price order entries whose cost sign contradicts their direction: a positive
		/// cost on a purchase item, or a negative cost on a non-purchase item. OfType skips any
		/// item that is not an OrderEntryInfo. Payment stays disabled while the model's
		/// ItemsWithOpenPriceConflict is non-empty.
		/// </summary>
		private static IReadOnlyCollection<IOrderItemInfoBase> GetItemsWithConflict([NotNull] PaymentScreenModel model)
		{
			// && binds tighter than ||, so CanSetOpenPrice must hold together with either one of
			// the two sign cases.
			return model.OrderInfo.Items.OfType<OrderEntryInfo>()
				.Where(i => i.CanSetOpenPrice && (i.Cost > decimal.Zero && i.IsForPurchase || i.Cost < decimal.Zero && !i.IsForPurchase))
				.ToArray();
		}

		private static decimal CalcPrepaySum([NotNull] PaymentScreenModel model)
		{
			return model.PaymentItems.Where(p => p.Kind == PaymentKind.Prepay).Sum(p => p.Sum);
		}

		private static bool CalcIsAverageIncrease([NotNull] PaymentScreenModel model)
		{
			return model.AverageIncreasePercent > decimal.Zero;
		}

		private static bool CalcIsPaymentButtonVisible([NotNull]PaymentScreenModel model)
		{
			// This button and the fiscal-cheque-first button below are exclusive through
			// NeedPrintFiscalChequeBeforePayment, and both hide while split pay is shown.
			return !CalcIsSplitPayButtonVisible(model) && !model.NeedPrintFiscalChequeBeforePayment;
		}

		private static bool CalcIsPrintFiscalChequeBeforePaymentButtonVisible([NotNull]PaymentScreenModel model)
		{
			return !CalcIsSplitPayButtonVisible(model) && model.NeedPrintFiscalChequeBeforePayment;
		}

		private static bool CalcIsSplitPayButtonVisible([NotNull]PaymentScreenModel model)
		{
			// Split pay shows while any sum is entered or prepay falls short. For example, with
			// total 100 and prepay 100 it hides once CurrentResultSum is 0.
			return model.CurrentSplitInfo != null && (model.CurrentResultSum != decimal.Zero || model.TotalSum > model.PrepaySum);
		}

		private static bool CalcIsPaymentEnabled([NotNull] PaymentScreenModel model)
		{
			// The checks run in order, and the first one that applies decides the result.
			if (!model.CanPrintCheque || model.ItemsWithOpenPriceConflict.Any())
			{
				return false;
			}
			if (model.CurrentSplitInfo != null)
			{
				// In split mode the payment completes only when nothing is left entered and prepay
				// covers the whole total.
				return model.CurrentResultSum == decimal.Zero && model.TotalSum <= model.PrepaySum;
			}
			// A negative total is a refund, so payment is allowed only when the usual payment
			// items also add up below zero.
			if (model.TotalSum < decimal.Zero)
			{
				return model.PaymentItems.Where(p => p.Kind == PaymentKind.Payment).Sum(i => i.Sum) < decimal.Zero;
			}
			// Payments that cannot give change must not exceed the total, so with total 100 a card
			// entry of 120 disables payment.
			if (model.TotalSum < model.PaymentsWithoutChangeSum)
			{
				return false;
			}
			if (model.TotalSum == model.CurrentResultSum)
			{
				return true;
			}

			// Overpaying, which leads to change, needs at least one usual payment. Prepay alone
			// exceeding the total does not enable payment.
			return model.TotalSum < model.CurrentResultSum && model.PaymentItems.Any(p => p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed));
		}

		private static bool CalcIsPrintFiscalChequeBeforePaymentEnabled([NotNull]PaymentScreenModel model)
		{
			return model.NeedPrintFiscalChequeBeforePayment && CalcIsPaymentEnabled(model);
		}

		private static bool CalcIsGuestPaymentEnabled([NotNull] PaymentScreenModel model)
		{
			if (!model.CanPrintCheque)
			{
				return false;
			}
			if (model.IsSelectedGuestProcessed)
			{
				return false;
			}
			// CanSplitOrderForSplitPay wins before any sum is checked.
			if (model.CanSplitOrderForSplitPay())
			{
				return true;
			}
			if (model.SelectedGuestTotalSum < model.PaymentsWithoutChangeSum)
			{
				return false;
			}
			// The guest's prepay counts toward cover. With guest total 50 and prepay 20, entering
			// 30 gives 50 ≤ 50, which passes if the guest has a usual payment.
			if (model.SelectedGuestTotalSum <= model.CurrentResultSum + model.SelectedGuestPrepaySum)
			{
				return model.PaymentItems.Where(p => FilterPaymentItemsBySelectedGuest(p, model))
					.Any(p => p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed));
			}

			return false;
		}

		private static bool CalcCanPayAuth([NotNull]PaymentScreenModel model)
		{
			if (!model.CanRepeatCheque && !model.CanPrintCheque)
			{
				return false;
			}
			// A zero total passes however much is entered, once a cheque can be printed or
			// repeated.
			if (model.TotalSum == decimal.Zero)
			{
				return true;
			}
			if(model.PaymentsWithoutChangeSum > model.TotalSum)
			{
				return false;
			}
			return model.TotalSum <= model.CurrentResultSum;
		}

		private static decimal CalcCashlessSum([NotNull] PaymentScreenModel model)
		{
			// Unlike the change sums below, the cash and cashless sums are not narrowed to the
			// selected guest.
			return model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed)&& !p.Type.IsCash()).Sum(p => p.Sum);
		}

		private static decimal CalcCashSum([NotNull] PaymentScreenModel model)
		{
			return model.PaymentItems.Where(p => p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed) && p.Type.IsCash()).Sum(p => p.Sum);
		}

		private static decimal CalcPaymentsWithChangeSum([NotNull] PaymentScreenModel model)
		{
			// Together with CalcPaymentsWithoutChangeSum, this splits the guest's usual payments
			// into two parts. The first holds items that can show change or allow a card donation
			// for the order, and the second holds the rest.
			return model.PaymentItems
				.Where(p => FilterPaymentItemsBySelectedGuest(p, model))
				.Where(
					p =>
						p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed)
						&& (p.Item.CanDisplayChange() || p.Item.Type.IsDonationByCardAvailableFor(model.Order)))
				.Sum(p => p.Sum);
		}

		private static decimal CalcPaymentsWithoutChangeSum([NotNull] PaymentScreenModel model)
		{
			return model.PaymentItems
				.Where(p => FilterPaymentItemsBySelectedGuest(p, model))
				.Where(
					p =>
						p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed)
						&& !p.Item.CanDisplayChange()
						&& !p.Item.Type.IsDonationByCardAvailableFor(model.Order))
				.Sum(p => p.Sum);
		}

		private static bool CalcHasPayments([NotNull] PaymentScreenModel model)
		{
			return model.PaymentItems.Any(p => p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed));
		}

		/// <summary>
		/// Without split info, or with a single split item, every item except ExternalNonProcessed
		/// counts, prepay included. With several guests, only the selected guest's usual payments
		/// count. That guest's prepay is then added back separately in the remaining and change
		/// sums.
		/// </summary>
		private static decimal CalcCurrentResultSum([NotNull] PaymentScreenModel model)
		{
			Func<IPaymentItemModel, bool> filter;
			if (model.CurrentSplitInfo == null || model.CurrentSplitInfo.Items.Count == 1)
			{
				filter = p => p.Kind != PaymentKind.ExternalNonProcessed;
			}
			else
			{
				filter = p => p.Item.GuestId == model.CurrentSplitInfo.SelectedItem.Guest.Id
				              && p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed);
			}
			return model.PaymentItems
				.Where(filter)
				.Sum(p => p.Sum);
		}

		private static decimal CalcRemainingSum([NotNull] PaymentScreenModel model)
		{
			// A positive result means money is still due; a negative one means overpayment. For
			// example, total 100 with 70 entered leaves 30.
			return model.CurrentSplitInfo == null ?
				model.TotalSum - model.CurrentResultSum :
				model.SelectedGuestTotalSum - (model.CurrentResultSum + model.SelectedGuestPrepaySum);
		}

		private static decimal CalcChangeSum([NotNull] PaymentScreenModel model)
		{
			// Change is everything tendered, prepay included, minus the total. For example, 120
			// that can give change plus 0 prepay plus 0 that cannot, against total 100, gives 20.
			return model.CurrentSplitInfo == null ?
				model.PaymentsWithChangeSum + model.PrepaySum + model.PaymentsWithoutChangeSum - model.TotalSum :
				model.PaymentsWithChangeSum + model.SelectedGuestPrepaySum + model.PaymentsWithoutChangeSum - model.SelectedGuestTotalSum;
		}

		private static decimal CalcCardSum([NotNull] PaymentScreenModel model)
		{
			// Card sums keep Prepay-kind items and drop only ExternalNonProcessed ones.
			return model.PaymentItems
				.Where(p => p.Kind != PaymentKind.ExternalNonProcessed && p.Type.IsCard())
				.Sum(pi => pi.Sum);
		}

		private static decimal CalcCardSumWithoutDonations([NotNull] PaymentScreenModel model)
		{
			return model.PaymentItems
				.Where(
					p =>
						p.Kind != PaymentKind.ExternalNonProcessed
						&& p.Type.IsCard()
						&& !p.Type.IsDonationByCardAvailableFor(model.Order))
				.Sum(pi => pi.Sum);
		}

		private static bool CalcCardPaymentsValid([NotNull] PaymentScreenModel model)
		{
			// A negative total is always valid. Otherwise, card payments not eligible for donation
			// plus non-card donations must fit the total. For example, card 90 plus a cash
			// donation 20 against total 100 gives 110, which is invalid.
			if (model.TotalSum < decimal.Zero)
			{
				return true;
			}
			var donationSum = model.PaymentItems
				.Where(p => p.Kind == PaymentKind.Donation && !p.Type.IsCard())
				.Sum(pi => pi.Sum);
			return model.TotalSum >= model.CardSumWithoutDonations + donationSum;
		}

		private static PaymentTypeAndCurrency CalcCurrentPaymentTypeAndCurrency([NotNull] PaymentScreenModel model)
		{
			// With no current item, Create receives null for both type and currency.
			return PaymentTypeAndCurrency.Create(model.CurrentPaymentItem?.Type, model.CurrentPaymentItem?.Item.CurrencyInfo?.Currency);
		}

		private static bool CalcIsNumpadEnabled([NotNull] PaymentScreenModel model)
		{
			// The numpad types the sum of the current item, a usual payment (the only kind the screen makes current).
			return model.CurrentPaymentItem != null
			       && model.CurrentPaymentItem.Kind.In(PaymentKind.Payment, PaymentKind.Cash, PaymentKind.Card, PaymentKind.WriteOff);
		}

		private static bool CalcIsExactSumButtonEnabled([NotNull] PaymentScreenModel model)
		{
			return model.IsNumpadEnabled;
		}

		private static decimal CalcTotalRemainingSum([NotNull] PaymentScreenModel model)
		{
			// Other orders' sum is added to what remains and subtracted from the change. IsChange
			// turns true once this combined remainder drops below zero.
			return model.RemainingSum + model.OtherOrdersSum;
		}

		private static bool CalcIsChange([NotNull] PaymentScreenModel model)
		{
			return model.TotalRemainingSum < decimal.Zero;
		}

		private static decimal CalcTotalChangeSum([NotNull] PaymentScreenModel model)
		{
			return model.ChangeSum - model.OtherOrdersSum;
		}

		private static string CalcPayInSum([NotNull] PaymentScreenModel model)
		{
			if (model.IsChange)
			{
				return model.TotalChangeSum.MoneyToString();
			}

			var sum = model.TotalRemainingSum;
			// Both null-conditional operators fall back to the base currency, the only case that
			// skips the rate lookup.
			var currency = model.CurrentPaymentItem?.Item.CurrencyInfo?.Currency;
			if (currency == null)
			{
				return sum.MoneyToString();
			}

			var currencyEntityType = currency.ConvertTo();
			// The rates indexer needs an entry for the current item's currency. The remaining sum
			// is converted with that rate and formatted in that currency.
			return CurrencyHelper.GetSumInAdditionalCurrency(currencyEntityType, model.CurrencyRates[currency], sum).MoneyToString(currencyEntityType);
		}

		private static string CalcPayInAdditionalCurrenciesSums([NotNull] PaymentScreenModel model)
		{
			if (!model.IsChange)
			{
				return null;
			}

			// Each qualifying item adds its own entry, so two items in the same currency produce
			// two equal strings. All of them convert the same TotalChangeSum.
			var sums = model.PaymentItems
				.Where(p => FilterPaymentItemsBySelectedGuest(p, model) && p.Kind.NotIn(PaymentKind.Prepay, PaymentKind.ExternalNonProcessed) && p.Item.CurrencyInfo != null)
				.Select(p =>
					{
						var currencyEntityType = p.Item.CurrencyInfo.Currency.ConvertTo();
						return CurrencyHelper.GetSumInAdditionalCurrency(currencyEntityType, model.CurrencyRates[p.Item.CurrencyInfo.Currency], model.TotalChangeSum)
							.MoneyToString(currencyEntityType);
					})
				.ToList();

			// An empty list gives null rather than "()". Otherwise the result reads like "(a, b)".
			return !sums.Any()
				? null
				: $"({string.Join(", ", sums)})";
		}
	}
}
