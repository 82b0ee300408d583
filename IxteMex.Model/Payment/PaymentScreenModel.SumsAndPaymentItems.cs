/*
 * Keeps a payment screen's sums and payment item models in step with the order being paid.
 * SetCurrentSum passes the entered value through the payment type's CheckSum and stores it in the
 * default and, where set, the additional currency. It then runs UpdateInternal and puts the old
 * sum back if the change limit or card validity fails. UpdateInternal rebuilds discounts, fiscal
 * flags, order info, totals and split info, then syncs item models from OrderBuilder. Cached
 * discounts, prices and taxes are cleared by the Invalidate methods and rebuilt on the next
 * update.
 */
using System.Collections.Generic;
using System.Linq;


using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using OrderInfo = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.OrderInfo;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.Helpers;


namespace IxteMex.Model.Payment
{
	internal sealed partial class PaymentScreenModel : DisposableModelBase<PaymentScreenModel>, IPaymentScreenModel
	{

		/// <summary>
		/// True when any item has no guest id, or a guest id missing from OrderBuilder.Guests,
		/// unless IsAuthorizedBraratroCard51Payment holds for that item.
		/// </summary>
		private bool HasPaymentsWithNullOrInvalidGuests() =>
			PaymentItems.Any(i => (!i.Item.GuestId.HasValue || 
																	 !OrderBuilder.Guests.Select(guest => guest.Id).Contains(i.Item.GuestId.Value))
															&& !i.Item.IsAuthorizedBraratroCard51Payment());

		/// <summary>
		/// Existing items must be all guest-less or all guest-bound, each deletable without
		/// processing; a mix of the two disables splitting, and no items at all is allowed.
		/// </summary>
		private bool IsPaymentSplitModesEnabled() =>
			IsPaymentSplitAllowedByLicense &&
			!IsMultipleOrdersPayment &&
			!IsDeliveryOrder &&
			!IsFastFoodOrder &&
			OrderInfo.Items.OfType<OrderGuestInfo>().Any() &&
			!(from e in OrderInfo.Items.OfType<OrderEntryInfo>()
			  where e.IsForPurchase
			  select e).Any() &&
			PaymentItems.All(i => i.Kind != PaymentKind.Automatic) &&
			(PaymentItems.IsEmpty() ||
			 PaymentItems.All(i => !i.Item.GuestId.HasValue && i.CanDeleteWithoutProcessing()) ||
			 PaymentItems.All(i => i.Item.GuestId.HasValue && i.CanDeleteWithoutProcessing()));

		public bool SetCurrentSum(decimal value)
		{
			// Null makes a currency item's default-currency sum come from the rate rather than
			// from a given exact value.
			return SetCurrentSum(value, null);
		}

		public bool SetExactSum(bool forAllOrders)
		{
			(decimal sum, decimal exactSumInDefaultCurrency) = GetExactSum(forAllOrders);
			// A negative exact sum is refused before the current item is touched.
			return sum >= 0 && SetCurrentSum(sum, exactSumInDefaultCurrency);
		}

		/// <summary>
		/// Returns false with nothing changed when there is no current item, or when it is
		/// processed or preliminary.
		/// </summary>
		private bool SetCurrentSum(decimal value, decimal? exactSumInDefaultCurrency)
		{
			if (CurrentPaymentItem == null)
			{
				Log.ErrorFormat("Payment type must be set before setting a sum.");
				return false;
			}
			if (CurrentPaymentItem.Item.Status == PaymentItemStatus.Processed)
			{
				return false;
			}
			if (CurrentPaymentItem.Kind == PaymentKind.Preliminary)
			{
				return false;
			}

			// Taken in the same unit SetCurrentItemSum writes: the additional-currency sum when
			// CurrencyInfo exists, otherwise the model's Sum.
			decimal previousSum = CurrentPaymentItem.Item.CurrencyInfo?.Sum ?? CurrentPaymentItem.Sum;
			SetCurrentItemSum(value, exactSumInDefaultCurrency);
			// The checks read totals that UpdateInternal has just recomputed with the new sum in
			// place.
			if (ChangeSum <= PaymentsWithChangeSum && CardPaymentsValid)
			{
				return true;
			}
			// Rollback passes null, so a currency item's default sum is reconverted from the rate,
			// and UpdateInternal runs a second time.
			SetCurrentItemSum(previousSum, null);
			return false;
		}

		private (decimal Sum, decimal ExactSumInDefaultCurrency) GetExactSum(bool forAllOrders)
		{
			// Callers must pick a payment item first; SetExactSum does not check this itself.
			if (CurrentPaymentItem == null)
				throw new System.InvalidOperationException();

			var totalSum = TotalSum;
			var excludedSum = CurrentResultSum;
			var excludedPrepaySum = PrepaySum;

			// In per-guest split modes the total is the selected guest's total, and that guest's
			// prepay is excluded as well.
			if (PaymentSplitMode.In(PaymentSplitMode.SplitByPrice, PaymentSplitMode.SplitByDish))
			{
				totalSum = SelectedGuestTotalSum;
				excludedSum += SelectedGuestPrepaySum;
				excludedPrepaySum = SelectedGuestPrepaySum;
			}

			// Example: TotalSum 100, CurrentResultSum 70, CurrentSum 20, no other orders gives 100
			// - 70 + 20 = 50.
			var exactSum =
				totalSum -
				excludedSum +
				CurrentSum +
				(forAllOrders ? OtherOrdersSum : 0);

			// Works from PaymentsWithoutChangeSum and prepay instead of CurrentResultSum; the
			// payment type picks between the two sums in GetSpecialExactSum.
			var exactSumForAdditionalCurrencyStrict =
				totalSum -
				PaymentsWithoutChangeSum -
				excludedPrepaySum +
				CurrentSum;

			var currentPayment = CurrentPaymentItem.Item;
			exactSum = currentPayment.Type.GetSpecialExactSum(
				exactSum,
				exactSumForAdditionalCurrencyStrict,
				currentPayment,
				Order,
				AppliedDiscounts,
				OrderPrices,
				OrderTaxes);

			// The default-currency value is kept before conversion, so SetCurrentItemSum can store
			// it directly instead of converting the converted value back.
			var exactSumInDefaultCurrency = exactSum;
			var additionalCurrency = currentPayment.CurrencyInfo?.Currency;
			if (additionalCurrency != null)
			{
				exactSum = CurrencyHelper.GetSumInAdditionalCurrency(
					additionalCurrency.ConvertTo(),
					CurrencyRates[additionalCurrency],
					exactSum);
			}

			return (exactSum, exactSumInDefaultCurrency);
		}

		private void SetCurrentItemSum(decimal value, decimal? exactSumInDefaultCurrency)
		{
			// The payment type may adjust the value before it is stored. The caller must make sure
			// CurrentPaymentItem is not null.
			value = CurrentPaymentItem.Type.CheckSum(value, CurrentPaymentItem.Item, OrderBuilder, AppliedDiscounts, OrderPrices, OrderTaxes);
			if (CurrentPaymentItem.Item.CurrencyInfo?.Currency == null)
			{
				CurrentPaymentItem.Item.Sum = value;
			}
			else
			{
				CurrentPaymentItem.Item.CurrencyInfo.Sum = value;
				// A given exact default-currency sum wins; otherwise the value is converted at the
				// current rate.
				CurrentPaymentItem.Item.Sum = exactSumInDefaultCurrency ?? CurrencyHelper.GetSumInCurrentCurrency(CurrencyRates[CurrentPaymentItem.Item.CurrencyInfo?.Currency], value);
			}

			CurrentPaymentItem.UpdateSums();

			decimal currentItemSum = CurrentPaymentItem.Item.CurrencyInfo?.Sum ?? CurrentPaymentItem.Item.Sum;
			// The numpad is only written when it differs, so it is not pushed a value it already
			// shows.
			if (SumNumpadState.DecimalValue != currentItemSum)
			{
				SumNumpadState.SetValue(currentItemSum);
			}
			// Totals such as ChangeSum must reflect the new sum before SetCurrentSum checks them.
			UpdateInternal();
		}

		/// <summary>
		/// Returns the first reusable item of the same type and currency, or null. Preliminary,
		/// automatic and donation items are skipped, as are types that support multiple items.
		/// </summary>
		public IPaymentItemModel GetPaymentItemFiltered(IPaymentType paymentType, IAdditionalCurrency currency)
		{
			if (paymentType == null)
				throw new System.ArgumentNullException(nameof(paymentType));

			return PaymentItems.FirstOrDefault(p =>
				p.Kind.NotIn(PaymentKind.Preliminary, PaymentKind.Automatic, PaymentKind.Donation)
				&& !p.Type.IsMultipleItemsSupported()
				&& p.Item.IsSameTypeAndCurrency(paymentType, currency));
		}

		public void InvalidateAppliedDiscounts()
		{
			// Null makes UpdateRoundDiscounts apply automatic discounts from scratch on the next
			// update.
			appliedDiscounts = null;
		}

		public void InvalidateOrderPrices()
		{
			orderPrices = null;
			orderTaxes = null;
			// Applied discounts are computed from prices, so they are cleared too.
			InvalidateAppliedDiscounts();
		}

		public OrderSplitInfo GetOrderSplitInfoFor(System.Guid orderId) => ordersPaymentInfo.GetOrderSplitInfoFor(orderId);

		public ICashRegister GetCashRegisterFor(System.Guid orderId) => GetOrderSplitInfoFor(orderId).CashRegister;

		public TaxationSystem GetTaxationSystemFor(System.Guid orderId) => GetOrderSplitInfoFor(orderId).TaxationSystem;

		public void Save(ILockedObjectsToken token)
		{
			DelayedSaver.AddChanges(OrderBuilder, token);
		}

		public void Update(bool needResetSplitInfo = false)
		{
			// UpdateInternal runs while Tracker is set to skip tracking this model.
			using (Tracker.WithoutTrackingOf(this))
			{
				UpdateInternal(needResetSplitInfo);
			}
		}

		public void Update(IBaseOrderEntity order, bool needResetSplitInfo = false)
		{
			if (order == null)
				throw new System.ArgumentNullException(nameof(order));
			// Only the order already held by OrderBuilder may be merged in; another id throws.
			if (order.Id != OrderBuilder.Id)
				throw new System.InvalidOperationException();

			OrderBuilder.Update(order);
			Update(needResetSplitInfo);
		}

		public void SetCurrentSplitInfo(PaymentSplitMode mode)
		{
			// Each split model is created once, registered for disposal, and reused when its mode
			// is chosen again.
			OrderBuilder.PaymentSplitMode = mode;
			switch (mode)
			{
			case PaymentSplitMode.WholeOrder:
				CurrentSplitInfo = null;
				break;
			case PaymentSplitMode.SplitByDish:
				CurrentSplitInfo = splitByDishModel ?? (splitByDishModel = AddDisposable(new SplitPaymentsBetweenGuestsByDishModel(this)));
				break;
			case PaymentSplitMode.SplitByPrice:
				CurrentSplitInfo = splitByPriceModel ?? (splitByPriceModel = AddDisposable(new SplitPaymentsBetweenGuestsByPriceModel(this)));
				break;
			default:
				throw new UnsupportedEnumValueException<PaymentSplitMode>(mode);
			}
		}

		private void AddPaymentItemModel(IPaymentItemModel model)
		{
			paymentItems.Add(model);
			// A payment type carrying a discount changes the applied discounts, so the cache is
			// cleared.
			if (model.Item.Type.Discount != null)
			{
				InvalidateAppliedDiscounts();
			}
		}

		private void RemovePaymentItemModel(IPaymentItemModel model)
		{
			paymentItems.Remove(model);
			if (model.Item.Type.Discount != null)
			{
				InvalidateAppliedDiscounts();
			}
		}

		public void UpdatePaymentItems()
		{
			using (paymentItems.InTransaction())
			{
				// Removed payments are left out, so their models are dropped below.
				var orderPaymentItems = OrderBuilder
					.Payments
					.Concat(OrderBuilder.Donations)
					.Where(p => p.Status != PaymentItemStatus.Removed)
					.ToList();

				// ToDictionary throws if two payments share an id.
				var orderPaymentItemsDictionary = orderPaymentItems.ToDictionary(p => p.Id);
				var rebuildNeeded = false;

				// ToList snapshots the stale models before removal, so paymentItems is not changed
				// while it is being enumerated.
				foreach (var removedPaymentItem in paymentItems.Where(p => !orderPaymentItemsDictionary.ContainsKey(p.Item.Id)).ToList())
				{
					RemovePaymentItemModel(removedPaymentItem);
					rebuildNeeded = true;
				}

				foreach (var item in orderPaymentItems)
				{
					// SingleOrDefault throws if two models hold the same payment id.
					var paymentItem = paymentItems.SingleOrDefault(p => p.Item.Id == item.Id);
					if (paymentItem != null)
					{
						paymentItem.Update();
					}
					else
					{
						AddPaymentItemModel(ModelFactoryBase.Instance.GetPaymentItem(item));
						rebuildNeeded = true;
					}
				}

				// If the current item was removed, the first cash item becomes current, or null
				// when there is none.
				if (!paymentItems.Contains(CurrentPaymentItem))
				{
					CurrentPaymentItem = paymentItems.FirstOrDefault(p => p.Kind == PaymentKind.Cash);
				}

				// Bonus items are rebuilt only when payment items were added or removed, or when
				// the set of bonus item types differs by count or membership.
				if ((!rebuildNeeded) && OrderBuilder.BonusItems.Count == bonusTypes.Count && OrderBuilder.BonusItems.Select(p => p.GetType()).All(bonusTypes.Contains))
				{
					return;
				}
				bonusTypes.Set(OrderBuilder.BonusItems.Select(p => p.GetType()));
				using (bonusItems.InTransaction())
				{
					bonusItems.Set(OrderBuilder.BonusItems.Select(ModelFactoryBase.Instance.GetBonusItem));
				}
			}
		}

		/// <summary>
		/// Order matters: round discounts come before DiscountsSum, order info and sums come before
		/// UpdatePaymentSum, and items are synced before IsPrepayVisible and IsPaymentSplitEnabled
		/// read PaymentItems.
		/// </summary>
		private void UpdateInternal(bool needResetSplitInfo = false)
		{
			UpdateRoundDiscounts();
			DiscountsSum = AppliedDiscounts.GetDiscountSum();
			IsFiscalizedBeforePayment = Order.IsFiscalizedBeforePayment();
			var orderCashRegister = GetCashRegisterFor(Order.Id);
			NeedPrintFiscalChequeBeforePayment =
				Services.Orders.CheckAvailablePrintFiscalChequeBeforePaymentOrder(
					Order,
					orderCashRegister,
					OrderPrices,
					AppliedDiscounts,
					OrderTaxes);
			IsChequeSendVisible = orderCashRegister.IsChequeSendingSupported() && !IsFiscalizedBeforePayment;
			CanPrintCheque = OrderBuilder.Status.NotIn(OrderStatus.CLOSED, OrderStatus.DELETED);
			CanRepeatCheque = OrderBuilder.Status.In(OrderStatus.CLOSED, OrderStatus.DELETED);

			CanGoToOrderEdit = ModelFactory.GroupSettings.Routine == CashServerRoutine.TableService &&
				(!IsFastFoodOrder || OrderBuilder.IsFiscalizedBeforePayment()) &&
				!OrderBuilder.IsPaymentSystemServiceOrder() &&
				!IsDeliveryOrder;

			CanEditPaymentItems = Services.Orders.CanEditOrderWithFiscalizationError(Order);

			OrderInfo = new OrderInfo(OrderBuilder, OrderPrices);
			// The first entry of Orders is skipped; each other order adds its result sum minus its
			// prepay.
			OtherOrdersSum = Orders.Skip(1).Sum(order => Services.Orders.GetResultSum(order) - order.GetPrepaySum());
			SubTotalSum = Services.Orders.GetFullSum(OrderBuilder, OrderPrices);
			AreTaxesIncluded = OrderBuilder.IsTaxIncluded(OrderTaxTypeIncluded.Any);

			UpdatePaymentSum();

			CurrentSplitInfo?.Update(needResetSplitInfo);
			UpdatePaymentItems();
			UpdateCurrencyRates();
			IsPrepayVisible = CanEditPaymentItems
							&& (IsDeliveryOrder ||
							   (!IsFastFoodOrder && PaymentItems.Any(i => i.Kind == PaymentKind.Automatic && !i.Item.GuestId.HasValue)));
			IsPaymentSplitEnabled = IsPaymentSplitModesEnabled();
			IsBill = OrderBuilder.Status == OrderStatus.NEW;
			cashRegisters.Set(GetAdditionalInfo());
		}

		private bool CanSplitOrderForSplitPay()
		{
			// Needs more than one guest. Split by dish also needs its config flag and more than
			// one unprocessed split item; split by price needs only its flag.
			if (Order.Guests.Count <= 1)
				return false;

			return (Services.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment &&
						CurrentSplitInfo?.SplitMode == PaymentSplitMode.SplitByDish &&
						CurrentSplitInfo.Items.Count(i => !i.IsProcessed) > 1) ||
										(Services.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment &&
										 CurrentSplitInfo?.SplitMode == PaymentSplitMode.SplitByPrice);
		}

		private void UpdateRoundDiscounts()
		{
			// Round discounts are refixed only on orders still in NEW status.
			if (OrderBuilder.Status == OrderStatus.NEW)
			{
				OrderBuilder.Discounts.RefixRoundDiscounts(OrderBuilder);
			}

			if (appliedDiscounts == null)
			{
				// With no cache, automatic discounts are applied or fetched first and rounds are
				// rebuilt on top of them. Otherwise rounds are rebuilt on the cached list.
				var autoDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(OrderBuilder, OrderPrices).ToList();
				appliedDiscounts = Services.Discounts.RebuildRoundsOrGetFixedDiscounts(
					OrderBuilder,
					autoDiscounts,
					OrderPrices).ToArray();
			}
			else
			{
				appliedDiscounts = Services.Discounts.RebuildRoundsOrGetFixedDiscounts(
					OrderBuilder,
					appliedDiscounts,
					OrderPrices).ToArray();
			}
		}

	}
}
