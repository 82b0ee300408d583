using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Server;
using Brarovo.CashServer.Data.Entities.Helpers;
using Brarovo.CashServer.Data.Extensions;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.Helpers;
using Brarovo.CashServer.Data.Interfaces;
using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Billing;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.DbMigrations;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.BraratroPay;
using Brarovo.CashServer.Util;
using Brarovo.Data;
using Brarovo.Framework.Attributes.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity]
    public sealed class CafeSession : SynchronizedFrontEntity, ICafeSession
    {
        #region Private fields

        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CafeSession));

        private readonly ICloneableDictionary<IUser, ICashierSession> cashierSessions = new CloneSafeSynchronizedDictionary<IUser, ICashierSession>();

        private readonly ICloneableList<IUser> responsibleUsers = new CloneSafeSynchronizedList<IUser>();

        [Transient]
        public List<Guid> OrdersInProcessing { get; } = new List<Guid>();

        private Guid closeSessionEventId;
        private Guid sessionFullReportId;
        private DateTime? firstCloseDate;
        private int? fiscalNumber;
        private IUser openedCashier;
        [Transient]
        private CloseSessionEvent cachedCloseSessionEvent;
        [Transient]
        private SessionFullReport cachedServerFullReport;
        private bool doFullRecalc;

        private readonly ICloneableList<IRecalculateInfo> recalculations = new CloneSafeSynchronizedList<IRecalculateInfo>();

        #endregion

        #region Fields

        private bool IndependentCafeSession => FrontEntity.Services.License.IsModulePresent(LicenseModule.IksPatch);
        
        public ICashRegister CashRegister { get; private set; }

        public int Number { get; private set; }

        internal void SetFiscalNumber(int newFiscalNumber)
        {
            if (fiscalNumber == newFiscalNumber)
            {
                return;
            }
            Log.Debug($"Change fiscal number from {fiscalNumber} to {newFiscalNumber} for session #{Number} ({Id})");
            fiscalNumber = newFiscalNumber;
            this.Save();
        }

        public DateTime OpenDate { get; private set; }

        public string TaxpayerIdNumber { get; private set; }

        public decimal StartCash { get; private set; }

        public ISessionCloseInfo CloseInfo { get; private set; }

        [Transient]
        private readonly object isFullReportOutdatedSyncObject = new object();

        [Transient]
        public bool IsFullReportOutdated { get; private set; }

        public IUser ResponsibleManager { get; private set; }

        public IReadOnlyCollection<IBaseOrderEntity> GetClosedOrders()
        {
            return
                FrontEntity.Services.FrontEntities.GetAll<IBaseOrderEntity>()
                    .Where(order => order.Status == OrderStatus.CLOSED)
                    .Where(order => order.SessionId == Id)
                    .ToList();
        }

        public IReadOnlyCollection<IBaseOrderEntity> GetStornedOrders()
        {
            return
                FrontEntity.Services.FrontEntities.GetAll<IBaseOrderEntity>()
                    .Where(order => order.IsStorned())
                    .Where(order => order.SessionId == Id)
                    .ToList();
        }

        public ICloneableList<IRecalculateInfo> Recalculations => recalculations;
        public string CashRegisterSerial { get; private set; }
        public bool IsClosed => (CloseInfo != null);

        public decimal GetCash()
        {
            return CashRegister.GetRealBookCash() ?? GetCalculatedBookCash();
        }

        public decimal GetCalculatedBookCash()
        {
            return CashRegister.GetCalculatedBookCash();
        }

        public decimal GetCalculatedBookCash(ICashDrawerHolder cashDrawerHolder)
        {
            return CashRegister.GetCalculatedBookCash(cashDrawerHolder);
        }

        public IReadOnlyCollection<IPayInOutTransaction> GetPayInOutTransactions()
        {
            return LocalTransactionManager.Instance.GetTransactionsBySessionId<PayInOutTransaction>(Id)
                    .Cast<IPayInOutTransaction>().ToList();
        }

        public IReadOnlyCollection<IOrderPaymentTransaction> GetPayments()
        {
            return LocalTransactionManager.Instance.GetTransactionsBySessionId<OrderPaymentTransaction>(Id)
                    .Where(transaction => !(transaction is IOrderDonationTransaction))
                    .Cast<IOrderPaymentTransaction>()
                    .ToList();
        }
        //for now we should calc this values sepparately as CommonOrders and FastOrders used different method of calculations
        private IReadOnlyCollection<IOrderPrepayTransaction> GetPrepayTransactions()
        {
            return LocalTransactionManager.Instance.GetTransactionsBySessionId<OrderPaymentTransaction>(Id)
                    .OfType<IOrderPrepayTransaction>()
                    .ToList();
        }

        private IReadOnlyCollection<IOrderPaymentTransaction> GetReturnProductsTransactions()
        {
            return LocalTransactionManager.Instance.GetTransactionsBySessionId<OrderPaymentTransaction>(Id)
                    .OfType<IOrderPaymentTransaction>()
                    .Where(t => t.Type == TransactionType.REVENUE_RETURN)
                    .ToList();
        }

        public static AmountMap<TransactionType> GetPaymentTransactionsMap(Guid cafeSessionId)
        {
            return OrderCloseInfo.MapTransactions(LocalTransactionManager.Instance.GetPaymentTransactionsBySessionId<OrderPaymentTransaction>(cafeSessionId));
        }

        #endregion

        #region Session opening/closing

        internal static void CreateAndOpenCafeSession(ICashRegister cashRegister, IUser responsibleManager, IUser cashier, ILockedObjectsToken lockedObjectsToken, Action<ICafeSession> registerAction)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            if (responsibleManager == null)
            {
                throw new ArgumentNullException(nameof(responsibleManager));
            }

            if (cashier == null)
            {
                throw new ArgumentNullException(nameof(cashier));
            }

            if (lockedObjectsToken == null)
            {
                throw new ArgumentNullException(nameof(lockedObjectsToken));
            }

            if (registerAction == null)
            {
                throw new ArgumentNullException(nameof(registerAction));
            }

            if (!responsibleManager.Allowed(Permission.CAN_OPEN_CAFE_SESSION))
            {
                throw new BrarovoException(CashServerLocalResources.CannotOpenCafeSessionNoPermissions);
            }

            var openDate = DateTime.Now;
            var cafeSession = new CafeSession
            {
                CashRegister = cashRegister,
                CashRegisterSerial = cashRegister.SerialNumber,
                Number = FrontEntity.Services.CafeSessions.GetNextSessionNumber(),
                ResponsibleManager = responsibleManager,
                openedCashier = cashier,
                OpenDate = openDate,
                StartCash = cashRegister.GetRealBookCash() ?? 0,
                TaxpayerIdNumber = GetTaxpayerIdNumberFromOfdData(cashRegister)
            };

            // I.e. can register completed cafe session
            registerAction(cafeSession);

            ServiceFactory.Instance.FrontEntities.DeleteOldDeletedEntities();

            var device = FrontEntity.Services.LocalDevices.LocalTerminal;
            var localTerminalId = device.Id;
            ServiceFactory.Instance.FrontEntities.GetAll<CommonOrder>( o => o.IsFastFoodOrder() && o.Status.IsOpenStatus()
                && o.OwnerTerminalId == localTerminalId).ForEach(order => UpdateOrderOpenedTime(order, openDate, lockedObjectsToken));

            //чтобы смена успела корректно сериализоваться для передачи на сервер нужно выполнить обновление события из внутреннего потока
            //это необходимо в связи с переходом на неблокирующий интерфейс, раньше смена создавалась в клиентском потоке что позволяло при правильно подобранном уровне локов запихнуть всю нужную информацию в сообщение об открытии
            cafeSession.PartialUpdateCloseSessionEvent(null, null, null, null, null);

            FrontEventsHelper.FireSessionOpened(openDate, cashier, responsibleManager, cafeSession.Number, cafeSession.Id);

            cafeSession.cashierSessions[cashier] = new CashierSession(openDate);

            cafeSession.Save();
        }

        private static string GetTaxpayerIdNumberFromOfdData(ICashRegister cashRegister)
        {
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            if (!cashRegister.IsOfdSupported)
            {
                return null;
            }

            var cashRegisterStatusPostResult = Brarovo.CashServer.Agent.Print.ChequePrinterDriverHelper.GetCashRegisterStatus(cashRegister, null, new[] { CashRegisterStatusField.OfdTaxpayerIdNumber });
            CashRegisterStatus cashRegisterStatus;
            if (!cashRegisterStatusPostResult.Success || (cashRegisterStatus = cashRegisterStatusPostResult as CashRegisterStatus)?.HaveOfdTaxpayerIdNumber != true) {
                return null;
            }

            var result = cashRegisterStatus.OfdTaxpayerIdNumber;
            return result;
        }

        private static void UpdateOrderOpenedTime(CommonOrder order, DateTime openedTime, ILockedObjectsToken lockedObjectsToken)
        {
            using (var orderLock = order.GetLockSilent(lockedObjectsToken))
            {
                if (!orderLock.IsSuccessLock)
                {
                    Log.Debug("Lock denied.");
                    return;
                }

                var orderBuilder = order.CreateBuilder();
                orderBuilder.OpenTime = openedTime;
                orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);
            }
        }

        public AgentPostResult Close(ISessionCloseParameters parameters, XElement zReportMarkup, CallerDeterminator determinator, bool suggestRepeatOnError, Action<String> changeProgressBarMessage)
        {
            if (IsClosed)
            {
                throw new BrarovoException(CashServerLocalResources.CannotCloseCafeSessionItIsClosed);
            }

            var nextSessionNumber = FrontEntity.Services.CashRegister.GetSessionNumber(this.CashRegister) + 1;
            AgentPostResult result;
            decimal initialCash = GetCash();
            if (IndependentCafeSession)
            {
                Log.Debug("Closing cafe session, skipping printing Z-report on cash register.");
                result = new AgentOkResult(true);
            }
            else
            {
                Log.Debug("Closing cafe session, printing Z-report on cash register.");
                result = PrintZReport(nextSessionNumber, zReportMarkup,
                    parameters.CashTaking, parameters.Auth.User, parameters.PrintCashRegisterTape, determinator, suggestRepeatOnError, changeProgressBarMessage);
            }

            if (result is AgentOkResult)
            {
                Log.Debug("Finish session close...");
                FinishClose(parameters, initialCash, determinator);
            }
            ServiceFactory.Instance.FrontEntities.DeleteOldDeletedEntities();

            this.Save();
            return result;
        }

        private AgentPostResult PrintZReport(int sessionNumber, XElement zReportMarkup,
            decimal cashRest, IUser authUser, bool printCashRegisterTape, CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage)
        {
            var cashier = FrontEntity.Services.CashRegister.TryGetCashier(CashRegister) ?? authUser;
            var zReportTask = new ZReportTask(CashRegister.Id, printCashRegisterTape, cashier);

            var response = FrontEntity.Services.CashRegister.DoZReport(CashRegister, zReportTask, zReportMarkup, authUser, cashRest, determinator, suggestRepeatOnError, changeProgressBarMessage);
            
            if (response is AgentOkResult)
            {
                return response;
            }

            if (sessionNumber == FrontEntity.Services.CashRegister.GetSessionNumber(CashRegister))
            {
                return new AgentOkResult(true);
            }

            Log.Error("Can't print ZReport: " + response.Message);
            return response;
        }

        public AgentPostResult DoPayOut(IAuthData authData, IUser loggedUser, IUser cashier, decimal cashSumPayOut, 
            ICashDrawer cashDrawer, CallerDeterminator determinator, Action<String> changeProgressBarMessage)
        {
            Log.DebugFormat("Getting cash of cash drawer: {0}", cashDrawer);
            Log.InfoFormat("Cash: {0}", cashSumPayOut);

            if (cashSumPayOut > 0)
            {
                Log.Debug("Processing pay out");
                var payInOutEvent = new PayInOutEvent(DateTime.Now, TransactionType.PAY_COLLECTION, UserActionEventType.PAY_OUT,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount, loggedUser, -cashSumPayOut, ChequeLocalResources.PayOut, cashier, authData, this, cashDrawer);

                Log.Debug("Executing pay out");
                var cashierSession = FrontEntity.Services.CafeSessions[this.CashRegister];
                var taskCashier = cashierSession == null
                    ? cashier
                    : (FrontEntity.Services.CashRegister.TryGetCashier(cashierSession) ?? cashier);
                var task = new PayOutTask(CashRegister.Id, cashSumPayOut, taskCashier);
                
                var payOutResult = FrontEntity.Services.CashRegister.DoPayOut(CashRegister, task, cashier, changeProgressBarMessage, out var actualSum, addToDelayedTransactions:false);
                Log.Debug($"Pay out result: {payOutResult.Success}, cashSumPayOut={cashSumPayOut}, actualSum={actualSum}");
                if (payOutResult.Success)
                {
                    CompletePayInOrOut(payInOutEvent, determinator, false, true, true);
                }
                return payOutResult;
            }
            return new AgentOkResult(true);
        }

        public AgentPostResult DoPayOutOnClose(IAuthData authData, IUser loggedUser, ref decimal cashSumPayOut,
            bool zeroCashOnClose, out bool payOutPerformed, CallerDeterminator determinator, Action<String> changeProgressBarMessage = null)
        {
            payOutPerformed = false;
            Log.Debug("Getting cash");
            var cashPay = cashSumPayOut;
            Log.InfoFormat("Cash: {0}", cashPay);

            var existingPayOut = LocalTransactionManager.Instance.GetPayOutOnCloseSessionTransactionSum(Id);
            Log.InfoFormat("Pay out sum on close cafe session: {0}", existingPayOut);
            if (cashPay > 0 && existingPayOut + cashSumPayOut != 0)
            {
                Log.Debug("Processing pay out");
                var payInOutEvent = new PayInOutEvent(DateTime.Now, TransactionType.PAY_COLLECTION, UserActionEventType.PAY_OUT,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount, loggedUser, -cashSumPayOut, PayInOutSessionCloseComment, loggedUser, authData, this);

                Log.Debug("Executing pay out");
                var cashierSession = FrontEntity.Services.CafeSessions[this.CashRegister];
                var cashier = cashierSession == null
                        ? authData.User
                        : (FrontEntity.Services.CashRegister.TryGetCashier(cashierSession) ?? authData.User);
                var actualCashSum = cashSumPayOut;
                var task = new PayOutTask(CashRegister.Id, cashPay, cashier);
                var payOutResult = zeroCashOnClose ? 
                    new AgentOkResult(true) :
                    FrontEntity.Services.CashRegister.DoPayOut(CashRegister, task, authData.User, changeProgressBarMessage, out actualCashSum, addToDelayedTransactions: false);
                Log.Debug($"Pay out result: {payOutResult.Success}, cashSumPayOut={cashSumPayOut}, actualSum={actualCashSum}");
                if (payOutResult.Success)
                {
                    CompletePayInOrOut(payInOutEvent, determinator, false, true, true);
                    payOutPerformed = true;
                }
                return payOutResult;
            }
            return new AgentOkResult(true);
        }

        public AgentPostResult DoPayInOnClose(IAuthData authData, IUser loggedUser, decimal payInSum, CallerDeterminator determinator, Action<string> changeProgressBarMessage)
        {
            if (payInSum > 0)
            {
                Log.Debug("Executing pay in");
                var cashierSession = FrontEntity.Services.CafeSessions[this.CashRegister];
                var cashier = cashierSession == null
                    ? loggedUser
                    : (FrontEntity.Services.CashRegister.TryGetCashier(cashierSession) ?? loggedUser);
                var task = new PayInTask(CashRegister.Id, payInSum, cashier);
                var payInResult = FrontEntity.Services.CashRegister.DoPayIn(CashRegister, task, loggedUser, changeProgressBarMessage, out var actualCashSum, addToDelayedTransactions: false);
                Log.Debug($"Pay in result: {payInResult.Success}, payInSum={payInSum}, actualSum={actualCashSum}");
                if (!payInResult.Success)
                {
                    //попытка выплаты, если внесение не удалось
                    Log.Debug("Pay out: " + payInSum);
                    var payOutEvent = new PayInOutEvent(DateTime.Now, TransactionType.PAYOUT, UserActionEventType.PAY_OUT,
                            FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount, loggedUser, -payInSum, PayInOutSessionCloseComment, loggedUser, authData, this);
                    CompletePayInOrOut(payOutEvent, determinator, false, true, false);

                    CloseInfo = new SessionCloseInfo(CloseInfo.CloseDate, CloseInfo.BookCash - payInSum, CloseInfo.CloseParameters);

                    PartialUpdateCloseSessionEvent(null, null, null,
                        new[] { new PayInOutTransaction(payOutEvent, payOutEvent.IsFiscal) }, null);
                }
                return payInResult;
            }
            return new AgentOkResult(true);
        }

        public void PayInEvent(IAuthData authData, IUser loggedUser, decimal sum, CallerDeterminator determinator)
        {
            if (sum <= 0)
            {
                return;
            }
            try
            {
                var cashier = loggedUser;
                var payInEvent = new PayInOutEvent(DateTime.Now, TransactionType.PAYIN, UserActionEventType.PAY_IN,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount, loggedUser, sum, PayInOutSessionCloseComment, cashier, authData, this);

                CompletePayInOrOut(payInEvent, determinator, true);
            }
            catch (Exception e)
            {
                Log.Error("Some problems while closing session on pay in. Continuing closing session.", e);
            }
        }

        private void FinishClose(ISessionCloseParameters parameters, decimal cashSum, CallerDeterminator determinator)
        {
            Log.Info("Start FinishClose");
            var closeDate = DateTime.Now;

            try
            {
                if (CashRegister.GetZeroCashOnClose() && cashSum > 0)
                {
                    Log.Debug("PayOut transaction");
                    var payInOutEvent = new PayInOutEvent(closeDate, TransactionType.PAY_COLLECTION, UserActionEventType.PAY_COLLECTION,
                        FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount, parameters.LoggedUser, -cashSum, PayInOutSessionCloseComment, parameters.LoggedUser, parameters.Auth, this);

                    CompletePayInOrOut(payInOutEvent, determinator, true, true, true);

                    parameters.CashTaking = cashSum;
                    parameters.CashRest -= cashSum;
                }
            }
            catch (Exception e)
            {
                Log.Error("Some problems while closing session on pay out. Continuing closing session.", e);
            }

            try
            {
                Log.Debug("Closing cashiers sessions");
                foreach (var cashier in new List<IUser>(cashierSessions.Keys))
                {
                    CloseCashierSessionWithoutRecalculate(cashier);
                }
            }
            catch (Exception e)
            {
                Log.Error("Some problems while closing session on closing cashiers session. Continuing closing session.", e);
            }

            Log.Debug("Gavering session close info");
            CloseInfo = new SessionCloseInfo(closeDate, GetCash(), parameters);
            this.Save();

            FullUpdateCloseSessionEvent();

            FrontEventsHelper.FireSessionClosed(this);
            responsibleUsers.Clear();
            this.Save();
            Log.Info("Finished FinishClose");
        }

        public void EmergencyClose(ISessionCloseParameters parameters)
        {
            Log.Debug("Gavering session close info");
            CloseInfo = new SessionCloseInfo(DateTime.Now, GetCalculatedBookCash(), parameters);
            FullUpdateCloseSessionEvent();
            FrontEventsHelper.FireSessionClosed(this);
        }

        public void AddPrepayTransactions(IReadOnlyCollection<IOrderPrepayTransaction> transactions)
        {
            PartialUpdateCloseSessionEvent(null, null, transactions, null, null);
        }

        private static OrderSalesDataContainer BuildOrderSalesDataContainer(IOrderPaymentEvent paymentEvent, IEnumerable<IItemSaleEvent> saleEvents, IReadOnlyCollection<IOrderPaymentTransaction> paymentTransactions)
        {
            if (paymentEvent.Counteragent == null)
            {
                var deliveryCounteragent = GetDeliveryCounteragent(paymentEvent, paymentTransactions);
                if (deliveryCounteragent != null)
                {
                    paymentEvent.SetCounteragent(deliveryCounteragent);
                }
            }
            var orderPaymentEvent = ((OrderPaymentEvent)paymentEvent).ConvertTo();
            var orderSalesData = new OrderSalesData(orderPaymentEvent);

            var itemSaleEvents = saleEvents.Cast<ItemSaleEvent>().ToList();
            var discounts = new OrderDiscountsData(orderPaymentEvent, paymentEvent.DiscountData, itemSaleEvents.Any(i => i.ComboId != Guid.Empty));
            foreach (var item in itemSaleEvents)
            {
                orderSalesData.Items.Add(item.ConvertTo(orderPaymentEvent, discounts));
                orderSalesData.DiscountsAndAdditions.AddRange(discounts.GetDiscountEventsFor(item));
            }
            foreach (var transaction in paymentTransactions.Cast<OrderPaymentTransaction>())
            {
                orderSalesData.Payments.Add(transaction.ConvertTo());
            }
            return orderSalesData.ToContainer();
        }

        private static IUser GetDeliveryCounteragent(IOrderPaymentEvent paymentEvent, IReadOnlyCollection<IOrderPaymentTransaction> paymentTransactions)
        {
            var order = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(paymentEvent.OrderId) as IDeliveryOrder;
            if (order != null)
            {
                var paymentType = paymentEvent.DocumentPaymentType as CreditPaymentType;
                if (paymentType != null && paymentType.UseInDeliveryForCounteragents && !paymentType.Combinable && paymentTransactions.Count == 1)
                {
                    var creditTransaction = paymentTransactions.Single() as ICreditPaymentTransaction;
                    if (creditTransaction != null)
                    {
                        return creditTransaction.Counteragent;
                    }
                }
            }
            return null;
        }

        public void ProcessOrderClose(IBaseOrder order, List<IOrderPaymentTransaction> payments, IOrderPaymentEvent paymentEvent, IReadOnlyCollection<IItemSaleEvent> saleEvents)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (!paymentEvent.IsDeleted)
            {
                SetFirstOrderClosedDate();
            }

            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(BuildOrderSalesDataContainer(paymentEvent, saleEvents, payments));
            
            UpdateGroupEvents(paymentEvent);
            PartialUpdateCloseSessionEvent(order, payments, null, null, Tuples.Pair(paymentEvent, saleEvents));
        }

        public void ProcessProductsReturn(IReadOnlyCollection<IOrderPaymentTransaction> payments, IOrderPaymentEvent ope, IReadOnlyCollection<IItemSaleEvent> saleEvents)
        {
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(BuildOrderSalesDataContainer(ope, saleEvents, payments));
            try
            {
                PartialUpdateCloseSessionEvent(null, payments, null, null, null);
            }
            catch (Exception e)
            {
                Log.Error("Error with updating data", e);
            }
        }

        /// <summary>
        /// Обновляет параметр "счетов" в заказах несколько подразделений если он есть в оплате
        /// необходимо для корректного учета количества заказов в маркетинг репортах
        /// </summary>
        private static void UpdateGroupEvents(IOrderPaymentEvent evt)
        {
            // не трогаем если заказ не нужно делить
            if (evt.Divisions < 1)
            {
                return;
            }
            var serverEvents = EventsManager.Instance.SelectServerEvents<OrderPaymentEvent>(e => e.Id != evt.Id && !e.Storned && !e.IsDeleted)
                .Where(e => e.GroupOrderInfo == evt.GroupOrderInfo).ToList();
            if (serverEvents.IsEmpty())
            {
                return;
            }
            serverEvents.ForEach(e => e.Divisions = evt.Divisions);
            EventsManager.Instance.Save(serverEvents);
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntitiesToUpdateQueue(serverEvents.Select(e => e.ConvertTo()));
        }

        private void 
SetFirstOrderClosedDate()
        {
            if (firstCloseDate == null)
            {
                firstCloseDate = DateTime.Now;
                this.Save();
            }
        }

        /// <summary>
        /// Основной метод для осуществления выплаты / внесения наличных.
        /// </summary>
        /// <param name="date">Дата, указанная пользователем.</param>
        /// <param name="eventType">Не понятно, что это, но кажется категория.</param>
        /// <param name="counterAgent">Объект, вносивший / выплативший наличные.</param>
        /// <param name="sum">Сумма.</param>
        /// <param name="comment">Коммент.</param>
        /// <param name="cashier">Объект, обладающий правами кассира и в данный момент работающий за кассой.</param>
        /// <param name="auth">Аутентификация "кассира" и "старшего", используется для печати в чеке.</param>
        /// <param name="session">Текущая смена.</param>
        /// <param name="type">Тип события (выплата или внесение).</param>
        /// <param name="externalCashDrawer">Используемая касса.</param>
        /// <param name="isWaiterDebt">Используется ли.</param>
        /// <param name="orderId">Id заказа, если нужно напечатать приходный ордер.</param>
        /// <param name="needPrintServiceCheque">Печатать ли сервисный чек.</param>
        /// <param name="needOpenDrawer">Открывать ли ящик.</param>
        public AgentPostResult ProcessPayInOrOut(DateTime date, UserActionEventType eventType, IUser counterAgent, decimal sum, string comment,
                           IUser cashier, IAuthData auth, ICafeSession session, IPayInOutType type, ICashDrawer externalCashDrawer, bool isWaiterDebt,
                           CallerDeterminator determinator, Action<string> changeProgressBarMessage, Guid? orderId = null, bool? needPrintServiceCheque = null, bool needOpenDrawer = true)
        {
            return ProcessPayInOrOut(new PayInOutEvent(date, eventType, counterAgent, sum, comment, cashier, auth, session, type, externalCashDrawer, isWaiterDebt, orderId),
                determinator, changeProgressBarMessage, needPrintServiceCheque, needOpenDrawer);
        }

        private AgentPostResult ProcessPayInOrOut(PayInOutEvent evt, CallerDeterminator determinator, Action<string> changeProgressBarMessage, bool? needPrintServiceCheque = null, bool needOpenDrawer = true)
        {
            if (evt == null)
            {
                throw new ArgumentNullException(nameof(evt));
            }

            AgentPostResult printResult = null;
            if (evt.IsFiscal)
            {
                if (needOpenDrawer)
                {
                    CashRegister.OpenDrawer(evt.ExternalCashDrawer, false, changeProgressBarMessage);
                }

                var cashierSession = FrontEntity.Services.CafeSessions[CashRegister];
                var cashier = cashierSession == null
                    ? evt.Auth.User
                    : (FrontEntity.Services.CashRegister.TryGetCashier(cashierSession) ?? evt.Auth.User);
                var calcSum = Math.Abs(evt.PaymentSum);
                decimal actualSum;
                if (evt.IsFiscalPayIn)
                {
                    var task = new PayInTask(CashRegister.Id, calcSum, cashier);
                    printResult = FrontEntity.Services.CashRegister.DoPayIn(CashRegister, task, evt.Auth.User, changeProgressBarMessage, out actualSum, addToDelayedTransactions:true);

                }
                else
                {
                    var task = new PayOutTask(CashRegister.Id, calcSum, cashier, evt.PayInOutType?.Name);
                    printResult = FrontEntity.Services.CashRegister.DoPayOut(CashRegister, task, evt.Auth.User, changeProgressBarMessage, out actualSum, addToDelayedTransactions:true);
                }
                evt.PaymentSum = evt.IsFiscalPayIn ? actualSum : -actualSum;
            }

            if (printResult == null || printResult.Success)
            {
                CompletePayInOrOut(evt, determinator, true, evt.IsFiscal, false, needPrintServiceCheque);
            }
            return printResult;
        }

        private void CompletePayInOrOut(PayInOutEvent evt, CallerDeterminator determinator, bool fireEvent = true, bool fiscal = true, bool syncTransactionSave = false, bool? needPrintServiceCheque = null)
        {
            if (fireEvent)
            {
                FrontEventsHelper.FirePayInOutMade(evt);

                if (needPrintServiceCheque ?? (!fiscal || FrontEntity.Services.Config.CafeSetup.Instance.ShouldPrintServiceChequeOnPayInPayOut))
                {
                    PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReceiptCheque(CashRegister, GetPayInOutChequeMarkup(evt, CashRegister), false));
                }
            }

            //This is a client local transaction. Must be saved locally.
            EventsManager.Instance.Save(evt);
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(evt.NullSafeConvertTo());

            var payInOutTransaction = new PayInOutTransaction(evt, fiscal);
            if (syncTransactionSave)
            {
                LocalTransactionManager.Instance.SaveTransactions(payInOutTransaction);
            }
            else
            {
                payInOutTransaction.Save();
            }
            FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(payInOutTransaction.NullSafeConvertTo());

            if (fiscal)
            {
                PartialUpdateCloseSessionEvent(null, null, null, new[] { payInOutTransaction }, null);
                FrontEntity.Services.PaymentActions.CheckEncashmentSumReached(determinator);
            }
        }

        public void CompletePayOutOnClose(IAuthData authData, IUser loggedUser, decimal cashSum)
        {
            if (cashSum > 0)
            {
                var payOutEvent = new PayInOutEvent(DateTime.Now, TransactionType.PAYOUT, UserActionEventType.PAY_OUT,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.MoneyGivenOnAccount, loggedUser, -cashSum, PayInOutSessionCloseComment, loggedUser, authData, this);
                FrontEventsHelper.FirePayInOutMade(payOutEvent);

                PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReceiptCheque(CashRegister, GetPayInOutChequeMarkup(payOutEvent, CashRegister), false));
            }

            FullUpdateCloseSessionEvent();
        }

        private static XElement GetPayInOutChequeMarkup(IPayInOutEvent evt, ICashRegister cashRegister)
        {
            return FrontEntity.Services.CashCheques.GetPayInOutMarkup(cashRegister, evt);
        }
        
        private static XElement GetRecalculateChequeMarkup(ICafeSession session, IRecalculateInfo recalc)
        {
            var deltaCashRest = recalc.FinalCashRest - recalc.RealCashRest;
            return new Doc(
                FormatterAttr.Split,
                new Left(string.Format(ChequeLocalResources.RecalculationCompanyHeader, FrontCorporatedProperties.Instance.CompanyName, FrontCorporatedProperties.Instance.LegalName)),
                new Np(),
                new Left(string.Format(ChequeLocalResources.Recalculation, recalc.Date)),
                new Left(string.Format(ChequeLocalResources.CafeSession, session.Number)),
                new Left(string.Format(ChequeLocalResources.RecalculationInitiator, recalc.User.Name)),
                new Left(ChequeLocalResources.AuthorizedByList),
                recalc.Auths.Select(auth => new Left(string.Format(ChequeLocalResources.BulletMinusFormat, auth.InfoText))),
                new Np(),
                GetMoneyLine(ChequeLocalResources.RecalculationRealSum, recalc.RealCashRest),
                GetMoneyLine(ChequeLocalResources.RecalculationPriorSum, recalc.PriorCashRest),
                GetMoneyLine(ChequeLocalResources.RecalculationFinalSum, recalc.FinalCashRest),
                deltaCashRest == 0 ? new Left(ChequeLocalResources.RecalculationExact)
                    : deltaCashRest < 0 ? GetMoneyLine(ChequeLocalResources.RecalculationMinusSum, -deltaCashRest) : GetMoneyLine(ChequeLocalResources.RecalculationPlusSum, deltaCashRest),
                new Np(),
                recalc.PenaltyUsers.Any() ? new Left(ChequeLocalResources.ResponsibleCashiersList) : null,
                recalc.PenaltyUsers.Select(user => new Left(string.Format(ChequeLocalResources.BulletMinusFormat, user.Name))),
                new Np(),
                new Np()
            );
        }

        private static object GetMoneyLine(string title, decimal value)
        {
            var currency = new Brarovo.Framework.Common.Currency.CurrencySettings();

            return new Pair(title, PrintUtils.FormatPrice(value) + currency.MainUnit);
        }


        #endregion

        #region Cafe session close event maintaining

        private CloseSessionEvent GetCloseSessionEventOrCreateNew()
        {
            if (cachedCloseSessionEvent != null)
            {
                return cachedCloseSessionEvent;
            }

            CloseSessionEvent closeSessionEvent;
            if (closeSessionEventId == Guid.Empty)
            {
                closeSessionEvent = CreateCloseSessionEvent();
                closeSessionEventId = closeSessionEvent.Id;
                this.Save();
            }
            else
            {
                closeSessionEvent = EventsManager.Instance.SelectServerEvent<CloseSessionEvent>(evt => evt.Id == closeSessionEventId);
                if (closeSessionEvent == null)
                {
                    var method = "Can not find CloseSessionEvent with ID = " + closeSessionEventId;
                    Log.Error(method);
                    closeSessionEvent = CreateCloseSessionEvent();
                    closeSessionEvent.Id = closeSessionEventId;
                    doFullRecalc = true;
                }
                closeSessionEvent.PointOfSale = PointOfSale.ByCashRegister(CashRegister);
            }
            cachedCloseSessionEvent = closeSessionEvent;
            return cachedCloseSessionEvent;
        }

        private SessionFullReport ServerFullReport => cachedServerFullReport 
            ?? (cachedServerFullReport = CreateSessionFullReport());

        private SessionFullReport CreateSessionFullReport()
        {
            if (sessionFullReportId == Guid.Empty)
            {
                sessionFullReportId = Guid.NewGuid();
                this.Save();
            }
            var fullReport = new SessionFullReport(sessionFullReportId, null, DateTime.Now, Id, string.Empty);
            return fullReport;
        }

        private CloseSessionEvent CreateCloseSessionEvent()
        {
            return new CloseSessionEvent(DateTime.Now, openedCashier, this)
            {
                CashRegNumber = CashRegister.Number,
                CashRegSerial = CashRegister.SerialNumber,
                SessionStartCash = GetCash(),
                SessionNumber = Number,
                FiscalNumber = fiscalNumber,
                OpenDate = OpenDate,
                Manager = ResponsibleManager,
                PointOfSale = PointOfSale.ByCashRegister(CashRegister),
                TaxpayerIdNumber = TaxpayerIdNumber
            };
        }

        public void PartialUpdateCloseSessionEvent(IBaseOrder order, IReadOnlyCollection<IOrderPaymentTransaction> paymentTransactions,
            IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions, IReadOnlyCollection<IPayInOutTransaction> payInOutTransactions,
            Pair<IOrderPaymentEvent, IReadOnlyCollection<IItemSaleEvent>>? orderPaymentEvents = null)
        {
            var salesByType = new AmountMap<TransactionType>();
            salesByType.AddAll(OrderCloseInfo.MapTransactions(paymentTransactions));

            var returnProductsTransactions =
                (paymentTransactions == null)
                    ? new IOrderPaymentTransaction[0]
                    : paymentTransactions.Where(p => p.Type == TransactionType.REVENUE_RETURN).ToArray();

            InternalUpdateCloseSessionEvent(false, order != null ? new[] { order } : null,
                salesByType, prepayTransactions, payInOutTransactions, returnProductsTransactions, orderPaymentEvents);
        }

        private void FullUpdateCloseSessionEvent()
        {
            var salesByType = new AmountMap<TransactionType>();
            salesByType.AddAll(GetPaymentTransactionsMap(Id));

            InternalUpdateCloseSessionEvent(true, GetClosedOrders(), salesByType, 
                GetPrepayTransactions(), GetPayInOutTransactions(), GetReturnProductsTransactions(), null);
        }

        private void InternalUpdateCloseSessionEvent(bool fullRecalc, IReadOnlyCollection<IBaseOrder> orders, AmountMap<TransactionType> salesByType,
            IReadOnlyCollection<IOrderPrepayTransaction> prepayTransactions, IReadOnlyCollection<IPayInOutTransaction> payInOutTransactions, 
            IReadOnlyCollection<IOrderPaymentTransaction> returnProductsTransactions, Pair<IOrderPaymentEvent, IReadOnlyCollection<IItemSaleEvent>>? orderPaymentEvents = null)
        {
            Log.Debug("Update close session event started");
            var closeSessionEvent = GetCloseSessionEventOrCreateNew();
            closeSessionEvent.UpdateVariableFields(doFullRecalc || fullRecalc, orders, salesByType, prepayTransactions, payInOutTransactions, returnProductsTransactions);
            doFullRecalc = false;
            closeSessionEvent.UpdateFieldsOnSessionClose(CloseInfo);
            Log.Debug("Saving session close event");
            //If payment event is provided the we are unable to put it to update query, because its tax document number isn't set.
            if (orderPaymentEvents.HasValue)
            {
                EventsManager.Instance.Save(closeSessionEvent, (OrderPaymentEvent)orderPaymentEvents.Value.First, orderPaymentEvents.Value.Second.Cast<ItemSaleEvent>().ToList());
            }
            else
            {
                EventsManager.Instance.Save(closeSessionEvent);
            }

            Log.Debug("Sending session close event to server");
            ServiceFactory.Instance.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(closeSessionEvent.NullSafeConvertTo());

            UpdateFullReport(fullRecalc);

            if (CloseInfo != null)
            {
                if (fullRecalc)
                {
                    UpdateFullReportInternal();
                }
                Log.Debug("Sending session close info to server");
                FrontEntity.Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(new CafeSessionCloseInfoContainer(Guid.NewGuid(), CloseInfo.ConvertTo(),
                  ((Group)ServiceFactory.Instance.Config.Group.Current).ConvertTo(), closeSessionEvent.SessionId));
            }
            Log.Debug("Update close session event finished");
        }

        public void UpdateFullReport(bool forced = false)
        {
            if (forced || FrontEntity.Services.Config.CashServerConfig.UpdateSessionFullReportAfterEachSessionOperation)
            {
                IsFullReportOutdated = true;
            }
        }

        public decimal GetCashTransactionSum()
        {
            return LocalTransactionManager.Instance.GetCashTransactionSum(Id);
        }

        public decimal GetCashTransactionSum(Guid? cashDrawerId)
        {
            return LocalTransactionManager.Instance.GetCashTransactionSum(Id, cashDrawerId);
        }

        public decimal GetTotalIncomeTransactionSum()
        {
            return LocalTransactionManager.Instance.GetTotalIncomeTransactionSum(Id);
        }

        public IDictionary<Guid, Pair<decimal, decimal>> GetTransactionCashAndNonCashSum(Guid? cashDrawerId)
        {
            return LocalTransactionManager.Instance.GetTransactionCashAndNonCashSum(Id, cashDrawerId);
        }
        #endregion

        private void CloseCashierSessionWithoutRecalculate(IUser cashier)
        {
            InnerCloseCashierSession(cashier, true);
        }

        private void InnerCloseCashierSession(IUser cashier, bool addToResponible)
        {
            if (!cashierSessions.ContainsKey(cashier))
            {
                throw new BrarovoException($"User #{cashier.Id} ({cashier.Name}) hasn't opened cashier sessions");
            }

            FrontEventsHelper.FireCashierSessionClosed(cashierSessions[cashier].StartedDate, Number, Id);

            cashierSessions.Remove(cashier);

            if (addToResponible)
            {
                responsibleUsers.Add(cashier);
            }
        }

        private IEnumerable<IUser> AllResponsibleUsers => responsibleUsers.Union(cashierSessions.Keys);

        public IUncompleteRecalculateInfo CreateUncompleteRecalculation(IUser user, decimal cashRest)
        {
            return new UncompleteRecalculateInfo(user, cashRest);
        }

        public void AddRecalculation(decimal priorCashRest, decimal finalCashRest, IUser user, List<IAuthData> auths, ICashDrawerHolder cashDrawerHolder, CallerDeterminator determinator, Action<string> changeProgressBarMessage)
        {
            var realCashRest = (cashDrawerHolder != null) ? GetCalculatedBookCash(cashDrawerHolder) : GetCash();
            var cashDrawer = (cashDrawerHolder != null) ? cashDrawerHolder.CashDrawer : null;
            var deltaCashRest = finalCashRest - realCashRest;

            var recalculateInfo = new RecalculateInfo
            {
                User = user,
                Auths = auths,
                RealCashRest = realCashRest,
                PriorCashRest = priorCashRest,
                FinalCashRest = finalCashRest,
                Date = DateTime.Now
            };

            if (deltaCashRest < 0)
            {
                //Генерируем список "виноватых". Если список еще не был определен при закрытии смен
                //то список "виноватых" состоит из пользователя(пользователей), выполняющего пересчет
                recalculateInfo.PenaltyUsers = AllResponsibleUsers.Any() ? AllResponsibleUsers.ToList() : new List<IUser> { user };
            }

            responsibleUsers.Clear();

            recalculations.Add(recalculateInfo);
            PrinterHelper.ContinueWithStandardPrintContinuation(PrintManager.PrintReceiptCheque(CashRegister,
                GetRecalculateChequeMarkup(this, recalculateInfo), false));

            this.Save();

            if (deltaCashRest > 0)
            {
                //Внесение наличных
                var payInEvent = new PayInOutEvent(DateTime.Now, TransactionType.PAYIN, UserActionEventType.PAY_IN,
                    FrontEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.CashTakenOnAccount, user, deltaCashRest, PayInOutSessionCloseComment, user, FrontEntity.Services.DataFactory.CreateAuthData(user), this,
                    true, cashDrawer);
                ProcessPayInOrOut(payInEvent, determinator, changeProgressBarMessage, null, true);
            }
        }

        //Помогает отличать от смен кафе смены автономных касс (при показе в репорте "смены" 
        //более логичнее показывать ту версию сообщения, которая чаще используется) 
        private string PayInOutSessionCloseComment => string.Format(ChequeLocalResources.CafeSessionClose, Number);

        public void UpdateFullReportInternal()
        {
            if (!IsFullReportOutdated)
            {
                return;
            }
            lock (isFullReportOutdatedSyncObject)
            {
                if (!IsFullReportOutdated)
                {
                    return;
                }
                IsFullReportOutdated = false;
                CloseSessionEventHelper.UpdateFullReportAndSendToServer(this, ServerFullReport);
            }
        }
    }
}
