extern alias IxteMexApiV8;
#region using

using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;

using IBaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using PrepayStatus = Brarovo.CashServer.Services.Data.PrepayStatus;

using ApiOrderServiceItem = IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderServiceItem;
using ChequeAdditionalInfo = IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;

#endregion using

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region delete methods

#if REPEAT_OF_OperationServiceInternal_DeletePrepayInternal // a repeat: OperationServiceInternal.DeletePrepayInternal is built in OperationServiceInternal.Prepayments.cs
        private void DeletePrepayInternal(
            Brarovo.CashServer.Services.Data.IUser user,
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            Brarovo.CashServer.Services.Data.IPaymentItem item,
            (PrepayStatus status, Brarovo.CashServer.Services.Data.ICafeSession session) statusAndSession,
            Brarovo.CashServer.Services.Data.LockInfo.ILockedObjectsToken token,
            bool isPrepayReturnFiscal,
            ChequeAdditionalInfo chequeAdditionalInfo)
        {
            // Prepay deletion is fiscalized only when all four conditions hold: the register
            // supports cancellation, the prepay was not fiscalized externally, its payment type
            // prints cheques, and a fiscal return was requested.
            var (prepayStatus, session) = statusAndSession;
            var shouldFiscalize = session.CashRegister.IsCancellationSupported() && !item.IsFiscalizedExternally && item.Type.PrintCheque &&
                                  isPrepayReturnFiscal;

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");
            var currentUser = Services.DataFactory.CreateAuthData(user);
            var builder = order.CreateBuilder();
            // Checks run before prices are calculated and before DeletePrepay, so an order that is
            // not open or has a fiscalization error fails early and nothing is modified.
            EditSessionWriter.CheckOrderStatusIsOpen(builder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            // Prices are taken from the builder, so they reflect the order state that DeletePrepay
            // will work on.
            var prices = Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(builder);
            try
            {
                Services.Orders.DeletePrepay(
                    builder,
                    session,
                    item,
                    currentUser,
                    token,
                    null,
                    null,
                    chequeAdditionalInfo.ConvertFromApi(),
                    null,
                    shouldFiscalize,
                    isPrepayReturnFiscal,
                    prepayStatus == PrepayStatus.Unconfirmed,
                    prices,
                    PluginCallerDeterminator.Instance,
                    true);
                // The encashment check runs only after a successful deletion, because the prepay
                // return changes the cash held in the register.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            }
            catch (BrarovoException ex)
            {
                Log.Error(ex);
                // A BrarovoException becomes an EntityUsingException bound to the order id, so
                // callers see it as a failure on this order. The original message is kept.
                throw new EntityUsingException(order.Id, string.Concat("Cannot unprocess payment for order. ", ex.Message));
            }

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} completed.");
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UnprocessPaymentInternal // a repeat: OperationServiceInternal.UnprocessPaymentInternal is built in OperationServiceInternal.Prepayments.cs
        private void UnprocessPaymentInternal(
            Brarovo.CashServer.Services.Data.IUser user,
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order,
            ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal,
            Brarovo.CashServer.Services.Data.IPaymentItem paymentItem,
            Brarovo.CashServer.Services.Data.LockInfo.ILockHolder lh,
            (PrepayStatus status, Brarovo.CashServer.Services.Data.ICafeSession session) statusAndSession)
        {
            var (prepayStatus, session) = statusAndSession;

            if (paymentItem.Prepay)
            {
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);

                // The fiscal decision depends on the prepay status, on whether the order is a
                // delivery, and on whether the caller allows an unfiscal return as a fallback.
                var isPrepayReturnFiscal = IsPrepayReturnFiscal(paymentItem, prepayStatus, order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity,
                    isReturnUnfiscalWhenCannotReturnFiscal);
                var cashMoneyInCashRegister = session.GetCalculatedBookCash();
                // A fiscal cash return pays money out of the drawer, so its sum may not exceed the
                // calculated book cash. Non-cash types and unfiscal returns skip this limit.
                if (paymentItem.Type is Brarovo.CashServer.Services.Data.ICashPaymentType && isPrepayReturnFiscal &&
                    paymentItem.Sum > cashMoneyInCashRegister)
                {
                    throw new ConstraintViolationException(
                        $"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {cashMoneyInCashRegister}.");
                }

                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
                // Prepays take their own deletion path, so the generic Cancel below only handles
                // non-prepay payments.
                return;
            }

            if (paymentItem.IsExternal)
            {
                // External payments need their own permission. Internal non-prepay payments have
                // no permission check here.
                EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
            }

            IBaseOrderBuilder builder = order.CreateBuilder();
            paymentItem.Cancel(
                    builder,
                    lh.LockedObjects,
                    session,
                    user,
                    null);

            if (paymentItem.IsExternal)
            {
                // The deleted-external-payment event fires only after Cancel has returned without
                // error, so subscribers never hear about a cancellation that failed.
                Services.FrontEvents.FireDeletedExternalPayment(builder, paymentItem, user);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UnprocessPayment // a repeat: OperationServiceInternal.UnprocessPayment is built in OperationServiceInternal.DonationsAndOpenCafeSession.cs
        /// <summary>
        /// Unprocesses one billed payment of an order under the order lock and the cafe-session
        /// lock. Every failure that is not a FrontApiException is wrapped in
        /// PaymentActionFailedException.
        /// </summary>
        private void UnprocessPayment(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            try
            {
                using (var lh = GetLockSilent(order))
                {
                    CheckLock(lh);
                    // SingleOrDefault throws if the same id appears more than once. That exception
                    // falls into the generic catch below.
                    var paymentItem = order.Payments.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                    if (paymentItem == null)
                        throw new ArgumentException(
                            $"Order {order.ToLogString()} doesn't contain payment ({apiPaymentItem.Id}).");

                    // Only payments in Billed status can be unprocessed.
                    if (paymentItem.Status != Brarovo.Data.PaymentItemStatus.Billed)
                        throw new ConstraintViolationException(
                            $"Cannot unprocess payment in status {paymentItem.Status}.");
                    if (!paymentItem.CanPaySilently(order))
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");

                    // The session is resolved from the payment's own session and cash register,
                    // not from the default register.
                    var (prepayStatus, session) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);
                    if (session == null)
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    EditSessionWriter.CheckChequeAdditionalInfo(session.CashRegister, chequeAdditionalInfo);

                    using (var csLock = Services.CafeSessions.TryUseCafeSession(session.CashRegister))
                    {
                        if (csLock == null)
                            throw new CafeSessionException(string.Concat("Cannot unprocess payment. Some cash operations are blocking the cash register “",
                                session.CashRegister.FriendlyName, "”."));

                        // The session is compared again after the lock is taken, because the cafe
                        // session may have been closed and reopened between the lookup and
                        // acquiring the lock. A replaced session counts as closed.
                        if (session != Services.CafeSessions[session.CashRegister])
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");

                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh, (prepayStatus, session));
                    }
                }
            }
            catch (FrontApiException)
            {
                // API exceptions are rethrown unchanged so their specific type reaches the plugin.
                throw;
            }
            catch (Exception ex)
            {
                // The second argument is false in this path.
                throw new PaymentActionFailedException(
                    $"Error while unprocessing payment: {ex.Message}",
                    false);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteDonation // a repeat: OperationServiceInternal.DeleteDonation is built in OperationServiceInternal.DonationsAndOpenCafeSession.cs
        /// <summary>
        /// Deletes a billed donation from an order. Unlike payments, a donation is always handled
        /// on the default cash register's current session, not on the session where it was paid.
        /// </summary>
        private void DeleteDonation(
            Brarovo.CashServer.Services.Data.IUser user,
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderFront,
            IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem)
        {
            if (orderFront == null)
            {
                throw new ArgumentNullException(nameof(orderFront));
            }

            if (apiPaymentItem == null)
            {
                throw new ArgumentNullException(nameof(apiPaymentItem));
            }

            using (var lh = GetLockSilent(orderFront))
            {
                CheckLock(lh);
                var orderStatus = orderFront.Status;
                // Donations can be removed only while the order is NEW, BILL or PRINTED. The error
                // message lists these statuses in API form.
                var availableStatuses = new[] {OrderStatus.NEW, OrderStatus.BILL, OrderStatus.PRINTED};
                if (orderStatus.NotIn(availableStatuses))
                {
                    throw new ConstraintViolationException(
                        "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                        orderStatus.ToApiOrderStatus(),
                        string.Join(", ", availableStatuses.Select(status => status.ToApiOrderStatus())));
                }

                var paymentItem = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (paymentItem == null)
                {
                    throw new ArgumentException(
                        $"Order {orderFront.ToLogString()} doesn't contain donation ({apiPaymentItem.Id}).");
                }

                if (paymentItem.Status != Brarovo.Data.PaymentItemStatus.Billed)
                {
                    throw new ConstraintViolationException("Cannot unprocess donation in status “{0}”.",
                        paymentItem.Status);
                }

                // An external donation is refused only when it is neither processed externally nor
                // able to pay silently. Either condition on its own is enough to allow it.
                if (paymentItem.IsExternal && !paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderFront))
                {
                    throw new ConstraintViolationException("Cannot unprocess external donation payment item that is not processed externally and doesn't support silent processing.");
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (cashRegister == null)
                {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                // The open-session check runs before the lock is taken. The session is read again
                // under the lock further down.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.",
                        cashRegister.Id);
                }

                IBaseOrderBuilder builder = orderFront.CreateBuilder();
                using (var csLock = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (csLock == null)
                    {
                        throw new CafeSessionException(
                            "Cannot unprocess donation payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }

                    // The session is read only after the register lock is held, so it is the
                    // session the deletion will actually use.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    Log.DebugFormat(
                        $"Donation payment item {paymentItem} (sum = {paymentItem.Sum}) deletion from order {orderFront.ToLogString()} started.");

                    try
                    {
                        Services.Orders.DeleteDonation(builder, cafeSession, paymentItem, user, lh.LockedObjects, ServiceBackgroundRunner.SilentAction);
                    }
                    catch (BrarovoException ex)
                    {
                        Log.Warn(ex);
                        throw new EntityUsingException(orderFront.Id, string.Concat("Can't unprocess external donation for order. ",
                            ex.Message));
                    }

                    Log.DebugFormat(
                        $"Donation payment item {paymentItem} (sum = {paymentItem.Sum}) deletion from order {orderFront.ToLogString()} completed.");
                }
            }
        }
#endif

        #endregion delete methods

        /// <summary>
        /// Builds receipt markup for a cheque task. Prices and taxes are computed only for orders
        /// that exist and are closed, and are null otherwise.
        /// </summary>
        private IxteMexApiV8::IxteMex.Api.Data.Print.Document GetReceiptMarkup(
            IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.ChequeTask chequeTask,
            IxteMexApiV8::IxteMex.Api.Data.Device.CashRegisterChequeExtensions apiChequeExtensions,
            IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo apiCashRegister)
        {
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }

            if (apiCashRegister == null)
            {
                throw new ArgumentNullException(nameof(apiCashRegister));
            }

            var order = chequeTask.OrderId == null ? null : Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(chequeTask.OrderId.Value);

            Brarovo.CashServer.Services.Data.PriceList.IOrderTaxes orderTaxes = null;
            Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices = null;
            if (order?.CloseInfo != null)
            {
                orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                // Discounts are applied between prices and taxes, because the tax calculation
                // takes the applied discount list as input.
                var appliedDiscountItemList = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(order, orderPrices, appliedDiscountItemList);
            }

            // If no extensions are supplied, an empty extensions object is used so the markup
            // builder never receives null.
            var extensions = apiChequeExtensions != null ? apiChequeExtensions.ConvertToBrarovo() : new Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions();
            var realCashRegister = Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ICashRegister>(apiCashRegister.Id);
            var markup = new IxteMexApiV8::IxteMex.Api.Data.Print.Document
            {
                Markup =
                        Services.CashCheques.GetReceiptMarkup(
                            chequeTask.ConvertToBrarovo(apiCashRegister.Id), extensions, realCashRegister.FullCheque, realCashRegister, orderPrices, orderTaxes)
            };
            return markup;
        }

#if REPEAT_OF_OperationServiceInternal_GetReportMarkupById // a repeat: OperationServiceInternal.GetReportMarkupById is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// X_REPORT and Z_REPORT are built from the cash register and require it. For any other id
        /// the report is looked up among the available reports, and a null register is passed
        /// through unchanged.
        /// </summary>
        private IxteMexApiV8::IxteMex.Api.Data.Print.Document GetReportMarkupById(string reportId, Brarovo.CashServer.Services.Data.ICashRegister cashRegister)
        {
            if (reportId == null)
            {
                throw new ArgumentNullException(nameof(reportId));
            }

            Log.Debug($@"Plugin “{plugin.Name}” requests markup for report “{reportId}” with CashRegister “{cashRegister?.Name}” ({cashRegister?.Id}).");

            Brarovo.CashServer.Services.Data.IReport report;
            // The ids are compared exactly, so the match is case-sensitive.
            if (reportId == "X_REPORT" || reportId == "Z_REPORT")
            {
                if (cashRegister == null)
                {
                    throw new ArgumentNullException(nameof(cashRegister));
                }

                var isZReport = reportId == "Z_REPORT";
                report = Services.Reports.GetAndExecuteXReport(isZReport, cashRegister);
            }
            else
            {
                report = Services.Reports.GetReports(true).FirstOrDefault(r => r.Id == reportId);
                if (report == null)
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $@"Report with Id “{reportId}” not found.");
                if (report.IsDeleted)
                    throw new ArgumentOutOfRangeException(nameof(reportId), reportId, $@"Report with Id “{reportId}” was mark deleted.");

                // Reports that need the server are refused unless the server connection
                // is Connected.
                if (report.Requirements == Brarovo.CashServer.Services.Data.Reports.ReportRequirements.RequiresServer && Services.RmsConnection.ConnectionStatus != Brarovo.CashServer.Services.Core.ConnectionStatus.Connected)
                    throw new ServerConnectionException(string.Concat("Server is not connected. Report “", reportId, "” requires server connection."));

                report.CashRegister = cashRegister;
                // A calculation failure is logged and rethrown as ReportBuildException with only
                // the message. The X/Z path does not go through this wrapping.
                try
                {
                    report.Calculate();
                }
                catch (Exception ex)
                {
                    Log.Warn($"Report building “{reportId}” for plugin “{plugin.Name}” failed with error", ex);
                    throw new ReportBuildException(ex.Message);
                }
            }

            // Markup generation is wrapped separately, so a failure for either report kind
            // surfaces as ReportBuildException.
            try 
            {
                var doc = new IxteMexApiV8::IxteMex.Api.Data.Print.Document
                    {Markup = report.GetMarkup()};
                return doc;
            }
            catch (Exception ex)
            {
                Log.Warn($"Report markup building “{reportId}” for plugin “{plugin.Name}” failed with error", ex);
                throw new ReportBuildException(ex.Message);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintReceiptCheque // a repeat: OperationServiceInternal.PrintReceiptCheque is built in OperationServiceInternal.PrintingAndServiceHelpers.cs
        private void PrintReceiptCheque(Guid cashRegisterId, IxteMexApiV8::IxteMex.Api.Data.Print.Document document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var realCashRegister = Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterId);
            ((CashServer.Agent.Print.IPrintManagerBase)IxteMex.Api.Print.PrintManager.Instance).PrintReceiptCheque(realCashRegister, document.Markup, false);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetLockSilent // a repeat: OperationServiceInternal.GetLockSilent is built in OperationServiceInternal.CustomDataAndHandlers.cs
        /// <summary>
        /// Inside a continuous-lock scope, a successful lock is remembered and its objects are
        /// added to the shared token, so later locks in the same scope are taken with it. The
        /// caller receives an UnreleasableLockHolder, so disposing it does not release the lock
        /// before the scope ends. A failed lock, or a lock taken outside the scope, is returned as
        /// is.
        /// </summary>
        private Brarovo.CashServer.Services.Data.LockInfo.ILockHolder GetLockSilent(params Brarovo.CashServer.Services.Data.LockInfo.ILockable[] entities)
        {
            var lh = Services.Locks.GetLockSilent(lockedObjectsToken, entities);
            if (continuousLocks != null && lh.IsSuccessLock)
            {
                continuousLocks.Add(lh);
                lockedObjectsToken = lockedObjectsToken.Concat(lh.LockedObjects);
                return new UnreleasableLockHolder(lh);
            }

            return lh;
        }
#endif

        #region Внутренний хелпер для работы с удалённым печатным сервером

#if REPEAT_OF_OperationServiceInternal_GetPrinterQueueRefSource // a repeat: OperationServiceInternal.GetPrinterQueueRefSource is built in OperationServiceInternal.PrintingAndServiceHelpers.cs
        private static IxteMex.Api.Print.PrinterInfo GetPrinterQueueRefSource(IxteMexApiV8::IxteMex.Api.Data.Print.IPrinterQueueRef printer)
        {
            return new IxteMex.Api.Print.PrinterInfo(printer.Id, printer.CheckIsConfigured);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrinterService // a repeat: OperationServiceInternal.PrinterService is built in OperationServiceInternal.PrintingAndServiceHelpers.cs
        private static IxteMex.Api.Print.PrinterService PrinterService => IxteMex.Api.Common.ServiceProviderFactory.PrinterService.Value;
#endif

        #endregion

        #region Управление подключением услуг

#if REPEAT_OF_OperationServiceInternal_GetPaymentSystemKey // a repeat: OperationServiceInternal.GetPaymentSystemKey is built in OperationServiceInternal.PrintingAndServiceHelpers.cs
        /// <summary>
        /// Returns the payment system name for non-cash base types. It returns an empty string,
        /// never null, when the type is not non-cash or has no payment system.
        /// </summary>
        private static string GetPaymentSystemKey(Brarovo.CashServer.Services.Data.IPaymentType paymentType)
        {
            var nonCashPaymentType = paymentType.BaseType as Brarovo.CashServer.Services.Data.INonCashPaymentType;
            return nonCashPaymentType != null ? nonCashPaymentType.PaymentSystem?.Name ?? string.Empty : string.Empty;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_StartService // a repeat: OperationServiceInternal.StartService is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Starts a time-billed service on a NEW order. Starting a service that is already started
        /// throws.
        /// </summary>
        private void StartService(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, ApiOrderServiceItem sourceService)
        {
            using (var lh = GetLockSilent(order))
            {
                CheckLock(lh);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                IBaseOrderBuilder builder = order.CreateBuilder();

                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);

                if (service.IsStarted())
                    throw new InvalidOperationException($"Service “{service.GetName()}” ({service.Id}) in order #{order.Number} ({order.Id}) is already started.");

                Services.Orders.StartTimePayService(service, builder);

                // The order is rebuilt from the builder before Save, and the event receives the
                // saved instance, not the entity that was passed in.
                order = builder.ToBaseOrder();
                order.Save(lh.LockedObjects);

                Services.FrontEvents.FireServiceManualStarted((Brarovo.CashServer.Services.Data.Orders.IBaseOrder)order, service);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_StopService // a repeat: OperationServiceInternal.StopService is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Stops a started time-billed service on a NEW order. Stopping a service that is not
        /// started throws.
        /// </summary>
        private void StopService(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, ApiOrderServiceItem sourceService)
        {
            using (var lh = GetLockSilent(order))
            {
                CheckLock(lh);

                EditSessionWriter.CheckOrderStatusIsNew(order.Status);
                EditSessionWriter.CheckOrderAccessPermissions(order, user);

                IBaseOrderBuilder builder = order.CreateBuilder();

                var service = EditSessionWriter.ConvertOrderServiceItem(sourceService, builder);

                if (!service.IsStarted())
                    throw new InvalidOperationException($"Service “{service.GetName()}” ({service.Id}) in order #{order.Number} ({order.Id}) is not started.");

                Services.Orders.StopTimePayService(service, builder);

                order = builder.ToBaseOrder();
                order.Save(lh.LockedObjects);

                Services.FrontEvents.FireServiceManualStopped((Brarovo.CashServer.Services.Data.Orders.IBaseOrder)order, service);
            }
        }
#endif

        #endregion 

        #region Получение и передачу данных для аутентификации организации

#if REPEAT_OF_OperationServiceInternal_GetOrganizationFingerprint // a repeat: OperationServiceInternal.GetOrganizationFingerprint is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Returns a 32-byte SHA-256 hash of the CRM id, hardware id, installation path and
        /// database id, joined in that order. Null parts become empty strings.
        /// </summary>
        private static byte[] GetOrganizationFingerprint()
        {
            ServerFingerPrintsInfo fingerprintsInfo;
            try
            {
                fingerprintsInfo = Brarovo.Data.V3.ServiceClientFactory.AuthorizationService.GetCurrentFingerPrints().CallSync();
            }
            catch (BrarovoServiceException ex)
            {
                // Service errors reach the plugin as ExternalOperationFailedException, and only
                // the message is kept.
                throw new ExternalOperationFailedException(ex.Message);
            }

            // The parts are joined with no separator, so two different splits can give the same
            // string. For example "ab"+"c" and "a"+"bc" both give "abc" and therefore the same
            // hash.
            var fingerprint = (fingerprintsInfo.CrmId ?? string.Empty) +
                              (fingerprintsInfo.HwId ?? string.Empty) +
                              (fingerprintsInfo.InstallationPath ?? string.Empty) +
                              (fingerprintsInfo.DbId?.ToString() ?? string.Empty);
            var preHashedFingerprint = Encoding.UTF8.GetBytes(fingerprint);

            using (var sHA256CryptoServiceProvider = new SHA256CryptoServiceProvider())
            {
                return sHA256CryptoServiceProvider.ComputeHash(preHashedFingerprint);
            }
        }
#endif

        #endregion

#if REPEAT_OF_OperationServiceInternal_SendHrsCardTransactionToServer // a repeat: OperationServiceInternal.SendHrsCardTransactionToServer is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// Queues a hotel-guest card transaction for the server rather than sending it at once.
        /// Every string argument must be non-null, but empty strings are accepted.
        /// </summary>
        private void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null)
            {
                throw new ArgumentNullException(nameof(guestName));
            }

            if (guestId == null)
            {
                throw new ArgumentNullException(nameof(guestId));
            }

            if (roomNumber == null)
            {
                throw new ArgumentNullException(nameof(roomNumber));
            }

            // Each call creates a new transaction id and stamps it with local time, so repeated
            // calls queue separate transactions.
            var tx = new HrsCardTransaction(Guid.NewGuid(), DateTime.Now)
            {
                OrderId = orderId,
                GuestName = guestName,
                GuestHrsIdentifier = guestId,
                RoomNumber = roomNumber
            };

            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(tx);
        }
#endif

    }
}
