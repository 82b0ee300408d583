/*
 * Implements part of the plug-in operation service: donation payment items on open orders, receipt
 * and report markup, receipt printing, manual start and stop of time-paid services, an
 * organization fingerprint, queued hotel card transactions, and past-order search and reversal.
 * The order-changing methods share one pattern: take a lock through GetLockSilent, pass it to
 * CheckLock, validate the order, then either edit through a builder and save, or hand the builder
 * to the orders service with the locked objects. GetLockSilent uses the shared continuousLocks
 * list and lockedObjectsToken, so locks taken earlier count as held by later calls. Past-order
 * lookups log the searched criteria and rethrow server-service failures as
 * ServerConnectionException.
 */
extern alias IxteMexApiV9;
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
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using IPaymentItem = IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem;
using ChequeAdditionalInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using CashRegisterChequeExtensions = IxteMexApiV9::IxteMex.Api.Data.Device.CashRegisterChequeExtensions;
using PastOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem;
using IOrderServiceItem = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderServiceItem;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using ServerFingerPrintsInfo = Brarovo.Data.ServerFingerPrintsInfo;
using BrarovoServiceException = Brarovo.Data.BrarovoServiceException;
using HrsCardTransaction = Brarovo.Data.HrsCardTransaction;
using ServiceClientFactory = Brarovo.Data.ServiceClientFactory;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
            /// <summary>
            /// Removes a processed donation from an order in NEW or BILL status through the orders
            /// service, inside the default cash register's cafe session. The checks run in a fixed
            /// order: lock, order status, donation found by id, processed status, external
            /// processing, register configured, session open, and finally session usable.
            /// </summary>
            private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IPaymentItem apiPaymentItem) {
            if (orderFront == null) throw new ArgumentNullException(nameof(orderFront));
            if (apiPaymentItem == null) throw new ArgumentNullException(nameof(apiPaymentItem));

            // The lock is held across every check and the deletion, and its locked objects are
            // passed to the orders service so that call works on the same locked order.
            using (var lockHolder = GetLockSilent(orderFront)) {
                CheckLock(lockHolder);

                // Only NEW and BILL orders accept donation changes; the error message lists these
                // two statuses converted to their API names.
                var validStatuses = new[] { OrderStatus.NEW, OrderStatus.BILL };
                
                if (orderFront.Status.NotIn(validStatuses)) {
                    throw new ConstraintViolationException(
                        @"Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(),
                        validStatuses.Join(@", ", s => s.ToApiOrderStatus().ToString()));
                }

                // SingleOrDefault throws if two donations share the id; when none matches, the
                // result is null and the ArgumentException below names the order and the requested
                // id.
                var orderPaymentItem = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);

                if (orderPaymentItem == null) {
                    throw new ArgumentException($"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");
                }

                // A donation that is not in Processed status is rejected here, before any cash
                // register lookup is made.
                if (orderPaymentItem.Status != PaymentItemStatus.Processed) {
                    throw new ConstraintViolationException("Cannot unprocess donation in status “{0}”.", orderPaymentItem.Status);
                }

                // An external item passes if it was processed externally or can be paid silently
                // for this order; only an external item that meets neither condition is rejected.
                // Items that are not external skip this check.
                if (orderPaymentItem.IsExternal && !orderPaymentItem.IsProcessedExternally && !orderPaymentItem.CanPaySilently(orderFront)) {
                    throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;

                if (cashRegister == null) {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                // An open session is not enough on its own: TryUseCafeSession below can still
                // return null while other cash operations block the register.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }

                var builder = orderFront.CreateBuilder();
                
                using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (session == null) {
                        throw new CafeSessionException("Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                    }
                    
                    // The session is read by indexer while the usage handle from TryUseCafeSession
                    // is held, and the deletion runs inside that using block.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    
                    Log.DebugFormat($"Donation payment item {orderPaymentItem} (sum = {orderPaymentItem.Sum}) deletion from order {orderFront.ToLogString()} started.");
                    
                    try {
                        Services.Orders.DeleteDonation(builder, cafeSession, orderPaymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    } catch (BrarovoException ex) {
                        // Only BrarovoException is translated: it is logged and rethrown as
                        // EntityUsingException carrying the order id and the original message.
                        // Other exception types propagate unchanged.
                        Log.Warn(ex);
                        throw new EntityUsingException(orderFront.Id, $"Can't unprocess external donation for order. {ex.Message}");
                    }
                    
                    // The completion entry is logged only when the deletion returned without
                    // throwing.
                    Log.DebugFormat($"Donation payment item {orderPaymentItem} (sum = {orderPaymentItem.Sum}) deletion from order {orderFront.ToLogString()} completed.");
                }
            }
        }

        // Written after V10's AddDonation: the same order, session and register rules as
        // DeleteDonation, in the same order.
        private Brarovo.CashServer.Services.Data.IPaymentItem AddDonation(IUser user, IBaseOrderEntity orderFront, IDonationType donationType, IPaymentType paymentType,
            IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderGuestItem guest) {
            // orderFront must not be null. A null guest is allowed and gives the payment item no
            // guest id. The method returns the new payment item after the orders service has added
            // it.
            if (orderFront == null) throw new ArgumentNullException(nameof(orderFront));

            using (var lockHolder = GetLockSilent(orderFront)) {
                CheckLock(lockHolder);

                var validStatuses = new[] { OrderStatus.NEW, OrderStatus.BILL };
                if (orderFront.Status.NotIn(validStatuses)) {
                    throw new ConstraintViolationException(
                        @"Cannot add donation to order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(),
                        validStatuses.Join(@", ", s => s.ToApiOrderStatus().ToString()));
                }
                // The sum is validated before the account and register lookups, so an invalid sum
                // is reported even when the register is missing.
                EditSessionWriter.CheckPaymentSum(donationSum);

                // The donation is booked on the account the donation type keeps for this payment type.
                var account = donationType.TryGetAccountFor(paymentType, true);
                // Without an account the donation cannot be booked; the message names both the
                // donation type and the payment type.
                if (account == null) {
                    throw new ConstraintViolationException("Donation type “{0}” has no account for payment type “{1}”.", donationType.Name, paymentType.Name);
                }

                // The register and session checks match DeleteDonation but come after the account
                // lookup, so a missing account is reported first.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null) {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }

                Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
                try {
                    // A fresh Guid on each call means repeated calls add separate donations rather
                    // than updating one. The authorization data is built from the calling user.
                    paymentItem = paymentType.CreatePaymentItem(Guid.NewGuid(), additionalData, guest?.Id, Services.DataFactory.CreateAuthData(user));
                } catch (Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException ex) {
                    // Only the payment type's configuration exception is translated, into the API
                    // exception that carries the payment type id.
                    throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
                }
                // The requested sum overwrites any sum the payment type may have set when creating
                // the item.
                paymentItem.Sum = donationSum;
                // A donation the plug-in has already processed is kept as processed externally.
                paymentItem.IsExternal = isProcessed;
                // Both flags always take the same value, so an unprocessed donation (isProcessed
                // false) is neither external nor processed externally.
                paymentItem.IsProcessedExternally = isProcessed;
                // The donation info ties the item to the donation type and to the account resolved
                // above.
                paymentItem.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

                var builder = orderFront.CreateBuilder();
                // If the session cannot be used, the item built above is never added and an
                // exception is thrown instead of a result being returned.
                using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (session == null) {
                        throw new CafeSessionException("Cannot add donation payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                    }

                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat($"Donation payment item {paymentItem} (sum = {paymentItem.Sum}) addition for order {orderFront.ToLogString()} started.");
                    // Unlike DeleteDonation, exceptions from the orders service are not translated
                    // here and reach the caller as thrown.
                    Services.Orders.AddDonation(builder, cafeSession, paymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    Log.DebugFormat($"Donation payment item {paymentItem} (sum = {paymentItem.Sum}) addition for order {orderFront.ToLogString()} completed.");
                }
                // The returned item is the same instance that was passed to the orders service.
                return paymentItem;
            }
        }
            /// <summary>
            /// Builds receipt markup for a cheque task on the given register. Prices and taxes are
            /// supplied only when the task's order is found and closed; otherwise both are passed
            /// as null.
            /// </summary>
            private Document GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister) {
            if (chequeTask == null) throw new ArgumentNullException(nameof(chequeTask));
            if (apiCashRegister == null) throw new ArgumentNullException(nameof(apiCashRegister));

            // A task without an order id is looked up with the default Guid. The null-conditional
            // check below covers an order that is not found.
            var orderFront = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId.GetValueOrDefault());

            IOrderTaxes orderTaxes = null; 
            IOrderPrices orderPrices = null;
            // Open orders and missing orders skip pricing entirely, and the markup is built with
            // null prices and taxes.
            if (orderFront?.CloseInfo != null) {
                orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderFront);
                // The steps depend on each other: prices feed the discounts, and both prices and
                // the materialized discount list feed the tax calculation.
                var appliedDiscountItems = Services.Discounts.ApplyOrGetFixedDiscounts(orderFront, orderPrices).ToList();
                orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderFront, orderPrices, appliedDiscountItems);
            }

            // When no extensions are given, an empty services-side instance is used, so
            // GetReceiptMarkup always receives an extensions object.
            var brarovoChequeExtensions = apiChequeExtensions != null ? apiChequeExtensions.ConvertToBrarovo() : new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();

            // The register is resolved by the API info's id; its FullCheque setting and the entity
            // itself both go to the markup builder.
            var cashRegisterFront = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

            return new Document {
                    Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id),
                                                                          brarovoChequeExtensions,
                                                                          cashRegisterFront.FullCheque,
                                                                          cashRegisterFront,
                                                                          orderPrices,
                                                                          orderTaxes)
            };
        }
            /// <summary>
            /// X_REPORT and Z_REPORT go through GetAndExecuteXReport on the register, with the Z
            /// flag set only for Z_REPORT. Any other id is looked up among the reports, checked,
            /// bound to the register and calculated. Both paths share the markup step at the end.
            /// </summary>
            private Document GetReportMarkupById(string reportId, ICashRegister cashRegister) {
            if (reportId == null) throw new ArgumentNullException(nameof(reportId));

            Log.Debug($@"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");

            IReport report;
            // The ids are compared exactly and case-sensitively; for example "x_report" falls
            // through to the lookup branch and is searched by id.
            if (reportId == @"X_REPORT" || reportId == @"Z_REPORT") {
                // A register is required only for X and Z reports; other reports accept a null
                // register.
                if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
                report = Services.Reports.GetAndExecuteXReport(reportId == @"Z_REPORT", cashRegister);
            } else {
                report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);

                if (report == null) throw new ArgumentOutOfRangeException(nameof(reportId), reportId, @"Report with Id “" + reportId + @"” not found.");
                // A report marked deleted is still found by the lookup, but it is rejected here.
                if (report.IsDeleted) throw new ArgumentOutOfRangeException(nameof(reportId), reportId, @"Report with Id “" + reportId + @"” was mark deleted.");
                // Reports are rejected without a connected server only when
                // their requirements are RequiresServer; reports with other requirements are not checked
                // here.
                if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected) {
                    throw new ServerConnectionException(@"Server is not connected. Report “" + reportId + @"” requires server connection.");
                }

                // The register, which may be null, is assigned before Calculate so the calculation
                // can use it.
                report.CashRegister = cashRegister;

                // Any calculation failure is logged with the plugin name and rethrown as
                // ReportBuildException carrying only the original message.
                try {
                    report.Calculate();
                } catch (Exception ex) {
                    Log.Warn(@"Report building “" + reportId + @"” for plugin “" + plugin.Name + @"” failed with error", ex);
                    throw new ReportBuildException(ex.Message);
                }
            }

            // Markup failures from either path, including X and Z reports, are logged and
            // translated in the same way.
            try {
                return new Document { Markup = report.GetMarkup() };
            } catch (Exception ex) {
                Log.Warn(@"Report markup building “" + reportId + @"” for plugin “" + plugin.Name + @"” failed with error", ex);
                throw new ReportBuildException(ex.Message);
            }
        }
            /// <summary>
            /// Resolves the register by id and sends the document's markup to the print manager; a
            /// null document is rejected before the lookup.
            /// </summary>
            private void PrintReceiptCheque(Guid cashRegisterId,
                                               Document document) {
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
        }
            /// <summary>
            /// Requests locks for the entities, passing lockedObjectsToken so objects already held
            /// are taken into account. In continuous mode a successful holder is kept in
            /// continuousLocks, and the caller gets an UnreleasableLockHolder wrapper instead. A
            /// failed lock, or any lock outside continuous mode, is returned as is, and callers
            /// check it with CheckLock.
            /// </summary>
            private ILockHolder GetLockSilent(params ILockable[] entities) {
            var lockHolder = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
            if (continuousLocks != null && lockHolder.IsSuccessLock) {
                continuousLocks.Add(lockHolder);
                // The token grows with each successful continuous lock, so later calls include
                // every object locked so far.
                lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);
                return new UnreleasableLockHolder(lockHolder);
            }

            return lockHolder;
        }
            /// <summary>
            /// Wraps the printer reference's id and its CheckIsConfigured value into a PrinterInfo.
            /// </summary>
            private static PrinterInfo GetPrinterQueueRefSource(IPrinterQueueRef printer) {
            return new PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }
            /// <summary>
            /// Reads the printer service from the service provider factory on each access.
            /// </summary>
            private static PrinterService PrinterService {
            get {
                return ServiceProviderFactory.PrinterService.Value;
            }
        }
            /// <summary>
            /// Returns the payment system name for non-cash payment types. It returns an empty
            /// string for any other base type, or when the payment system or its name is null.
            /// </summary>
            private static string GetPaymentSystemKey(IPaymentType paymentType) {
            var nonCashPaymentTypeImpl = paymentType.BaseType as INonCashPaymentType;
            if (nonCashPaymentTypeImpl != null)
                return nonCashPaymentTypeImpl.PaymentSystem?.Name ?? string.Empty;

            return string.Empty;
        }
            /// <summary>
            /// Manually starts a time-paid service in a NEW order the user may access. The service
            /// item is converted into a builder inside the order builder, the service is started,
            /// and the order is saved with the locked objects. The started event fires only after
            /// the save.
            /// </summary>
            private void StartService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService) {
            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var orderBuilder = order.CreateBuilder();
                // The conversion binds the service builder to orderBuilder, so starting the
                // service changes the order produced by ToBaseOrder below.
                var serviceBuilder = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
                // Starting a service that has already started is rejected, and the message names
                // the service and the order number.
                if (serviceBuilder.IsStarted()) {
                    throw new InvalidOperationException($"Service “{serviceBuilder.GetName()}” ({serviceBuilder.Id}) in order #{order.Number} ({order.Id}) is already started.");
                }

                Services.Orders.StartTimePayService(serviceBuilder, orderBuilder);
                var resultOrder = orderBuilder.ToBaseOrder();
                resultOrder.Save(lockHolder.LockedObjects);

                Services.FrontEvents.FireServiceManualStarted(resultOrder, serviceBuilder);
            }
        }
            /// <summary>
            /// Mirrors StartService: it rejects a service that is not running, stops it, saves the
            /// order, and then fires the stopped event.
            /// </summary>
            private void StopService(IUser user, IBaseOrderEntity order, IOrderServiceItem sourceService) {
            using (var lockHolder = GetLockSilent(order)) {
                CheckLock(lockHolder);
                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                var orderBuilder = order.CreateBuilder();
                var serviceBuilder = EditSessionWriter.ConvertOrderServiceItem(sourceService, orderBuilder);
                if (!serviceBuilder.IsStarted()) {
                    throw new InvalidOperationException($"Service “{serviceBuilder.GetName()}” ({serviceBuilder.Id}) in order #{order.Number} ({order.Id}) is not started.");
                }

                Services.Orders.StopTimePayService(serviceBuilder, orderBuilder);
                var resultOrder = orderBuilder.ToBaseOrder();
                resultOrder.Save(lockHolder.LockedObjects);

                Services.FrontEvents.FireServiceManualStopped(resultOrder, serviceBuilder);
            }
        }
            /// <summary>
            /// Fetches the current fingerprints synchronously from the authorization service and
            /// turns a service failure into ExternalOperationFailedException. It then hashes the
            /// combined parts with SHA-256, so the result is always 32 bytes.
            /// </summary>
            private static byte[] GetOrganizationFingerprint() {
            ServerFingerPrintsInfo fingerPrints;
            try {
                fingerPrints = ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            } catch (BrarovoServiceException ex) {
                throw new ExternalOperationFailedException(ex.Message);
            }

            // The parts are joined in a fixed order, CrmId, HwId, InstallationPath, then DbId,
            // with null parts treated as empty. Reordering them would change every fingerprint.
            var concatenatedStr = (fingerPrints.CrmId ?? string.Empty) +
                                 (fingerPrints.HwId ?? string.Empty) +
                                 (fingerPrints.InstallationPath ?? string.Empty) +
                                 (fingerPrints.DbId?.ToString() ?? string.Empty);

            var dataArray = Encoding.UTF8.GetBytes(concatenatedStr);

            using (var sha = new SHA256CryptoServiceProvider())
                return sha.ComputeHash(dataArray);
        }
            /// <summary>
            /// All three guest strings must be non-null. The transaction is added to the cash
            /// server's update queue, and the method returns without waiting for anything further.
            /// </summary>
            private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber) {
            if (guestName == null)
                throw new ArgumentNullException(nameof(guestName));

            if (guestId == null)
                throw new ArgumentNullException(nameof(guestId));

            if (roomNumber == null)
                throw new ArgumentNullException(nameof(roomNumber));

            // Each transaction gets a new id and a local-time timestamp from DateTime.Now.
            var transaction = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now) {
                    OrderId = orderId,
                    GuestName = guestName,
                    GuestHrsIdentifier = guestId,
                    RoomNumber = roomNumber
            };

            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(transaction);
        }
            /// <summary>
            /// Converts the found past order to its API form. A missing order becomes
            /// EntityNotFoundException, and a server-service failure is logged and rethrown as
            /// ServerConnectionException.
            /// </summary>
            private static PastOrder GetPastOrder(Guid orderId) {
            try {
                var pastOrder = Services.PastOrders.TryGetPastOrderById(orderId);
                if (pastOrder == null) throw new EntityNotFoundException(orderId, "Cannot find past order with specified order Id: {0}.", orderId);

                return pastOrder.ToApiPastOrder();
            } catch (BrarovoServiceException ex) {
                Log.InfoFormat("Could not connect to the server to search past order by specified order Id: {0}.", orderId);

                throw new ServerConnectionException(ex.Message);
            }
        }
            /// <summary>
            /// ToList runs inside the try, so a service exception raised while enumerating the
            /// results is caught as well.
            /// </summary>
            private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndNumber(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber) {
            try {
                return Services.PastOrders.GetPastOrdersByNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber).Select(i => i.ToApiPastOrder()).ToList();
            } catch (BrarovoServiceException ex) {
                // The three-month and now defaults appear only in this log text; the service call
                // itself received the null bounds. For example, orderNumber 42 appends " with
                // specified number: 42".
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                               minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                               maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                               orderNumber.HasValue ? $" with specified number: {orderNumber.Value.ToString()}" : string.Empty);

                throw new ServerConnectionException(ex.Message);
            }
        }
            /// <summary>
            /// Searches by payment sum range and close time. Failures are logged with both
            /// intervals, using the same log-only defaults for missing time bounds.
            /// </summary>
            private static IReadOnlyCollection<PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum, DateTime? minCloseTime, DateTime? maxCloseTime) {
            try {
                return Services.PastOrders.GetPastOrdersByPaymentSum(minSum, maxSum, minCloseTime, maxCloseTime).Select(i => i.ToApiPastOrder()).ToList();
            } catch (BrarovoServiceException ex) {
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1} with specified payment sum interval: {2} - {3}.",
                                minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                                maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                                minSum.ToString(CultureInfo.InvariantCulture),
                                maxSum.ToString(CultureInfo.InvariantCulture));

                throw new ServerConnectionException(ex.Message);
            }
        }
            /// <summary>
            /// Searches by external number, either whole or partial depending on
            /// isPartOfExternalNumber. A null external number leaves the number part out of the log
            /// message.
            /// </summary>
            private static IReadOnlyCollection<PastOrder> GetPastOrderByCloseTimeIntervalAndExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber) {
            try {
                return Services.PastOrders.GetPastOrdersByExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber).Select(i => i.ToApiPastOrder()).ToList();
            } catch (BrarovoServiceException ex) {
                Log.InfoFormat("Could not connect to the server to search past orders by specified interval: {0} - {1}{2}.",
                                minCloseTime.HasValue ? minCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.AddMonths(-3).ToString(CultureInfo.InvariantCulture),
                                maxCloseTime.HasValue ? maxCloseTime.Value.ToString(CultureInfo.InvariantCulture) : DateTime.Now.ToString(CultureInfo.InvariantCulture),
                                externalNumber != null ? $" with specified external number: {externalNumber}" : string.Empty);

                throw new ServerConnectionException(ex.Message);
            }
        }
            /// <summary>
            /// Reverses a whole past order by passing the order and a list of all its items to
            /// StornoPastOrderItemsImpl.
            /// </summary>
            private void StornoPastOrder(IUser user, PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo) {
            StornoPastOrderItemsImpl(user, pastOrder, pastOrder.Items.ToList(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }
            /// <summary>
            /// Reverses only the given items; the past order argument is passed as null.
            /// </summary>
            private void StornoPastOrderItems(IUser user, IReadOnlyCollection<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? apiTaxationSystem, OrganizationDetailsInfo apiOrganizationDetailsInfo) {
            StornoPastOrderItemsImpl(user, null, items, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, apiTaxationSystem, apiOrganizationDetailsInfo);
        }
    }
}
