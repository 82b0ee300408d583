/*
 * Carries out plugin requests against the default cash register: removing and adding donation
 * payment items on an order, opening and closing the cafe session, and building or printing
 * receipt and report markup. The donation and session methods follow one sequence. They check the
 * arguments and the order status, take entity locks through GetLockSilent, and confirm that the
 * default cash register exists and its session is in the state they need. They then hold a
 * cafe-session token from TryUseCafeSession or TryManageCafeSession while the change runs, and
 * throw CafeSessionException when no token is granted. GetLockSilent shares the instance fields
 * lockedObjectsToken and continuousLocks, so locks taken while continuousLocks is set accumulate
 * across calls. Service-layer failures are rethrown as API exceptions such as
 * ConstraintViolationException, CafeSessionException, EntityUsingException and
 * ReportBuildException.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using Data = IxteMex.Api.Data;
using Payments = IxteMexApiV7::IxteMex.Api.Data.Payments;
using Print = IxteMex.Api.Print;
using Brarovo.Framework.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// License module id checked in OpenCafeSession and CloseCafeSession. When the license has
        /// this module, the device-level session opening and the pay-out on close are both skipped.
        /// </summary>
        private const int OfdLicenseModuleId = 21052601;

        /// <summary>
        /// Unprocesses a processed donation payment item on an order. It runs the order, item and
        /// register checks, then calls Services.Orders.DeleteDonation inside a cafe-session token,
        /// all while holding the order lock.
        /// </summary>
        private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem) {
            if (orderFront == null) {
                throw new ArgumentNullException("orderFront");
            }
            if (apiPaymentItem == null) {
                throw new ArgumentNullException("apiPaymentItem");
            }

            // The order lock is held for the whole method, so the status and donation checks below
            // and the deletion all see the same order. CheckLock is what acts on a lock that was
            // not obtained.
            using (var lockHolder = GetLockSilent(orderFront)) {
                CheckLock(lockHolder);

                // Despite its name, this array lists the statuses the order must be in: NEW, BILL
                // or CLOSED. A CLOSED order passes here, while AddDonation accepts only NEW and
                // BILL.
                var invalidStatuses = new[] {OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED};
                if (orderFront.Status.NotIn(invalidStatuses)) {
                    throw new ConstraintViolationException(
                        "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(), invalidStatuses.Join(", ", s => s.ToApiOrderStatus().ToString()));
                }

                // SingleOrDefault gives null when no donation has this id, which leads to the
                // ArgumentException below. It throws if two donations share the id.
                var donation = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (donation == null) {
                    throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain donation ({2}).", orderFront.Number, orderFront.Id, apiPaymentItem.Id));
                }

                if (donation.Status != PaymentItemStatus.Processed) {
                    throw new ConstraintViolationException("Cannot unprocess donation in status “{0}”.", donation.Status);
                }

                // An external donation can be unprocessed only if it was processed externally or
                // can be paid silently for this order. Non-external donations skip this check.
                if (donation.IsExternal && !(donation.IsProcessedExternally || donation.CanPaySilently(orderFront))) {
                    throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null) {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }

                // The builder is created before the token is requested and is what
                // Services.Orders.DeleteDonation works on.
                var builder = orderFront.CreateBuilder();
                // A null token means other cash operations are blocking the register. Disposing
                // the token at the end of the using block gives the register back.
                using (var token = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (token == null) {
                        throw new CafeSessionException("Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                    }

                    var cafeSession = Services.CafeSessions[cashRegister];

                    Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] started.", donation, donation.Sum, orderFront.Number, orderFront.Id);
                    // Only BrarovoException is caught; it is logged and rethrown as
                    // EntityUsingException carrying the order id. Any other exception propagates,
                    // and the "completed" message is logged only after a successful deletion.
                    try {
                        Services.Orders.DeleteDonation(builder, cafeSession, donation, user,
                            lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    } catch (BrarovoException ex) {
                        Log.Warn(ex);
                        throw new EntityUsingException(orderFront.Id, "Can't unprocess external donation for order. " + ex.Message);
                    }
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] completed.", donation, donation.Sum, orderFront.Number, orderFront.Id);
                }
            }
        }

        /// <summary>
        /// As V10's: the same order, session and register rules as DeleteDonation; the donation is
        /// booked on the account the donation type keeps for the payment type.
        /// </summary>
        private Brarovo.CashServer.Services.Data.IPaymentItem AddDonation(IUser user, IBaseOrderEntity orderFront, IDonationType donationType, IPaymentType paymentType,
            IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum) {
            if (orderFront == null) {
                throw new ArgumentNullException("orderFront");
            }

            using (var lockHolder = GetLockSilent(orderFront)) {
                CheckLock(lockHolder);

                // CLOSED orders are rejected here, unlike in DeleteDonation.
                var validStatuses = new[] {OrderStatus.NEW, OrderStatus.BILL};
                if (orderFront.Status.NotIn(validStatuses)) {
                    throw new ConstraintViolationException(
                        "Cannot add donation to order with “{0}” status. Available order statuses: {1}.",
                        orderFront.Status.ToApiOrderStatus(), validStatuses.Join(", ", s => s.ToApiOrderStatus().ToString()));
                }
                // The sum is checked before the account lookup, so an invalid sum fails even when
                // the donation type has no account.
                EditSessionWriter.CheckPaymentSum(donationSum);

                // The account comes from the donation type for this payment type; a null result
                // stops the method before any payment item is created.
                var account = donationType.TryGetAccountFor(paymentType, true);
                if (account == null) {
                    throw new ConstraintViolationException("Donation type “{0}” has no account for payment type “{1}”.", donationType.Name, paymentType.Name);
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null) {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }

                Brarovo.CashServer.Services.Data.IPaymentItem paymentItem;
                try {
                    // Each donation gets a fresh random Guid as its payment item id. A
                    // configuration error of an external payment type is rethrown with the payment
                    // type id attached.
                    paymentItem = paymentType.CreatePaymentItem(Guid.NewGuid(), additionalData, Services.DataFactory.CreateAuthData(user));
                } catch (Brarovo.CashServer.Services.Exceptions.ExternalPaymentTypeConfigurationException ex) {
                    throw new PaymentTypeConfigurationException(paymentType.Id, ex.Message);
                }
                paymentItem.Sum = donationSum;
                // A donation the plug-in has already processed is kept as processed externally.
                paymentItem.IsExternal = isProcessed;
                paymentItem.IsProcessedExternally = isProcessed;
                // The donation info links the item to both the donation type and the account found
                // above.
                paymentItem.DonationInfo = Services.Orders.CreateDonationInfo(donationType, account);

                var builder = orderFront.CreateBuilder();
                using (var token = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (token == null) {
                        throw new CafeSessionException("Cannot add donation payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                    }

                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) addition for order №{2} [{3}] started.", paymentItem, paymentItem.Sum, orderFront.Number, orderFront.Id);
                    // Unlike DeleteDonation, exceptions from Services.Orders.AddDonation are not
                    // caught or converted here.
                    Services.Orders.AddDonation(builder, cafeSession, paymentItem, user, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    Log.DebugFormat("Donation payment item {0} (sum = {1}) addition for order №{2} [{3}] completed.", paymentItem, paymentItem.Sum, orderFront.Number, orderFront.Id);
                }
                // The returned item is the same object that was passed to
                // Services.Orders.AddDonation.
                return paymentItem;
            }
        }

        /// <summary>
        /// Opens the cafe session on the default cash register. Permission, configuration and
        /// personal-session checks run first. Under a management token the method then initialises
        /// start book cash, opens the device session unless the OFD module is licensed, and prints
        /// an X-report. It fires the printed event, notifies plugins, and only then records the
        /// session as open.
        /// </summary>
        private static void OpenCafeSession(IUser user) {
            EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);

            // Configurations with several cash registers are refused outright, before any register
            // is looked up.
            if(Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) {
                throw new ConstraintViolationException("Cafe session opening is not supported for multi cash register configuration.");
            }

            // Users flagged OnlyForPlugins are exempt from the personal-session requirement; all
            // others need an open personal session.
            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user)) {
                throw new ConstraintViolationException("Cafe session opening needs open personal session for {0}.", user.Name);
            }
            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null) {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.", cashRegister.FriendlyName);
            }

            // The X-report permission is demanded only when the cafe settings require X-report
            // confirmation.
            if(Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission) {
                EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
            }

            Log.Debug("Trying to open cafe session.");
            using(var token = Services.CafeSessions.TryManageCafeSession(cashRegister, false)) {
                if (token == null) {
                    throw new CafeSessionException("Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                }

                cashRegister.TryInitStartBookCash();

                // When the module is absent and the device fails to open its session, the method
                // throws before any X-report is printed.
                if(!Services.License.IsModulePresent(OfdLicenseModuleId)) {
                    var result = Services.LocalDevices.OpenSession(cashRegister, user);
                    if (!result.Success) {
                        Log.ErrorFormat("Failed to open session: {0}", result.Message);
                        throw new CafeSessionException("Failed to open session: {0}", result.Message);
                    }
                }

                // Passing false builds an X-report; CloseCafeSession passes true for a Z-report,
                // matching the isZReport flag in GetReportMarkupById.
                var markup = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
                var printResult = Services.LocalDevices.PrintXReport(cashRegister, markup, user);
                if (!printResult.Success) {
                    Log.ErrorFormat("Failed to print X-Report: {0}", printResult.Message);
                    throw new CafeSessionException("Failed to print X-Report: {0}", printResult.Message);
                }

                Services.FrontEvents.FireXReportPrinted();
                Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister, null);
                // The session is recorded as open only after the X-report has printed. If printing
                // throws, the device session opened above stays open while no cafe session is
                // recorded.
                Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
            }
        }

        /// <summary>
        /// Closes the cafe session on the default cash register. Under a management token it
        /// rejects the close while any of these remain: payments in processing, wrongly paid closed
        /// orders, open personal sessions, open orders or unsettled deliveries, each according to
        /// the settings. It then does the pay-out, builds the Z-report, closes the session,
        /// completes the pay-out, stores start book cash and removes the session data.
        /// </summary>
        private void CloseCafeSession(IUser user) {
            EditSessionWriter.CheckPermission(user, "close cafe session", Permission.CAN_CLOSE_SESSION);

            if(Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration) {
                throw new ConstraintViolationException("Cafe session closing is not supported for multi cash register configuration.");
            }

            if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user)) {
                throw new ConstraintViolationException("Cafe session closing needs open personal session for {0}.", user.Name);
            }
            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null) {
                throw new ConstraintViolationException("Default cash register is not configured.");
            }

            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                throw new ConstraintViolationException("Cafe session is already close on cash register “{0}”.", cashRegister.FriendlyName);
            }
            Log.DebugFormat("Trying to close cafe session.");

            using (var token = Services.CafeSessions.TryManageCafeSession(cashRegister, true)) {
                if (token == null) {
                    throw new CafeSessionException("Cannot start cafe session closing because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                }

                // Orders whose payment is still processing block the close; the message tells the
                // operator to restart the application to reset them.
                var invalidPaymentStatusOrders = Services.CafeSessions.ListOfOrdersInProcessingStatusBeforeSessionClose();
                if (invalidPaymentStatusOrders != null) {
                    throw new CafeSessionException("Cannot close cafe session. Orders with payment in process are found: " + invalidPaymentStatusOrders.ToLogString()
                        + ". To reset orders to a consistent state and be able to close the cafe session, restart application.");
                }

                // The token guards the register, but the session itself can still be missing. That
                // case is treated as an internal error rather than a constraint violation.
                var cafeSession = Services.CafeSessions[cashRegister];
                if (cafeSession == null) {
                    throw new InvalidOperationException("Cash register has been blocked for cafe session closing, but cafe session doesn't exist.");
                }

                // Closed orders with a wrong payment status also block the close, so they must be
                // returned first.
                var invalidStatusOrders = Services.CafeSessions.ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(cafeSession);
                if (!invalidStatusOrders.IsNullOrEmpty()) {
                    throw new CafeSessionException("Cannot close cafe session. Closed orders with wrong payment status are found: " + invalidStatusOrders + ". Orders should be returned properly then the cafe session will be able to be closed.");
                }

                // The related entities are collected once. They are locked here and passed later
                // to RemoveCafeSessionRelatedData, so the same set is both protected and removed.
                var relatedEntities = Services.CafeSessions.CollectCafeSessionRelatedEntities(cafeSession);
                var lockables = relatedEntities.GetLockables().ToArray();

                // lockHolder stays null when there is nothing to lock. It is declared outside the
                // try so the finally block can dispose it on every exit path.
                ILockHolder lockHolder = null;
                try {
                    if (lockables.Length != 0) {
                        lockHolder = GetLockSilent(lockables);
                        CheckLock(lockHolder);
                    }

                    // Any open personal session blocks the close only under the CLOSE_ALL or
                    // CLOSE_OUT_SHEDULE setup; other setups ignore them.
                    if (Services.Users.GetAllPersonalSessions().Any() 
                        && Services.Config.CafeSetup.Instance.CafeSessionSettings.PersonalSessionsVerificationSetup.In(
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL, 
                            CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE)
                    ) {
                        throw new CafeSessionException("Cannot close cafe session because there are open personal sessions which requiring to be closed.");
                    }

                    // An order counts as open when it is NEW or BILL, has no reserve (ReserveId is
                    // Guid.Empty), and is a table service order, is owned by this terminal, or the
                    // group is in tab mode.
                    var orders = GetOrders(false, true).Cast<ICommonOrderEntity>()
                        .Where(o => 
                            o.Status.In(OrderStatus.NEW, OrderStatus.BILL) && 
                            (o.IsTableServiceOrder() || 
                             o.OwnerTerminalId == Services.LocalDevices.LocalTerminal.Id || 
                             Services.Config.Group.Current.IsTabMode) && o.ReserveId == Guid.Empty)
                        .ToList();

                    // Under CLOSE_ALL any open order forbids the close. Otherwise one billed order
                    // requires CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS. If none is billed, the user
                    // needs both that permission and
                    // CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS.
                    if (orders.Any()) {
                        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL) {
                            throw new CafeSessionException("Cannot close cafe session because there are open orders in New or Bill status.");
                        }
                        if (orders.Any(o => o.Status == OrderStatus.BILL)) {
                            EditSessionWriter.CheckPermission(user, "transfer unclosed billed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS);
                        } else {
                            EditSessionWriter.CheckPermission(user, Brarovo.CashServer.Services.PermissionsCheckMode.All, "transfer unclosed orders", Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS);
                        }
                    }

                    // The delivery query runs on the main thread through MainThreadDispatcher. Any
                    // delivery that is Paid, Prepaid or Outdated stops the close.
                    if (MainThreadDispatcher.Execute(() => IxteMex.Common.MvcFramework.ModelFactoryForApi.Instance.GetDeliveriesForCloseCafeSessionForApi(cafeSession.Id).Any(d => d.Status.In(
                                OrderDeliveryCloseInfoStatus.Paid,
                                OrderDeliveryCloseInfoStatus.Prepaid,
                                OrderDeliveryCloseInfoStatus.Outdated)))) {
                        throw new CafeSessionException("Cannot close cafe session because there are paid or prepaid, or outdated deliveries.");
                    }
                    
                    // Plugins are notified only after every blocking check has passed and before
                    // any money or report work.
                    Services.ApiExtensions.Notifications.OnCafeSessionClosing(cashRegister, null);

                    Log.Debug("Calculating session cash");
                    var cash = cafeSession.GetCash();
                    // Passing true builds the Z-report markup before the session is closed; the
                    // markup is then handed to CloseActiveCafeSession.
                    var xReportMarkup = Services.Reports.GetAndExecuteXReport(true, cashRegister).GetMarkup();
                    var moneyToLeaveInDrawer = 0.0m;
                    var authData = Services.DataFactory.CreateAuthData(user);
                    var payOutOnCloseFlag = false;
                    // Without the module, DoPayOutOnClose starts with moneyToLeaveInDrawer equal
                    // to the whole cash and may change it through ref. With the module it stays 0.
                    // For example, with cash 500 and 100 left in the drawer, the close parameters
                    // get 100, 400 and 500. With the module present they get 0, 500 and 500.
                    if(!Services.License.IsModulePresent(OfdLicenseModuleId)) {
                        Log.Debug("Executing pay out.");
                        moneyToLeaveInDrawer = cash;
                        var payOutResult = cafeSession.DoPayOutOnClose(authData, user, ref moneyToLeaveInDrawer,
                            cashRegister.GetZeroCashOnClose(), out payOutOnCloseFlag, PluginCallerDeterminator.Instance);
                        if (!payOutResult.Success) {
                            Log.ErrorFormat("Failed execute pay out: {0}", payOutResult.Message);
                            throw new CafeSessionException("Failed execute pay out: {0}", payOutResult.Message);
                        }
                    }

                    Log.Debug("Creating session close parameters.");
                    var sessionCloseParameters = Services.CafeSessions.GetSessionCloseParameters(moneyToLeaveInDrawer, cash - moneyToLeaveInDrawer, cash, authData, user, false);

                    Log.Debug("Closing cafe session.");
                    string errorMessage;
                    // When the close fails, the pay-out has already been executed, but
                    // CompletePayOutOnClose below is not reached.
                    if (!Services.CafeSessions.CloseActiveCafeSession(sessionCloseParameters, cashRegister, xReportMarkup, out errorMessage, PluginCallerDeterminator.Instance, false)) {
                        Log.ErrorFormat("Failed to close session: {0}", errorMessage);
                        throw new CafeSessionException("Failed to close cafe session: {0}", errorMessage);
                    }

                    Log.Debug("Firing whole pay out event and printing cheque.");
                    cafeSession.CompletePayOutOnClose(authData, user, moneyToLeaveInDrawer);

                    // save start book cash in current session after X-Report
                    if (cashRegister.IsOfdSupported) {
                        // The stored amount is the cash taken out, cash minus
                        // moneyToLeaveInDrawer, so it is 400 in the example above.
                        cashRegister.AddOrUpdateStartBookCash(cash - moneyToLeaveInDrawer);
                    }

                    Log.Debug("Removing session data.");
                    // Related data is removed last, under the lock token when entities were
                    // locked, or with an empty token when there were none.
                    Services.CafeSessions.RemoveCafeSessionRelatedData(cafeSession, relatedEntities, lockHolder?.LockedObjects ?? LockedObjectsTokenExtensions.Empty);
                } finally {
                    if(lockHolder != null) {
                        lockHolder.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task. The order is looked up by OrderId, using
        /// Guid.Empty when the id is null. Only when it exists and has CloseInfo are its fixed
        /// prices, fixed discounts and fixed taxes computed and passed on; otherwise both fixed
        /// infos are null.
        /// </summary>
        private IxteMexApiV7::IxteMex.Api.Data.Print.Document GetReceiptMarkup(IxteMexApiV7::IxteMex.Api.Data.Device.Tasks.ChequeTask chequeTask, IxteMexApiV7::IxteMex.Api.Data.Device.CashRegisterChequeExtensions apiChequeExtensions, IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo apiCashRegister) {
            if (chequeTask == null) {
                throw new ArgumentNullException("chequeTask");
            }
            if (apiCashRegister == null) {
                throw new ArgumentNullException("apiCashRegister");
            }

            var parallelOrderFront = Services.FrontEntities.TryGet<IBaseOrderEntity>(chequeTask.OrderId.GetValueOrDefault());
            var fixedPriceInfo = parallelOrderFront?.CloseInfo != null ? Services.PriceList.CalculateOrGetFixedPriceInfos(parallelOrderFront) : null;
            var fixedTaxInfo = fixedPriceInfo != null ? Services.PriceList.CalculateOrGetFixedTaxInfos(parallelOrderFront, fixedPriceInfo, Services.Discounts.ApplyOrGetFixedDiscounts(parallelOrderFront, fixedPriceInfo).ToList()) : null;

            // Missing extensions become a default CashRegisterChequeExtensions, so the markup
            // service never receives null.
            var chequeExtensions = apiChequeExtensions != null
                ? apiChequeExtensions.ConvertToBrarovo()
                : new CashRegisterChequeExtensions();

            // НЕ кассу с которой пришла задача, a кассу для которой пришла задача.
            var currentCashRegister = Services.ServerEntities.Get<ICashRegister>(apiCashRegister.Id);

            // The register's FullCheque setting and the register itself both come from the
            // apiCashRegister lookup, not from the cheque task.
            var result = new IxteMexApiV7::IxteMex.Api.Data.Print.Document();
            result.Markup = Services.CashCheques.GetReceiptMarkup(chequeTask.ConvertToBrarovo(apiCashRegister.Id), chequeExtensions,
                currentCashRegister.FullCheque, currentCashRegister, fixedPriceInfo, fixedTaxInfo);
            return result;
        }

        /// <exception cref="ArgumentNullException"><paramref name="reportId"/> = <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="reportId"/> содержит неизвестный отчет.</exception>
        private IxteMexApiV7::IxteMex.Api.Data.Print.Document GetReportMarkupById(string reportId, ICashRegister cashRegister) {
            if (reportId == null) {
                throw new ArgumentNullException("reportId");
            }

            Log.Debug(
                string.Format(
                    "Plugin “{0}” requests markup for report “{1}” with CashRegister “{2}” ({3}).",
                    plugin.Name, reportId, cashRegister?.Name, cashRegister?.Id));

            IReport report;

            // The ids X_REPORT and Z_REPORT are built by GetAndExecuteXReport and require a
            // register. Every other id is looked up in GetReports(false), and a register may be
            // null for those.
            var isXReport = reportId == "X_REPORT";
            var isZReport = reportId == "Z_REPORT";

            if (isXReport || isZReport) {
                if (cashRegister == null) {
                    throw new ArgumentNullException("cashRegister");
                }
                report = Services.Reports.GetAndExecuteXReport(isZReport, cashRegister);
            } else {
                // FirstOrDefault takes the first report with a matching id; no match gives
                // ArgumentOutOfRangeException.
                report = Services.Reports.GetReports(false).FirstOrDefault(r => r.Id == reportId);
                if (report == null) {
                    throw new ArgumentOutOfRangeException("reportId", reportId, string.Concat("Report with Id “", reportId, "” not found."));
                }

                // Reports that need the server need a connected server here; reports with
                // other requirements skip this check.
                if (report.Requirements == ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected) {
                    throw new ServerConnectionException(string.Concat("Server is not connected. Report “", reportId, "” requires server connection."));
                }

                // The register is assigned before Calculate, so the calculation sees it, even when
                // it is null.
                report.CashRegister = cashRegister;

                // Only looked-up reports are calculated here, since X- and Z-reports come back
                // already executed. Any calculation error is logged and rethrown as
                // ReportBuildException with the original message.
                try {
                    report.Calculate();
                } catch (Exception ex) {
                    Log.Warn("Report building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", ex);
                    throw new ReportBuildException(ex.Message);
                }
            }

            // Markup building for both report kinds is wrapped the same way, so callers see
            // ReportBuildException for either stage.
            try {
                var result = new IxteMexApiV7::IxteMex.Api.Data.Print.Document();
                result.Markup = report.GetMarkup();
                return result;
            } catch (Exception ex) {
                Log.Warn("Report markup building “" + reportId + "” for plugin “" + plugin.Name + "” failed with error", ex);
                throw new ReportBuildException(ex.Message);
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="document"/> = <c>null</c>.</exception>
        /// <exception cref="EntityNotFoundException"><paramref name="cashRegisterId"/> не указывает на существующую кассу.</exception>
        /// <exception cref="EntityRemovedException">Касса была удалена.</exception>
        /// <exception cref="RMSEntityRemovedException">Модель касса была удалена в RMS.</exception>
        private void PrintReceiptCheque(Guid cashRegisterId, IxteMexApiV7::IxteMex.Api.Data.Print.Document document) {
            if (document == null) {
                throw new ArgumentNullException("document");
            }

            // The lookup by id is what raises the documented not-found and removed exceptions,
            // before anything is sent to PrintManager.
            var cashRegister = Services.ServerEntities.Get<ICashRegister>(cashRegisterId);
            PrintManager.Instance.PrintReceiptCheque(cashRegister, document.Markup, false);
        }

        /// <summary>
        /// Безопасное получение синхронизаионных локов без обработки исключений.
        /// Если в данный момент захвачены необходимые объекты, будет возвращен неудачный лок.
        /// </summary>
        private ILockHolder GetLockSilent(params ILockable[] entities) {
            var lockHolder = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
            // A holder is kept only when continuousLocks exists and the lock succeeded. Later
            // calls then pass the extended lockedObjectsToken to Services.Locks.GetLockSilent.
            if (continuousLocks != null && lockHolder.IsSuccessLock) {
                continuousLocks.Add(lockHolder);

                // Объекты уже захвачены, поэтому можно расширять токен захваченных объектов
                lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);
                // The caller gets a wrapper while the real holder stays in continuousLocks. A
                // failed lock, or any lock taken when continuousLocks is null, is returned as is.
                return new UnreleasableLockHolder(lockHolder);
            }
            return lockHolder;
        }

        private static Print.PrinterInfo GetPrinterRefSource(IxteMexApiV7::IxteMex.Api.Data.Print.IPrinterRef printer) {
            // The printer's id and its CheckIsConfigured value are copied into a new PrinterInfo.
            return new Print.PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }

        private static Print.PrinterService PrinterService {
            // Reads ServiceProviderFactory.PrinterService.Value on every access instead of caching
            // it in this class.
            get { return ServiceProviderFactory.PrinterService.Value; }
        }

        internal static ICafeSession GetCafeSessionByCashRegister(ICashRegister cashRegister) {
            // Matches sessions by register id. Returns null when none exists and throws when more
            // than one matches.
            return Services.FrontEntities.GetAll<ICafeSession>(s => s.CashRegister.Id == cashRegister.Id).SingleOrDefault();
        }

        private static string GetPaymentSystemKey(IPaymentType paymentType) {
            var nonCashPaymentType = paymentType.BaseType as INonCashPaymentType;
            // For a non-cash base type, the key is its payment system's name. When the base type
            // is not INonCashPaymentType, or the payment system or its name is null, the key is an
            // empty string.
            return nonCashPaymentType?.PaymentSystem?.Name ?? String.Empty;
        }
    }
}
