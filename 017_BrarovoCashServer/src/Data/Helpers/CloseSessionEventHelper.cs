/*
 * Fills the money totals of a close-session event and builds the session's full text report.
 * UpdateVariableFields runs the order and payment totals first and the pay-in/out totals second.
 * Both use the same fullRecalc flag, so the event's fields are either all overwritten or all added
 * to. UpdateFieldsOnSessionClose stamps the close time, the user, the cash rest and the cash
 * difference. UpdateFullReportAndSendToServer renders the report on a virtual tape with a
 * monospace font pack, stores the text on the given SessionFullReport and queues it for sending. A
 * rendering failure is logged and gives an empty text, not an exception.
 */
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace Brarovo.CashServer.Data.Helpers
{
    internal static class CloseSessionEventHelper
    {
        #region Properties

        /// <summary>
        /// Resolved from the DI container on every access, so the provider must be registered
        /// before GetFullReportFontPack runs.
        /// </summary>
        private static IFontWidthProviderBase FontWidthProviderBase
        {
            get { return DiHelper.Container.Resolve<IFontWidthProviderBase>(); }
        }

        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof (CloseSessionEventHelper));

        #endregion

        #region Update fields extensions

        /// <summary>
        /// Splits the transactions into three sums by type and ignores any other type. A PAYOUT
        /// amount has its sign flipped, so a pay-out with Sum -300 adds 300 to PayOut. A null
        /// collection leaves all three sums at zero. In that case a full recalculation resets the
        /// fields to 0 and an incremental one leaves them unchanged.
        /// </summary>
        private static void UpdatePayInOutFields(ICloseSessionEvent closeSessionEvent,
                                                 bool fullRecalc,
                                                 IEnumerable<IPayInOutTransaction> payInOutTransactions)
        {
            decimal payInSum = 0m;
            decimal payOutSum = 0m;
            decimal payIncomeSum = 0m;

            if (payInOutTransactions != null)
            {
                Log.Debug("Calculation pay in/out transactions");

                foreach (var pay in payInOutTransactions)
                {
                    if (pay.Type == TransactionType.PAYIN)
                        payInSum += pay.Sum;
                    else if (pay.Type == TransactionType.PAYOUT)
                        payOutSum += -pay.Sum;
                    else if (pay.Type == TransactionType.PAY_COLLECTION)
                        payIncomeSum += pay.Sum;
                }
            }

            // With fullRecalc the event's values are replaced by this batch; without it the batch
            // is added to earlier totals, so the same transactions must not be passed twice.
            if (fullRecalc)
            {
                closeSessionEvent.PayIn = payInSum;
                closeSessionEvent.PayOut = payOutSum;
                closeSessionEvent.PayIncome = payIncomeSum;
            }
            else
            {
                closeSessionEvent.PayIn += payInSum;
                closeSessionEvent.PayOut += payOutSum;
                closeSessionEvent.PayIncome += payIncomeSum;
            }
        }

        /// <summary>
        /// Only orders with CloseInfo count. Write-off orders add their full sum to
        /// SumWriteoffOrders. Other orders add their result sum minus the prepay and minus the
        /// payments processed as a discount. For example, a result of 1000 with a prepay of 200 and
        /// a discount payment of 100 adds 700, or -700 if the order is storned. Prepay and return
        /// transactions are added both to PayOrders and to the caller's salesByType map, which is
        /// modified in place.
        /// </summary>
        private static void UpdatePaymentFields(ICloseSessionEvent closeSessionEvent,
                                                bool fullRecalc,
                                                IReadOnlyCollection<IBaseOrder> orders,
                                                AmountMap<TransactionType> salesByType,
                                                IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions,
                                                IReadOnlyCollection<IOrderPaymentTransaction> returnProductsTransactions)
        {
            decimal payOrdersSum = 0m;
            decimal sumWriteoffOrders = 0m;
            if (orders != null)
            {
                foreach (IBaseOrder order in orders.Where(order => order.CloseInfo != null))
                {
                    if (order.CloseInfo.IsWriteoff)
                    {
                        sumWriteoffOrders += ServiceFactory.Instance.Orders.GetFullSum(order);
                    }
                    else
                    {
                        // Payments handled as discounts are subtracted here so they do not count
                        // as money received for the order.
                        decimal discountPaymentsSum = order.GetPaymentItems()
                                                           .Where(t => t.IsProcessedAsDiscount())
                                                           .Sum(t => t.Sum);

                        decimal sum = ServiceFactory.Instance.Orders.GetResultSum(order, default(IOrderPrices), default(IReadOnlyCollection<IAppliedDiscountItem>), default(IOrderTaxes))
                                       - order.GetPrepaySum()
                                       - discountPaymentsSum;

                        if (order.IsStorned())
                            sum = -sum;

                        payOrdersSum += sum;
                    }
                }
            }

            // Prepayments are always booked as cash sales, whatever way they were paid.
            if (prepayTransactions != null)
            {
                Log.Debug("Calculation prepay transactions");

                foreach (var prepay in prepayTransactions)
                {
                    payOrdersSum += prepay.Sum;
                    salesByType.Add(TransactionType.CASH, prepay.Sum);
                }
            }

            // This collection is enumerated without a null check, so callers must pass an empty
            // collection rather than null. A CashOrderTransaction goes to CASH and every other
            // transaction type goes to CARD.
            foreach (IOrderPaymentTransaction transaction in returnProductsTransactions)
            {
                payOrdersSum += transaction.Sum;

                salesByType.Add(
                    transaction is CashOrderTransaction
                        ? TransactionType.CASH
                        : TransactionType.CARD,
                    transaction.Sum);
            }

            // The Sales fields are read after the prepay and return amounts have been added to
            // salesByType, so they include those amounts on top of whatever the caller already put
            // into the map.
            if (fullRecalc)
            {
                closeSessionEvent.SalesCash = salesByType.GetAmount(TransactionType.CASH);
                closeSessionEvent.SalesCard = salesByType.GetAmount(TransactionType.CARD);
                closeSessionEvent.SalesCredit = salesByType.GetAmount(TransactionType.CREDIT);
                closeSessionEvent.PayOrders = payOrdersSum;
                closeSessionEvent.SumWriteoffOrders = sumWriteoffOrders;
            }
            else
            {
                closeSessionEvent.SalesCash += salesByType.GetAmount(TransactionType.CASH);
                closeSessionEvent.SalesCard += salesByType.GetAmount(TransactionType.CARD);
                closeSessionEvent.SalesCredit += salesByType.GetAmount(TransactionType.CREDIT);
                closeSessionEvent.PayOrders += payOrdersSum;
                closeSessionEvent.SumWriteoffOrders += sumWriteoffOrders;
            }
        }

        /// <summary>
        /// Entry point for the totals. The payment totals and then the pay-in/out totals are
        /// applied with one shared fullRecalc flag.
        /// </summary>
        public static void UpdateVariableFields(this ICloseSessionEvent closeSessionEvent,
                                                bool fullRecalc,
                                                IReadOnlyCollection<IBaseOrder> orders,
                                                AmountMap<TransactionType> salesByType,
                                                IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions,
                                                IReadOnlyCollection<IPayInOutTransaction> payInOutTransactions,
                                                IReadOnlyCollection<IOrderPaymentTransaction> returnProductsTransactions)
        {
            UpdatePaymentFields(closeSessionEvent, fullRecalc, orders, salesByType, prepayTransactions, returnProductsTransactions);
            UpdatePayInOutFields(closeSessionEvent, fullRecalc, payInOutTransactions);
        }

        /// <summary>
        /// A null closeInfo leaves the event untouched. CloseDate takes the server's local time.
        /// </summary>
        public static void UpdateFieldsOnSessionClose(this ICloseSessionEvent closeSessionEvent,
                                                      ISessionCloseInfo closeInfo)
        {
            if (closeInfo == null)
                return;

            var parameters = closeInfo.CloseParameters;

            closeSessionEvent.CloseDate = DateTime.Now;
            closeSessionEvent.ResponsibleUser = parameters.LoggedUser;
            closeSessionEvent.CashRemain = closeInfo.CloseParameters.CashRest;

            Log.Debug("Calculating close session event");

            // Difference between book cash and cash actually taken out of the drawer. Example:
            // book 5000, taking 4000, rest 1200 gives 5000 - 5200 = -200.
            closeSessionEvent.CashDiff = closeInfo.BookCash - (parameters.CashTaking + parameters.CashRest);
        }

        #endregion

        #region Update request

        /// <summary>
        /// The text is never null because failures give string.Empty. The report is queued even
        /// when rendering failed and the text is empty.
        /// </summary>
        public static void UpdateFullReportAndSendToServer(this CafeSession cafeSession, SessionFullReport sessionFullReport)
        {
            string fullReport = TryToGetFullReport(cafeSession);
            sessionFullReport.HtmlText = fullReport;
            Log.DebugFormat("Sending session full-report event to server. Size of report {0} chars", fullReport.Length);
            ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(sessionFullReport);
        }

        /// <summary>
        /// Calculates the report, takes its markup, prints it on a tape with the full tag set and
        /// formats the tape. The finally block logs the elapsed time on both success and failure,
        /// and a caught exception falls through to the empty return.
        /// </summary>
        private static string TryToGetFullReport(this CafeSession cafeSession)
        {
            Log.Info("Start get full report.");
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                var report = ServiceFactory.Instance.Reports.GetFullReport(cafeSession);
                report.Calculate();
                var xReport = report.GetMarkup();

                var tape = new Tape(GetFullReportFontPack(), CharWidthProviderFactory.Monospace);
                tape.Print(xReport, TagSets.Full);

                // The formatted tape yields its lines as pairs; only their values are kept and
                // joined with the platform line break.
                return tape
                    .Format()
                    .Elements()
                    .Select(pair => pair.Value)
                    .Join(Environment.NewLine);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            finally
            {
                stopwatch.Stop();
                Log.InfoFormat("End get full report. Process duration {0}.", stopwatch.Elapsed);
            }

            return string.Empty;
        }

        /// <summary>
        /// One regular font with the provider's default width fills all three text slots of the
        /// pack. The barcode and logo fonts are plain new instances.
        /// </summary>
        private static FontPack GetFullReportFontPack()
        {
            var regularFonts = new Font
                                   {
                                       Width = FontWidthProviderBase.GetDefaultWidth()
                                   };

            var barCodeFont = new BarCodeFont();
            var logoFont = new LogoFont();

            return new FontPack(regularFonts, regularFonts, regularFonts)
                       {
                           BarCode = barCodeFont,
                           Logo = logoFont
                       };
        }

        #endregion
    }
}
