/*
 * Private helpers of the operation service that pass plug-in requests on to the cash server's
 * order, cash-session, report, printing and past-order services. The helpers that change orders
 * (donations and time-paid services) share one path. They take the order lock through
 * GetLockSilent and confirm it with CheckLock. They then check the order status, register and
 * session, edit a builder made from the order, and either hand the builder to the order service or
 * save it under the locked objects. GetLockSilent shares lockedObjectsToken and continuousLocks
 * with the rest of the class. Receipt and report helpers build Document markup, and past-order
 * queries turn server service failures into ServerConnectionException.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;

using Brarovo.Data.V3;

using Brarovo.Framework.Common;

using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;

using Orders = IxteMexApiV10::IxteMex.Api.Data.Orders;
using IOrderServiceItem = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderServiceItem;
using IPaymentItem = IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem;
using ChequeAdditionalInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using ChequeTask = IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.ChequeTask;
using TaxationSystem = IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using Document = IxteMexApiV10::IxteMex.Api.Data.Print.Document;
using IPrinterQueueRef = IxteMexApiV10::IxteMex.Api.Data.Print.IPrinterQueueRef;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <summary>
        /// Adds a donation payment to a New or Bill order and returns the created server payment
        /// item. Every check runs while the order lock is held, and the order is changed only
        /// through the order service with the lock's objects. A null guest gives the payment item a
        /// null guest id.
        /// </summary>
        private Brarovo.CashServer.Services.Data.IPaymentItem AddDonation(IUser user, IBaseOrderEntity orderFront,
            Brarovo.CashServer.Services.Data.IDonationType donationType, Brarovo.CashServer.Services.Data.IPaymentType paymentType,
            IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum,
            IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderGuestItem guest)
        {
            if (orderFront == null)
                throw new ArgumentNullException("orderFront");

            // The same order, session and register rules as DeleteDonation, in the same order.
            using (var lockHolder = GetLockSilent(orderFront))
            {
                // GetLockSilent reports a failed lock through the holder instead of throwing, so
                // this check must come before any status read or edit.
                CheckLock(lockHolder);
                if (orderFront.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL))
                {
                    // The message lists the allowed statuses by their API names, for example “New,
                    // Bill”.
                    const string template = "Cannot add donation to order with “{0}” status. Available order statuses: {1}.";
                    throw new ConstraintViolationException(template,
                        orderFront.Status.ToApiOrderStatus(),
                        new[] { OrderStatus.NEW, OrderStatus.BILL }
                            .Join(", ", status => status.ToApiOrderStatus().ToString()));
                }
                // The sum is validated before the account, register and session checks, so an
                // invalid sum is reported even when those would also fail.
                EditSessionWriter.CheckPaymentSum(donationSum);

                // The donation is booked on the account the donation type keeps for this payment type.
                var account = donationType.TryGetAccountFor(paymentType, true);
                // Without an account the donation could not be booked, so the request stops before
                // any payment item is created.
                if (account == null)
                    throw new ConstraintViolationException("Donation type “{0}” has no account for payment type “{1}”.", donationType.Name, paymentType.Name);

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");
                // Checking that the session is open here gives a clear error before
                // TryUseCafeSession, which only reports that the register is busy.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    const string template = "Cafe session is closed on cash register {0}.";
                    throw new ConstraintViolationException(template, cashRegister.Id);
                }

                Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
                try
                {
                    // The item gets a fresh id here. A configuration error in an external payment
                    // type is rethrown as the API's PaymentTypeConfigurationException, keyed by
                    // the payment type id. Because the item is built before the session is
                    // claimed, such an error leaves the register untouched.
                    paymentItem = paymentType.CreatePaymentItem(Guid.NewGuid(), additionalData, guest?.Id, Services.DataFactory.CreateAuthData(user));
                }
                catch (Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException ex)
                {
                    throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
                }
                // The sum is set on the item itself; the order service receives it through the
                // item, not as a separate argument.
                paymentItem.Sum = donationSum;
                // A donation the plug-in has already processed is kept as processed externally.
                paymentItem.IsExternal = isProcessed;
                paymentItem.IsProcessedExternally = isProcessed;
                paymentItem.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

                // The builder is made from the order as it was when locked. AddDonation applies
                // the change through this builder, not on orderFront directly.
                var builder = orderFront.CreateBuilder();
                using (var cafeSessionUseObject = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    // A null result means other cash operations hold the register at this moment.
                    // The session is open, but it cannot be used now.
                    if (cafeSessionUseObject == null)
                    {
                        const string exceptionMessage = "Cannot add donation payment item because some cash operations are blocking the cash register “{0}”.";
                        throw new CafeSessionException(exceptionMessage, cashRegister.FriendlyName);
                    }

                    // The session is read only after the use object is obtained, and the donation
                    // is added inside this using block, so the register stays claimed for the
                    // whole addition.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) addition for order {2} started.", paymentItem, paymentItem.Sum, orderFront.ToLogString()));
                    Services.Orders.AddDonation(builder, cafeSession, paymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) addition for order {2} completed.", paymentItem, paymentItem.Sum, orderFront.ToLogString()));
                }
                return paymentItem;
            }
        }

        /// <summary>
        /// Removes a processed donation from a New, Bill or Processed order through the order
        /// service. It follows the same lock, register and session steps as AddDonation, plus
        /// checks on the donation's own state.
        /// </summary>
        private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IPaymentItem apiPaymentItem) {
            if (orderFront == null) {
                throw new ArgumentNullException("orderFront");
            }
            if (apiPaymentItem == null) {
                throw new ArgumentNullException("apiPaymentItem");
            }

            using (ILockHolder lockOrderHolder = GetLockSilent(orderFront)) {
                CheckLock(lockOrderHolder);

                // A donation can be removed only from a New, Bill or Paid (server Processed) order.
                // The message lists these statuses as the API names them.
                if (orderFront.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL, OrderStatus.Processed)) {
                    throw new ConstraintViolationException(
                        "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(),
                        new[] {OrderStatus.NEW, OrderStatus.BILL, OrderStatus.Processed}.Join(", ", status => status.ToApiOrderStatus().ToString()));
                }

                // The donation is matched by the API item's id. SingleOrDefault throws
                // InvalidOperationException if two donations share that id, and it returns null
                // when none match.
                var donation = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (donation == null) {
                    throw new ArgumentException($"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");
                }
                // Only a donation in Processed status can be unprocessed. Any other status is
                // refused before the register is touched.
                if (donation.Status != Brarovo.Data.PaymentItemStatus.Processed) {
                    throw new ConstraintViolationException("Cannot unprocess donation in status “{0}”.", donation.Status);
                }
                // An external donation that was not processed externally can be removed only when
                // it supports silent processing on this order. Internal donations and externally
                // processed ones skip this check.
                if (donation.IsExternal && !donation.IsProcessedExternally && !donation.CanPaySilently(orderFront)) {
                    throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null) {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }

                var orderBuilder = orderFront.CreateBuilder();
                using (var cafeSessionHolder = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (cafeSessionHolder == null) {
                        throw new CafeSessionException(
                            "Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }
                    // The name cashier is the cafe session of the default register. It is used
                    // while the register is claimed by the surrounding using block.
                    var cashier = Services.CafeSessions[cashRegister];

                    Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order {2} started.", donation, donation.Sum, orderFront.ToLogString());
                    try {
                        // A failure in the order service is logged and rethrown as
                        // EntityUsingException for this order, with the original message added
                        // after a fixed prefix.
                        Services.Orders.DeleteDonation(orderBuilder, cashier, donation, user, lockOrderHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    }
                    catch (BrarovoException e) {
                        Log.Warn(e);
                        throw new EntityUsingException(orderFront.Id, "Can't unprocess external donation for order. " + e.Message);
                    }
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order {2} completed.", donation, donation.Sum, orderFront.ToLogString());
                }
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task on the given register. Prices and taxes are
        /// included only when the task's order exists and is closed.
        /// </summary>
        private Document GetReceiptMarkup(ChequeTask chequeTask, IxteMexApiV10::IxteMex.Api.Data.Device.CashRegisterChequeExtensions apiChequeExtensions, IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo apiCashRegister) {
            if (chequeTask == null) {
                throw new ArgumentNullException("chequeTask");
            }
            if (apiCashRegister == null) {
                throw new ArgumentNullException("apiCashRegister");
            }

            // A task with no OrderId is looked up as Guid.Empty.
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId.GetValueOrDefault());
            IOrderTaxes orderTaxes = null;
            IOrderPrices orderPrices = null;
            // For a closed order, the prices are computed first and feed the discounts, and both
            // then feed the taxes. For an open or unknown order, null prices and taxes are passed
            // to the markup builder.
            if (order?.CloseInfo != null) {
                orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, orderDiscounts);
            }

            // Missing API extensions become a default server extensions object, so the markup
            // builder always gets a non-null value.
            var cashRegisterChequeExtensions = apiChequeExtensions == null
                                                   ? new CashRegisterChequeExtensions()
                                                   : apiChequeExtensions.ConvertToBrarovo();

            // The server register is fetched by the API register's id. Its FullCheque setting and
            // the register itself are passed on with the converted task.
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

            return new Document {
                Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), cashRegisterChequeExtensions,
                                                               cashRegister.FullCheque, cashRegister, orderPrices, orderTaxes)
            };
        }

        /// <summary> Возвращает разметку отчета. </summary>
        private Document GetReportMarkupById(string reportId, ICashRegister cashRegister) {
            // Resolves a report by id, runs it and returns its markup. Failures become API
            // exceptions, and build errors are logged with the requesting plugin's name.
            if (reportId == null) {
                throw new ArgumentNullException("reportId");
            }

            Log.Debug(
                string.Format(
                    "Plugin “{0}” requests markup for report “{1}” with CashRegister “{2}” ({3}).",
                    plugin.Name, reportId, cashRegister?.Name, cashRegister?.Id));

            IReport report;

            // X_REPORT and Z_REPORT are built directly for a register, so they need one; Z is
            // chosen only when the id is Z_REPORT. No separate Calculate call is made on this
            // branch.
            if (reportId == "X_REPORT" || reportId == "Z_REPORT") {
                if (cashRegister == null) {
                    throw new ArgumentNullException("cashRegister");
                }

                var isZReport = reportId == "Z_REPORT";
                report = Services.Reports.GetAndExecuteXReport(isZReport, cashRegister);
            }
            else {
                // Other reports are looked up by id in the list from GetReports(true), and the
                // first match is taken.
                report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);

                if (report == null) {
                    throw new ArgumentOutOfRangeException("reportId", reportId, $"Report with Id “{reportId}” not found.");
                }

                if (report.IsDeleted) {
                    throw new ArgumentOutOfRangeException("reportId", reportId, $"Report with Id “{reportId}” was mark deleted.");
                }

                // A report that needs the server is refused unless the server connection status is
                // Connected.
                if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected) {
                    throw new ServerConnectionException($"Server is not connected. Report “{reportId}” requires server connection.");
                }

                // The register is assigned before Calculate and may be null for these reports.
                report.CashRegister = cashRegister;

                try {
                    // Any exception while calculating is logged and rethrown as
                    // ReportBuildException, carrying only the original message.
                    report.Calculate();
                }
                catch (Exception e) {
                    Log.Warn($"Report building “{reportId}” for plugin “{plugin.Name}” failed with error", e);
                    throw new ReportBuildException(e.Message);
                }
            }

            try {
                // Markup creation is wrapped separately, so a failure after a successful
                // calculation is also reported as ReportBuildException.
                return new Document { Markup = report.GetMarkup() };
            }
            catch (Exception e) {
                Log.Warn($"Report markup building “{reportId}” for plugin “{plugin.Name}” failed with error", e);
                throw new ReportBuildException(e.Message);
            }
        }

        private void PrintReceiptCheque(Guid cashRegisterId, Document document) {
            if (document == null) {
                throw new ArgumentNullException("document");
            }
            // The register is fetched by id, and the markup in the given document is printed as a
            // receipt cheque.
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
        }

        /// <summary>
        /// Takes the locks under the shared lockedObjectsToken. When continuousLocks is null or the
        /// lock fails, the plain holder is returned.
        /// </summary>
        private ILockHolder GetLockSilent(params ILockable[] entities) {
            var lockHolder = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
            if (continuousLocks == null || !lockHolder.IsSuccessLock)
                return lockHolder;
            // On a successful lock while continuousLocks is set, the holder is kept in
            // continuousLocks and its objects are appended to lockedObjectsToken. Later locks are
            // then taken under the extended token, and callers get an UnreleasableLockHolder
            // wrapper instead of the holder itself.
            continuousLocks.Add(lockHolder);
            lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);
            return new UnreleasableLockHolder(lockHolder);
        }

        private static PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer)
        {
            // Copies the printer's id and its CheckIsConfigured value into a PrinterInfo; a null
            // printer throws NullReferenceException.
            return new PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }

        private static PrinterService PrinterService => ServiceProviderFactory.PrinterService.Value;

        private static string GetPaymentSystemKey(IPaymentType paymentType)
        {
            // Only a payment type whose base type is non-cash can give a key: the name of its
            // payment system. Cash types and non-cash types without a payment system both give an
            // empty string.
            if (paymentType.BaseType is INonCashPaymentType nonCashPayment)
            {
                return nonCashPayment.PaymentSystem?.Name ?? string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts a time-paid service item in a New order that the user may edit. The order is
        /// saved before the manual-start event fires, so listeners see the saved state.
        /// </summary>
        private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var lockOrderHolder = GetLockSilent(order))
            {
                CheckLock(lockOrderHolder);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var orderBuilder = order.CreateBuilder();
                // The API service item is converted against this builder so that the start acts on
                // the builder's copy of the item.
                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
                if (service.IsStarted()) {
                    // Starting a service that is already started is refused, so the start time is
                    // never reset.
                    throw new InvalidOperationException($"Service “{service.GetName()}” ({service.Id}) in order #{order.Number} ({order.Id}) is already started.");
                }
                Services.Orders.StartTimePayService(service, orderBuilder);
                // The order is rebuilt from the builder and saved with the objects held by the
                // lock.
                order = orderBuilder.ToBaseOrder();
                order.Save(lockOrderHolder.LockedObjects);
                Services.FrontEvents.FireServiceManualStarted(order, service);
            }
        }

        /// <summary>
        /// Stops a started time-paid service item, the mirror of StartService: same lock, status
        /// and permission checks, with the save before the manual-stop event.
        /// </summary>
        private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var lockOrderHolder = GetLockSilent(order))
            {
                CheckLock(lockOrderHolder);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var orderBuilder = order.CreateBuilder();
                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
                if (!service.IsStarted())
                {
                    // Stopping a service that is not started is refused before the order service
                    // is called.
                    throw new InvalidOperationException($"Service “{service.GetName()}” ({service.Id}) in order #{order.Number} ({order.Id}) is not started.");
                }
                Services.Orders.StopTimePayService(service, orderBuilder);
                order = orderBuilder.ToBaseOrder();
                order.Save(lockOrderHolder.LockedObjects);
                Services.FrontEvents.FireServiceManualStopped(order, service);
            }
        }

        /// <summary>
        /// Returns a 32-byte SHA-256 hash of the server's fingerprint parts.
        /// </summary>
        private static byte[] GetOrganizationFingerprint() {
            Brarovo.Data.ServerFingerPrintsInfo info;
            try {
                // Only BrarovoServiceException is converted to ExternalOperationFailedException;
                // other failures propagate unchanged.
                info = Brarovo.Data.ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            }
            catch (Brarovo.Data.BrarovoServiceException exception) {
                throw new ExternalOperationFailedException(exception.Message);
            }

            // Null parts become empty, and the parts are joined in a fixed order with no
            // separator. For example, CrmId "a", HwId null, InstallationPath "b" and DbId null
            // give "ab", which is then encoded as UTF-8 and hashed.
            var infoString = (info.CrmId ?? string.Empty) + (info.HwId ?? string.Empty) +
                             (info.InstallationPath ?? string.Empty) + (info.DbId?.ToString() ?? string.Empty);

            var infoStringBytes = Encoding.UTF8.GetBytes(infoString);
            using (var sha256 = new SHA256CryptoServiceProvider()) {
                return sha256.ComputeHash(infoStringBytes);
            }
        }

        /// <summary>
        /// Records a card transaction for an order with a guest name, guest identifier and room
        /// number, all required to be non-null.
        /// </summary>
        private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber) {
            if (guestName == null) {
                throw new ArgumentNullException("guestName");
            }
            if (guestId == null) {
                throw new ArgumentNullException("guestId");
            }
            if (roomNumber == null) {
                throw new ArgumentNullException("roomNumber");
            }
            // The transaction gets a new id and the local current time. It is put on the update
            // queue instead of being sent in this call.
            var hrsCardTransaction = new Brarovo.Data.HrsCardTransaction(Guid.NewGuid(), DateTime.Now) {OrderId = orderId, GuestName = guestName, GuestHrsIdentifier = guestId, RoomNumber = roomNumber};
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(hrsCardTransaction);
        }

        /// <summary>
        /// Fetches one past order by order id and converts it to the API past order. A missing
        /// order gives EntityNotFoundException, and a server service failure is logged and becomes
        /// ServerConnectionException.
        /// </summary>
        private static Orders.PastOrder GetPastOrder(Guid orderId) {
            try {
                // orderIdent=null потому что PastOrder в формате IxteMex.Api.V9PreviewExtend1 больше не будет.
                var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId, null);
                if (pastOrder == null) {
                    throw new EntityNotFoundException(orderId, "Cannot find past order with specified order Id: {0}.", orderId);
                }
                return pastOrder.ToApiPastOrder();
            }
            catch (Brarovo.Data.BrarovoServiceException exception) {
                Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);
                throw new ServerConnectionException(exception.Message);
            }
        }

        /// <summary>
        /// Searches past orders by number, with optional close-time bounds, and returns them as a
        /// list of API past orders. isEndOfOrderNumber is passed to the past-order service
        /// unchanged.
        /// </summary>
        private static IReadOnlyCollection<Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber) {
            try {
                return Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (Brarovo.Data.BrarovoServiceException exception) {
                // Missing bounds are logged as three months before now and as now. These values
                // appear only in the log text; the service receives the nulls.
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                    minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture), orderNumber.HasValue ? (" with specified number: " + orderNumber.Value) : string.Empty);
                throw new ServerConnectionException(exception.Message);
            }
        }

        /// <summary>
        /// Searches past orders whose payment sum lies between minSum and maxSum, with optional
        /// close-time bounds, converted to API past orders.
        /// </summary>
        private static IReadOnlyCollection<Orders.PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime) {
            try {
                return Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (Brarovo.Data.BrarovoServiceException exception) {
                Log.InfoFormat(
                    "Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
                    minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    minSum.ToString(CultureInfo.InvariantCulture),
                    maxSum.ToString(CultureInfo.InvariantCulture));
                throw new ServerConnectionException(exception.Message);
            }
        }

        /// <summary>
        /// Searches past orders by external number, with isPartOfExternalNumber passed through
        /// unchanged. Server service failures are handled the same way as in the other searches.
        /// </summary>
        private static IReadOnlyCollection<Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(
            string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber) {
            try {
                return Services.PastOrders.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (Brarovo.Data.BrarovoServiceException exception) {
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                    minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture), externalNumber != null ? (" with specified external number: " + externalNumber) : string.Empty);
                throw new ServerConnectionException(exception.Message);
            }
        }

        private void StornoPastOrder(IUser user, Orders.PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection,
                                     IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo) {
            // Reverses a whole past order by passing the order and every one of its items to
            // StornoPastOrderItemsImpl.
            StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }

        private void StornoPastOrderItems(IUser user, IReadOnlyCollection<Orders.PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType,
                                          IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem,
                                          OrganizationDetailsInfo apiOrganizationDetailsInfo) {
            // Reverses only the given items. A null past order is passed, so
            // StornoPastOrderItemsImpl gets only the items and not their order.
            StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }

    }
}
