/*
 * Computes an order's money totals, finds open orders whose payment or prepayment failed on given
 * cash registers, judges the fiscalization-before-payment state of an order, and prints table,
 * order and product move cheques. The sum methods build on three stages in a fixed order: prices
 * from the price list, then discounts applied to those prices, then taxes from prices and
 * discounts. Each caller either passes these stages in or has them computed here. The fiscal
 * checks read long-running operation records of type FiscalizedBeforePaymentFull for the order.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Collections.Generic;
using Brarovo.CashServer.Configs.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Enums;
using Brarovo.CashServer.Data.Models.Configs.PrinterConfigs.TemplateParameters;
using Brarovo.CashServer.Services.Chaining;
using Brarovo.CashServer.Services.Cti.OriginationCall;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Fiscalization;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.LongRunningOperations.Builders;
using Brarovo.CashServer.Services.LongRunningOperations.Providers;
using Brarovo.CashServer.Services.PaymentSystems.MobileCardPayments;
using Brarovo.CashServer.Services.PaymentSystems.MobileCardPayments.Tasks;
using Brarovo.CashServer.Services.Terminals.TerminalDevices;
using Brarovo.CashServer.Services.Validator;
using Brarovo.Data;
using Brarovo.Data.Menu.Reassortment;
using Brarovo.Data.Model;
using Brarovo.Data.Model.Commands.Cashier;
using Brarovo.Data.Model.ModificationStatus;
using Brarovo.Data.Neplan;
using Brarovo.Data.OfflineIntegration;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PaymentSystems;
using IxteMex.Api.Menu.Reassortment;
using IxteMex.Api.Payments;
using IxteMex.Api.Printing;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Licensing.Client;
using Brarovo.Licensing.Client.Attributes.Brarovo.Cashserver;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using DepartmentProductCategoryKey = Brarovo.CashServer.Services.Data.DepartmentProductCategoryKey;


namespace Brarovo.CashServer.Services
{
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// Returns false when the corporation has no local tax settings; otherwise asks whether
		/// taxes not included in the price apply to the restaurant department and the entry's
		/// category for this order type.
		/// </summary>
		public bool HasLocalTaxesNotInPrice(IDishOrderEntry orderEntry, IBaseOrder order)
		{
#pragma warning disable 612
			if (orderEntry == null)
				throw new ArgumentNullException("orderEntry");
			if (order == null)
				throw new ArgumentNullException("order");
#pragma warning restore 612

			var localTaxContainer = new LocalTaxContainer(ServiceFactory.Instance.Config.Corporation.LocalTaxSettings);

			if (!localTaxContainer.HasValue)
				return false;

			var departmentProductCategoryKey = new DepartmentProductCategoryKey(Services.Config.RestarauntDepartment, orderEntry.Category);
			return localTaxContainer.HasTaxesNotInPrice(departmentProductCategoryKey, order.OrderType);
		}

		/// <summary>
		/// Price plus excluded taxes minus discounts, then currency rounding; e.g. price 100,
		/// excluded taxes 10, discounts 5 gives 105 before rounding, with the flag choosing how
		/// midpoints are rounded.
		/// </summary>
		private decimal? GetPriceWithAllTaxes(IOrderEntryLocalTax taxes, bool total, bool midpointRoundingTowardsZero)
		{
			if (taxes == null) throw new ArgumentNullException("taxes");

			return (taxes.GetPrice(total) + taxes.GetExcludedTaxesSum(true, total) - taxes.GetDiscountsSum(total))
				.CurrencySpecificMoneyRound(midpointRoundingTowardsZero);
		}

		/// <summary>
		/// Entry cost minus the discounts applied to this entry plus its excluded tax (computed
		/// after discount); e.g. cost 200, discount 20, excluded tax 18 gives 198. All five
		/// arguments are required.
		/// </summary>
		public decimal GetOrderEntryResultSum(IDishOrderEntry entry, IBaseOrder order, IOrderPrices orderPrices,
		                                      IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems,
		                                      IOrderTaxes orderTaxes)
		{
			if (entry == null) throw new ArgumentNullException("entry");
			if (order == null) throw new ArgumentNullException("order");
			if (orderPrices == null) throw new ArgumentNullException("orderPrices");
			if (appliedDiscountItems == null) throw new ArgumentNullException("appliedDiscountItems");
			if (orderTaxes == null) throw new ArgumentNullException("orderTaxes");

			return orderPrices[entry].Cost - appliedDiscountItems.GetDiscountSumFor(entry) +
				   GetExcludedTaxSumForOrderEntryIncludingDiscount(entry, order, orderPrices, orderTaxes, true);
		}

		/// <summary>
		/// Prices are computed first because the discounts are applied against them; no tax stage
		/// is computed, so excluded VAT is not part of this sum.
		/// </summary>
		public decimal GetResultSumWithoutExcludedVat(IBaseOrder order)
		{
			if (order == null) throw new ArgumentNullException("order");

			var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
			return GetResultSumWithoutExcludedVat(order, Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices),
				orderPrices);
		}

		/// <summary>
		/// The optional stages may only be supplied as a prefix of prices, discounts, taxes:
		/// discounts without prices, or taxes without discounts, throw. This keeps a supplied later
		/// stage from being paired with an earlier stage computed freshly here. The result is the
		/// sum without excluded VAT plus the order's excluded tax sum.
		/// </summary>
		public decimal GetResultSum(IBaseOrder order, IOrderPrices orderPrices = null,
		                            IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
		                            IOrderTaxes orderTaxes = null)
		{
			if (orderPrices == null && discounts != null)
				throw new ArgumentNullException("orderPrices", "Discounts should be provided with prices.");
			if (discounts == null && orderTaxes != null)
				throw new ArgumentNullException("discounts", "Taxes should be provided with discounts.");

			if (orderPrices == null)
				orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);

			// Materialized once so the tax calculation and the final sum both read the same
			// discount list.
			if (discounts == null)
				discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();

			if (orderTaxes == null)
				orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, discounts);

			return GetResultSumWithoutExcludedVat(order, discounts, orderPrices) + GetExcludedTaxSumForOrder(order, orderPrices, orderTaxes, true);
		}

		public decimal GetFullSum(IBaseOrder order)
		{
			if (order == null) throw new ArgumentNullException("order");

			return GetFullSum(order, Services.PriceList.CalculateOrGetFixedPriceInfos(order));
		}

		/// <summary>
		/// Plain cost of every item and its included children, with no discounts or taxes; e.g. a
		/// dish at 300 with a modifier at 50 sums to 350.
		/// </summary>
		public decimal GetFullSum(IBaseOrder order, IOrderPrices orderPrices)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (orderPrices == null) throw new ArgumentNullException("orderPrices");

			return order.Items.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
		}

		/// <summary>
		/// An order matches when its failed-payment register id is set and is one of the given
		/// registers.
		/// </summary>
		public IBaseOrderEntity GetFirstOpenedProblemPaymentOrder(IEnumerable<Guid> cashRegistersId,
		                                                          IReadOnlyCollection<IBaseOrderEntity> preferredOrders)
		{
			return GetFirstOpenedProblemOrder(cashRegistersId, preferredOrders,
				(registersId, o) =>
					o.CashRegisterIdPaymentFailed != Guid.Empty && registersId.Contains(o.CashRegisterIdPaymentFailed));
		}

		/// <summary>
		/// Same as the payment lookup, but matched on the register where prepayment failed.
		/// </summary>
		public IBaseOrderEntity GetFirstOpenedProblemPrepayOrder(IEnumerable<Guid> cashRegistersId,
		                                                         IReadOnlyCollection<IBaseOrderEntity> preferredOrders)
		{
			return GetFirstOpenedProblemOrder(cashRegistersId, preferredOrders,
				(registersId, o) =>
					o.CashRegisterIdPrepayFailed != Guid.Empty && registersId.Contains(o.CashRegisterIdPrepayFailed));
		}

		/// <summary>
		/// Returns null when no open order matches the predicate.
		/// </summary>
		private IBaseOrderEntity GetFirstOpenedProblemOrder(IEnumerable<Guid> cashRegistersId, IReadOnlyCollection<IBaseOrderEntity> preferredOrders,
		                                                    Func<ICollection<Guid>, IBaseOrderEntity, bool> isProblemOrder)
		{
			// Copied to a list so the predicate's Contains does not re-enumerate the source for
			// every order tested.
			var registersId = cashRegistersId.ToList();
			// The preferred orders are looked at first, then all the others.
			return preferredOrders.Concat(Services.FrontEntities.GetAll<IBaseOrderEntity>())
				.FirstOrDefault(o => o.Status.IsOpenStatus() && isProblemOrder(registersId, o));
		}

		/// <summary>
		/// Editing is allowed either by configuration or, failing that, only when the order shows
		/// no fiscalization error.
		/// </summary>
		public bool CanEditOrderWithFiscalizationError(IBaseOrder order)
		{
#pragma warning disable 612
			if (order == null) throw new ArgumentNullException("order");
#pragma warning restore 612

			return Services.Config.CanEditOrderWithFiscalizationError || !HasFiscalizationError(order);
		}

		/// <summary>
		/// Scans this order's FiscalizedBeforePaymentFull operations and returns false if there are
		/// none.
		/// </summary>
		public bool HasFiscalizationError(IBaseOrder order)
		{
#pragma warning disable 612
			if (order == null) throw new ArgumentNullException("order");
#pragma warning restore 612

			var operationSets = _blockingOperationHelper.GetAll(operation =>
				operation.OrderId == order.Id && operation.OperationType == OperationType.FiscalizedBeforePaymentFull);

			foreach (var operationSet in operationSets)
			{
				var operation = operationSet.Operation;

				// Any failed operation counts as an error at once, even if another one completed.
				if (operation.Status == OperationStatus.Failed)
					return true;

				// A completed operation with a successful response while the order is not marked
				// fiscalized before payment also counts as an error: the cheque went through but
				// the order's state does not reflect it.
				if (operation.Status == OperationStatus.Completed && !order.IsFiscalizedBeforePayment())
				{
					var response = operationSet.Response;
					if (response != null && response.Result != null && response.Result.Success)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True only when the order needs a fiscal cheque before payment, the register supports
		/// OFD, and the fiscal payments are positive. Those payments are built from close
		/// parameters over the items paid externally and not yet fiscalized. The discounts are
		/// passed on without a null check.
		/// </summary>
		public bool CheckAvailablePrintFiscalChequeBeforePaymentOrder(IBaseOrder order, ICashRegister cashRegister,
		                                                              IOrderPrices orderPrices,
		                                                              IReadOnlyCollection<IAppliedDiscountItem> discounts,
		                                                              IOrderTaxes orderTaxes)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (cashRegister == null) throw new ArgumentNullException("cashRegister");

			if (orderPrices == null) throw new ArgumentNullException("orderPrices");
			if (orderTaxes == null) throw new ArgumentNullException("orderTaxes");

			return order.NeedPrintFiscalChequeBeforePayment() && cashRegister.IsOfdSupported &&
			       Services.CashRegister.HasPositiveFiscalPayments(order,
			            Services.Orders.GetOrderPaymentCloseParameters(order.GetNonFiscalizedExternallyPaymentItems(), cashRegister, false),
			            cashRegister, orderPrices, discounts, orderTaxes);
		}

		/// <summary>
		/// Orders not fiscalized before payment may close with no register id. Otherwise a
		/// completed operation is required: its register id is returned, and closing is allowed
		/// only if that operation belongs to a local register.
		/// </summary>
		public bool CheckAvailableCloseFiscalizedOrderBeforePayment(IBaseOrder order, out Guid? cashRegisterId)
		{
			// Assigned before the null check so the out value is set on every path.
			cashRegisterId = null;

			if (order == null) throw new ArgumentNullException("order");

			if (!order.IsFiscalizedBeforePayment())
				return true;

			var operation = Services.LongRunningOperationsHelper.TryGetCompleted(order.Id, OperationType.FiscalizedBeforePaymentFull);

			if (operation == null)
				return false;

			cashRegisterId = operation.CashRegisterId;

			return Services.LongRunningOperationsHelper.IsLocalCashRegisterOperation(operation);
		}

		/// <summary>
		/// Nothing is printed when the order's first table is still the source table. First()
		/// throws if the order has no tables.
		/// </summary>
		private void PrintTableChangeCheque(IBaseOrderBuilder order, ITable tableFrom)
		{
			if (order.Tables.First() == tableFrom)
				return;

			var printerCounter = CreatePrinterCounter(order);
			PrintManager.PrintTableChangeCheque(order: order,
				tableFrom: tableFrom,
				printerCounter: printerCounter);
		}

		/// <summary>
		/// Skipped when both orders sit at the same first table; the printer counter is taken from
		/// the destination order.
		/// </summary>
		public void PrintOrderMoveCheque(IBaseOrderBuilder orderFrom, IBaseOrderBuilder orderTo)
		{
			if (orderFrom.Tables.First() == orderTo.Tables.First())
				return;

			var printerCounter = CreatePrinterCounter(orderTo);
			PrintManager.PrintOrderMoveCheque(orderFrom: orderFrom,
				orderTo: orderTo,
				printerCounter: printerCounter);
		}

		/// <summary>
		/// Unlike the table and order moves, there is no same-table check here. One printer counter
		/// is created for each order so both sides can be printed.
		/// </summary>
		private void PrintProductsMoveCheque(IBaseOrderBuilder orderFrom, IBaseOrderBuilder orderTo)
		{
			var sourcePrinterCounter = CreatePrinterCounter(orderFrom);
			var destinationPrinterCounter = CreatePrinterCounter(orderTo);
			PrintManager.PrintProductsMoveCheque(orderFrom: orderFrom,
				orderTo: orderTo, printerCounterFrom: sourcePrinterCounter, printerCounterTo: destinationPrinterCounter);
		}
	}
}
