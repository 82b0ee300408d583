/*
 * These are private helpers of the operation service. They cover removing a donation from an
 * order, building receipt and report markup, printing, taking order locks, starting and stopping
 * time-pay services, hashing the organization fingerprint, queuing card transactions, looking up
 * past orders and reversing them. The order-changing methods follow one pattern: take a lock with
 * GetLockSilent, run CheckLock, validate status and access, edit through a builder from
 * CreateBuilder, then save or delegate with lockHolder.LockedObjects. GetLockSilent reads and
 * updates the shared lockedObjectsToken and continuousLocks fields, so every lock taken here
 * during a continuous span joins that span. The past-order lookups turn BrarovoServiceException
 * into ServerConnectionException, and both storno entry points hand off to
 * StornoPastOrderItemsImpl.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Nomenclature;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Licensing;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Settings;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Api.Print;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.V10.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;
using CompetingOrderEditException = IxteMex.Api.Exceptions.CompetingOrderEditException;
using DefaultNonCashPaymentTypeNotConfiguredException = IxteMex.Api.Exceptions.DefaultNonCashPaymentTypeNotConfiguredException;
using EntityAlreadyUsingException = Brarovo.CashServer.Services.Data.LockInfo.EntityAlreadyUsingException;
using EntityNotFoundException = IxteMex.Api.Exceptions.EntityNotFoundException;
using EntityUsingException = IxteMex.Api.Exceptions.EntityUsingException;
using IPaymentSystem = Brarovo.CashServer.Services.Data.IPaymentSystem;
using IsolationLevel = Brarovo.Data.IsolationLevel;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using OrderType = IxteMex.Api.Data.Orders.OrderType;
using PaymentSystemRestrictedException = IxteMex.Api.Exceptions.PaymentSystemRestrictedException;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ServerConfiguration = Brarovo.Data.ServerConfiguration;
using ServiceClientFactory = Brarovo.Data.V3.ServiceClientFactory;
using TaskTargetDevice = IxteMex.Api.Data.Device.Agent.TaskTargetDevice;
using UnauthorizedError = Brarovo.CashServer.Services.Data.UnauthorizedError;
using UnauthorizedException = IxteMex.Api.Exceptions.UnauthorizedException;
using UnconfiguredRestaurantSectionException = IxteMex.Api.Exceptions.UnconfiguredRestaurantSectionException;
using UnconfiguredRoleException = IxteMex.Api.Exceptions.UnconfiguredRoleException;
using UnconfiguredSalary = IxteMex.Api.Data.Information.UnconfiguredSalary;
using Guid = System.Guid;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using TaxationSystem = IxteMex.Api.Data.Device.Tasks.TaxationSystem;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Removes a processed donation payment item from an order that can still be edited. Every
        /// precondition is checked before the cafe session is taken: the lock, order status,
        /// donation presence and status, external processing, and the register and its session. A
        /// rejected request therefore never reaches Services.Orders.DeleteDonation.
        /// </summary>
        private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IPaymentItem apiPaymentItem)
        {
            if (orderFront == null) throw new ArgumentNullException(nameof(orderFront));
            if (apiPaymentItem == null) throw new ArgumentNullException(nameof(apiPaymentItem));

            // A failed lock does not throw here; it comes back as a holder. CheckLock then judges
            // that holder, so all later steps run only after the lock check passes, and the using
            // block disposes the holder on every exit path.
            using (var lockHolder = GetLockSilent(orderFront))
            {
                CheckLock(lockHolder);

                // Only NOT_CONFIRMED, OPENED and BILL_PRINTED orders qualify. The message shows
                // the current status and the allowed ones, converted to API names and joined with
                // ", ".
                var acceptableOrderStatuses = new[] { OrderStatus.NOT_CONFIRMED, OrderStatus.OPENED, OrderStatus.BILL_PRINTED };
                if (orderFront.Status.NotIn(acceptableOrderStatuses))
                {
                    throw new ConstraintViolationException(
                        "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(),
                        acceptableOrderStatuses.Join(", ", s => s.ToApiOrderStatus().ToString()));
                }

                // The donation is matched by Id. SingleOrDefault returns null when nothing
                // matches, and throws InvalidOperationException if more than one donation has that
                // Id.
                var paymentItemToDelete = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);

                if (paymentItemToDelete == null)
                {
                    throw new ArgumentException(
                        $"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");
                }

                // Only a PROCESSED donation can be reverted; any other status is refused, and that
                // status is included in the message.
                if (paymentItemToDelete.Status != PaymentItemStatus.PROCESSED)
                {
                    throw new ConstraintViolationException(
                        "Cannot unprocess donation in status “{0}”.",
                        paymentItemToDelete.Status);
                }

                // An external donation passes only if it was processed externally or
                // CanPaySilently allows it for this order. A non-external donation skips this
                // check.
                if (paymentItemToDelete.IsExternal && !paymentItemToDelete.IsProcessedExternally && !paymentItemToDelete.CanPaySilently(orderFront))
                    throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");

                // Deletion uses the default cash register, which must exist and have an open cafe
                // session. Each missing precondition gets its own message.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException(
                        "Cafe session is closed on cash register {0}.",
                        cashRegister.Id);
                }

                // The builder is created before the session is used; DeleteDonation applies its
                // changes through it.
                var orderBuilder = orderFront.CreateBuilder();

                // TryUseCafeSession returns null when other cash operations block the register,
                // and that becomes a CafeSessionException. The using block releases the session
                // once deletion finishes or fails.
                using (var cafeSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (cafeSession == null)
                    {
                        throw new CafeSessionException(
                            "Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }

                    // The current session object is read from the indexer only after the use of
                    // the session has been secured.
                    var currentCafeSession = Services.CafeSessions[cashRegister];

                    Log.DebugFormat($"Donation payment item {paymentItemToDelete} (sum = {paymentItemToDelete.Sum}) deletion from order {orderFront.ToLogString()} started.");
                    try
                    {
                        // Passing lockHolder.LockedObjects makes the order changes inside run
                        // under the locks taken at the top of this method.
                        Services.Orders.DeleteDonation(
                            orderBuilder,
                            currentCafeSession,
                            paymentItemToDelete,
                            user,
                            lockHolder.LockedObjects,
                            ServiceBackgroundRunner.SilentAction);
                    }
                    catch (BrarovoException exception)
                    {
                        // Only BrarovoException is converted: it is logged and rethrown as
                        // EntityUsingException with the order Id and the original message. Other
                        // exceptions pass through unchanged, and the completion log line is
                        // skipped on any failure.
                        Log.Warn(exception);
                        throw new EntityUsingException(orderFront.Id, "Can't unprocess external donation for order. " + exception.Message);
                    }

                    Log.DebugFormat($"Donation payment item {paymentItemToDelete} (sum = {paymentItemToDelete.Sum}) deletion from order {orderFront.ToLogString()} completed.");
                }
            }
        }
        /// <summary>
        /// Builds receipt markup for a cheque task on a given register. Prices and taxes are
        /// supplied only when the task's order is a closed IBaseOrder. Otherwise both stay null and
        /// are passed to CashCheques.GetReceiptMarkup as null.
        /// </summary>
        private IxteMex.Api.Data.Print.Document GetReceiptMarkup(ChequeTask chequeTask, IxteMex.Api.Data.Device.CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
        {
            if (chequeTask == null) throw new ArgumentNullException(nameof(chequeTask));
            if (apiCashRegister == null) throw new ArgumentNullException(nameof(apiCashRegister));

            var serverOrderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId);
            // TryGet may return null or an entity that is not an IBaseOrder. In both cases the
            // null-conditional gives null and the order is treated as not closed.
            bool isOrderClosed = (serverOrderEntity as IBaseOrder)?.CloseInfo != null;

            IOrderTaxes orderTaxes = null;
            IOrderPrices orderPrices = null;

            if (isOrderClosed)
            {
                // The order of these calls matters: prices come first, discounts are applied
                // against those prices, and taxes are derived from both. ToList fixes the discount
                // list so the tax step enumerates it only once.
                orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(serverOrderEntity);
                var appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(serverOrderEntity, orderPrices).ToList();
                orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(serverOrderEntity, orderPrices, appliedDiscounts);
            }

            // When no extensions are given, an empty default object is used, so the markup call
            // never receives null for them.
            var chequeExtensions = apiChequeExtensions != null
                ? apiChequeExtensions.ConvertToBrarovo()
                : new CashRegisterChequeExtensions();

            // The server-side register is fetched by the API register's Id and supplies its
            // FullCheque setting along with the register itself.
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);
            return new Document
            {
                Markup = Services.CashCheques.GetReceiptMarkup(
                    chequeTask.ConvertToBrarovo(apiCashRegister.Id),
                    chequeExtensions,
                    cashRegister.FullCheque,
                    cashRegister,
                    orderPrices,
                    orderTaxes),
            };
        }
        /// <summary>
        /// Returns the markup of a report by Id. The reserved Ids "X_REPORT" and "Z_REPORT" go to
        /// GetAndExecuteXReport. Any other Id is looked up among the reports, checked for deletion
        /// and server connection, given the register and calculated. Failures during calculation
        /// and during markup are each logged with the plugin name and rethrown as
        /// ReportBuildException carrying only the message.
        /// </summary>
        private IxteMex.Api.Data.Print.Document GetReportMarkupById(string reportId, ICashRegister cashRegister)
        {
            if (reportId == null) throw new ArgumentNullException(nameof(reportId));
            
            Log.Debug($"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");
            var standardXReport = reportId == "X_REPORT";
            var standardZReport = reportId == "Z_REPORT";
            IReport report;
            if (standardXReport || standardZReport)
            {
                // The register is required only for the X and Z reports; other reports accept null
                // and receive it as their register.
                if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));

                // For "Z_REPORT" the first argument is true; for "X_REPORT" it is false.
                report = Services.Reports.GetAndExecuteXReport(standardZReport, cashRegister);
            }
            else
            {
                // If several reports share the Id, the first one in the returned sequence is used.
                report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);
                if (report == null)
                {
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $"Report with Id “{reportId}” not found.");
                }

                // A deleted report is refused with the same exception type as a missing one; only
                // the message differs.
                if (report.IsDeleted)
                {
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $"Report with Id “{reportId}” was mark deleted.");
                }

                // Reports whose requirements are RequiresServer are refused while the server connection is
                // anything other than Connected.
                if (report.Requirements == ReportRequirements.RequiresServer && (Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected))
                    throw new ServerConnectionException($"Server is not connected. Report “{reportId}” requires server connection.");

                // The register is set before Calculate so the calculation runs against it, even
                // when it is null.
                report.CashRegister = cashRegister;

                try
                {
                    report.Calculate();
                }
                catch (Exception exception)
                {
                    Log.Warn($"Report building “{reportId}” for plugin “{plugin.Name}” failed with error", exception);
                    throw new ReportBuildException(exception.Message);
                }
            }

            // Both paths end here. X and Z reports skip Calculate and go straight to GetMarkup.
            try
            {
                return new IxteMex.Api.Data.Print.Document { Markup = report.GetMarkup() };
            }
            catch (Exception exception)
            {
                Log.Warn($"Report markup building “{reportId}” for plugin “{plugin.Name}” failed with error", exception);
                throw new ReportBuildException(exception.Message);
            }
        }

        /// <summary>
        /// Prints ready-made markup as a receipt cheque on the register found by Id. The third
        /// argument is always passed as false here.
        /// </summary>
        private void PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            if (document == null) throw new ArgumentNullException(nameof(document));

            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
        }
        /// <summary>
        /// Requests locks with the current lockedObjectsToken, so objects already locked by this
        /// service are part of the request. While a continuous span is active (continuousLocks is
        /// non-null) and the lock succeeded, the holder is kept in continuousLocks. Its objects are
        /// added to the token, and the caller gets an UnreleasableLockHolder wrapper instead of the
        /// holder itself.
        /// </summary>
        private ILockHolder GetLockSilent(params ILockable[] entities)
        {
            var lockHolder = Services.Locks.GetLockSilent(this.lockedObjectsToken, entities);
            if (continuousLocks != null && lockHolder.IsSuccessLock)
            {
                continuousLocks.Add(lockHolder);
                // Concat yields a new, longer sequence each time. For example, locking order A and
                // then order B in one span leaves the token as the earlier objects plus A's plus
                // B's.
                this.lockedObjectsToken = this.lockedObjectsToken.Concat(lockHolder.LockedObjects);
                return new UnreleasableLockHolder(lockHolder);
            }

            // A failed lock, or any lock taken outside a span, comes back unwrapped for the caller
            // to dispose.
            return lockHolder;
        }
        private static PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer) => new PrinterInfo(printer.Id, printer.CheckIsConfigured);
        /// <summary>
        /// Read through Lazy.Value on every access, so the provider is created on first use.
        /// </summary>
        private static PrinterService PrinterService => ServiceProviderFactory.PrinterService.Value;

        /// <summary>
        /// Returns the payment system name of a non-cash payment type. Cash and other base types, a
        /// non-cash type without a payment system, and a payment system with a null name all give
        /// an empty string.
        /// </summary>
        private static String GetPaymentSystemKey(IPaymentType paymentType)
        {
            var nonCashPaymentType = paymentType.BaseType as INonCashPaymentType;
            if (nonCashPaymentType != null)
            {
                var paymentSystem = nonCashPaymentType.PaymentSystem;

                return paymentSystem?.Name ?? string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            // Starts a time-pay service item in a new order. Its steps are: lock, require the new
            // status and user access, map the given service to the builder's item, refuse it if
            // already started, start it, rebuild and save the order, then raise the event.
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var orderBuilder = order.CreateBuilder();

                var rootOrderItem = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);

                if (rootOrderItem.IsStarted())
                {
                    throw new InvalidOperationException(
                        $"Service “{rootOrderItem.GetName()}” ({rootOrderItem.Id}) in order #{order.Number} ({order.Id}) is already started.");
                }

                Services.Orders.StartTimePayService(rootOrderItem, orderBuilder);
                // The builder is turned back into an order and saved under the held locks. The
                // event fires only after Save returns, so a failed save raises no event.
                order = orderBuilder.ToBaseOrder();
                order.Save(lockHolder.LockedObjects);

                Services.FrontEvents.FireServiceManualStarted(order, rootOrderItem);
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService)
        {
            // The mirror of StartService: the item must already be started, it is stopped through
            // the builder, and the saved order is reported by the stop event.
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var orderBuilder = order.CreateBuilder();

                var rootOrderItem = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);

                if (!rootOrderItem.IsStarted())
                {
                    throw new InvalidOperationException(
                        $"Service “{rootOrderItem.GetName()}” ({rootOrderItem.Id}) in order #{order.Number} ({order.Id}) is not started.");
                }

                Services.Orders.StopTimePayService(rootOrderItem, orderBuilder);

                order = orderBuilder.ToBaseOrder();
                order.Save(lockHolder.LockedObjects);

                Services.FrontEvents.FireServiceManualStopped(order, rootOrderItem);
            }
        }

        /// <summary>
        /// Fetches the current fingerprints synchronously; a service failure becomes
        /// ExternalOperationFailedException. The text hashed is CrmId, HwId, InstallationPath and
        /// DbId's string form joined with no separators, with null parts as empty strings. For
        /// example, "a", null, "b", null hashes "ab". The result is the 32-byte SHA-256 digest of
        /// its UTF-8 bytes.
        /// </summary>
        private static byte[] GetOrganizationFingerprint()
        {
            ServerFingerPrintsInfo fp;
            try
            {
                fp = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            }
            catch (BrarovoServiceException ex)
            {
                throw new ExternalOperationFailedException(ex.Message);
            }
            var concentToHash = (fp.CrmId ?? string.Empty) +
                (fp.HwId ?? string.Empty) +
                (fp.InstallationPath ?? string.Empty) +
                (fp.DbId?.ToString() ?? string.Empty);

            var stringBytes = Encoding.UTF8.GetBytes(concentToHash);
            using (var fpHasher = new SHA256CryptoServiceProvider())
            {
                return fpHasher.ComputeHash(stringBytes);
            }
        }
        /// <summary>
        /// Builds a card transaction with a new Guid and the local DateTime.Now, carrying the order
        /// Id and guest data. It is queued for the server through the update queue rather than sent
        /// directly. Null guest name, guest id or room number is rejected first.
        /// </summary>
        private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null) throw new ArgumentNullException(nameof(guestName));
            if (guestId == null) throw new ArgumentNullException(nameof(guestId));
            if (roomNumber == null) throw new ArgumentNullException(nameof(roomNumber));

            var cardTransaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
            {
                OrderId = orderId,
                GuestName = guestName,
                GuestHrsIdentifier = guestId,
                RoomNumber = roomNumber,
            };

            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(cardTransaction);
        }

        private static Api.Data.Orders.PastOrder GetPastOrder(Guid orderId)
        {
            try
            {
                // A null result becomes EntityNotFoundException; a BrarovoServiceException from
                // the lookup is logged and becomes ServerConnectionException.
                var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId);
                if (pastOrder == null)
                {
                    throw new EntityNotFoundException(orderId, "Cannot find past order with specified order Id: {0}.", orderId);
                }

                return pastOrder.ToApiPastOrder();
            }
            catch (BrarovoServiceException exception)
            {
                Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);
                throw new ServerConnectionException(exception.Message);
            }
        }

        private static IReadOnlyCollection<Api.Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, Boolean isEndOfOrderNumber)
        {
            try
            {
                // The filters go to the server unchanged, including null bounds, and each result
                // is converted to the API past order.
                return Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException exception)
            {
                // The defaults here (three months before now for a missing minimum, now for a
                // missing maximum) appear only in the log text; the query above received the
                // original nulls. All times are formatted with the invariant culture.
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                               minCloseTime != null ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                               maxCloseTime != null ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                               orderNumber != null ? " with specified number: " + orderNumber.Value : String.Empty);
                throw new ServerConnectionException(exception.Message);
            }
        }

        private static IReadOnlyCollection<Api.Data.Orders.PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            try
            {
                // Searches past orders whose payment sum lies between minSum and maxSum within the
                // close-time bounds and converts each result.
                return Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException exception)
            {
                // As in the number search, missing time bounds are shown as now-minus-three-months
                // and now only in the log, and both sums are formatted with the invariant culture.
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
                               minCloseTime != null ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                               maxCloseTime != null ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                               minSum.ToString(CultureInfo.InvariantCulture), maxSum.ToString(CultureInfo.InvariantCulture));
                throw new ServerConnectionException(exception.Message);
            }
        }

        private static IReadOnlyCollection<Api.Data.Orders.PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, Boolean isPartOfExternalNumber)
        {
            try
            {
                // The isPartOfExternalNumber flag is passed through as given with the other
                // filters, and each result is converted.
                return Services.PastOrders.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber).Select(i => i.ToApiPastOrder()).ToList();
            }
            catch (BrarovoServiceException exception)
            {
                // The external-number suffix is added to the log only when a number was given.
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                               minCloseTime != null ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                               maxCloseTime != null ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                               externalNumber != null ? " with specified external number: " + externalNumber : String.Empty);
                throw new ServerConnectionException(exception.Message);
            }
        }
        /// <summary>
        /// Reverses every item of a past order, passing the order itself along with a copied list
        /// of its items.
        /// </summary>
        private void StornoPastOrder(IUser user, Api.Data.Orders.PastOrder pastOrder,
            IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection,
            IOrderType orderType,
            ChequeAdditionalInfo chequeAdditionalInfo,
            TaxationSystem? apiTaxationSystem,
            OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }

        /// <summary>
        /// Reverses a chosen set of past order items with no order object; null is passed in the
        /// order position of StornoPastOrderItemsImpl.
        /// </summary>
        private void StornoPastOrderItems(IUser user, IReadOnlyCollection<Api.Data.Orders.PastOrderItem> items,
            IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection,
            IOrderType orderType,
            ChequeAdditionalInfo chequeAdditionalInfo,
            TaxationSystem? apiTaxationSystem,
            OrganizationDetailsInfo apiOrganizationDetailsInfo)
        {
            StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }
    }
}
