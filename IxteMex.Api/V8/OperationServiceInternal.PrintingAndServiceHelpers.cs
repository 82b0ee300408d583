extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using CashRegisterChequeExtensions = IxteMexApiV8::IxteMex.Api.Data.Device.CashRegisterChequeExtensions;
using IPaymentItem = IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using PastOrder = IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrder;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V8
{
    using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        private void DeleteDonation([NotNull] IUser user, [NotNull] IBaseOrderEntity orderFront, [NotNull] IPaymentItem apiPaymentItem)
        {
            if (orderFront == null)
                throw new ArgumentNullException(nameof(orderFront));
            if (apiPaymentItem == null)
                throw new ArgumentNullException(nameof(apiPaymentItem));

            using (var userLock = GetLockSilent(orderFront))
            {
                CheckLock(userLock);

                // Only new, bill and pre-cheque orders accept donation removal; the message lists
                // the same three statuses, so keep the two lists in step.
                if (orderFront.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL, OrderStatus.Prebill))
                    throw new ConstraintViolationException(
                        "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(),
                        new[] { OrderStatus.NEW, OrderStatus.BILL, OrderStatus.Prebill }.Join(", ", s => s.ToApiOrderStatus().ToString()));

                // SingleOrDefault throws if two donations share the Id, and a missing one gives
                // the ArgumentException below.
                var serverDonationItem = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (serverDonationItem == null)
                    throw new ArgumentException($@"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");
                if (serverDonationItem.Status != PaymentItemStatus.Proceed)
                    throw new ConstraintViolationException(@"Cannot unprocess donation in status “{0}”.", serverDonationItem.Status);

                // An external donation can be reversed only when it was processed externally or
                // can be paid silently with this order.
                if (serverDonationItem.IsExternal && !serverDonationItem.IsProcessedExternally && !serverDonationItem.CanPaySilently(orderFront))
                    throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");

                var defaultCashRegister = Services.LocalDevices.DefaultCashRegister;
                if (defaultCashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");

                if (!Services.CafeSessions.IsCafeSessionOpen(defaultCashRegister))
                    throw new ConstraintViolationException(@"Cafe session is closed on cash register {0}.", defaultCashRegister.Id);

                var orderBuilder = orderFront.CreateBuilder();

                // The cafe session lock is null while other cash operations hold the register, so
                // this fails fast instead of waiting.
                using (var cafeSessionLock = Services.CafeSessions.TryUseCafeSession(defaultCashRegister))
                {
                    if (cafeSessionLock == null)
                        throw new CafeSessionException(@"Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.", defaultCashRegister.FriendlyName);

                    var cafeSession = Services.CafeSessions[defaultCashRegister];

                    Log.DebugFormat($"Donation payment item {serverDonationItem} (sum = {serverDonationItem.Sum}) deletion from order {orderFront.ToLogString()} started.");
                    try
                    {
                        // Failures from the order service are logged and rethrown as
                        // EntityUsingException tied to the order Id.
                        Services.Orders.DeleteDonation(orderBuilder, cafeSession, serverDonationItem, user, userLock.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    }
                    catch (BrarovoException e)
                    {
                        Log.Warn(e);
                        throw new EntityUsingException(orderFront.Id, $"Can't unprocess external donation for order. {e.Message}");
                    }
                    Log.DebugFormat($"Donation payment item {serverDonationItem} (sum = {serverDonationItem.Sum}) deletion from order {orderFront.ToLogString()} completed.");
                }
            }
        }

#if REPEAT_OF_OperationServiceInternal_GetReceiptMarkup // a repeat: OperationServiceInternal.GetReceiptMarkup is built in OperationServiceInternal.GetReceiptMarkup.cs (the plug-in's cheque task; this copy takes the server's)
        private Document GetReceiptMarkup(Brarovo.Data.ChequeTask chequeTask, CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
        {
            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));
            if (apiCashRegister == null)
                throw new ArgumentNullException(nameof(apiCashRegister));

            var orderFront = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId);
            // Fixed prices are looked up only for a closed order; an unknown order or an open one
            // passes null.
            var fixedPriceList = orderFront?.CloseInfo != null ? Services.PriceList.CalculateOrGetFixedPriceInfos(orderFront) : null;

            // Without plugin extensions an empty server extension object is used, so receipt
            // building never gets null here.
            var extensions = apiChequeExtensions != null ? apiChequeExtensions.ConvertToBrarovo() : new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

            return new Document
            {
                Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), extensions, cashRegister.FullCheque, cashRegister, fixedPriceList)
            };
        }
#endif

        /// <summary>
        /// As V10's: the same order, session and register rules as DeleteDonation; the donation is
        /// booked on the account the donation type keeps for the payment type.
        /// </summary>
        private Brarovo.CashServer.Services.Data.IPaymentItem AddDonation(IUser user, IBaseOrderEntity orderFront,
            Brarovo.CashServer.Services.Data.IDonationType donationType, Brarovo.CashServer.Services.Data.IPaymentType paymentType,
            IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, IOrderGuestItem guest)
        {
            if (orderFront == null)
                throw new ArgumentNullException("orderFront");

            using (var lockHolder = GetLockSilent(orderFront))
            {
                CheckLock(lockHolder);
                var validStatuses = new[] { OrderStatus.NEW, OrderStatus.BILL };
                if (orderFront.Status.NotIn(validStatuses))
                    throw new ConstraintViolationException("Cannot add donation to order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(), string.Join(", ", validStatuses.Select(status => status.ToApiOrderStatus())));
                EditSessionWriter.CheckPaymentSum(donationSum);

                var account = donationType.TryGetAccountFor(paymentType, true);
                if (account == null)
                    throw new ConstraintViolationException("Donation type “{0}” has no account for payment type “{1}”.", donationType.Name, paymentType.Name);

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);

                Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
                try
                {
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
                paymentItem.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

                var builder = orderFront.CreateBuilder();
                using (var cafeSessionUseObject = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (cafeSessionUseObject == null)
                        throw new CafeSessionException("Cannot add donation payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) addition for order {2} started.", paymentItem, paymentItem.Sum, orderFront.ToLogString());
                    Services.Orders.AddDonation(builder, cafeSession, paymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) addition for order {2} completed.", paymentItem, paymentItem.Sum, orderFront.ToLogString());
                }
                return paymentItem;
            }
        }

        private Document GetReportMarkupById(string reportId, [CanBeNull] ICashRegister cashRegister)
        {
            if (reportId == null)
                throw new ArgumentNullException(nameof(reportId));

            Log.Debug($@"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");

            IReport report;

            // X and Z reports are built for the given register and need one; Z is the same call
            // with the flag set.
            var isX = reportId == "X_REPORT";
            var isZ = reportId == "Z_REPORT";

            if (isX || isZ)
            {
                if (cashRegister == null)
                    throw new ArgumentNullException(nameof(cashRegister));

                report = Services.Reports.GetAndExecuteXReport(isZ, cashRegister);
            }
            else
            {
                // Other reports are found by Id among the list returned for the true flag; deleted
                // ones are rejected.
                report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);
                if (report == null)
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $@"Report with Id “{reportId}” not found.");

                if (report.IsDeleted)
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $@"Report with Id “{reportId}” was mark deleted.");

                // A report whose requirements are RequiresServer needs a live server
                // connection.
                if (report.Requirements == Brarovo.CashServer.Services.Data.Reports.ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
                    throw new ServerConnectionException($@"Server is not connected. Report “{reportId}” requires server connection.");

                // The register may be null here, and the report is calculated for whatever was
                // passed.
                report.CashRegister = cashRegister;
                // Calculation and markup errors are logged and rethrown as ReportBuildException
                // with only the message, so the stack stays in the log.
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

            try
            {
                return new Document
                {
                    Markup = report.GetMarkup()
                };
            }
            catch (Exception e)
            {
                Log.Warn($"Report markup building “{reportId}” for plugin “{plugin.Name}” failed with error", e);
                throw new ReportBuildException(e.Message);
            }
        }

        private void PrintReceiptCheque(Guid cashRegisterId, [NotNull] Document document)
        {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
        }

        /// <summary>
        /// When continuous locks are being collected, each successful lock is kept in that list and
        /// its objects are added to the token so later calls in the same scope reuse them; the
        /// caller gets a wrapper it cannot release, so a using block does not drop a lock that must
        /// outlive it. Failed locks and the non-continuous case return the raw holder, which the
        /// caller owns.
        /// </summary>
        private ILockHolder GetLockSilent(params ILockable[] entities)
        {
            var silentLock = Services.Locks.GetLockSilent(lockedObjectsToken, entities);

            // A failed lock is returned untouched; CheckLock in the caller is what rejects it.
            if (continuousLocks == null || !silentLock.IsSuccessLock)
                return silentLock;

            continuousLocks.Add(silentLock);
            lockedObjectsToken = lockedObjectsToken.Concat(silentLock.LockedObjects);
            return new UnreleasableLockHolder(silentLock);
        }

        private static IxteMex.Api.Print.PrinterInfo GetPrinterQueueRefSource([NotNull] IPrinterQueueRef printer)
        {
            return new IxteMex.Api.Print.PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }

        private static PrinterService PrinterService => ServiceProviderFactory.PrinterService.Value;

        private static string GetPaymentSystemKey([NotNull] Brarovo.CashServer.Services.Data.IPaymentType paymentType)
        {
            // Only non-cash types with a payment system give a key; all others, and a null system,
            // give an empty string.
            if (paymentType.BaseType is INonCashPaymentType nonCashPaymentType)
                return nonCashPaymentType.PaymentSystem?.Name ?? string.Empty;
            return string.Empty;
        }

        private void StartService([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] IOrderServiceItem sourceService)
        {
            using (var orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);

                // Services can be started or stopped only in new orders by users allowed to edit
                // them.
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var builder = order.CreateBuilder();
                // The service is taken from the builder so the change lands in the order being
                // saved.
                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);
                if (service.IsStarted())
                    throw new InvalidOperationException($@"Service “{service.GetName()}” ({service.Id}) in order #{order.Number} ({order.Id}) is already started.");

                Services.Orders.StartTimePayService(service, builder);

                // The saved order replaces the local variable so the event gets the updated order.
                order = builder.ToBaseOrder();
                order.Save(orderLock.LockedObjects);

                Services.FrontEvents.FireServiceManualStarted(order, service);
            }
        }

        private void StopService([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] IOrderServiceItem sourceService)
        {
            using (var orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var builder = order.CreateBuilder();
                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);
                if (!service.IsStarted())
                    throw new InvalidOperationException($@"Service “{service.GetName()}” ({service.Id}) in order #{order.Number} ({order.Id}) is not started.");

                Services.Orders.StopTimePayService(service, builder);

                order = builder.ToBaseOrder();
                order.Save(orderLock.LockedObjects);

                Services.FrontEvents.FireServiceManualStopped(order, service);
            }
        }

        /// <summary>
        /// Получить fingerprint организации.
        /// </summary>
        private static byte[] GetOrganizationFingerprint()
        {
            ServerFingerPrintsInfo fingerprintsInfo;

            try
            {
                // A service failure is rethrown as ExternalOperationFailedException carrying only
                // the message, so plugin callers see one exception type.
                fingerprintsInfo = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            }
            catch (BrarovoServiceException e)
            {
                throw new ExternalOperationFailedException(e.Message);
            }

            // Fields are joined with no separator and nulls become empty, so the hash depends on
            // field order; for example, "ab" + "c" and "a" + "bc" give the same input. Reordering
            // or adding fields changes every fingerprint.
            var rawInfoString = (fingerprintsInfo.CrmId ?? string.Empty) +
                                (fingerprintsInfo.HwId ?? string.Empty) +
                                (fingerprintsInfo.InstallationPath ?? string.Empty) +
                                (fingerprintsInfo.DbId?.ToString() ?? string.Empty);

            var rawInfoBytes = Encoding.UTF8.GetBytes(rawInfoString);

            // The result is always the 32-byte SHA-256 of the UTF-8 text, even when every field is
            // null.
            using (var sha256 = new SHA256CryptoServiceProvider())
            {
                return sha256.ComputeHash(rawInfoBytes);
            }
        }

        private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null)
                throw new ArgumentNullException(nameof(guestName));
            if (guestId == null)
                throw new ArgumentNullException(nameof(guestId));
            if (roomNumber == null)
                throw new ArgumentNullException(nameof(roomNumber));

            // The transaction gets a fresh Id and local time and is queued for upload rather than
            // sent at once, so this method returns before the server sees it.
            var hrsCardTransaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
            {
                OrderId = orderId,
                GuestName = guestName,
                GuestHrsIdentifier = guestId,
                RoomNumber = roomNumber
            };

            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(hrsCardTransaction);
        }

        private static PastOrder GetPastOrder(Guid orderId)
        {
            try
            {
                var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId);
                // A missing order is reported as EntityNotFoundException; only service errors
                // become ServerConnectionException.
                if (pastOrder == null)
                    throw new EntityNotFoundException(orderId, $"Cannot find past order with specified order Id: {orderId}.");

                return pastOrder.ToApiPastOrder();
            }
            catch (BrarovoServiceException e)
            {
                Log.InfoFormat($"Could not connect to the server to search past order by specified order Id: {orderId}.");
                throw new ServerConnectionException(e.Message);
            }
        }

        private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            try
            {
                return Services.PastOrders
                    .GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber)
                    .Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException e)
            {
                // The log falls back to a three-month window ending now when bounds are null; this
                // is for the message only and the query gets the nulls as passed.
                Log.InfoFormat($@"Could not connect to the server to search past orders by specified interval: {(minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture)} - {(maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture)}{(orderNumber.HasValue ? @" with specified number: " + orderNumber.Value : string.Empty)}.");
                throw new ServerConnectionException(e.Message);
            }
        }

        private static IReadOnlyCollection<PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            try
            {
                return Services.PastOrders
                    .GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime)
                    .Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException e)
            {
                Log.InfoFormat($@"Could not connect to the server to search past orders by specified interval: {(minCloseTime ?? DateTime.Now.AddMonths(-3)).ToString(CultureInfo.InvariantCulture)} - {(maxCloseTime ?? DateTime.Now).ToString(CultureInfo.InvariantCulture)} with specified payment sum interval: {minSum.ToString(CultureInfo.InvariantCulture)} - {maxSum.ToString(CultureInfo.InvariantCulture)}.");
                throw new ServerConnectionException(e.Message);
            }
        }

#if REPEAT_OF_OperationServiceInternal_StornoPastOrder // another version: StornoPastOrder/StornoPastOrderItems (API cheque info and items) are built in OperationServiceInternal.PastOrderStorno.cs
        private void StornoPastOrder(IUser user, PastOrder pastOrder, Brarovo.CashServer.Services.Data.IPaymentType paymentType, Brarovo.CashServer.Services.Data.IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, Brarovo.CashServer.Services.Data.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.TaxationSystem? apiTaxationSystem, IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            // Reversing a whole order passes all its items together with the order; reversing
            // items alone passes a null order.
            StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }

        private void StornoPastOrderItems(IUser user, IReadOnlyCollection<Brarovo.Data.PastOrderItem> items, Brarovo.CashServer.Services.Data.IPaymentType paymentType, Brarovo.CashServer.Services.Data.IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, Brarovo.CashServer.Services.Data.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.TaxationSystem? apiTaxationSystem, IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }
#endif
    }
}
