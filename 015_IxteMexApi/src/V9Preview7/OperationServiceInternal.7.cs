/*
 * These helpers carry out single order, report, printing and past-order operations for the
 * service. Order-changing methods all follow one sequence: take a lock through GetLockSilent,
 * confirm it with CheckLock, validate, edit through the order's builder, then save or delegate
 * using the lock's locked objects. GetLockSilent shares the continuousLocks and lockedObjectsToken
 * fields, so while continuous mode is on, every successful lock is kept and added to the token
 * used by later locks. Past-order queries turn BrarovoServiceException into
 * ServerConnectionException after logging the requested criteria. Storno entry points only shape
 * their arguments for StornoPastOrderItemsImpl.
 */
using Brarovo.Data;
using Brarovo.Data.HRS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Brarovo.CashServer.Agent.CashMachine;
using Brarovo.CashServer.Services.Data.Cash;
using Brarovo.CashServer.Payments.Yandex;
using Brarovo.CashServer.Payments.Yandex.Controls;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Guests;
using Brarovo.CashServer.Services.Data.Invoices;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PaymentSystems;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Promotions;
using Brarovo.CashServer.Services.Data.PromotionTasks;
using Brarovo.CashServer.Services.Data.PromotionTasks.LoyaltyPromoTasks;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.EntityBuilders.Aggregators;
using Brarovo.CashServer.Services.EntityBuilders.ClientLogs;
using Brarovo.CashServer.Services.EntityBuilders.HrsCardTransactions;
using Brarovo.CashServer.Services.EntityBuilders.BraratroCardTransactions;
using Brarovo.CashServer.Services.EntityBuilders.LoyaltyCardTransactions;
using Brarovo.CashServer.Services.Exceptions.DiscountCard;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Extensions.Cafe;
using Brarovo.CashServer.Services.Extensions.DiscountCard;
using Brarovo.CashServer.Services.Extensions.MobileHall;
using Brarovo.CashServer.Services.Extensions.Reservations;
using Brarovo.CashServer.Services.Extensions.Taxation.Utils;
using Brarovo.CashServer.Services.Extensions.Yandex;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Helpers.Extention;
using Brarovo.CashServer.Services.Print;
using Brarovo.CashServer.Services.Printing;
using Brarovo.CashServer.Services.Reports;
using Brarovo.CashServer.Services.Security;
using Brarovo.CashServer.Services.WebOrders.CorporateInvoice;
using Brarovo.CashServer.Services.WebOrders.CorporateOrders;
using Brarovo.CrossPlatform;
using Brarovo.CrossPlatformUtils.Device;
using Brarovo.CrossPlatformUtils.HtmlString;
using Brarovo.CrossPlatformUtils.Printers;
using Brarovo.CrossPlatformUtils.Printers.Text;
using Brarovo.CrossPlatformUtils.Printers.Text.WordWrap;
using Brarovo.Data.Invoices;
using Brarovo.Data.Report;
using Brarovo.Data.Users;
using Brarovo.Data.Utils;
using Brarovo.Data.V3;
using Brarovo.Data.Web;
using Brarovo.Data.Wrappers.Aggregators;
using Brarovo.Data.Xml;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.OnlineDatabase;
using Brarovo.FrontPlugins.Common;
using Brarovo.FrontPlugins.Common.Services.PaymentSystemLock;
using IxteMex.Api.Common;
using IxteMex.Api.Data.ApiPrintJob;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Orders.OrderOperationResults;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Remote;
using IxteMex.Api.Data.Scripts;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.UI;
using IxteMex.Api.UserAction;
using IxteMex.Api.V9Preview7.Editors;
using IxteMex.Api.V9Preview7.Editors.Builders.Orders;
using IxteMex.Api.V9Preview7.Extensions;
using IxteMex.Api.V9Preview7.Promotions;
using IxteMex.Api.V9Preview7.PromotionTasks;
using IxteMex.Api.V9Preview7.UI;
using IxteMex.Api.V9Preview7.UserAction;
using IxteMex.Localization;
using Brarovo.Integration.Yandex;
using Brarovo.Net;
using ExternalKey = Brarovo.CashServer.Services.Data.Users.ExternalKey;

using SysTasks = System.Threading.Tasks;
using Brarovo.Data.Printing;
using IxteMex.Api.V10;

namespace IxteMex.Api.V9Preview7
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Reverses a processed donation on an order. Checks run in a fixed order: arguments, lock,
        /// order status, donation lookup, donation status, external-payment conditions, default
        /// register, open cafe session, and exclusive use of that session. Only after all of them
        /// pass is the work handed to Services.Orders.DeleteDonation. user is passed through
        /// without a null check.
        /// </summary>
        private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IPaymentItem apiPaymentItem)
        {
            if (orderFront == null) throw new ArgumentNullException(nameof(orderFront));
            if (apiPaymentItem == null) throw new ArgumentNullException(nameof(apiPaymentItem));

            // The holder is disposed when the block ends. In continuous mode GetLockSilent returns
            // a wrapper here, and the real holder stays in continuousLocks.
            using (var @lock = GetLockSilent(orderFront))
            {
                // GetLockSilent reports failure only through the holder, so the lock must be
                // checked before any validation reads order state.
                CheckLock(@lock);
                // Only Active, Bill and Paid orders qualify, and any other status throws. The same
                // three statuses are listed again for the error message, so both lists must change
                // together.
                if (new[] { OrderStatus.Active, OrderStatus.Bill, OrderStatus.Paid }.NotIn(orderFront.Status))
                {
                    const string message = "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.";
                    var parameters = new object[]
                    {
                        orderFront.Status.ToApiOrderStatus(),
                        new[] { OrderStatus.Active, OrderStatus.Bill, OrderStatus.Paid }.Join(", ", OrderStatusExtensions.ToApiOrderStatus)
                    };
                    throw new ConstraintViolationException(message, parameters);
                }

                // The match uses Id alone, and the other fields of apiPaymentItem are ignored.
                // SingleOrDefault throws if two donations share that Id.
                var paymentItem = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (paymentItem == null)
                    throw new ArgumentException($"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");

                // Only a donation in Processed status can be unprocessed. Any other status is
                // refused here, before the cash register is touched.
                if (paymentItem.Status != PaymentItemStatus.Processed)
                {
                    const string message = "Cannot unprocess donation in status “{0}”.";
                    throw new ConstraintViolationException(message, paymentItem.Status);
                }

                // An external donation passes if it was processed externally or supports silent
                // payment on this order. For example, IsExternal true, IsProcessedExternally false
                // and CanPaySilently false throws. Non-external donations skip this check.
                if (paymentItem.IsExternal && !paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderFront))
                    throw new ConstraintViolationException(
                        $"Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");

                // Deletion always runs on the default cash register of this device, not a register
                // stored with the donation.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");
                // A closed session and a busy register are told apart. A closed session gives
                // ConstraintViolationException here, and a busy register gives
                // CafeSessionException below.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    const string message = "Cafe session is closed on cash register {0}.";
                    var parameters = new object[] { cashRegister.Id };
                    throw new ConstraintViolationException(message, parameters);
                }

                var editor = orderFront.CreateBuilder();
                // A null connection is reported as the register being blocked by other cash
                // operations. The connection is disposed once the deletion finishes or fails.
                using (var cashConnection = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (cashConnection == null)
                    {
                        const string message = "Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.";
                        var parameters = new object[] { cashRegister.FriendlyName };
                        throw new CafeSessionException(message, parameters);
                    }
                    // The session is read by register only after the connection is obtained, so it
                    // is used while this method holds the register.
                    var cafeSession = Services.CafeSessions[cashRegister];

                    Log.DebugFormat($"Donation payment item {paymentItem} (sum = {paymentItem.Sum}) deletion from order {orderFront.ToLogString()} started.");
                    try
                    {
                        // The editor, the locked objects of the current lock and the silent
                        // background runner are handed over, so the service edits under the lock
                        // taken above.
                        Services.Orders.DeleteDonation(editor, cafeSession, paymentItem, user, @lock.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    }
                    catch (BrarovoException e)
                    {
                        // Only BrarovoException is translated, into EntityUsingException carrying
                        // the order Id and the original message. Other exception types propagate
                        // unchanged.
                        Log.Warn(e);
                        throw new EntityUsingException(orderFront.Id, "Can't unprocess external donation for order. " + e.Message);
                    }
                    Log.DebugFormat($"Donation payment item {paymentItem} (sum = {paymentItem.Sum}) deletion from order {orderFront.ToLogString()} completed.");
                }
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task. Price infos are computed only when the task's
        /// order can be found and has CloseInfo, and otherwise null is passed. Null cheque
        /// extensions become a default instance. The register's FullCheque flag and entity are
        /// taken from server entities by apiCashRegister.Id.
        /// </summary>
        private Document GetReceiptMarkup(ChequeTask chequeTask, Data.Device.CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
        {
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));
            if (apiCashRegister == null)
                throw new ArgumentNullException(nameof(apiCashRegister));

            // TryGet can return null, for example for a task whose order is not among front
            // entities. The null-conditional then leaves priceInfos null.
            var orderFront = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId);
            var priceInfos = orderFront?.CloseInfo != null ? Services.PriceList.CalculateOrGetFixedPriceInfos(orderFront) : null;
            var brarovoExtensions = apiChequeExtensions != null ? apiChequeExtensions.ConvertToBrarovo() : new CashServer.Services.Data.CashRegisterChequeExtensions();
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

            var result = new Document
            {
                Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), brarovoExtensions, cashRegister.FullCheque, cashRegister, priceInfos)
            };
            return result;
        }

        /// <summary>
        /// Returns report markup by Id. The two fixed Ids X_REPORT and Z_REPORT go through the
        /// X-report service, and cashRegister is required only for them. Any other Id is looked up
        /// among GetReports(true), checked, given the register (which may be null) and calculated.
        /// Markup failures on both paths become ReportBuildException.
        /// </summary>
        private Document GetReportMarkupById(string reportId, ICashRegister cashRegister)
        {
            if (reportId == null) throw new ArgumentNullException(nameof(reportId));

            // Null-conditionals let a null register be logged without failing.
            Log.Debug($"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");

            const string xReportReportId = "X_REPORT";
            const string zReportReportId = "Z_REPORT";

            IReport report;
            var isXReport = reportId == xReportReportId;
            var isZReport = reportId == zReportReportId;
            // Matching is an exact, case-sensitive comparison. For example, "Z_REPORT" sets
            // isZReport, so GetAndExecuteXReport receives true, while "z_report" falls through to
            // the general lookup.
            if (isXReport || isZReport)
            {
                if (cashRegister == null)
                    throw new ArgumentNullException(nameof(cashRegister));

                report = Services.Reports.GetAndExecuteXReport(isZReport, cashRegister);
            }
            else
            {
                // The first report with the Id is taken. A deleted report is still found and then
                // refused with its own message.
                report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);
                if (report == null)
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $"Report with Id “{reportId}” not found.");
                if (report.IsDeleted)
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $"Report with Id “{reportId}” was mark deleted.");
                // Only reports that need the server are refused while the server is offline;
                // reports with any other requirement flags pass this check.
                if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Online)
                    throw new ServerConnectionException($"Server is not connected. Report “{reportId}” requires server connection.");

                // The register is assigned before Calculate so the calculation can use it. A null
                // register is assigned as is.
                report.CashRegister = cashRegister;
                // Any calculation exception is logged with its stack and rethrown as
                // ReportBuildException carrying only the message. X and Z reports do not pass
                // through this try, so their errors from GetAndExecuteXReport propagate unchanged.
                try
                {
                    report.Calculate();
                }
                catch (Exception e)
                {
                    Log.Warn($"Report building “{reportId}” for plugin “{plugin.Name}” failed with error", e);
                    throw new ReportBuildException(e.Message);
                }
            }

            // This wrapping covers markup generation for both the X/Z path and the general path.
            try
            {
                var result = new Document { Markup = report.GetMarkup() };
                return result;
            }
            catch (Exception e)
            {
                Log.Warn($"Report markup building “{reportId}” for plugin “{plugin.Name}” failed with error", e);
                throw new ReportBuildException(e.Message);
            }
        }

        /// <summary>
        /// Prints already-built markup as a receipt on the register found by Id. The document is
        /// not inspected, only its Markup is passed to the PrintManager singleton.
        /// </summary>
        private void PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
        }

        /// <summary>
        /// Locks the entities under the current lockedObjectsToken. In continuous mode, meaning
        /// continuousLocks is non-null, a successful holder is stored, its locked objects extend
        /// the token for later calls, and the caller receives an UnreleasableLockHolder around it.
        /// A failed lock, or any lock outside continuous mode, is returned as is.
        /// </summary>
        private Brarovo.CashServer.Services.Data.LockInfo.ILockHolder GetLockSilent(params CashServer.Services.Data.LockInfo.ILockable[] entities)
        {
            var @lock = Services.Locks.GetLockSilent(lockedObjectsToken, entities);

            if (continuousLocks != null && @lock.IsSuccessLock)
            {
                continuousLocks.Add(@lock);
                // The token grows with each successful lock in continuous mode, so later locks are
                // requested together with everything already held.
                lockedObjectsToken = lockedObjectsToken.Concat(@lock.LockedObjects);

                @lock = new UnreleasableLockHolder(@lock);
            }

            return @lock;
        }

        /// <summary>
        /// Maps a printer queue reference to the API PrinterInfo from its Id and CheckIsConfigured
        /// member. A null printer throws NullReferenceException.
        /// </summary>
        private static IxteMex.Api.Print.PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer)
        {
            return new IxteMex.Api.Print.PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }

        /// <summary>
        /// Read from ServiceProviderFactory.PrinterService.Value on each access; nothing is cached
        /// in this class.
        /// </summary>
        private static PrinterService PrinterService
        {
            get { return ServiceProviderFactory.PrinterService.Value; }
        }

        /// <summary>
        /// The key is the payment system name for non-cash payment types. A cash type, a non-cash
        /// type without a payment system, or a null name all yield an empty string.
        /// </summary>
        private static string GetPaymentSystemKey(IPaymentType paymentType)
        {
            var nonCashPaymentType = paymentType.BaseType as INonCashPaymentType;
            return nonCashPaymentType?.PaymentSystem?.Name ?? string.Empty;
        }

        /// <summary>
        /// Starts a time-paid service in a new order. The API service item is mapped onto the
        /// builder's own item so the start acts on the editable copy. An already started service
        /// throws. The order is saved with the locked objects before the manual-start event fires,
        /// so handlers see the saved state.
        /// </summary>
        private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var @lock = GetLockSilent(order))
            {
                CheckLock(@lock);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var editor = order.CreateBuilder();
                var serviceItem = EditSessionWriter.ConvertOrderServiceItem(sourceService, editor);
                if (serviceItem.IsStarted())
                {
                    throw new InvalidOperationException(
                        $"Service “{serviceItem.GetName()}” ({serviceItem.Id}) in order #{order.Number} ({order.Id}) is already started.");
                }

                Services.Orders.StartTimePayService(serviceItem, editor);

                // The parameter is replaced by the rebuilt order so the save and the event use the
                // edited state rather than the caller's entity.
                order = editor.ToBaseOrder();
                order.Save(@lock.LockedObjects);
                Services.FrontEvents.FireServiceManualStarted(order, serviceItem);
            }
        }

        /// <summary>
        /// Mirror of StartService for stopping. A service that is not started throws instead, and
        /// the manual-stop event fires after the save.
        /// </summary>
        private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var @lock = GetLockSilent(order))
            {
                CheckLock(@lock);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var editor = order.CreateBuilder();
                var serviceItem = EditSessionWriter.ConvertOrderServiceItem(sourceService, editor);
                if (!serviceItem.IsStarted())
                {
                    throw new InvalidOperationException(
                        $"Service “{serviceItem.GetName()}” ({serviceItem.Id}) in order #{order.Number} ({order.Id}) is not started.");
                }

                Services.Orders.StopTimePayService(serviceItem, editor);

                order = editor.ToBaseOrder();
                order.Save(@lock.LockedObjects);
                Services.FrontEvents.FireServiceManualStopped(order, serviceItem);
            }
        }

        /// <summary>
        /// Hashes this organization's server fingerprints. A BrarovoServiceException from the
        /// synchronous call becomes ExternalOperationFailedException.
        /// </summary>
        private static byte[] GetOrganizationFingerprint()
        {
            ServerFingerPrintsInfo fingerprintsInfo;
            try
            {
                fingerprintsInfo = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            }
            catch (BrarovoServiceException e)
            {
                throw new ExternalOperationFailedException(e.Message);
            }

            // Parts are joined with no separator, and a null part contributes nothing. For
            // example, CrmId null, HwId "H", InstallationPath "P" and DbId null give "HP".
            var fingerPrint = (fingerprintsInfo.CrmId ?? string.Empty) +
                              (fingerprintsInfo.HwId ?? string.Empty) +
                              (fingerprintsInfo.InstallationPath ?? string.Empty) +
                              (fingerprintsInfo.DbId?.ToString() ?? string.Empty);
            var fpStr = Encoding.UTF8.GetBytes(fingerPrint);
            using (var sha256 = new SHA256CryptoServiceProvider())
            {
                // SHA-256 over the UTF-8 bytes always yields a 32-byte array. The provider is
                // disposed after hashing.
                return sha256.ComputeHash(fpStr);
            }
        }

        /// <summary>
        /// Records an HRS card transaction for an order with a new Guid and the current local time.
        /// The transaction is added to the update tasks queue rather than sent within this method.
        /// orderId is not checked.
        /// </summary>
        private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null) throw new ArgumentNullException(nameof(guestName));
            if (guestId    == null) throw new ArgumentNullException(nameof(guestId));
            if (roomNumber == null) throw new ArgumentNullException(nameof(roomNumber));

            var id = Guid.NewGuid();
            var transactionDateTime = DateTime.Now;
            var hrsCardTransaction = new HrsCardTransaction(id, transactionDateTime)
            {
                OrderId = orderId,
                GuestName = guestName,
                GuestHrsIdentifier = guestId,
                RoomNumber = roomNumber
            };
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(hrsCardTransaction);
        }

        /// <summary>
        /// A null lookup result becomes EntityNotFoundException. Only BrarovoServiceException is
        /// logged at info level and turned into ServerConnectionException with the same message.
        /// </summary>
        private static Data.Orders.PastOrder GetPastOrder(Guid orderId)
        {
            try
            {
                var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId);
                if (pastOrder == null)
                    throw new EntityNotFoundException(orderId,"Cannot find past order with specified order Id: {0}.",new object[]{orderId});
                return pastOrder.ToApiPastOrder();
            }
            catch (BrarovoServiceException e)
            {
                Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);
                throw new ServerConnectionException(e.Message);
            }
        }

        /// <summary>
        /// Searches past orders by number within a close-time range, passing isEndOfOrderNumber
        /// through to the service. ToList runs inside the try, so errors raised while enumerating
        /// the service result are translated too.
        /// </summary>
        private static IReadOnlyCollection<Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            try
            {
                return Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber).Select(i=>i.ToApiPastOrder()).ToList();
                
            }
            catch (BrarovoServiceException e)
            {
                // The defaults of three months back and now appear only in the log text, and null
                // bounds still go to the service as null. For example, with both bounds null and
                // number 15, the log shows that range followed by " with specified number: 15".
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.", 
                    minCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture), 
                    maxCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.ToString(CultureInfo.InvariantCulture), 
                    orderNumber != null ? " with specified number: " +  orderNumber : string.Empty);
                throw new ServerConnectionException(e.Message);
            }
        }


        /// <summary>
        /// Searches past orders whose payment sum lies between minSum and maxSum. The sums are not
        /// validated or reordered here.
        /// </summary>
        private static IReadOnlyCollection<Data.Orders.PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            try
            {
                return Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime).Select(i => i.ToApiPastOrder()).ToList();

            }
            catch (BrarovoServiceException e)
            {
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
                    minCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    minSum.ToString(CultureInfo.InvariantCulture),
                    maxSum.ToString(CultureInfo.InvariantCulture));
                throw new ServerConnectionException(e.Message);
            }
        }

        /// <summary>
        /// Searches by external number, and isPartOfExternalNumber is passed through to the
        /// service. A null external number leaves the number suffix out of the log message.
        /// </summary>
        private static IReadOnlyCollection<Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            try
            {
                return Services.PastOrders.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber).Select(i => i.ToApiPastOrder()).ToList();

            }
            catch (BrarovoServiceException e)
            {
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                    minCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime?.ToString(CultureInfo.InvariantCulture) ?? DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    externalNumber != null ? " with specified external number: " + externalNumber : string.Empty);
                throw new ServerConnectionException(e.Message);
            }
        }

        /// <summary>
        /// Stornos a whole past order by passing it with a list of all its items to the shared
        /// implementation.
        /// </summary>
        private void StornoPastOrder(IUser user, Data.Orders.PastOrder pastOrder, IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }

        private void StornoPastOrderItems(IUser user, IReadOnlyCollection<PastOrderItem> items, IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            // Item-level storno passes null as the past order, so the shared implementation must
            // work from the items alone.
            StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }
    }
}
