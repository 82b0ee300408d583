/*
 * Builds a cash-register tape for one cafe session by collecting the print markup of the cheques
 * issued in it and laying them out in time order. Calculate turns pay-in/pay-out events, prepay
 * and prepay-return transactions, storned orders and closed orders into XML nodes through the
 * ReportCashCheques service. It stores them in one dictionary keyed by each cheque's timestamp.
 * GetBodyMarkup only reads that dictionary, so Calculate must run first, and each Calculate
 * rebuilds the contents from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.Framework.Data;
using ReportSource = Brarovo.Data.ReportSource;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ChequeTask = Brarovo.Data.ChequeTask;
using OrderPaymentTransaction = Brarovo.CashServer.Data.OrderPaymentTransaction;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Reports {
	internal sealed class ChequeTapeReport : RegularReport {
		public override string Id {
			get {
				return ReportSource.CHEQUE_TAPE_REPORT._Value;
			}
		}

		public override string Name {
			get {
				return ReportLocalResources.ChequeTapeReportName;
			}
		}

		public override string Category {
			get {
				return ReportCategories.CashRegister;
			}
		}

		public override ReportRequirements Requirements {
			get {
				return ReportRequirements.CafeSession;
			}
		}

		private static ILocalTransactionManager LocalTransactionManager {
			get {
				return DiHelper.Container.Resolve<ILocalTransactionManager>();
			}
		}

		/// <summary>
		/// Cheque markups keyed by print time; SortedDictionary enumerates in ascending key order,
		/// which gives the tape its chronological order. Add throws ArgumentException on an
		/// existing key, so two cheques with the same timestamp cannot both be stored.
		/// </summary>
		private readonly SortedDictionary<DateTime, object> chequesMarkups = new SortedDictionary<DateTime, object>();

		public override void Calculate() {
			base.Calculate();

			// Cleared on every run so a repeated Calculate starts from an empty tape instead of
			// colliding with keys left from the previous run.
			chequesMarkups.Clear();
			ICafeSession cafeSession = CheckAndGetCafeSession();

			// Each pay-in or pay-out event contributes the child nodes of its markup, keyed by the
			// event date; the wrapping element itself is not stored.
			Report.Services.PayInOut.GetEvents(cafeSession.Id).ForEach(evt => chequesMarkups.Add(evt.Date, Report.Services.ReportCashCheques.GetPayInOutMarkup(CashRegister, evt).Nodes()));

			// OfType narrows the session's payment transactions to prepay transactions only.
			foreach(IOrderPrepayTransaction transaction in LocalTransactionManager.GetTransactionsBySessionId<OrderPaymentTransaction>(cafeSession.Id).OfType<IOrderPrepayTransaction>()) {
				// The order id is read with .Value, which throws if the transaction has none; if
				// TryGet finds no order it yields null and the transaction is skipped.
				IBaseOrderEntity prepayOrder = Report.Services.FrontEntities.TryGet<IBaseOrderEntity>(transaction.TransactionOrderId!.Value);
				if(prepayOrder != null) {
					bool isPrepayReturning = OrderPrepayTransactionExtensions.IsPrepayReturning(transaction);
					// A returning prepay is printed with a positive amount: a Sum of -500 becomes
					// 500, while an ordinary prepay of 300 stays 300. This single tuple is the
					// only payment line given to the cheque builder.
					var paymentParameters = new[] { (isPrepayReturning ? Math.Abs(transaction.Sum) : transaction.Sum, transaction.PaymentType, transaction.CurrencyInfo, transaction.PaymentComment) };
					XElement chequeMarkup =
						isPrepayReturning
							? Report.Services.ReportCashCheques.GetPrepayReturnCheque(transaction.Date, transaction.Cashier, CashRegister, prepayOrder, paymentParameters)
							: Report.Services.ReportCashCheques.GetPrepayCheque(transaction.Date, transaction.Cashier, CashRegister, prepayOrder, paymentParameters);
					chequesMarkups.Add(transaction.Date, chequeMarkup.Nodes());
				}
			}

			foreach(IBaseOrderEntity order in cafeSession.GetStornedOrders()) {
				IOrderStornoEvent orderStornoEvent = order.StornoEvent;
				// The same prices, discounts and taxes are passed to both the task builder and the
				// markup builder, so the two cheques below show identical figures.
				IOrderPrices orderPrice = Report.Services.PriceList.GetFixedOrderPrices(order);
				IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = order.Discounts.FixedAppliedDiscounts;
				IOrderTaxes taxes = Report.Services.PriceList.GetFixedOrderTaxes(order, orderPrice, appliedDiscounts);
				IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts = order.GetPaymentDiscountsForOrder(p => p.IsDiscount(), appliedDiscounts, orderPrice);
				// Prepay-closing transactions are left out, and for storned orders transactions
				// with a negative Sum are dropped too; each remaining one is wrapped as close
				// parameters for the cheque task.
				var paymentTransactions = LocalTransactionManager.GetPaymentTransactions(order.Id)
				                                                 .Where(t => t is not IOrderPrepayClosedTransaction)
				                                                 .ToList()
				                                                 .Where(t => t.Sum >= 0m)
				                                                 .Select(tr => new OrderPaymentCloseParameters(tr))
				                                                 .ToList();

				// First cheque: the ordinary receipt (storno: false) for the order's close.
				ChequeTask task = Report.Services.CashRegister.CreateReceiptChequeTask(CashRegister, order, order.CloseInfo, paymentTransactions,
				                                                                       storno: false, fullCheque: true, nonCashChange: null, cashier: order.CloseInfo.Cashier,
				                                                                       orderPrices: orderPrice, orderTaxes: taxes, paymentDiscounts: paymentDiscounts);
				// Overwritten with the close time so the rendered cheque shows it; the same time
				// is the dictionary key below.
				task.OperationTime = order.CloseInfo.CloseTime;
				XElement fiscalCheckMarkup = Report.Services.ReportCashCheques.GetReceiptMarkup(task, new CashRegisterChequeExtensions(), fullCheque: true, cashRegister: CashRegister,
				                                                                                orderPrices: orderPrice, orderTaxes: taxes);
				chequesMarkups.Add(order.CloseInfo.CloseTime, fiscalCheckMarkup.Nodes());

				// Second cheque: the same inputs with storno: true.
				ChequeTask nonFiscalTask = Report.Services.CashRegister.CreateReceiptChequeTask(CashRegister, order, order.CloseInfo, paymentTransactions,
				                                                                                storno: true, fullCheque: true, nonCashChange: null, cashier: order.CloseInfo.Cashier,
				                                                                                orderPrices: orderPrice, orderTaxes: taxes, paymentDiscounts: paymentDiscounts);
				// The same order prints twice on the tape: the receipt at close time and its storno
				// receipt (as the order's storno prints it) at storno time. The two different timestamps keep them as
				// separate dictionary keys.
				nonFiscalTask.OperationTime = orderStornoEvent.Date;
				XElement ordinaryCheckMarkup = Report.Services.ReportCashCheques.GetReceiptMarkup(nonFiscalTask, new CashRegisterChequeExtensions(), fullCheque: true, cashRegister: CashRegister,
				                                                                                  orderPrices: orderPrice, orderTaxes: taxes);
				chequesMarkups.Add(orderStornoEvent.Date, ordinaryCheckMarkup.Nodes());
			}


			// Closed orders get only the receipt cheque, built like the first cheque of a storned
			// order.
			foreach(IBaseOrderEntity order in cafeSession.GetClosedOrders()) {
				// prices
				IOrderPrices orderPrice = Report.Services.PriceList.GetFixedOrderPrices(order);
				IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = order.Discounts.FixedAppliedDiscounts;
				IOrderTaxes taxes = Report.Services.PriceList.GetFixedOrderTaxes(order, orderPrice, appliedDiscounts);
				IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts = order.GetPaymentDiscountsForOrder(p => p.IsDiscount(), appliedDiscounts, orderPrice);
				// Unlike the storned-order list, negative-sum transactions are kept here; only
				// prepay-closing ones are removed.
				var paymentTransactions = LocalTransactionManager.GetPaymentTransactions(order.Id)
				                                                 .Where(t => t is not IOrderPrepayClosedTransaction)
				                                                 .ToList()
				                                                 .Select(tr => new OrderPaymentCloseParameters(tr))
				                                                 .ToList();
				// fiscal
				ChequeTask fiscalTask = Report.Services.CashRegister.CreateReceiptChequeTask(CashRegister, order, order.CloseInfo, paymentTransactions,
				                                                                             storno: false, fullCheque: true, nonCashChange: null, cashier: order.CloseInfo.Cashier,
				                                                                             orderPrices: orderPrice, orderTaxes: taxes, paymentDiscounts: paymentDiscounts);
				fiscalTask.OperationTime = order.CloseInfo.CloseTime;
				XElement fiscalCheckMarkup = Report.Services.ReportCashCheques.GetReceiptMarkup(fiscalTask, new CashRegisterChequeExtensions(),
				                                                                                fullCheque: true, cashRegister: CashRegister, orderPrices: orderPrice, orderTaxes: taxes);
				chequesMarkups.Add(order.CloseInfo.CloseTime, fiscalCheckMarkup.Nodes());
			}
		}

		public override object GetBodyMarkup() {
			// Cheques come out in ascending timestamp order; a GetSeparator pair goes between
			// neighbouring cheques and also before the first and after the last, so three cheques
			// give separator, c1, separator, c2, separator, c3, separator.
			return chequesMarkups.Values.SelectWithSeparator(m => m, (_1, _2) => GetSeparator()).StartWith(GetSeparator()).ContinueWith(GetSeparator());
		}

		/// <summary>
		/// A new array on each call, holding an Np element followed by a double line from
		/// PrintUtils.
		/// </summary>
		private static IEnumerable<XElement> GetSeparator() {
			return new XElement[] {
				new Np(),
				IxteMex.PrintTemplates.PrintUtils.NewDoubleLine(),
			};
		}
	}
}
