/*
 * Resets VAT invoice numbering counters on a weekly, monthly or annual schedule, and prints refund
 * (storno) cheques one sale per cheque when per-position storno is configured. A background loop
 * sleeps toward the stored next-reset date in steps of at most a week, and wakes early when the
 * reset-period completion source completes; when the date is due it zeroes every counter and
 * stores the next reset date. The storno path splits a multi-sale cheque into sub-tasks and
 * persists them per order in a ProblemChequeTasks container, with one long-running operation per
 * sub-task. Each sub-task is removed from the container once printed, so a failed run resumes with
 * only the unprinted ones. Splitting hands card payments to sales front to back and covers the
 * rest of each sale from prepayment, credit and consideration before cash.
 */
namespace Brarovo.CashServer.Services
{
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using JetBrains.Annotations;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Brarovo.Common;
    using Brarovo.Common.RetailCashRegister;
    using Brarovo.CrossPlatformUtils;
    using Brarovo.CrossPlatformUtils.UsageStatistics;
    using Brarovo.Data;
    using Brarovo.Data.Attributes;
    using Brarovo.Deployment;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Data.Attributes;
    using IxteMex.Api;
    using Brarovo.Licensing.Client;
    using Brarovo.Licensing.Common.TransferObjects;
    using Brarovo.Telemetry;
    using Brarovo.CashServer.Agent.Print;
    using Brarovo.CashServer.Configs;
    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.Services.Config;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.AutoPrint;
    using Brarovo.CashServer.Services.Data.FiscalMarkCodeChecking;
    using Brarovo.CashServer.Services.Data.FrontAgentMessages;
    using Brarovo.CashServer.Services.Data.KeyboardInput;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.LongRunningOperations;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Data.Units;
    using Brarovo.CashServer.Services.Devices;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Logging;
    using Brarovo.CashServer.Services.Shared;
    using Brarovo.Framework.Common;
    using Brarovo.Licensing.Common;
    using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
    using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;

    internal sealed partial class CashRegisterService : ServiceBase, ICashRegisterService, IDisposable
    {
        /// <summary>
        /// Runs until the token is cancelled. Each pass recomputes the wait from the stored
        /// next-reset date, so a date changed during a wait takes effect on the next pass. An
        /// OperationCanceledException is swallowed. Any other exception is logged and rethrown,
        /// which ends the loop.
        /// </summary>
        private async Task RecurringResetVatInvoiceCountersInternalAsync(CancellationToken token)
        {
            try
            {
                while (!token.IsCancellationRequested)
                {
                    bool resetAndUpdate = false;

                    var currentDateTime = DateTime.Now;
                    // Local time is used for the comparison. A reset date in the past or present
                    // gives a non-positive span, which is clamped to zero and treated as due.
                    var timespan = this.cashServer.ServerInfo.VatInvoiceCounteNextResetDate - currentDateTime;
                    var delay = timespan > TimeSpan.Zero ? timespan : TimeSpan.Zero;

                    if (delay <= TimeSpan.Zero)
                    {
                        resetAndUpdate = true;
                    }
                    else
                    {
                        const int WEEK_DAYS = 7;
                        var value = TimeSpan.FromDays(WEEK_DAYS);
                        // Caps a single wait at seven days, so the date is re-read at least
                        // weekly: with the reset 20 days away the loop waits 7, 7 and then 6 days
                        // before resetting.
                        var oneWeekDelay = delay > value ? value : delay;
                        await WaitOrAdjustOneWeekDelayAsync(oneWeekDelay, token);
                    }

                    // Counters are zeroed before the next date is computed. Both calls persist
                    // ServerInfo and use the timestamp read at the top of the pass, so the new
                    // date is derived from the moment the reset was found due.
                    if (resetAndUpdate)
                    {
                        ResetVatInvoiceCounters(currentDateTime);
                        UpdateVatInvoiceCounterNextResetDate(vatInvoiceCounterResetPeriod, currentDateTime);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                Log.Error($"Error while resetting the vat invoice numbering counter: {ex.Message}");
                throw;
            }
        }

        /// <summary>
        /// Returns when the delay elapses, when the outer token is cancelled (the linked delay
        /// completes as cancelled and Task.WhenAny does not throw), or when the reset-period
        /// completion source completes. In the last case the completed source is replaced under
        /// vatInvoiceCounterResetGate with a fresh one, so the next call waits for a new signal
        /// instead of returning at once. The still-pending delay is then cancelled through the
        /// linked source.
        /// </summary>
        private async Task WaitOrAdjustOneWeekDelayAsync(TimeSpan delay, CancellationToken token)
        {
            using var delayCts = CancellationTokenSource.CreateLinkedTokenSource(token);
            var delayTask = Task.Delay(delay, delayCts.Token);
            // The task is read once before waiting, so a replacement made after this point is not
            // observed by this call.
            var configUpdatedTask = vatInvoiceCounterResetPeriodUpdated.Task;

            if (await Task.WhenAny(delayTask, configUpdatedTask) == configUpdatedTask)
            {
                lock (vatInvoiceCounterResetGate)
                {
                    vatInvoiceCounterResetPeriodUpdated.TrySetResult(false);
                    vatInvoiceCounterResetPeriodUpdated =
                        new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                }

                delayCts.Cancel();
            }
        }

        /// <summary>
        /// Stores the next reset midnight after currentDateTime and persists it. DayOfWeek counts
        /// Sunday as 0, so on a Wednesday (3) the weekly case adds 4 days and lands on the coming
        /// Sunday at 00:00, and on a Sunday it adds 7. Monthly gives the 1st of the following
        /// month, and AddMonths rolls December into January of the next year. Annually gives
        /// January 1 of the next year, and any other period stores DateTime.MinValue.
        /// </summary>
        private void UpdateVatInvoiceCounterNextResetDate(VatInvoiceNumberCounterResetPeriodType counterResetPeriodType, DateTime currentDateTime)
        {
            if (counterResetPeriodType == VatInvoiceNumberCounterResetPeriodType.WEEKLY)
            {
                this.cashServer.ServerInfo.VatInvoiceCounteNextResetDate = currentDateTime.AddDays(7 - (int)currentDateTime.DayOfWeek).Date;
            }
            else if (counterResetPeriodType == VatInvoiceNumberCounterResetPeriodType.MONTHLY)
            {
                this.cashServer.ServerInfo.VatInvoiceCounteNextResetDate = new DateTime(currentDateTime.Year, currentDateTime.Month, 1).AddMonths(1);
            }
            else if (counterResetPeriodType == VatInvoiceNumberCounterResetPeriodType.ANNUALLY)
            {
                this.cashServer.ServerInfo.VatInvoiceCounteNextResetDate = new DateTime(currentDateTime.Year + 1, 1, 1);
            }
            else
            {
                this.cashServer.ServerInfo.VatInvoiceCounteNextResetDate = DateTime.MinValue;
            }

            this.cashServer.SaveServerInfo();
            Log.Info($"Updating the time of the next reset of the vat invoice numbering counter. DateTime: {currentDateTime}, Type: {counterResetPeriodType}");
        }

        /// <summary>
        /// Zeroes the number and stamps the refresh time on every stored counter, then saves
        /// ServerInfo once after the loop. An empty counter list still saves and logs.
        /// </summary>
        private void ResetVatInvoiceCounters(DateTime currentDateTime)
        {
            foreach (var vatInvoiceCounterInfo in this.cashServer.ServerInfo.VatInvoiceCounters)
            {
                vatInvoiceCounterInfo.VatInvoiceNumber = 0;
                vatInvoiceCounterInfo.RefreshDate = currentDateTime;
            }

            this.cashServer.SaveServerInfo();
            Log.Info($"Reset vat invoice numbering counter. DateTime: {currentDateTime}");
        }

        /// <summary>
        /// Prints a storno cheque either as one document or, when NeedToSplitChequeTask holds, as
        /// one cheque per sale. The split tasks are persisted per order before any printing, and
        /// each is removed and saved right after it prints successfully, so a later call for the
        /// same order after a failure prints only the remaining sales. Returns the first failed
        /// result or the last successful one. An empty split or an already emptied container
        /// returns success without printing.
        /// </summary>
        private AgentPostResult DoStornoCheque([NotNull] ICashRegister device, [NotNull] ChequeTask chequeTask, [NotNull] CashRegisterChequeExtensions chequeExtensions,
            [NotNull] ChequeAdditionalInfo chequeAdditionalInfo, [NotNull] IOrderPrices orderPrices, [NotNull] IOrderTaxes orderTaxes, [NotNull] ILockedObjectsToken token,
            [NotNull] Action<string> changeProgressBarMessage)
        {
            if (!NeedToSplitChequeTask(device, chequeTask))
            {
                Log.Info($"Do storno cheque without split. Order id: {chequeExtensions.PastOrderId}, num: {chequeExtensions.PastOrderNumber}, sum: {chequeTask.ResultSum}, EInvoiceNumber: {chequeTask.EInvoiceNumber}");
                return ChequePrinterDriverHelper.DoCheque(device, chequeTask, chequeAdditionalInfo, chequeExtensions, orderPrices, orderTaxes, token, changeProgressBarMessage);
            }

            AgentPostResult result = null;

            var orderId = chequeTask.OrderId;
            // SingleOrDefault throws if more than one container exists for the order. An existing
            // container comes from an earlier attempt, and its saved tasks are reused instead of
            // splitting again.
            var chequeTasks = this.entitiesManager.FrontEntities.GetAll<ProblemChequeTasks>().SingleOrDefault(i => i.OrderId == orderId);
            if (chequeTasks == null)
            {
                // Splitting consumes chequeTask.CardPayments: payments assigned to sales are
                // removed from that list, and an overshooting payment is reduced in place.
                var splittedTasks = SplitChequeTask(chequeTask, IsZeroChequeTaskSupported()).ToArray();
                if (splittedTasks.Length == 0)
                {
                    Log.Info($"Do storno cheque has no positions to print. Order id: {chequeExtensions.PastOrderId}, num: {chequeExtensions.PastOrderNumber}");
                    return new AgentOkResult { Success = true };
                }
                // OrderId is read with .Value, so this path expects the cheque task to carry an
                // order id. The container is saved before anything is printed.
                chequeTasks = new ProblemChequeTasks(orderId.Value, splittedTasks);
                chequeTasks.Save();
            }
            else if (chequeTasks.Tasks.Count == 0)
            {
                Log.Info($"Do storno cheque skips empty saved container. Order id: {chequeExtensions.PastOrderId}, num: {chequeExtensions.PastOrderNumber}");
                return new AgentOkResult { Success = true };
            }

            // Header fields are refreshed from the current cheque task, so reused tasks print with
            // the current cashier, texts and fiscal tags rather than those saved by the earlier
            // attempt.
            foreach (var task in chequeTasks.Tasks)
            {
                CopyParentChequeTaskFields(chequeTask, task);
            }

            // ToArray finds or creates an operation for every task before the save below, so each
            // newly assigned OperationId is stored in the container. The array is also a snapshot,
            // which lets the loop remove tasks from chequeTasks.Tasks while it iterates.
            var toPrint = chequeTasks.Tasks
                .Select(task => new
                {
                    Task = task,
                    Operation = GetOrCreatePerItemRefundOperation(device, chequeTasks, task)
                })
                .ToArray();
            chequeTasks.Save();

            foreach (var item in toPrint)
            {
                var task = item.Task;
                var operation = item.Operation;

                var response = operation.Response?.Result;
                // A stored successful response means an earlier attempt printed this cheque but
                // did not remove its task. The print is skipped and that response becomes the
                // result.
                if (response != null && response.Success)
                {
                    operation.SetStatus(OperationStatus.Completed).Save();
                    result = response;
                    Log.Info($"Skip already printed storno cheque, order id: {chequeExtensions.PastOrderId}, num: {chequeExtensions.PastOrderNumber}, sum: {task.ResultSum}, operation id: {operation.Operation.Id}");
                }
                else
                {
                    // Request data and the InProgress status are saved before printing, so the
                    // operation records what was being printed if the print is interrupted.
                    operation.SetRequestData(task);
                    operation.Save();
                    operation.SetStatus(OperationStatus.InProgress).Save();

                    result = ChequePrinterDriverHelper.DoCheque(device, task, chequeAdditionalInfo, chequeExtensions, orderPrices, orderTaxes, token, changeProgressBarMessage);

                    operation.SetResponseData(result).Save();
                    operation.SetStatus(OperationStatus.Completed).Save();
                    Log.Info($"Do storno cheque with order id: {chequeExtensions.PastOrderId}, num: {chequeExtensions.PastOrderNumber}, sum: {task.ResultSum}, operation id: {operation.Operation.Id}");
                }

                // On failure the task stays in the container and later tasks are not attempted.
                if (!result.Success)
                {
                    return result;
                }

                // Removing and saving after each success keeps a retry from reprinting this sale.
                chequeTasks.Tasks.Remove(task);
                chequeTasks.Save();
            }

            return result;
        }

        /// <summary>
        /// Returns the PrintPerItemRefundCheque operation whose id the task already holds. A new
        /// operation for the order and device is created when the task has no id or the stored id
        /// no longer resolves. The new id is written into the task only in memory, and the caller
        /// saves the container to persist it.
        /// </summary>
        private ILongRunningOperationBuilder GetOrCreatePerItemRefundOperation(ICashRegister device, ProblemChequeTasks chequeTasks, ChequeTask task)
        {
            if (task.OperationId != null)
            {
                var operation = this.longRunningOperationsHelper.TryGetBuilder(operation =>
                    operation.Id == task.OperationId.Value && operation.OperationType == OperationType.PrintPerItemRefundCheque);
                if (operation != null)
                {
                    return operation;
                }

                Log.Warn($"Long-running operation {task.OperationId.Value} for per-item refund task {task.Id} is not found, a new one will be created.");
                task.OperationId = null;
            }

            var result = this.longRunningOperationsHelper.CreateBuilder(OperationType.PrintPerItemRefundCheque, sessionId: null, orderId: chequeTasks.OrderId, cashRegisterId: device.Id, agentId: device.AgentId, task: null);
            task.OperationId = result.Operation.Id;

            return result;
        }

        /// <summary>
        /// Deletes the order's stored split-task container, even one that still holds unprinted
        /// tasks, whose count is logged. Does nothing when the order has no container.
        /// </summary>
        private void TryDeleteProblemChequeTasks(Guid orderId)
        {
            var chequeTasks = this.entitiesManager.FrontEntities.GetAll<ProblemChequeTasks>().SingleOrDefault(i => i.OrderId == orderId);
            if (chequeTasks == null)
            {
                return;
            }

            Log.Info($"Do storno cheque deletes saved container. Order id: {orderId}, remaining tasks: {chequeTasks.Tasks.Count}");
            this.entitiesManager.FrontEntities.Delete(chequeTasks);
        }

        /// <summary>
        /// Lazily yields one sub-task per sale, dropping zero-sum sales unless zeroSumSupported.
        /// Whatever a sale's card payments leave is covered in turn by prepayment, credit and
        /// consideration, each drawn from a running total shared across sales, and the rest becomes
        /// cash. Example: a sale of 100 with card 30 leaves 70. With prepayment 50 and credit 40
        /// remaining, prepayment takes 50, credit takes 20 and cash is 0, leaving credit 20 for the
        /// next sale.
        /// </summary>
        private static IEnumerable<ChequeTask> SplitChequeTask(ChequeTask chequeTask, bool zeroSumSupported)
        {
            var totalPrepaySum = chequeTask.PrepaymentSum;
            var totalCreditSum = chequeTask.CreditSum;
            var totalConsiderationSum = chequeTask.ConsiderationSum;
            var mapping = GetMapping(chequeTask.CardPayments, chequeTask.Sales.Where(s => zeroSumSupported || s.Sum != 0).ToArray());
            foreach (var item in mapping)
            {
                var totalSum = item.Key.Sum.GetValueOrDefault() - item.Value.Sum(s => s.Sum);
                var prepaySum = GetSettlementSumPart(totalPrepaySum, totalSum);
                totalSum -= prepaySum;
                totalPrepaySum -= prepaySum;
                var creditSum = GetSettlementSumPart(totalCreditSum, totalSum);
                totalSum -= creditSum;
                totalCreditSum -= creditSum;
                var considerationSum = GetSettlementSumPart(totalConsiderationSum, totalSum);
                totalSum -= considerationSum;
                totalConsiderationSum -= considerationSum;
                // ResultSum keeps the full sale sum, while CashPayment holds only the part left
                // after card payments and settlements.
                var splittedTask = new Brarovo.Data.ChequeTask(Guid.NewGuid(), null, null, false, false, totalSum, chequeTask.OrderId)
                {
                    Id = Guid.NewGuid(),
                    CashPayment = totalSum,
                    ResultSum = item.Key.Sum.GetValueOrDefault(),
                    PrepaymentSum = prepaySum,
                    CreditSum = creditSum,
                    ConsiderationSum = considerationSum,
                }.ConvertToDTO<ChequeTask>();
                CopyParentChequeTaskFields(chequeTask, splittedTask);
                splittedTask.Sales.Add(item.Key);
                splittedTask.CardPayments.AddRange(item.Value);
                yield return splittedTask;
            }
        }

        /// <summary>
        /// Copies the cheque-level fields that every sub-task shares, leaving sums, sales,
        /// payments, ids and OperationId untouched. FiscalTags alone is rebuilt through
        /// CloneFiscalTags, so the target gets its own tag tree.
        /// </summary>
        private static void CopyParentChequeTaskFields(ChequeTask source, ChequeTask target)
        {
            target.CashierId = source.CashierId;
            target.CashierName = source.CashierName;
            target.CashierTaxpayerId = source.CashierTaxpayerId;
            target.Success = source.Success;
            target.Detailed = source.Detailed;
            target.DeviceId = source.DeviceId;
            target.DocumentType = source.DocumentType;
            target.Discount = source.Discount;
            target.DiscountSum = source.DiscountSum;
            target.Increase = source.Increase;
            target.IncreaseSum = source.IncreaseSum;
            target.IsBuy = source.IsBuy;
            target.IsOfdElectronicChequeOnly = source.IsOfdElectronicChequeOnly;
            target.IsPrepay = source.IsPrepay;
            target.OfdEmail = source.OfdEmail;
            target.OfdPhoneNumber = source.OfdPhoneNumber;
            target.OperationTime = source.OperationTime;
            target.OpenTime = source.OpenTime;
            target.OrderNum = source.OrderNum;
            target.PrintArticle = source.PrintArticle;
            target.PrintNds = source.PrintNds;
            target.Storno = source.Storno;
            target.IsCancellation = source.IsCancellation;
            target.CancellingSaleNumber = source.CancellingSaleNumber;
            target.TableNum = source.TableNum;
            target.TableNumber = source.TableNumber;
            target.TextAfterChequeString = source.TextAfterChequeString;
            target.TextAfterCheque = source.TextAfterCheque;
            target.TextBeforeChequeString = source.TextBeforeChequeString;
            target.TextBeforeCheque = source.TextBeforeCheque;
            target.BillNumber = source.BillNumber;
            target.RoundSum = source.RoundSum;
            target.CustomerDetailsInfo = source.CustomerDetailsInfo;
            target.GuestId = source.GuestId;
            target.SettlementAddress = source.SettlementAddress;
            target.SettlementPlace = source.SettlementPlace;
            target.IsInternetPayment = source.IsInternetPayment;
            target.TaxationSystem = source.TaxationSystem;
            target.IsProductRefund = source.IsProductRefund;
            target.AdditionalChequeAttribute = source.AdditionalChequeAttribute;
            target.FillAdditionalUserData = source.FillAdditionalUserData;
            target.DepartmentCode = source.DepartmentCode;
            target.EInvoiceType = source.EInvoiceType;
            target.EInvoiceNumber = source.EInvoiceNumber;
            target.FiscalTags = CloneFiscalTags(source.FiscalTags);
        }

        /// <summary>
        /// Recursively rebuilds the tag tree. A null list at any depth stays null.
        /// </summary>
        private static List<FiscalTag> CloneFiscalTags(List<FiscalTag> source)
            => source?.ConvertAll(tag => new FiscalTag(tag.Code, tag.Value, CloneFiscalTags(tag.ChildTags)));

        /// <summary>
        /// Assigns card payments to sales front to back. For each sale, GetList takes the leading
        /// payments until their total reaches the sale sum, and those payments are removed from the
        /// front of the caller's list. Any overshoot is split: the last taken payment is cut down,
        /// and the excess goes back to the front as a new payment with the same attributes for the
        /// next sale. Example: payments 60 and 50 with sales 100 and 10 give the first sale 60 and
        /// 40, and the second sale 10.
        /// </summary>
        private static IEnumerable<KeyValuePair<ChequeSale, IReadOnlyCollection<ChequeCardPayment>>> GetMapping(List<ChequeCardPayment> chequeTaskCardPayments, IReadOnlyCollection<ChequeSale> sales)
        {
            foreach (var sale in sales)
            {
                var sum = sale.Sum.GetValueOrDefault();
                var salePayments = GetList(chequeTaskCardPayments, sum);
                if (salePayments.Count > 0)
                {
                    var last = salePayments.Last();
                    chequeTaskCardPayments.RemoveRange(0, salePayments.Count);

                    // A negative diff means the payments ran out before covering the sale. Nothing
                    // is put back, and the shortfall is left to settlements and cash in
                    // SplitChequeTask.
                    var diff = salePayments.Sum(i => i.Sum) - sum;
                    if (diff > decimal.Zero)
                    {
                        // при разделении последний cardPayment нужно уменьшить
                        chequeTaskCardPayments.Insert(0, new ChequeCardPayment(last.Name, diff, last.Comment)
                        {
                            ChequeNumber = last.ChequeNumber,
                            CurrencyName = last.CurrencyName,
                            IsDefaultNonCash = last.IsDefaultNonCash,
                            IsFiscal = last.IsFiscal,
                            PaymentRegisterId = last.PaymentRegisterId,
                            SumInCurrency = last.SumInCurrency
                        });
                        last.Sum -= diff;
                    }
                }
                yield return new KeyValuePair<ChequeSale, IReadOnlyCollection<ChequeCardPayment>>(sale, salePayments);
            }
        }

        /// <summary>
        /// Returns the shortest prefix of payments whose total reaches saleSum, or all payments if
        /// it is never reached. The do-while always takes at least one payment: for a zero-sum sale
        /// the first payment is taken whole, and GetMapping then reduces it to zero and returns its
        /// full amount to the list.
        /// </summary>
        private static IReadOnlyCollection<ChequeCardPayment> GetList(List<ChequeCardPayment> chequeTaskCardPayments, decimal saleSum)
        {
            if (chequeTaskCardPayments.Count == 0)
            {
                return Array.Empty<ChequeCardPayment>();
            }
            decimal sum = 0;
            var i = 0;
            do
            {
                sum += chequeTaskCardPayments[i++].Sum;
            } while (saleSum > sum && chequeTaskCardPayments.Count > i);
            return chequeTaskCardPayments.Take(i).ToArray();
        }

        /// <summary>
        /// The part of a settlement total applied to one sale is the smaller of the two when both
        /// are positive, otherwise zero. Example: a total of 50 against 20 remaining gives 20, and
        /// a remaining amount of 0 or less gives 0.
        /// </summary>
        private static decimal GetSettlementSumPart(decimal totalSum, decimal cashSum)
        {
            return totalSum > decimal.Zero && cashSum > decimal.Zero
                ? Math.Min(cashSum, totalSum)
                : decimal.Zero;
        }

        /// <summary>
        /// Static, so one event is shared by all service instances. It starts signaled, so the
        /// first wait passes at once, and after that each wait lets a single caller through per
        /// Set.
        /// </summary>
        private static readonly AutoResetEvent CashRegisterSerialOperationEvent = new AutoResetEvent(true);
        private static readonly TimeSpan SerialOperationTimeout = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Splitting requires all four conditions: a storno cheque, the per-position storno
        /// setting, a non-virtual device and more than one sale. A single-sale cheque is always
        /// printed as one document.
        /// </summary>
        private bool NeedToSplitChequeTask(ICashRegister device, ChequeTask chequeTask)
        {
            return chequeTask.Storno && configService.CashServerConfig.CashRegisterStornoPerPosition && !device.IsVirtual() && chequeTask.Sales.Count > 1;
        }

        /// <summary>
        /// Per-section VAT groups keyed by VatData and ordered by VatDataComparer. The constructor
        /// seeds the map with one entry holding the first item's VAT sum and id.
        /// </summary>
        private sealed class SectionGroupedOrderItemsInfo
        {
            [NotNull]
            public SortedDictionary<VatData, GroupedOrderItemsInfo> VatMap { get; }

            public SectionGroupedOrderItemsInfo(
                [NotNull] VatData vatData, decimal vatSum, Guid orderItemId)
            {
                VatMap = new SortedDictionary<VatData, GroupedOrderItemsInfo>(VatDataComparer.Instance)
                         {
                             {
                                 vatData,
                                 new GroupedOrderItemsInfo(vatSum, orderItemId)
                             }
                         };
            }
        }

        /// <summary>
        /// VAT sum and order item ids collected for one VAT group, starting from a single item.
        /// </summary>
        private sealed class GroupedOrderItemsInfo
        {
            public decimal VatSum { get; set; }
            public IList<Guid> OrderItemIds { get; set; }

            public GroupedOrderItemsInfo(decimal vatSum, Guid orderItemId)
            {
                VatSum = vatSum;
                OrderItemIds = new List<Guid> { orderItemId };
            }
        }

        private sealed partial class ExtendedChequeSale
        {
            private readonly CashRegisterService cashRegisterService;
            private readonly int? markIndex;
            private readonly bool needSplitMultiCodes;

            [NotNull]
            internal IDishOrderEntry Item { get; }
            internal int Section { get; }
            internal IBaseOrderGuest Guest { get; }
            internal ICookingPlaceType CookingPlaceType { get; }
            internal IProductSize ProductSize { get; }
            internal string Comment { get; }
        }
    }
}
