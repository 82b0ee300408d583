/*
 * Closes orders and creates new orders and their items. The two public close entry points check
 * their arguments and refuse to run on the UI thread. They run the print or close step inside a
 * profiler scope, and on a BrarovoException they roll the close back unless a bill is in progress,
 * then rethrow. GetCloseParameters builds the close parameter object from the order's visible
 * prepayments, payment discounts and rounding, and derives the change to give back. The new-order
 * methods lock the created order and fire the opened event only when that lock succeeds, while the
 * item factories resolve the cooking place once and bind fixed modifiers from the dish or the
 * schema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Extensions;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.PrintTemplates;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AggregatorCommissions;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Histories;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reservations;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Providers;
using Brarovo.CashServer.Services.Request;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services {
	internal sealed partial class OrderService : ServiceBase, IOrderService {
		/// <summary>
		/// Prints a fiscal cheque before payment. Every precondition is checked before printing
		/// starts: non-null arguments, a non-UI thread, an order not yet fiscalized before payment,
		/// and a passing availability check.
		/// </summary>
		public void ProcessPrintFiscalChequeBeforePaymentOrder(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IOrderCloseParameters closeParameters, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage, bool isPaymentTypeFastReplacement=false)
		{
			if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");
			if (cafeSession == null) throw new ArgumentNullException("cafeSession");
			if (closeParameters == null) throw new ArgumentNullException("closeParameters");
			if (token == null) throw new ArgumentNullException("token");
			// This check runs before any order state changes, so a call from the UI thread leaves
			// the order untouched.
			if (UiDispatcher.CheckAccess())
				throw new InvalidOperationException("ProcessPrintFiscalChequeBeforePaymentOrder must not be executed in UI thread");

			if (orderBuilder.IsFiscalizedBeforePayment())
				throw new BrarovoException(CashServerLocalResources.CannotPrintFiscalChequeBeforePaymentOrderIsFiscalized);
			
			// Discounts fiscalized as discounts and discounts processed as discounts are merged
			// into one list for this check. A false result aborts with the zero-cheque error
			// message.
			if (!Services.Orders.CheckAvailablePrintFiscalChequeBeforePaymentOrder(orderBuilder, cafeSession.CashRegister, closeParameters.OrderPrices, closeParameters.DiscountsForPaymentsFiscalizedAsDiscount.Concat(closeParameters.DiscountsForPaymentsProcessedAsDiscount).ToList(), closeParameters.OrderTaxes))
				throw new BrarovoException(CashServerLocalResources.CannotPrintZeroFiscalChequeBeforePaymentOrder);

			using (Profiler.Start("PrintFiscalChequeBeforePaymentOrder", orderBuilder.Id.ToString())) {
				try {
					PrintFiscalChequeBeforePaymentOrder(orderBuilder, cafeSession, closeParameters, token, determinator, suggestRepeatOnError, changeProgressBarMessage, isPaymentTypeFastReplacement);
				} catch (BrarovoException) {
					if (!orderBuilder.BillInProgress)
						RollbackCloseOrderOperation(orderBuilder, token);
					throw;
				}
			}
		}

		/// <summary>
		/// Builds one entry per payment item, in input order, and pairs each with the register id
		/// mapped for its payment type. When getNextChequeNumber is false the cheque number is 0
		/// and nothing is drawn from the cafe sessions service. When it is true, each item draws
		/// its own number, even if two items share a type. An empty input gives an empty list.
		/// </summary>
		public IReadOnlyCollection<IOrderPaymentCloseParameters> GetOrderPaymentCloseParameters(IReadOnlyCollection<IPaymentItem> paymentItems, ICashRegister cashRegister, bool getNextChequeNumber=false) {
			if (paymentItems == null) throw new ArgumentNullException("paymentItems");
			if (cashRegister == null) throw new ArgumentNullException("cashRegister");

			return
				paymentItems.Select(
					p =>
						new OrderPaymentCloseParameters(p,
							getNextChequeNumber ? ServiceFactory.Instance.CafeSessions.GetNextChequeNumber(p.Type) : 0,
							cashRegister.GetPaymentTypeToRegisterIdMapping(p.Type))).ToList();
		}
		
		/// <summary>
		/// Returns the order's OrderClosing operation whose status is anything but Completed, or
		/// creates a new one if there is none. Repeated calls during one unfinished close therefore
		/// return the same operation.
		/// </summary>
		public ILongRunningOperation RegisterClosingOrder(IBaseOrderBuilder orderBuilder) {
			var operation =
				_blockingOperationHelper.TryGet(
					item =>
						item.OrderId == orderBuilder.Id &&
						item.OperationType == OperationType.OrderClosing &&
						item.Status != OperationStatus.Completed)?.Operation
				?? _blockingOperationHelper.CreateBuilder(OperationType.OrderClosing, orderBuilder.Id)
					.Operation;

			return operation;
		}
		
		/// <summary>
		/// Works the same way as RegisterClosingOrder, but matches only OrderStorning operations. A
		/// closing operation and a storning operation for the same order are therefore tracked
		/// apart.
		/// </summary>
		public ILongRunningOperation RegisterStorningOrder(IBaseOrderBuilder orderBuilder) {
			var operation =
				_blockingOperationHelper.TryGet(
					item =>
						item.OrderId == orderBuilder.Id &&
						item.OperationType == OperationType.OrderStorning &&
						item.Status != OperationStatus.Completed)?.Operation
				?? _blockingOperationHelper.CreateBuilder(OperationType.OrderStorning, orderBuilder.Id)
					.Operation;

			return operation;
		}
		
		/// <summary>
		/// orderClosingOperation is optional and is used only when rolling back after a
		/// BrarovoException.
		/// </summary>
		public void ProcessOrderCloseAfterPaymentProcessing(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IOrderCloseParameters closeParameters, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage, bool isPaymentTypeFastReplacement = false,
            ILongRunningOperation orderClosingOperation = null) {
			if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");
			if (cafeSession == null) throw new ArgumentNullException("cafeSession");
			if (closeParameters == null) throw new ArgumentNullException("closeParameters");
			if (token == null) throw new ArgumentNullException("token");
			if (_mainThreadDispatcher.CheckAccess())
				throw new InvalidOperationException("ProcessOrderClose must not be executed in UI thread");

			using (Profiler.Start("Payment.Closing", orderBuilder.Id.ToString())) {
				try {
					// The order of steps matters. Bonuses and the closed event come only after the
					// close succeeds. The e-invoice number is confirmed as processed on success
					// and released with false on a BrarovoException.
					CloseOrderOperation(orderBuilder, cafeSession, closeParameters, token, determinator, suggestRepeatOnError,
						changeProgressBarMessage, isPaymentTypeFastReplacement);
					ProcessBonuses(orderBuilder, closeParameters, token);
					OnOrderClosed(orderBuilder, token);
					ConfirmEInvoiceNumberProcessedIfNeeded(orderBuilder, true);
				} catch (BrarovoException) {
					ConfirmEInvoiceNumberProcessedIfNeeded(orderBuilder, false);
					if(!orderBuilder.BillInProgress)
						RollbackCloseOrderOperation(orderBuilder, token, orderClosingOperation);
					throw;
				}
			}
		}

		/// <summary>
		/// A zero change needs no check. Any other change must be covered by non-fiscalized
		/// external payment items whose type can give change or allows donation by card for this
		/// order. For example, a change of 30 against 20 in such items throws, and against 50 it
		/// passes.
		/// </summary>
		private static void CheckIsEnoughChange(IOrderCloseParameters closeParameters, IBaseOrder order) {
			if (closeParameters.ChangeSum == 0) return;

			var externallyPaidTypes = order.GetNonFiscalizedExternallyPaymentItems()
				.Where(p => p.Type.CanGiveChange || p.Type.IsDonationByCardAvailableFor(order)).ToList();

			var sum = externallyPaidTypes.Sum(p => p.Sum);
			if (closeParameters.ChangeSum > sum)
				throw new BrarovoException(CashServerLocalResources.NotEnoughMoneyForChangeError);
		}

		/// <summary>
		/// Wraps the static overload and then sets the flags and extras from the caller. ChangeSum
		/// is visible prepayments minus the order result sum minus the non-discount rounding sum.
		/// For example, payments of 1000, a result of 950 and rounding of 0.5 give a change of
		/// 49.5.
		/// </summary>
		private IOrderCloseParameters GetCloseParameters(IUser user, IBaseOrder order, ICafeSession cafeSession, ICashDrawer externalCashDrawer, bool needHideOnCashRegister, ChequeAdditionalInfo chequeAdditionalInfo,
			DeliveryCancellationParams deliveryCancellation, TaxationSystem taxationSystem, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool needOpenDrawer, DateTime? closeTime = null, OrganizationDetailsInfo organizationDetailsInfo = null) {
			var discounts = order.Discounts.FixedAppliedDiscounts;
			// Only payments whose IsDiscount is true count here, and they are computed against the
			// fixed applied discounts and the given prices.
			var paymentDiscounts = order.GetPaymentDiscountsForOrder(p => p.IsDiscount(), discounts, orderPrices);
			// Only payments visible in prepayments contribute to the paid sum that the change is
			// taken from.
			var paymentSum = order.Payments.Where(p => p.IsVisibleInPrepayments())
				.Sum(p => p.Sum);
			var orderResultSum = GetResultSum(order, orderPrices, discounts, orderTaxes);

			var params1 = GetCloseParameters(
				order,
				Services.DataFactory.CreateAuthData(user),
				cafeSession,
				externalCashDrawer,
				taxationSystem,
				orderPrices,
				orderTaxes,
				paymentDiscounts,
				closeTime,
				Services.Discounts.GetNondiscountRoundingSum(order.Payments, orderResultSum)
			);
			params1.NeedHideOnCashRegister = needHideOnCashRegister;
			params1.NeedOpenDrawer = needOpenDrawer;
			params1.ChequeAdditionalInfo = chequeAdditionalInfo;
			params1.DeliveryCancellation = deliveryCancellation;
			// This depends on NondiscountRoundingSum, which the inner overload has already stored
			// from GetNondiscountRoundingSum.
			params1.ChangeSum = paymentSum - orderResultSum - params1.NondiscountRoundingSum;
			// Organization details replace the constructed value only when a value is supplied.
			if (organizationDetailsInfo != null)
				params1.OrganizationDetails = organizationDetailsInfo;
			
			return params1;
		}

		/// <summary>
		/// When closeTime is null, the local DateTime.Now is used at the time the object is built.
		/// </summary>
		private static OrderCloseParameters GetCloseParameters(IBaseOrder order, IAuthData auth, ICafeSession cafeSession, ICashDrawer externalCashDrawer, TaxationSystem taxationSystem, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, DateTime? closeTime = null, decimal nondiscountRoundingSum = 0) {
			return new OrderCloseParameters(
				auth.User,
				order,
				auth,
				cafeSession,
				externalCashDrawer,
				orderPrices,
				orderTaxes,
				paymentDiscounts,
				taxationSystem,
				closeTime ?? DateTime.Now,
				nondiscountRoundingSum
			);
		}
		
		/// <summary>
		/// Opens the order on the default table, wrapped as a single-table list, and delegates to
		/// the overload below.
		/// </summary>
		public ILockHolder<IBaseOrderBuilder> GetNewOrder(IUser user, IOrderType orderType, CashServerRoutine? routine = null, Guid? parentOrderId = null) {
			return GetNewOrder(user, new TablesList(GetDefaultTable()), orderType, routine, parentOrderId);
		}

		/// <summary>
		/// A null builder from TryGetNewOrderInternal returns a failed lock, and no event fires.
		/// </summary>
		public ILockHolder<IBaseOrderBuilder> GetNewOrder(IUser user, TablesList tables, IOrderType orderType, CashServerRoutine? routine = null, Guid? parentOrderId = null) {
			var orderBuilder = TryGetNewOrderInternal(user, tables, orderType, routine, parentOrderId);
			if (orderBuilder == null) {
				return LockableExtensions.GetFailedLock<IBaseOrderBuilder>();	
			}

			// The lock is taken without a prompt. On failure the holder is still wrapped and
			// returned, so callers must check IsSuccessLock before they use the builder.
			var lockHolder = orderBuilder.ToBaseOrder().GetNewLockSilent();
			if (lockHolder.IsSuccessLock) {
				OrderEventHelper.FireOrderOpened(lockHolder.Target);
			}
			return lockHolder.WrapWith(orderBuilder);
		}
		
		public void RecalculatePrepayAndDeposit(IEnumerable<IBaseOrderBuilder> orderBuilders, ILockedObjectsToken compositeToken) {
			foreach (var orderBuilder in orderBuilders) {
				RecalculatePrepayAndDeposit(orderBuilder, compositeToken);
			}
		}
		
		/// <summary>
		/// Caps each prepayment at the maximum its payment type allows, and saves the order with
		/// the composite token only if at least one sum was lowered. For example, a prepayment of
		/// 500 with a maximum of 300 becomes 300 and triggers a save, while 200 against 300 is left
		/// alone.
		/// </summary>
		private static void RecalculatePrepayAndDeposit(IBaseOrderBuilder orderBuilder, ILockedObjectsToken compositeToken) {
			var isOrderSaved = false;

			// The ToList snapshot lets the loop edit prepayment sums while it iterates.
			foreach (var prepayment in orderBuilder.GetPrepayItems().ToList()) {
				// Prices are recalculated on each pass, so the maximum for a later prepayment is
				// computed after earlier caps are applied.
				var orderPrice = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
				var maxPrepaymentSum = prepayment.Type.GetMaxPrepaySum(orderBuilder, prepayment, orderPrice);
				if (prepayment.Sum <= maxPrepaymentSum) {
					continue;
				}
				prepayment.Sum = maxPrepaymentSum;
				isOrderSaved = true;
			}

			if (isOrderSaved) {
				orderBuilder.ToBaseOrder().Save(compositeToken);
			}
		}
		
		/// <summary>
		/// Creates a product item with new sale and cooking event ids. Its fixed simple and group
		/// modifiers are bound to the same cooking place, price category and price list arguments
		/// as the item.
		/// </summary>
		public IProductOrderItemBuilder GetNewProductOrderItem(Guid id, IProduct dish, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory = null, IPriceListDocument selectedPriceListDocumentBySchedule = null, bool useBasePriceListDocument = false, string barcode = null) {
			var cookingPlaceType = dish.GetCookingPlaceType();
			// Item1 is the main cooking place and Item2 holds the additional cooking places. The
			// tuple is resolved once and reused for every modifier binding.
			var cookingPlaceTuple = cookingPlaceType.GetCookingPlace(restaurantSection, dish);

			var containers = dish.Containers.ToList().AsReadOnly();
			// Modifier products never get an open price, whatever CanSetOpenPrice says.
			var isSetOpenPrice = dish.Type != ProductType.MODIFIER && dish.CanSetOpenPrice;
			
			var productOrderItem = new ProductOrderItemBuilder(id, dish, isSetOpenPrice,
					dish.CanChangeCookedDishAmount, containers, barcode:barcode) {
						Category = dish.Category,
						FastCode = dish.FastCode,
						CookingPlaceType = cookingPlaceType,
						CookingPlace = cookingPlaceTuple.Item1,
						AdditionalCookingPlaces = cookingPlaceTuple.Item2,
						ItemSaleEventId = Guid.NewGuid(),
						ItemCookingEventId = Guid.NewGuid(),
					};
			productOrderItem.FixedSimpleModifiers.AddRange(GetFixedSimpleChoiceBindings(dish.SimpleModifiers, restaurantSection, cookingPlaceType,
						cookingPlaceTuple.Item1, cookingPlaceTuple.Item2, priceCategory,
						selectedPriceListDocumentBySchedule, useBasePriceListDocument));
			productOrderItem.FixedGroupModifiers.AddRange(GetFixedGroupChoiceBinding(dish.GroupModifiers, restaurantSection, cookingPlaceType,
						cookingPlaceTuple.Item1, cookingPlaceTuple.Item2, priceCategory,
						selectedPriceListDocumentBySchedule, useBasePriceListDocument));
			return productOrderItem;
		}

		/// <summary>
		/// Splits the schema's simple and group modifiers into non-splittable ones, stored as
		/// common modifiers, and splittable ones. All four sets are bound with the same cooking
		/// place and pricing arguments. Unlike GetNewProductOrderItem, the dish, section and schema
		/// are null-checked here.
		/// </summary>
		public ICompoundOrderItemBuilder GetNewCompoundOrderItem(Guid id, IProduct dish, IRestaurantSection restaurantSection, IModifierSchema modifierSchema, IClientPriceCategory priceCategory = null, IPriceListDocument selectedPriceListDocumentBySchedule = null, bool useBasePriceListDocument = false) {
			if (dish == null) throw new ArgumentNullException("dish");
			if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
			if (modifierSchema == null) throw new ArgumentNullException("modifierSchema");

			var cookingPlaceType = dish.GetCookingPlaceType();
			var cookingPlaceTuple = cookingPlaceType.GetCookingPlace(restaurantSection, dish);

			var nonSplittableModifiers = modifierSchema.SimpleModifiers.Where(m => !m.IsSplittable);
			var nonSplittableGroupModifiers = modifierSchema.GroupModifiers.Where(m => !m.IsSplittable);
			var splittableModifiers = modifierSchema.SimpleModifiers.Where(m => m.IsSplittable);
			var splittableGroupModifiers = modifierSchema.GroupModifiers.Where(m => m.IsSplittable);

			IEnumerable<IFixedSimpleChoiceBinding> fixedCommonModifiers =
				GetFixedSimpleChoiceBindings(nonSplittableModifiers, restaurantSection,
					cookingPlaceType, cookingPlaceTuple.Item1, cookingPlaceTuple.Item2, priceCategory,
					selectedPriceListDocumentBySchedule, useBasePriceListDocument);
			IEnumerable<IFixedGroupChoiceBinding> fixedCommonGroupModifiers =
				GetFixedGroupChoiceBinding(nonSplittableGroupModifiers, restaurantSection,
					cookingPlaceType, cookingPlaceTuple.Item1, cookingPlaceTuple.Item2, priceCategory,
					selectedPriceListDocumentBySchedule, useBasePriceListDocument);
			IEnumerable<IFixedSimpleChoiceBinding> fixedSplittableModifiers =
				GetFixedSimpleChoiceBindings(splittableModifiers, restaurantSection,
					cookingPlaceType, cookingPlaceTuple.Item1, cookingPlaceTuple.Item2, priceCategory,
					selectedPriceListDocumentBySchedule, useBasePriceListDocument);
			IEnumerable<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers =
				GetFixedGroupChoiceBinding(splittableGroupModifiers, restaurantSection,
					cookingPlaceType, cookingPlaceTuple.Item1, cookingPlaceTuple.Item2, priceCategory,
					selectedPriceListDocumentBySchedule, useBasePriceListDocument);

			// The compound item is always created on course 1 and takes its fast code from the
			// dish, not from the schema.
			var compoundOrderItem = new CompoundOrderItemBuilder(id, modifierSchema) {
					CookingPlaceType = cookingPlaceType,
					CookingPlace = cookingPlaceTuple.Item1,
					AdditionalCookingPlaces = cookingPlaceTuple.Item2,
					Course = 1,
					FastCode = dish.FastCode,
				};
			compoundOrderItem.FixedCommonSimpleModifiers.AddRange(fixedCommonModifiers);
			compoundOrderItem.FixedCommonGroupModifiers.AddRange(fixedCommonGroupModifiers);
			compoundOrderItem.FixedSplittableSimpleModifiers.AddRange(fixedSplittableModifiers);
			compoundOrderItem.FixedSplittableGroupModifiers.AddRange(fixedSplittableGroupModifiers);

			return compoundOrderItem;
		}
		
		/// <summary>
		/// Generates a new id and delegates to the overload below.
		/// </summary>
		public ICompoundItemComponentBuilder GetNewCompountItemComponent(IProduct product) {
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			return GetNewCompountItemComponent(Guid.NewGuid(), product);
		}

		/// <summary>
		/// Sets the category and new sale and cooking event ids first, then applies the product
		/// itself through ReplaceCompoundItemComponentProduct.
		/// </summary>
		public ICompoundItemComponentBuilder GetNewCompountItemComponent(Guid id, IProduct product) {
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			var compoundItemComponent =
				new CompoundItemComponentBuilder(id) {
					Category = product.Category,
					ItemSaleEventId = Guid.NewGuid(),
					ItemCookingEventId = Guid.NewGuid(),
				};
			ReplaceCompoundItemComponentProduct(compoundItemComponent, product);
			return compoundItemComponent;
		}
    }
}
