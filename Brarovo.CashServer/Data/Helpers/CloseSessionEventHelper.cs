/*
 * Fills in the money totals of a cash-session close event and builds the session's full report as
 * text. UpdateVariableFields runs the order and payment totals first and then the pay-in/out
 * totals. Each either overwrites the event's fields or adds to them, depending on fullRecalc, so
 * repeated incremental calls build up a running sum. UpdateFieldsOnSessionClose records the close
 * time, the user, the remaining cash and the cash discrepancy. UpdateFullReportAndSendToServer
 * renders the report through a virtual tape and queues the report entity for sending. A render
 * failure leaves the report text empty rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Helpers
{
    internal static class CloseSessionEventHelper
    {
        /// <summary>
        /// A null collection leaves all three totals at zero. With fullRecalc that resets the
        /// fields to zero; without it the fields are unchanged. Transaction types other than the
        /// three listed are ignored.
        /// </summary>
        private static void UpdatePayInOutFields(ICloseSessionEvent closeSessionEvent, bool fullRecalc, IEnumerable<IPayInOutTransaction> payInOutTransactions)
        {
            decimal totalPayIn = 0, totalPayOut = 0, totalPayIncome = 0;

            if (payInOutTransactions != null)
            {
                Log.Debug("Calculation pay in/out transactions");
                foreach (var transaction in payInOutTransactions)
                {
                    // Pay-outs are subtracted, so they build up as a negative total: pay-outs of
                    // 100 and 50 give a PayOut of -150.
                    if (transaction.Type == TransactionType.PAYIN)
                        totalPayIn += transaction.Sum;
                    else if (transaction.Type == TransactionType.PAYOUT)
                        totalPayOut -= transaction.Sum;
                    else if (transaction.Type == TransactionType.PAY_COLLECTION)
                        totalPayIncome += transaction.Sum;
                }
            }

            // fullRecalc replaces the stored values; otherwise these totals are added on top as a
            // change.
            if (fullRecalc)
            {
                closeSessionEvent.PayIn = totalPayIn;
                closeSessionEvent.PayOut = totalPayOut;
                closeSessionEvent.PayIncome = totalPayIncome;
            }
            else
            {
                closeSessionEvent.PayIn += totalPayIn;
                closeSessionEvent.PayOut += totalPayOut;
                closeSessionEvent.PayIncome += totalPayIncome;
            }
        }

        /// <summary>
        /// Changes the caller's salesByType map by adding prepayment and return amounts to it. The
        /// map and returnProductsTransactions are used without a null check, so both must be
        /// non-null. Orders and prepayments may be null.
        /// </summary>
        private static void UpdatePaymentFields(ICloseSessionEvent closeSessionEvent, bool fullRecalc, IReadOnlyCollection<IBaseOrder> orders, AmountMap<TransactionType> salesByType, IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions, IReadOnlyCollection<IOrderPaymentTransaction> returnProductsTransactions)
        {
            decimal totalOrdersPay = 0;
            decimal totalOrdersWriteoff = 0;

            if (orders != null)
            {
                // Only closed orders, those with CloseInfo set, count toward the totals.
                foreach (var order in orders.Where(order => order.CloseInfo != null))
                {
                    // BUGFIX: закрытые заказы в списании нельзя обрабатывать потому что иначе выручка будет посчитана с ошибками
                    //   из-за нормализации оплат со скидочными типами оплат
                    if (order.CloseInfo.IsWriteoff)
                    {
                        // A written-off order adds its full sum to the write-off total only and is
                        // kept out of PayOrders.
                        totalOrdersWriteoff += ServiceFactory.Instance.Orders.GetFullSum(order);
                        continue;
                    }

                    // Если заказ оплачен по типу оплаты "скидка", то нужно вычесть сумму по этой скидке из оплаты заказа (по этому заказу).
                    decimal sumDiscPayments = order.GetPaymentItems().Where(t => t.IsProcessedAsDiscount()).Sum(t => t.Sum);

                    // Посчитаем разницу между суммой заказа и предоплатой с учетом сумм, которые были оплачены по типам оплат-скидкам.
                    decimal restSum = ServiceFactory.Instance.Orders.GetResultSum(order) - order.GetPrepaySum() - sumDiscPayments;

                    // В случае рассторнированных заказов суммы заказов вычитаются из ОбщиеПродажиПоЗаказам.
                    if (order.IsStorned())
                    {
                        // Example: a result sum of 1000 with a 300 prepayment and 100 paid by a
                        // discount-type payment leaves 600. If the order was storned, this becomes
                        // -600.
                        restSum = -restSum;
                    }

                    totalOrdersPay += restSum;
                }
            }

            if (prepayTransactions != null)
            {
                Log.Debug("Calculation prepay transactions");
                foreach (var transaction in prepayTransactions)
                {
                    // Each prepayment counts toward PayOrders and is booked as a cash sale,
                    // whatever way it was actually paid.
                    totalOrdersPay += transaction.Sum;
                    salesByType.Add(TransactionType.CASH, transaction.Sum);
                }
            }

            // A CashOrderTransaction is booked as cash, and any other transaction type as card.
            // Sums are added as they are, so any sign comes from the transaction itself.
            foreach (var transaction in returnProductsTransactions)
            {
                totalOrdersPay += transaction.Sum;
                salesByType.Add(transaction is CashOrderTransaction
                    ? TransactionType.CASH
                    : TransactionType.CARD, transaction.Sum);
            }

            // The sales figures read the whole map, so they include amounts the caller put in
            // before this call as well as the ones added above.
            if (fullRecalc)
            {
                closeSessionEvent.SalesCash = salesByType.GetAmount(TransactionType.CASH);
                closeSessionEvent.SalesCard = salesByType.GetAmount(TransactionType.CARD);
                closeSessionEvent.SalesCredit = salesByType.GetAmount(TransactionType.CREDIT);
                closeSessionEvent.PayOrders = totalOrdersPay;
                closeSessionEvent.SumWriteoffOrders = totalOrdersWriteoff;
            }
            else
            {
                closeSessionEvent.SalesCash += salesByType.GetAmount(TransactionType.CASH);
                closeSessionEvent.SalesCard += salesByType.GetAmount(TransactionType.CARD);
                closeSessionEvent.SalesCredit += salesByType.GetAmount(TransactionType.CREDIT);
                closeSessionEvent.PayOrders += totalOrdersPay;
                closeSessionEvent.SumWriteoffOrders += totalOrdersWriteoff;
            }
        }

        /// <summary>
        /// The two steps write separate fields of the event, so neither one's result depends on the
        /// other.
        /// </summary>
        public static void UpdateVariableFields(this ICloseSessionEvent closeSessionEvent,
            bool fullRecalc,
            IReadOnlyCollection<IBaseOrder> orders,
            AmountMap<TransactionType> salesByType,
            IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions,
            IReadOnlyCollection<IPayInOutTransaction> payInOutTransactions,
            IReadOnlyCollection<IOrderPaymentTransaction> returnProductsTransactions)
        {
            UpdatePaymentFields(closeSessionEvent, fullRecalc, orders, salesByType, prepayTransactions,
                returnProductsTransactions);
            UpdatePayInOutFields(closeSessionEvent, fullRecalc, payInOutTransactions);
        }

        public static void UpdateFieldsOnSessionClose(this ICloseSessionEvent closeSessionEvent, ISessionCloseInfo closeInfo)
        {
            // A null closeInfo leaves the event untouched. CloseParameters is used without a
            // check, so it must be non-null.
            if (closeInfo == null)
                return;

            var closeParameters = closeInfo.CloseParameters;

            // The close time is the server's local time, not UTC.
            closeSessionEvent.CloseDate = DateTime.Now;
            closeSessionEvent.ResponsibleUser = closeParameters.LoggedUser;
            closeSessionEvent.CashRemain = closeInfo.CloseParameters.CashRest;

            // Example: book cash of 5000, with 3000 taken and 1900 left, gives a difference of
            // 100. A positive value is a surplus and a negative value is a shortfall.
            Log.Debug("Calculating close session event");
            // Разница = Касса - (Изъятие + Остаток)
            closeSessionEvent.CashDiff = closeInfo.BookCash - (closeParameters.CashTaking + closeParameters.CashRest);
        }

        /// <summary>
        /// Обновляет сообщение об итоговом отчете и отправляет на сервер.
        /// </summary>
        /// <param name="cafeSession">Кассовая смена.</param>
        /// <param name="sessionFullReport">Сущность итогового отчета.</param>
        public static void UpdateFullReportAndSendToServer(this CafeSession cafeSession, SessionFullReport sessionFullReport)
        {
            // On a render failure this is an empty string. The entity is still queued with empty
            // text, and the logged size is 0.
            var fullReport = TryToGetFullReport(cafeSession);
            sessionFullReport.HtmlText = fullReport;

            Log.DebugFormat("Sending session full-report event to server. Size of report {0} chars", fullReport.Length);
            ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(sessionFullReport);
        }

        /// <summary>
        /// Gets the report from the service, calculates it, then takes its markup and prints it
        /// onto a tape with the full tag set. The formatted lines are joined with newlines. Any
        /// exception is logged and swallowed, and the finally block logs the duration whether
        /// rendering succeeded or failed.
        /// </summary>
        private static string TryToGetFullReport(this CafeSession cafeSession)
        {
            Log.Info("Start get full report.");
            var stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            try
            {
                var report = ServiceFactory.Instance.Reports.GetFullReport(cafeSession);
                report.Calculate();

                var markup = report.GetMarkup();

                var tape = new Tape(GetFullReportFontPack(),
                    CharWidthProviderFactory.DefaultCharWidthProvider);
                tape.Print(markup, TagSets.Full);

                // Each formatted element is a pair, and only its value, the line text, is kept.
                return tape.Format().Elements().Select(pair => pair.Value).Join(Environment.NewLine);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            finally
            {
                stopwatch.Stop();
                Log.InfoFormat("End get full report. Process duration {0}.", stopwatch.Elapsed);
            }

            return string.Empty;
        }

        /// <summary>
        /// The same text font fills all three text slots. Its width comes from the full-report tape
        /// provider, and barcode and logo fonts are added alongside it.
        /// </summary>
        private static FontPack GetFullReportFontPack()
        {
            var font = new Font { Width = FontWidthProviderFactory.FullReportTapeProvider.GetDefaultWidth() };
            var barcodeFont = new BarCodeFont();
            var logoFont = new LogoFont();

            return new FontPack(font, font, font) {
                BarCode = barcodeFont, 
                Logo = logoFont
            };
        }

        #region Поля

        /// <summary>
        /// A single logger shared by every method in the class.
        /// </summary>
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof(CloseSessionEventHelper));

        #endregion
    }
}
