/*
 * Lets a plug-in add and remove donation payment items on an open order, get print markup for
 * receipts and reports, print receipts, start and stop timed services, and search or reverse past
 * orders. The methods that change an order share one pattern: take the order lock through
 * GetLockSilent and check it, check the order status and the cafe session, build the change on the
 * order builder, then hand it with the locked objects to the orders service. GetLockSilent shares
 * class state: when continuousLocks is set, each successful lock is kept there and its objects are
 * added to lockedObjectsToken. Past-order searches turn service connection failures into
 * ServerConnectionException after logging them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;
using Brarovo.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Threading;
using IxteMex.Api.Extensions;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Print;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.V10.Editors;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using TaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;
using PrintDocument = IxteMex.Api.Data.Print.Document;
using IPaymentItem = IxteMex.Api.Data.Payments.IPaymentItem;
using CashRegisterChequeExtensions = IxteMex.Api.Data.Device.CashRegisterChequeExtensions;
using ChequeTask = IxteMex.Api.Data.Device.Tasks.ChequeTask;
using PastOrder = IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMex.Api.Data.Orders.PastOrderItem;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IPaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Removes a processed donation from an order in NEW or BILL status. It runs these checks
        /// in order: arguments, lock, order status, donation lookup by Id, processed status,
        /// external rules, default register, open cafe session. Only then does it take the session
        /// and let the orders service delete the item. Any failed check throws before the order is
        /// touched.
        /// </summary>
        private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IPaymentItem apiPaymentItem)
        {
            if (orderFront == null)
                throw new ArgumentNullException("orderFront");
            if (apiPaymentItem == null)
                throw new ArgumentNullException("apiPaymentItem");

            // CheckLock runs before any order data is read, so every later check and the deletion
            // happen while the lock is held.
            using (var lockHolder = GetLockSilent(orderFront))
            {
                CheckLock(lockHolder);
                // The error message lists the allowed statuses as API names joined by ", ", so
                // with both allowed it reads like "…statuses: New, Bill." in their API spelling.
                if (orderFront.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL))
                {
                    const string template = "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.";
                    throw new ConstraintViolationException(template,
                        orderFront.Status.ToApiOrderStatus(),
                        new[] { OrderStatus.NEW, OrderStatus.BILL }
                            .Join(", ", status => status.ToApiOrderStatus().ToString()));
                }

                // SingleOrDefault gives null when no donation has this Id, which becomes the
                // ArgumentException below. If two donations share the Id, it throws
                // InvalidOperationException.
                var brarovoPaymentItem = orderFront.Donations.SingleOrDefault(item => item.Id == apiPaymentItem.Id);
                if (brarovoPaymentItem == null)
                    throw new ArgumentException(string.Format("Order {0} doesn't contain donation ({1}).", orderFront.ToLogString(), apiPaymentItem.Id));

                // Only a Processed item can be unprocessed, so a donation still in another status
                // is refused here rather than by the service.
                if (brarovoPaymentItem.Status != Brarovo.Data.PaymentItemStatus.Processed)
                {
                    const string template = "Cannot unprocess donation in status “{0}”.";
                    throw new ConstraintViolationException(template, brarovoPaymentItem.Status);
                }

                // An external item passes only when it was processed externally or can be paid
                // silently for this order. Items with IsExternal false skip this rule.
                if (brarovoPaymentItem.IsExternal && !brarovoPaymentItem.IsProcessedExternally && !brarovoPaymentItem.CanPaySilently(orderFront))
                {
                    const string template = "Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.";
                    throw new ConstraintViolationException(template);
                }

                // Donations are always handled through the default local cash register and its
                // cafe session.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");

                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    const string template = "Cafe session is closed on cash register {0}.";
                    throw new ConstraintViolationException(template, cashRegister.Id);
                }

                var builder = orderFront.CreateBuilder();
                // TryUseCafeSession returns null when other cash operations block the register.
                // The using block disposes the use object when the deletion ends, so the session
                // is held only for that call.
                using (var cafeSessionUseObject = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (cafeSessionUseObject == null)
                    {
                        const string exceptionMessage = "Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.";
                        throw new CafeSessionException(exceptionMessage, cashRegister.FriendlyName);
                    }
    
                    // The session is looked up by register only after the use object has been
                    // obtained.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) deletion from order {2} started.", brarovoPaymentItem, brarovoPaymentItem.Sum, orderFront.ToLogString()));
                    try
                    {
                        // Passing lockHolder.LockedObjects lets the service work under the lock
                        // already taken above.
                        Services.Orders.DeleteDonation(builder, cafeSession, brarovoPaymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    }
                    catch (BrarovoException ex)
                    {
                        Log.Warn(ex);
                        throw new EntityUsingException(orderFront.Id, string.Concat("Can't unprocess external donation for order. ", ex.Message));
                    }
                    Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) deletion from order {2} completed.", brarovoPaymentItem, brarovoPaymentItem.Sum, orderFront.ToLogString()));
                }
            }
        }

        /// <summary>
        /// Creates a donation payment item of the given payment type, books it on the donation
        /// type's account, adds it to the order and returns the item built here. The item is fully
        /// prepared before the cafe session is taken. If the register is blocked, nothing is added
        /// to the order.
        /// </summary>
        private Brarovo.CashServer.Services.Data.IPaymentItem AddDonation(IUser user, IBaseOrderEntity orderFront,
            Brarovo.CashServer.Services.Data.IDonationType donationType, IPaymentType paymentType,
            IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum,
            IxteMex.Api.Data.Orders.IOrderGuestItem guest)
        {
            if (orderFront == null)
                throw new ArgumentNullException("orderFront");

            // The same order, session and register rules as DeleteDonation, in the same order.
            using (var lockHolder = GetLockSilent(orderFront))
            {
                CheckLock(lockHolder);
                if (orderFront.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL))
                {
                    const string template = "Cannot add donation to order with “{0}” status. Available order statuses: {1}.";
                    throw new ConstraintViolationException(template,
                        orderFront.Status.ToApiOrderStatus(),
                        new[] { OrderStatus.NEW, OrderStatus.BILL }
                            .Join(", ", status => status.ToApiOrderStatus().ToString()));
                }
                // The sum is checked before the account lookup and item creation, so a rejected
                // sum creates no item.
                EditSessionWriter.CheckPaymentSum(donationSum);

                // The donation is booked on the account the donation type keeps for this payment type.
                var account = donationType.TryGetAccountFor(paymentType, true);
                if (account == null)
                    throw new ConstraintViolationException("Donation type “{0}” has no account for payment type “{1}”.", donationType.Name, paymentType.Name);

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    const string template = "Cafe session is closed on cash register {0}.";
                    throw new ConstraintViolationException(template, cashRegister.Id);
                }

                Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
                try
                {
                    // Each call makes a new Guid, so two identical calls add two separate items.
                    // When no guest is given, guest?.Id passes null. A payment-type configuration
                    // failure is reported as PaymentTypeConfigurationException carrying the
                    // payment type Id.
                    paymentItem = paymentType.CreatePaymentItem(Guid.NewGuid(), additionalData, guest?.Id, Services.DataFactory.CreateAuthData(user));
                }
                catch (Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException ex)
                {
                    throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
                }
                paymentItem.Sum = donationSum;
                // A donation the plug-in has already processed is kept as processed externally.
                paymentItem.IsExternal = isProcessed;
                paymentItem.IsProcessedExternally = isProcessed;
                // DonationInfo links the item to the donation type and the account found above.
                paymentItem.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

                var builder = orderFront.CreateBuilder();
                // As in DeleteDonation, a null use object means the register is blocked, and the
                // session is held only while the item is added.
                using (var cafeSessionUseObject = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (cafeSessionUseObject == null)
                    {
                        const string exceptionMessage = "Cannot add donation payment item because some cash operations are blocking the cash register “{0}”.";
                        throw new CafeSessionException(exceptionMessage, cashRegister.FriendlyName);
                    }

                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) addition for order {2} started.", paymentItem, paymentItem.Sum, orderFront.ToLogString()));
                    Services.Orders.AddDonation(builder, cafeSession, paymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    Log.DebugFormat(string.Format("Donation payment item {0} (sum = {1}) addition for order {2} completed.", paymentItem, paymentItem.Sum, orderFront.ToLogString()));
                }
                // The returned object is the item created above with its sum, external flags and
                // donation info as set here.
                return paymentItem;
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task. The order is looked up by the task's OrderId.
        /// Prices and taxes are supplied only when that order exists and has close info; otherwise
        /// both go to the receipt service as null.
        /// </summary>
        private PrintDocument GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
        {
            if (chequeTask == null)
                throw new ArgumentNullException("chequeTask");

            if (apiCashRegister == null)
                throw new ArgumentNullException("apiCashRegister");

            var baseOrderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId.GetValueOrDefault());
            // Prices come only for a closed order, whether they are computed or taken from fixed
            // values.
            var orderPrices = baseOrderEntity?.CloseInfo != null ? Services.PriceList.CalculateOrGetFixedPriceInfos(baseOrderEntity) : null;
            // Taxes need the prices and the applied or fixed discounts, so they are null whenever
            // prices are null.
            var orderTaxes = orderPrices != null ? Services.PriceList.CalculateOrGetFixedTaxInfos(baseOrderEntity, orderPrices, Services.Discounts.ApplyOrGetFixedDiscounts(baseOrderEntity, orderPrices).ToList()) : null;
            // Missing extensions are replaced by a new empty extensions object, so the receipt
            // service always gets one.
            var chequeExtensions = apiChequeExtensions != null ? apiChequeExtensions.ConvertToBrarovo() : new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();
            // The register is read from server entities by the Id of the API register. Its
            // FullCheque value is passed along with the register itself.
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

            return new PrintDocument
            {
                Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), chequeExtensions, cashRegister.FullCheque,
                    cashRegister, orderPrices, orderTaxes)
            };
        }

        /// <summary>
        /// Returns report markup for a report id. X_REPORT and Z_REPORT run the register's X
        /// report, with isZReport true only for Z. Any other id is looked up among all reports,
        /// checked, bound to the register and calculated. Both paths build markup in the same final
        /// step.
        /// </summary>
        private PrintDocument GetReportMarkupById(string reportId, ICashRegister cashRegister)
        {
            if (reportId == null)
                throw new ArgumentNullException("reportId");

            // The register name and Id are logged as null when no register is given.
            Log.Debug(string.Format("Plugin “{0}” requests markup for report “{1}” with CashRegister “{2}” ({3}).",
                                        plugin.Name,
                                        reportId,
                                        cashRegister != null ? cashRegister.Name : null,
                                        cashRegister?.Id));
            IReport report;

            // The comparison is exact and case-sensitive: "Z_REPORT" takes this path, while
            // "z_report" goes to the general lookup and fails there unless such a report exists.
            var needCurrentShopReport = (reportId == "X_REPORT") || (reportId == "Z_REPORT");
            if (needCurrentShopReport)
            {
                // A register is required only for X and Z reports; other reports accept null.
                if (cashRegister == null)
                    throw new ArgumentNullException("cashRegister");

                report = Services.Reports.GetAndExecuteXReport(isZReport: reportId == "Z_REPORT", cashRegister: cashRegister);
            }
            else
            {
                // Any registered report, deleted ones included, can be requested by id.
                report = Services.Reports.GetReports(true)
                                 .FirstOrDefault(r => r.Id == reportId);

                if (report == null)
                    throw new ArgumentOutOfRangeException("reportId", reportId, "Report with Id “" + reportId + "” not found.");

                // A report found but marked deleted is refused with the same exception type as a
                // missing one, only with a different message.
                if (report.IsDeleted)
                    throw new ArgumentOutOfRangeException("reportId", reportId, "Report with Id “" + reportId + "” was mark deleted.");

                // Reports that need the server are refused unless the server is connected.
                if ((report.Requirements == ReportRequirements.RequiresServer) && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
                    throw new ServerConnectionException("Server is not connected. Report “" + reportId + "” requires server connection.");

                // The register, possibly null, is set before Calculate so the calculation can use
                // it.
                report.CashRegister = cashRegister;

                // Any exception from Calculate is logged with the plug-in name and rethrown as
                // ReportBuildException carrying only the message.
                try
                {
                    report.Calculate();
                }
                catch (Exception ex)
                {
                    Log.Warn("Report building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", ex);
                    throw new ReportBuildException(ex.Message);
                }
            }

            // Markup failures are wrapped the same way for both paths, so callers see
            // ReportBuildException for either build step.
            try
            {
                return new PrintDocument {Markup = report.GetMarkup()};
            }
            catch (Exception ex)
            {
                Log.Warn("Report markup building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", ex);
                throw new ReportBuildException(ex.Message);
            }
        }

        /// <summary>
        /// Resolves the register by Id and prints the document's markup on it through the shared
        /// PrintManager instance.
        /// </summary>
        private void PrintReceiptCheque(Guid cashRegisterId, PrintDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
        }

        /// <summary>
        /// Takes locks on the entities, passing lockedObjectsToken so objects already held in this
        /// scope are known to the lock service.
        /// </summary>
        private ILockHolder GetLockSilent(params ILockable[] entities)
        {
            var lockHolder = Services.Locks.GetLockSilent(lockedObjectsToken, entities);

            // When continuousLocks is set, a successful lock is kept in that list and its objects
            // are added to the token. The caller gets an UnreleasableLockHolder wrapper, while the
            // list keeps the original holder. Failed locks, or any lock taken while
            // continuousLocks is null, are returned as they are.
            if (continuousLocks != null && lockHolder.IsSuccessLock)
            {
                continuousLocks.Add(lockHolder);
                lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);
                return new UnreleasableLockHolder(lockHolder);
            }
            return lockHolder;
        }

        /// <summary>
        /// Builds PrinterInfo from the queue's Id and its CheckIsConfigured member.
        /// </summary>
        private static IxteMex.Api.Print.PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer)
        {
            return new IxteMex.Api.Print.PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }

        /// <summary>
        /// Each read goes through ServiceProviderFactory.PrinterService.Value.
        /// </summary>
        private static PrinterService PrinterService
        {
            get { return ServiceProviderFactory.PrinterService.Value; }
        }

        /// <summary>
        /// Returns the payment system name for non-cash payment types, judged by BaseType. A cash
        /// type, or a non-cash type with no payment system, yields an empty string.
        /// </summary>
        private static string GetPaymentSystemKey(IPaymentType paymentType)
        {
            var npt = paymentType.BaseType as INonCashPaymentType;
            if (npt != null)
            {
                var paymentSystem = npt.PaymentSystem;
                return paymentSystem != null ? paymentSystem.Name : string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Starts a timed service in an order. Under the lock it checks NEW status and user
        /// permissions, finds the builder's copy of the service and refuses one already started. It
        /// then starts the service, rebuilds the order, saves it with the locked objects and fires
        /// the manual-start event.
        /// </summary>
        private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
                var builder = order.CreateBuilder();
                var orderService = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);
                if (orderService.IsStarted())
                {
                    throw new InvalidOperationException(string.Format("Service “{0}” ({1}) in order #{2} ({3}) is already started.",
                        orderService.GetName(), orderService.Id, order.Number, order.Id));
                }
                Services.Orders.StartTimePayService(orderService, builder);
                // The order variable is replaced by the rebuilt order so that both the save and
                // the event use the changed order, not the one passed in.
                order = builder.ToBaseOrder();
                order.Save(lockHolder.LockedObjects);
                // The event fires only after Save returns, so a failed save raises no event.
                Services.FrontEvents.FireServiceManualStarted(order, orderService);
            }
        }

        /// <summary>
        /// Mirror of StartService: the same checks, except that the service must already be
        /// started. It stops the service, saves the order and then fires the manual-stop event.
        /// </summary>
        private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
                var builder = order.CreateBuilder();
                var orderService = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);
                if (!orderService.IsStarted())
                {
                    throw new InvalidOperationException(string.Format("Service “{0}” ({1}) in order #{2} ({3}) is not started.",
                        orderService.GetName(), orderService.Id, order.Number, order.Id));
                }
                Services.Orders.StopTimePayService(orderService, builder);
                order = builder.ToBaseOrder();
                order.Save(lockHolder.LockedObjects);
                Services.FrontEvents.FireServiceManualStopped(order, orderService);
            }
        }

        /// <summary>
        /// Fetches the server fingerprints synchronously and hashes four fields with SHA-256, so
        /// the result is always 32 bytes. A service failure becomes
        /// ExternalOperationFailedException.
        /// </summary>
        private static byte[] GetOrganizationFingerprint()
        {
            ServerFingerPrintsInfo brarovoInfo;
            try
            {
                brarovoInfo = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            }
            catch (BrarovoServiceException ex)
            {
                throw new ExternalOperationFailedException(ex.Message);
            }
            // A null field counts as an empty string, so a missing value still yields a hash.
            var crmId = brarovoInfo.CrmId ?? string.Empty;
            var hwId = brarovoInfo.HwId ?? string.Empty;
            var serverFolder = brarovoInfo.InstallationPath ?? string.Empty;
            var dbId = (brarovoInfo.DbId.ToString() ?? string.Empty);
            // The fields are joined with no separator in a fixed order. Changing that order or any
            // field changes the hash.
            var result = crmId + hwId + serverFolder + dbId;
            var bytes = Encoding.UTF8.GetBytes(result);
            using (var hashProvider = new SHA256CryptoServiceProvider())
            {
                return hashProvider.ComputeHash(bytes);
            }
        }

        /// <summary>
        /// Records a card transaction for a guest and room against an order. The guest name, guest
        /// id and room number must not be null; orderId is not checked.
        /// </summary>
        private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null)
                throw new ArgumentNullException("guestName");
            if (guestId == null)
                throw new ArgumentNullException("guestId");
            if (roomNumber == null)
                throw new ArgumentNullException("roomNumber");

            // The transaction gets a new Id and the local current time.
            var hrsCardTransaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now) { OrderId = orderId, GuestName = guestName, GuestHrsIdentifier = guestId, RoomNumber = roomNumber};

            // The transaction is added to the update queue rather than sent directly.
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(hrsCardTransaction);
        }

        /// <summary>
        /// Looks up one past order by Id and converts it to the API type. A null result throws
        /// EntityNotFoundException. A service failure is logged at info level and rethrown as
        /// ServerConnectionException with the same message.
        /// </summary>
        private static PastOrder GetPastOrder(Guid orderId)
        {
            try
            {
                var data = Services.PastOrders.TryGetPastOrderById(orderId);
                if (data == null)
                {
                    throw new EntityNotFoundException(orderId, "Cannot find past order with specified order Id: {0}.", new object[] { orderId });
                }

                return data.ToApiPastOrder();
            }
            catch (BrarovoServiceException ex)
            {
                Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);

                throw new ServerConnectionException(ex.Message);
            }
    }

        /// <summary>
        /// Searches past orders by number within a close-time interval and returns them converted
        /// into a list.
        /// </summary>
        private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            try
            {
                return Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException ex)
            {
                // When a bound is missing, the log text shows three months before now for the
                // lower bound and now for the upper bound. These values appear only in the message
                // and are not passed to the search.
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                    minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    orderNumber.HasValue ? " with specified number: " + orderNumber.Value.ToString() : string.Empty);

                throw new ServerConnectionException(ex.Message);
            }
        }

        /// <summary>
        /// Searches past orders whose payment sum lies between minSum and maxSum within a
        /// close-time interval. Failures are handled as in the number search, and the sums are also
        /// logged in invariant culture.
        /// </summary>
        private static IReadOnlyCollection<PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            try
            {
                return Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException ex)
            {
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
                    minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    minSum.ToString(CultureInfo.InvariantCulture),
                    maxSum.ToString(CultureInfo.InvariantCulture));

                throw new ServerConnectionException(ex.Message);
            }
        }

        /// <summary>
        /// Searches past orders by external number, whole or partial depending on
        /// isPartOfExternalNumber. It uses the same conversion and failure handling as the other
        /// searches.
        /// </summary>
        private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            try
            {
                return Services.PastOrders.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException ex)
            {
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                    minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                    maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    externalNumber != null ? " with specified external number: " + externalNumber : string.Empty);

                throw new ServerConnectionException(ex.Message);
            }
        }

        /// <summary>
        /// Reverses a whole past order by passing every one of its items together with the order
        /// itself.
        /// </summary>
        private void StornoPastOrder(IUser user, PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }

        /// <summary>
        /// Reverses only the given items; the past order argument is passed as null.
        /// </summary>
        private void StornoPastOrderItems(IUser user, IReadOnlyCollection<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }
    }
}
