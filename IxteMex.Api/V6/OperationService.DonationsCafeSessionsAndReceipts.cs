/*
 * Donation add and delete, cafe session open and close, receipt markup and printing, continuous
 * plugin operations and lock sharing, all on the default cash register for the V6 plugin service.
 * Order-changing operations first lock the order through GetLockSilent and check the lock. They
 * then check the order's status and that the register's cafe session is open. Next they take a
 * session-use token, which is null when cash operations block the register, and call the order
 * services with the held lock token. Inside a continuous operation, GetLockSilent keeps each
 * successful lock in continuousLocks and adds its objects to lockedObjectsToken. Later calls then
 * run with the locks already held.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
#region using

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization;
using IxteMex.Api.Common;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Print;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Print;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Editors;
using IxteMex.Api.V6.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Data.Marks.ExpirationDate;
using Brarovo.Framework.Services.Server.ApiExtensions;
using IxteMex.Model;
using IxteMex.Api.Attributes;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

#endregion

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using EntityUsingException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityUsingException;
    using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;
    using CafeSessionException = IxteMexApiV6::IxteMex.Api.Exceptions.CafeSessionException;
    using ChequeTask = IxteMexApiV6::IxteMex.Api.Data.Device.Tasks.ChequeTask;
    using PrinterInfo = IxteMex.Api.Print.PrinterInfo;
    using OrderDeliveryCloseInfoStatus = IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession.OrderDeliveryCloseInfoStatus;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region Operation

        /// <summary>
        /// License module id checked when opening and closing a cafe session. When the module is
        /// present, opening skips the device session open and closing skips the pay out, so the
        /// cash passed on is zero.
        /// </summary>
        private const int OpenShiftLicenseModuleId = 21052601;

        /// <summary>
        /// Unprocesses a processed donation from an order. It takes the order lock, checks the
        /// order, the donation and the register's cafe session, then calls
        /// Services.Orders.DeleteDonation inside a cafe session use token. Every failed check
        /// throws before anything changes.
        /// </summary>
        private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem)
        {
            // Only orderFront and apiPaymentItem are null-checked here; user is passed on as
            // given.
            if (orderFront == null)
            {
                throw new ArgumentNullException(nameof(orderFront));
            }

            if (apiPaymentItem == null)
            {
                throw new ArgumentNullException(nameof(apiPaymentItem));
            }

            // The lock is held for the whole method, so the status and donation checks below read
            // the order while it is locked. The lock is released when the using block ends, even
            // when a later check throws.
            using (var lockInfo = GetLockSilent(orderFront))
            {
                CheckLock(lockInfo);

                // Deletion also allows UNPAID_CLOSED orders, which AddDonation rejects; only NEW
                // and BILL are shared by both.
                var availableOrderStatuses = new[]
                {
                    OrderStatus.NEW,
                    OrderStatus.BILL,
                    OrderStatus.UNPAID_CLOSED
                };

                if (orderFront.Status.NotIn(availableOrderStatuses))
                {
                    throw new ConstraintViolationException(
                        "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(),
                        availableOrderStatuses.Join(", ", status => status.ToString()));
                }

                // The donation is matched by Id among the order's donations. SingleOrDefault
                // throws if two donations share that Id. A missing donation gives the
                // ArgumentException below.
                var paymentItem = orderFront.Donations.SingleOrDefault(item => item.Id == apiPaymentItem.Id);
                if (paymentItem == null)
                {
                    throw new ArgumentException(
                        $"Order №{orderFront.Number} ({orderFront.Id}) doesn't contain donation ({apiPaymentItem.Id}).");
                }

                // Only a donation in Processed status can be unprocessed; any other status is
                // rejected.
                if (paymentItem.Status != Brarovo.Data.PaymentItemStatus.Processed)
                {
                    throw new ConstraintViolationException(
                        "Cannot unprocess donation in status “{0}”.",
                        paymentItem.Status);
                }

                // An external donation passes only if it was processed externally or can be paid
                // silently for this order. Donations that are not external skip this test.
                if (paymentItem.IsExternal && !paymentItem.IsProcessedExternally &&
                    !paymentItem.CanPaySilently(orderFront))
                {
                    throw new ConstraintViolationException(
                        "Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                // The session must already be open. TryUseCafeSession below only guards against
                // concurrent cash operations; it does not open one.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException(
                        "Cafe session is closed on cash register {0}.",
                        cashRegister.Id);
                }

                // The builder is created before the session token is taken, so a blocked register
                // fails after this call but before any order change.
                var orderBuilder = orderFront.CreateBuilder();
                // Disposing the token at the end of the using block frees the register for other
                // cash operations, also when deletion throws.
                using (var sessionManageToken = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (sessionManageToken == null)
                    {
                        throw new CafeSessionException(
                            "Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }

                    // The session is looked up by register after the token is held, so it is the
                    // one this deletion is booked against.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat(
                        "Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] started.",
                        paymentItem,
                        paymentItem.Sum,
                        orderFront.Number,
                        orderFront.Id);

                    try
                    {
                        // The lock's LockedObjects are passed so the order service works under the
                        // lock already taken here.
                        Services.Orders.DeleteDonation(
                            orderBuilder,
                            cafeSession,
                            paymentItem,
                            user,
                            lockInfo.LockedObjects,
                            ServiceBackgroundRunner.SilentAction);
                    }
                    catch (BrarovoException ex)
                    {
                        // Only BrarovoException is logged and turned into EntityUsingException
                        // carrying the order Id and the original message; any other exception
                        // propagates unchanged.
                        Log.Warn(ex);
                        throw new EntityUsingException(
                            orderFront.Id,
                            $"Can't unprocess external donation for order. {ex.Message}");
                    }
                    
                    // The completion log is written only when the service call returned without
                    // throwing.
                    Log.DebugFormat(
                        "Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] completed.",
                        paymentItem,
                        paymentItem.Sum,
                        orderFront.Number,
                        orderFront.Id);
                }
            }
        }

        /// <summary>
        /// As V7's: the same order, session and register rules as DeleteDonation; the donation is
        /// booked on the account the donation type keeps for the payment type.
        /// </summary>
        private Brarovo.CashServer.Services.Data.IPaymentItem AddDonation(IUser user, IBaseOrderEntity orderFront, Brarovo.CashServer.Services.Data.IDonationType donationType, Brarovo.CashServer.Services.Data.IPaymentType paymentType,
            IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum)
        {
            // Only orderFront is null-checked; donationType and paymentType are used without a
            // check.
            if (orderFront == null)
            {
                throw new ArgumentNullException(nameof(orderFront));
            }

            using (var lockInfo = GetLockSilent(orderFront))
            {
                CheckLock(lockInfo);

                // Adding is allowed only for NEW and BILL orders.
                var availableOrderStatuses = new[] { OrderStatus.NEW, OrderStatus.BILL };
                if (orderFront.Status.NotIn(availableOrderStatuses))
                {
                    throw new ConstraintViolationException(
                        "Cannot add donation to order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(),
                        availableOrderStatuses.Join(", ", status => status.ToString()));
                }

                // A sum of zero passes; only negative sums are rejected. For example, 0m is
                // accepted and -5m throws.
                if (donationSum < 0)
                {
                    throw new ConstraintViolationException("Payment sum {0} must be nonnegative.", donationSum);
                }

                // Without an account for this payment type the donation cannot be booked, so the
                // method stops before any payment item is built.
                var account = donationType.TryGetAccountFor(paymentType, true);
                if (account == null)
                {
                    throw new ConstraintViolationException(
                        "Donation type “{0}” has no account for payment type “{1}”.", donationType.Name, paymentType.Name);
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                // The open-session check comes after the account check, so a missing account is
                // reported even when the session is closed.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }

                // A fresh Guid makes each added donation a distinct payment item; the auth data is
                // built from the calling user.
                var paymentItem = paymentType.CreatePaymentItem(Guid.NewGuid(), additionalData, Services.DataFactory.CreateAuthData(user));
                paymentItem.Sum = donationSum;
                // A donation the plug-in has already processed is kept as processed externally.
                paymentItem.IsExternal = isProcessed;
                // When isProcessed is false, both IsExternal and IsProcessedExternally are false.
                paymentItem.IsProcessedExternally = isProcessed;
                // The donation info ties the payment item to the donation type and the account
                // found above.
                paymentItem.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

                var orderBuilder = orderFront.CreateBuilder();
                // A null token means cash operations block the register; the method then throws
                // CafeSessionException before the order service is called.
                using (var sessionManageToken = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (sessionManageToken == null)
                    {
                        throw new CafeSessionException(
                            "Cannot add donation payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }

                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) addition for order №{2} [{3}] started.",
                        paymentItem, paymentItem.Sum, orderFront.Number, orderFront.Id);
                    // The item is built before this call and returned afterwards. The caller gets
                    // the same instance the order service received, with the values the service
                    // left on it.
                    Services.Orders.AddDonation(orderBuilder, cafeSession, paymentItem, user, lockInfo.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) addition for order №{2} [{3}] completed.",
                        paymentItem, paymentItem.Sum, orderFront.Number, orderFront.Id);
                }
                // The return happens inside the lock's using block; the lock is released right
                // after the value is produced.
                return paymentItem;
            }
        }

        /// <summary>
        /// Opens the cafe session on the default register. It runs checks in order: permission,
        /// single-register configuration, personal session, register present, session not yet open,
        /// optional X-report permission. It then opens the device session when licensed so, prints
        /// an X-report, raises events and records the session as open.
        /// </summary>
        private static void OpenCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);
            
            // In a multi cash register configuration this call is rejected outright.
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
            {
                throw new ConstraintViolationException(
                    "Cafe session opening is not supported for multi cash register configuration.");
            }

            // A user marked OnlyForPlugins skips the personal-session requirement; any other user
            // needs an open personal session.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException(
                    "Cafe session opening needs open personal session for {0}.",
                    user.Name);
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException(
                    "Cafe session is already open on cash register “{0}”.",
                    cashRegister.FriendlyName);
            }

            // The X-report permission is needed only when the cafe setup requires confirming the
            // X-report.
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
            {
                EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
            }

            Log.Debug("Trying to open cafe session.");
            // closeCafeSession false: the token is taken for opening. A null token means the
            // register is busy.
            using (var sessionManageToken = Services.CafeSessions.TryManageCafeSession(
                cashRegister,
                closeCafeSession: false))
            {
                if (sessionManageToken == null)
                {
                    throw new CafeSessionException(
                        "Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }

                // DOL-768 Patch [BEGIN]: license check if open shift manually
                if (!Services.License.IsModulePresent(OpenShiftLicenseModuleId))
                {
                    // DOL-768 Patch [END]
                    var result = Services.LocalDevices.OpenSession(cashRegister, user, null);
                    // A failed device session open is logged and thrown, so the X-report and the
                    // session record below are never reached.
                    if (!result.Success)
                    {
                        Log.ErrorFormat("Failed to open session: {0}", result.Message);
                        throw new CafeSessionException("Failed to open session: {0}", result.Message);
                    }
                }

                // The X-report is built and executed with false as its first argument;
                // CloseCafeSession passes true.
                var xReport = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();

                // Printing must succeed before the session is recorded as open. A print failure
                // throws, and the cafe session stays closed.
                var printResult = Services.LocalDevices.PrintXReport(cashRegister, xReport, user);
                if (!printResult.Success)
                {
                    Log.ErrorFormat("Failed to print X-Report: {0}", printResult.Message);
                    throw new CafeSessionException("Failed to print X-Report: {0}", printResult.Message);
                }

                // The X-report event fires only after a successful print. The opening notification
                // is sent next, and OpenCafeSession runs last.
                Services.FrontEvents.FireXReportPrinted();

                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister, null);

                // The same user is passed as both user arguments, and the empty locked-objects
                // token is used because no entity lock is held here.
                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
            }
        }

        /// <summary>
        /// Closes the cafe session on the default register. After the same kind of checks as
        /// opening, it takes a close token and rejects orders still in payment or with wrong
        /// payment status. It locks session-related entities, checks personal sessions, open orders
        /// and deliveries, and pays out cash. It then closes the session, completes the pay out and
        /// removes the session data.
        /// </summary>
        private void CloseCafeSession(IUser user)
        {
            EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);
            
            if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
            {
                throw new ConstraintViolationException(
                    "Cafe session closing is not supported for multi cash register configuration.");
            }

            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
            {
                throw new ConstraintViolationException(
                    "Cafe session closing needs open personal session for {0}.",
                    user.Name);
            }

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
            {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            // The session must be open to close it; a closed session throws here.
            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException(
                    "Cafe session is already close on cash register “{0}”.",
                    cashRegister.FriendlyName);
            }

            Log.DebugFormat("Trying to close cafe session.");
            // closeCafeSession true is used on closing, unlike opening.
            using (var sessionManageToken = Services.CafeSessions.TryManageCafeSession(
                cashRegister,
                closeCafeSession: true))
            {
                if (sessionManageToken == null)
                {
                    throw new CafeSessionException(
                        "Cannot starting cafe session closing because some cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }

                // A non-null result means orders with payments still in process, and closing is
                // refused. The message lists them through ToLogString.
                var orders = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
                if (orders != null)
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Orders with payment in process are found: " +
                        orders.ToLogString() + ". " +
                        "To reset orders to a consistent state and be able to close the cafe session, restart application.");
                }

                var cafeSession = Services.CafeSessions[cashRegister];

                // A null or empty result lets closing go on; anything else is put into the message
                // as it is.
                var badOrders = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                if (!badOrders.IsNullOrEmpty())
                {
                    throw new CafeSessionException(
                        "Cannot close cafe session. Closed orders with wrong payment status are found: " +
                        badOrders +
                        ". Orders should be returned properly then the cafe session will be able to be closed.");
                }

                // The related entities are collected once and used twice: for locking here and for
                // data removal at the end.
                var cafeSessionRelatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                var lockables = cafeSessionRelatedEntities.GetLockables().ToArray();

                // lockInfo stays null when there is nothing to lock. The finally block and the
                // RemoveCafeSessionRelatedData call both allow for that.
                ILockHolder lockInfo = null;
                try
                {
                    // Locking is skipped for an empty lockables array; with any lockables, a
                    // failed lock throws through CheckLock.
                    if (lockables.Length != 0)
                    {
                        lockInfo = GetLockSilent(lockables);
                        CheckLock(lockInfo);
                    }

                    // Open personal sessions block closing only under the CLOSE_ALL or
                    // CLOSE_OUT_SHEDULE verification setups. With other setups they are ignored.
                    if (Services.Users.GetAllPersonalSessions().Any() &&
                        Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL,
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE))
                    {
                        throw new CafeSessionException(
                            "Cannot close cafe session because there are open personal sessions which requiring to be closed.");
                    }

                    // An order counts as open when it is NEW or BILL, is an ICommonOrder and has
                    // ReserveId equal to Guid.Empty. It must also be a table service order, be
                    // owned by the local terminal, or the group must be in tab mode.
                    var openOrders = GetOrders().Where(o =>
                        o.Status.In(OrderStatus.NEW, OrderStatus.BILL) &&
                        o is ICommonOrder co &&
                        (co.IsTableServiceOrder() ||
                         co.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id ||
                         Services.Config.Group.Current.IsTabMode) &&
                        o.ReserveId == Guid.Empty).ToList();
                    if (openOrders.Any())
                    {
                        // Under the CLOSE_ALL setup any open order blocks closing. With other
                        // setups the user needs a permission to carry the orders over.
                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup ==
                            CafeSessionCloseOpenOrdersSetup.CLOSE_ALL)
                        {
                            throw new CafeSessionException(
                                "Cannot close cafe session because there are open orders in New or Bill status.");
                        }

                        // If any open order is in BILL status,
                        // CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS is required. Otherwise either
                        // that permission or the unbilled one is enough, through
                        // PermissionsCheckMode.Any.
                        if (openOrders.Any(o => o.Status == OrderStatus.BILL))
                        {
                            EditSessionWriter.CheckPermission(
                                user,
                                "transfer unclosed billed orders",
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        }
                        else
                        {
                            EditSessionWriter.CheckPermission(
                                user,
                                Brarovo.CashServer.Services.PermissionsCheckMode.Any,
                                "transfer unclosed orders",
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS,
                                Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                        }
                    }

                    // The delivery query runs through MainThreadDispatcher.Execute, and its
                    // boolean result decides the check. Any delivery that is Paid, Prepaid or
                    // Outdated blocks closing.
                    if (MainThreadDispatcher.Execute(() =>
                            ModelFactoryBase.Instance.GetDeliveriesForCloseCafeSession(cafeSession.Id).Any(d =>
                                d.Status.In(
                                    OrderDeliveryCloseInfoStatus.Paid,
                                    OrderDeliveryCloseInfoStatus.Prepaid,
                                    OrderDeliveryCloseInfoStatus.Outdated))))
                    {
                        throw new CafeSessionException(
                            "Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
                    }

                    // The closing notification is sent only after every blocking check has passed,
                    // and before cash is computed or the session changes.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);
                    
                    Log.Debug("Calculating session cash");
                    // The session cash is read before the X-report and the pay out, so it is the
                    // amount before any pay out.
                    var originalSessionCash = cafeSession.GetCash();
                    
                    // The X-report is built now with true and handed to CloseActiveCafeSession
                    // below, so it covers the session before it is closed.
                    var xReport = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();

                    // sessionCash and zeroCashOnClose keep these defaults when the pay out is
                    // skipped by the license check. zeroCashOnClose is written by the pay out but
                    // not read later here.
                    var sessionCash = 0m;
                    var zeroCashOnClose = false;

                    // DOL-768 Patch [BEGIN]: license check if client use open/close shift functions.
                    var pluginCaller = PluginCallerDeterminator.Instance;
                    var serverUser = Services.DataFactory.CreateAuthData(user);
                                       
                    if (!Services.License.IsModulePresent(OpenShiftLicenseModuleId))
                    {
                        // DOL-768 Patch [END]

                        Log.Debug("Executing pay out.");

                        // The pay out starts from the full cash. For example, with 1500 in the
                        // session, if DoPayOutOnClose leaves sessionCash at 200, then 1300 is
                        // treated as paid out below.
                        sessionCash = originalSessionCash;
                        // DoPayOutOnClose may change sessionCash through ref and sets zeroCashOnClose
                        // through out, using the register's zero-cash-on-close setting as its input.
                        var payOutResult = cafeSession.DoPayOutOnClose(
                            serverUser,
                            user,
                            ref sessionCash,
                            cashRegister.GetZeroCashOnClose(),
                            out zeroCashOnClose,
                            PluginCallerDeterminator.Instance);
                        // A failed pay out throws before the session is closed. The lock is still
                        // released in the finally block.
                        if (!payOutResult.Success)
                        {
                            Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");
                    // The arguments are the cash left, the paid-out part and the original cash.
                    // With the figures above they are 200, 1300 and 1500. When the pay out was
                    // skipped they are 0, 1500 and 1500.
                    var closeParameters = Services.CafeSessions.GetSessionCloseParameters(
                        sessionCash,
                        originalSessionCash - sessionCash,
                        originalSessionCash,
                        serverUser,
                        user,
                        false);

                    Log.Debug("Closing cafe session.");
                    string errorMessage;
                    // Failure comes back as false with a message through errorMessage rather than
                    // as an exception. It is logged and rethrown as CafeSessionException.
                    if (!Services.CafeSessions.CloseActiveCafeSession(
                        closeParameters,
                        cashRegister,
                        xReport,
                        out errorMessage,
                        pluginCaller,
                        false))
                    {
                        Log.ErrorFormat("Failed to close session: {0}", errorMessage);
                        throw new CafeSessionException("Failed to close cafe session: {0}", errorMessage);
                    }

                    Log.Debug("Firing whole pay out event and printing cheque.");
                    // The pay out is completed only after the session has closed successfully,
                    // with the same sessionCash given to the close parameters.
                    cafeSession.CompletePayOutOnClose(serverUser, user, sessionCash);

                    Log.Debug("Removing session data.");
                    // Session data is removed under the held lock's objects, or the empty token
                    // when nothing was locked.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(
                        cafeSession,
                        cafeSessionRelatedEntities,
                        lockInfo?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                }
                finally
                {
                    // The lock taken for the related entities is released on every path, including
                    // every throw above.
                    lockInfo?.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task on a register. If the task names an order that
        /// has CloseInfo, prices, discounts and taxes are worked out for it. Otherwise null prices
        /// and taxes are passed on. The markup is wrapped in a new Document.
        /// </summary>
        private Document GetReceiptMarkup(ChequeTask chequeTask, IxteMexApiV6::IxteMex.Api.Data.Device.CashRegisterChequeExtensions apiChequeExtensions, ICashRegisterInfo apiCashRegister)
        {
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            if (apiCashRegister == null)
            {
                throw new ArgumentNullException(nameof(apiCashRegister));
            }

            IOrderPrices orderPrices = null;
            IOrderTaxes orderTaxes = null;
            // TryGet is used so that a task without a matching order gives null instead of
            // throwing. A null OrderId is looked up as Guid.Empty.
            var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId ?? Guid.Empty);

            if (order?.CloseInfo != null)
            {
                // Prices are computed first because both the discounts and the taxes are worked
                // out from them.
                orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
                orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList());
            }

            // A null apiChequeExtensions is replaced by a default Brarovo instance, so the cheque
            // service always gets an extensions object.
            var chequeExtensions = apiChequeExtensions != null
                ? apiChequeExtensions.ConvertToBrarovo()
                : new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();
            // Get is used rather than TryGet, so the register Id from apiCashRegister must resolve
            // to a server entity.
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

            var document = new Document();
            // The register's FullCheque setting and the register itself are passed along with the
            // task converted for that register Id.
            document.Markup = Services.CashCheques.GetReceiptMarkup(
                chequeTask.ConvertToBrarovo(apiCashRegister.Id),
                chequeExtensions,
                cashRegister.FullCheque,
                cashRegister,
                orderPrices,
                orderTaxes);
            return document;
        }

        /// <summary>
        /// Prints already built receipt markup on the register with the given Id; only the document
        /// is null-checked.
        /// </summary>
        private void PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.PrintReceiptCheque(cashRegister, document.Markup, false);
        }
        
        /// <summary>
        /// Runs a plugin callback against a separate OperationService. It is built from this
        /// instance's plugin, extension point and lock token with true as the last argument. The
        /// service is disposed when the callback returns or throws.
        /// </summary>
        private void ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
        {
            // A non-null continuousLocks means a continuous operation is already running on this
            // instance, so nesting is refused.
            if (continuousLocks != null)
            {
                throw new InvalidOperationException(
                    "Cannot execute nested continuous operation inside current continuous operation. Use PluginContext.Operations to execute unrelated continuous operations.");
            }

            try
            {
                using (var serviceContext = new OperationService(plugin, extensionPoint, lockedObjectsToken, true))
                {
                    Log.Debug($"Begin calling “{plugin.Name}” plugin's continuousOperation callback");
                    continuousOperation.Invoke(serviceContext);
                    Log.Debug($"End calling “{plugin.Name}” plugin's continuousOperation callback");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the plugin name and rethrown with throw, so callers
                // still see the original exception and stack trace.
                Log.Error($"Exception on executing continuous operation for plugin {plugin.Name}", ex);
                throw;
            }
        }
        #endregion
        #region Shared
        
        /// <summary>
        /// Takes a lock on the entities while passing the locks already held in lockedObjectsToken.
        /// Outside a continuous operation, or when locking fails, the holder is returned as is.
        /// CheckLock can then see the failure, and the caller's dispose acts on the real holder.
        /// </summary>
        private ILockHolder GetLockSilent(params ILockable[] entities)
        {
            var lockInfo = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
            if (continuousLocks == null || !lockInfo.IsSuccessLock)
            {
                return lockInfo;
            }

            // In a continuous operation a successful lock is kept in continuousLocks. Its objects
            // are added to lockedObjectsToken so later locks in the same operation include them,
            // and the caller gets an UnreleasableLockHolder wrapping it.
            continuousLocks.Add(lockInfo);
            lockedObjectsToken = lockedObjectsToken.Concat(lockInfo.LockedObjects);
            return new UnreleasableLockHolder(lockInfo);
        }

        private static PrinterInfo GetPrinterRefSource(IPrinterRef printer)
        {
            // Builds the print-side PrinterInfo from the printer reference's Id and its
            // CheckIsConfigured value.
            return new PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }

        private static PrinterService PrinterService => ServiceProviderFactory.PrinterService.Value;

        private static IEnumerable<Brarovo.CashServer.Services.Data.IPointOfSale> GetTerminalsGroupPointsOfSale(IGroup group)
        {
            // Points of sale marked Deleted are left out; the filter is lazy and reads the group's
            // list when enumerated.
            return group.PointsOfSale.Where(p => !p.Deleted);
        }

        private static Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister)
        {
            // SingleOrDefault returns null when no session belongs to the register and throws when
            // more than one does.
            return ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>(
                    s => s.CashRegister.Id == cashRegister.Id)
                .SingleOrDefault();
        }
        #endregion

        #region PaymentType

        private static string GetPaymentSystemName(Brarovo.CashServer.Services.Data.IPaymentType paymentType)
        {
            // Payment types whose base type is not INonCashPaymentType, or that have no payment
            // system, give an empty string instead of null.
            var nonCashPaymentType = paymentType.BaseType as INonCashPaymentType;
            return nonCashPaymentType?.PaymentSystem?.Name ?? string.Empty;
        }
        #endregion
        #region BackedCheque

        /// <summary>
        /// Adapts a plugin's bill cheque task resolver to the notifications wrapper. Each call
        /// projects the base order into a V6 order and returns the Id of the point of sale the
        /// plugin picked, or null when it picked none. The cast throws InvalidCastException if the
        /// notifications object is not a NotificationsWrapper.
        /// </summary>
        private static IDisposable RegisterBillChequeTaskResolver(RemotableFunc<IOrder, bool, IxteMexApiV6::IxteMex.Api.Data.Organization.IPointOfSale> billChequeTaskResolver)
        {
            return ((NotificationsWrapper)Services.ApiExtensions.Notifications).RegisterBillChequeTaskResolver(
                (baseOrder, isStorno) =>
                {
                    // A new Projector is created for every call, so each call builds its own
                    // projected order.
                    var order = new IxteMex.Api.V6.Data.Projector().CreateFrom(baseOrder);
                    return billChequeTaskResolver.Invoke(order, isStorno)?.Id;
                });
        }
        #endregion
    }
}
