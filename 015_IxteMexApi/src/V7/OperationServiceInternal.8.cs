/*
 * Implements three internal Front API operations on the back-office object model: turning a
 * preliminary or external payment item into a processed prepayment, deleting a paid donation from
 * an order, and opening a cafe session on the default cash register. The two order methods share
 * one pattern. They lock the order, validate its state and the payment item, and pick a cash
 * register whose cafe session must be open. They then take a cafe-session operation through
 * TryUseCafeSession and delegate the work to Services.Orders, passing lockHolder.LockedObjects
 * along. BrarovoException from that work is logged and rethrown as EntityUsingException carrying
 * the order id.
 */
extern alias IxteMexApiV7;
using System;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;
using IPaymentItem = IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentItem;
using ChequeAdditionalInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
// ReSharper disable RedundantNameQualifier

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
/// <summary>
/// Сервис основных операций Front API. Предоставляет предназначенную для внутреннего
/// использования API-сервиса функциональность, используя объектную модель бэк-офиса. Не
/// должен использоваться плагинами напрямую: они обращаются к сервисам Front API.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
{
    /// <summary>
    /// Процессирует предв. оплату.
    /// </summary>
    /// <param name="user">Пользователь</param>
    /// <param name="order">Заказ</param>
    /// <param name="apiPaymentItem">Платеж</param>
    /// <param name="chequeAdditionalInfo">Дополнительная информация для печати чеков</param>
    /// <param name="organizationDetailsInfo">Информация об организации</param>
    /// <exception cref="ConstraintViolationException">
    /// Нарушено одно из ограничений целостности, описанное в сообщении.
    /// </exception>
    /// <exception cref="CafeSessionException">Ошибка в работе кафе-сессии.</exception>
    private void ProcessPrepay(IUser user, IBaseOrderEntity order, IPaymentItem apiPaymentItem,
        ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
    {
        // Null arguments fail here, before any lock is taken.
        if (order == null)
            throw new ArgumentNullException("order");

        if (apiPaymentItem == null)
            throw new ArgumentNullException("apiPaymentItem");

        // The lock stays held until the end of the method, so every check, the prepay processing
        // and the final Save see the same order state; lockHolder.LockedObjects is handed to each
        // later Services.Orders call.
        using (var lockHolder = GetLockSilent(order))
        {
            CheckLock(lockHolder);

            // All changes are made on this builder and persisted only by the Save at the end; if a
            // check or the processing throws, this method does not save them.
            var orderBuilder = order.CreateBuilder();

            // SingleOrDefault returns null when no payment item has the id, which is reported
            // below, and throws if more than one item shares it.
            var orderItem = orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
            if (orderItem == null)
            {
                throw new ArgumentException(String.Format("Order №{0} ({1}) doesn't contain payment item ({2}).",
                    order.Number, order.Id, apiPaymentItem.Id));
            }

            // Only items still in status New can be processed; paid or otherwise advanced items
            // are rejected.
            if (orderItem.Status != PaymentItemStatus.New)
            {
                throw new ConstraintViolationException("Cannot process payment item in status {0}.",
                    orderItem.Status);
            }

            // An item already marked as prepay cannot be prepaid a second time.
            if (orderItem.Prepay)
                throw new ConstraintViolationException("Cannot process prepay.");

            if (!orderItem.Type.IsPrepayAllowed())
            {
                throw new ConstraintViolationException("Cannot process payment item of type “" +
                    orderItem.Type.Name + "”.");
            }

            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);

            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            // An externally fiscalized item passes only when both IsExternal and
            // IsProcessedExternally are set; other items skip this check.
            if (orderItem.IsFiscalizedExternally)
            {
                if (!orderItem.IsExternal || !orderItem.IsProcessedExternally)
                {
                    throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously" +
                                                           " be both external and processed externally.");
                }
            }

            // Exactly two kinds of item are accepted: preliminary items on a delivery order that
            // can be paid silently, and external items that are either processed externally or can
            // be paid silently; anything else reaches the throw in the else branch.
            if (orderItem.IsPreliminary)
            {
                // The builder type is checked because the preliminary branch later casts
                // orderBuilder to IDeliveryOrderBuilder.
                if (!(orderBuilder is IDeliveryOrderBuilder))
                    throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");

                if (orderItem.IsExternal)
                {
                    throw new ConstraintViolationException("Payment item can't be simultaneously external" +
                                                           " and preliminary.");
                }

                if (!orderItem.CanPaySilently(orderBuilder))
                {
                    throw new ConstraintViolationException("Cannot process payment item that doesn't support silent" +
                                                           " processing.");
                }
            }
            else
            {
                if (orderItem.IsExternal)
                {
                    if (!orderItem.IsProcessedExternally && !orderItem.CanPaySilently(orderBuilder))
                    {
                        throw new ConstraintViolationException("Cannot process external payment item that is not" +
                                                               " processed externally and doesn't support silent" +
                                                               " processing.");
                    }
                }
                else
                {
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");
                }
            }

            // The default register is replaced by the order type's register only when the group
            // override mode is ORDER_TYPE and the order has a type. Either source may yield null,
            // which the next check rejects.
            var cashRegister = Services.LocalDevices.DefaultCashRegister;

            if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE &&
                order.OrderType != null)
            {
                cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
            }

            if (cashRegister == null)
                throw new ConstraintViolationException("Default cash register is not configured.");

            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException("Cafe session is closed on cash register {0}.",
                    cashRegister.Id);
            }

            EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

            // For delivery orders, when prepaying and closing on different terminals is disabled,
            // every cash register already used by a prepay of this order must be one of this
            // terminal's local registers. For example, one existing prepay made on another
            // terminal's register blocks this prepay.
            if (order is IDeliveryOrderEntity)
            {
                if (!Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    var anyPrepayUseCashRegisterFromAnotherTerminal =
                        order.GetPrepayDictionary().Any(pi => !localCashRegisters.Contains(pi.Key));

                    if (anyPrepayUseCashRegisterFromAnotherTerminal)
                    {
                        throw new ConstraintViolationException("Delivery order can not contain prepays" +
                                                               " on different cash registers due to settings.");
                    }
                }
            }

            // The permission check runs after all order and register checks, so state errors are
            // reported before permission errors.
            EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

            // Prices, then discounts (which need prices), then taxes (which need both) are
            // computed once here. They are passed to AddPrepays as predefined values, so the
            // prepay uses the same figures as the sum comparison below.
            var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            var orderDiscounts = Services.Discounts
                .ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, orderPrices)
                .ToList();
            var orderTaxes = Services.PriceList
                .CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, orderDiscounts);

            var resultOrderSum = Services.Orders.GetResultSum(order, orderPrices, orderDiscounts, orderTaxes);
            // The prepaid amount is taken before the item is changed. It counts preliminary items,
            // external items not processed internally and paid items, plus prepay items visible in
            // prepayments. For example, with an order total of 1000, a preliminary item of 400
            // being processed and a paid item of 600, the amount is 1000.
            var resultPrepaymentAmount = order.GetPaymentItems()
                .Where(p => p.IsPreliminary || p.IsExternalNonProcessedInternally() ||
                            p.Status == PaymentItemStatus.PAID)
                .Concat(order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments()))
                .Sum(p => p.Sum);

            // In the example above the amounts are equal, so a cash memo may be printed after the
            // prepay succeeds.
            var amountEqualsOrderSum = resultOrderSum == resultPrepaymentAmount;

            // TryUseCafeSession returns null while other cash operations block the register.
            // Disposing the returned object at the end of the block ends this use of the session.
            using (var cafeSessionOperation = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionOperation == null)
                {
                    throw new CafeSessionException("Cannot process payment item because some cash operations" +
                                                   " are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }

                Log.DebugFormat("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order #{4} ({5})..."
                    , // ReSharper disable once RedundantStringFormatCall
                    orderItem.Id, orderItem.Sum, orderItem.Type.Name, orderItem.Type.Id, order.Number, order.Id);

                // The item is first removed through the service while still flagged as preliminary
                // or external, and only then is the flag cleared, so the service sees the item in
                // its original state.
                if (orderItem.IsPreliminary)
                {
                    Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)orderBuilder, orderItem);
                    orderItem.IsPreliminary = false;
                }
                else if (orderItem.IsExternal)
                {
                    Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, orderItem);
                    orderItem.IsExternal = false;
                }

                // The item becomes a prepay only after it has left the preliminary or external
                // list.
                orderItem.SetIsPrepay(true);

                // The taxation system is stored on the item and also passed to AddPrepays, so both
                // use the value chosen for the builder's order type.
                orderItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(
                    orderBuilder.OrderType);

                var authData = Services.DataFactory.CreateAuthData(user);
                var cafeSession = Services.CafeSessions[cashRegister];
                // The indexer result is checked separately from the earlier IsCafeSessionOpen
                // call; a null session aborts with InvalidOperationException before any payment
                // work starts.
                if (cafeSession == null)
                {
                    throw new InvalidOperationException("Cafe session can't be null while payment operation");
                }
                try
                {
                    // CheckAndProcessPrepay runs first; AddPrepays then records the item as a
                    // prepay with the cheque and organization details converted from the API
                    // types, and with the precomputed prices, discounts and taxes.
                    Services.Orders.CheckAndProcessPrepay(orderBuilder, orderItem,
                        cafeSession,
                        authData.User, lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);

                    Services.Orders.AddPrepays(
                        orderBuilder,
                        cafeSession,
                        new[] { orderItem },
                        authData,
                        lockHolder.LockedObjects,
                        null,
                        ServiceBackgroundRunner.SilentAction,
                        chequeAdditionalInfo: chequeAdditionalInfo.ConvertFromApi(),
                        taxationSystem: orderItem.TaxationSystem,
                        organizationDetailsInfo: organizationDetailsInfo.ConvertFromApi(),
                        predefinedDiscounts: orderDiscounts,
                        predefinedPrices: orderPrices,
                        predefinedTaxes: orderTaxes,
                        caller: Api.Common.PluginCallerDeterminator.Instance,
                        silent: true);
                                                
                    // A cash memo is printed only when prepayments equal the order total and the
                    // payment type asks for at least one copy. The copy count is passed to the
                    // printer, and the printed event is raised right after.
                    if (amountEqualsOrderSum && orderItem.Type.CashMemoChequeCopiesCount > 0)
                    {
                        PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession,
                            orderItem.Type.CashMemoChequeCopiesCount);
                        Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, cafeSession.CashRegister,
                            cafeSession.Number, cafeSession.Id);
                    }
                }
                catch (Brarovo.Framework.Common.BrarovoException ex)
                {
                    // Back-office exceptions are logged and rethrown as EntityUsingException with
                    // the order id, so the Save below is skipped.
                    Log.Warn(ex);

                    throw new EntityUsingException(order.Id,
                        "Can't process prepay for order. " + ex.Message);
                }

                //В случае успешного завершения процессинга предоплаты, отметка о неудачной предоплате снимается
                orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;

                // Saving under the same lock writes the prepay flag, taxation system and cleared
                // failure marker together.
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                Log.DebugFormat("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) "
                                + "for order #{4} ({5}) completed.",
                    // ReSharper disable once RedundantStringFormatCall
                    orderItem.Id, orderItem.Sum, orderItem.Type.Name, orderItem.Type.Id, order.Number, order.Id);
            }
        }
    }

    /// <summary>
    /// Удаляет "пожертвование".
    /// </summary>
    /// <param name="user">Пользователь бэк-офиса или плагин</param>
    /// <param name="orderFront">Заказ front-office</param>
    /// <param name="apiPaymentItem">Платеж "пожертвование"</param>
    /// <exception cref="ConstraintViolationException">
    /// Невалидное состояние системы.
    /// </exception>
    private void DeleteDonation(IUser user, IBaseOrderEntity orderFront, IPaymentItem apiPaymentItem)
    {
        // Null arguments fail here, before any lock is taken.
        if (orderFront == null)
            throw new ArgumentNullException("orderFront");

        if (apiPaymentItem == null)
            throw new ArgumentNullException("apiPaymentItem");

        // As in ProcessPrepay, the order stays locked for the whole deletion and the locked
        // objects go to Services.Orders.DeleteDonation.
        using (var lockHolder = GetLockSilent(orderFront))
        {
            CheckLock(lockHolder);
            // Donations can be removed only while the order is new, has its bill printed, or waits
            // for preliminary payment; any other status is rejected with the list of allowed
            // statuses.
            var possibleOrderStatuses = new[]
            {
                OrderStatus.NEW, OrderStatus.BILL_PRINTED, OrderStatus.WAIT_FOR_PRELIMINARY_PAYMENT
            };

            if (orderFront.Status.NotIn(possibleOrderStatuses))
            {
                throw new ConstraintViolationException(
                    "Cannot delete donation from order with “{0}” status. Available order statuses: {1}.",
                    orderFront.Status.ToApiOrderStatus(), possibleOrderStatuses.Join(", ", os => os.ToString()));
            }

            // The item is searched among the order's donations, not its payment items; a missing
            // id gives ArgumentException and a duplicate id makes SingleOrDefault throw.
            var orderItem = orderFront.Donations.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
            if (orderItem == null)
            {
                throw new ArgumentException(String.Format("Order №{0} ({1}) doesn't contain donation ({2}).",
                    orderFront.Number, orderFront.Id, apiPaymentItem.Id));
            }

            // Only a paid donation can be unprocessed.
            if (orderItem.Status != PaymentItemStatus.PAID)
            {
                throw new ConstraintViolationException(
                    "Cannot unprocess donation in status “{0}”.",
                    orderItem.Status);
            }

            // An external donation is refused only when it is neither processed externally nor
            // payable silently; non-external donations skip this check.
            if (orderItem.IsExternal && !orderItem.IsProcessedExternally && !orderItem.CanPaySilently(orderFront))
            {
                throw new ConstraintViolationException("Cannot unprocess external donation payment item" +
                                                       " that is not processed externally and" +
                                                       " doesn't support silent processing.");
            }

            // Unlike ProcessPrepay, the default cash register is always used here, with no
            // order-type override.
            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            if (cashRegister == null)
                throw new ConstraintViolationException("Default cash register is not configured.");

            if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
            {
                throw new ConstraintViolationException("Cafe session is closed on cash register {0}.",
                    cashRegister.Id);
            }

            var orderFrontBuilder = orderFront.CreateBuilder();
            // A null operation means other cash operations block the register, and the deletion is
            // refused.
            using (var cafeSessionOperation = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                if (cafeSessionOperation == null)
                {
                    throw new CafeSessionException("Cannot unprocess donation payment item because some" +
                                                   " cash operations are blocking the cash register “{0}”.",
                        cashRegister.FriendlyName);
                }

                var cafeSession = Services.CafeSessions[cashRegister];

                Log.DebugFormat(String.Format(
                    "Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] started.",
                    orderItem, orderItem.Sum, orderFront.Number, orderFront.Id));
                try
                {
                    // The deletion runs through the service with the builder, the cafe session of
                    // the default register and the user; back-office failures are logged and
                    // rethrown as EntityUsingException.
                    Services.Orders.DeleteDonation(orderFrontBuilder, cafeSession, orderItem, user, lockHolder.LockedObjects,
                        ServiceBackgroundRunner.SilentAction);
                }
                catch (BrarovoException ex)
                {
                    Log.Warn(ex);

                    throw new EntityUsingException(orderFront.Id, "Can't unprocess external donation for order. "
                                                                  + ex.Message);
                }

                Log.DebugFormat(String.Format(
                    "Donation payment item {0} (sum = {1}) deletion from order №{2} [{3}] completed.",
                    orderItem, orderItem.Sum, orderFront.Number, orderFront.Id));
            }
        }
    }

    /// <summary>
    /// Открывает кафе-сессию.
    /// </summary>
    /// <exception cref="ConstraintViolationException">
    /// Нарушено одно из ограничений целостности, описанное в сообщении.
    /// </exception>
    /// <exception cref="CafeSessionException">Ошибка в работе кафе-сессии.</exception>
    private static void OpenCafeSession(IUser user)
    {
        // Permission is checked before any configuration or device state is read.
        EditSessionWriter.CheckPermission(user, "open cafe session", Permission.CAN_OPEN_CAFE_SESSION);
        if (Services.Config.Group.Current.AllowFiscalGroupOverride.MultiCashRegisterConfiguration)
        {
            throw new ConstraintViolationException(
                "Cafe session opening is not supported for multi cash register configuration.");
        }
        // Users that exist only for plugins do not need a personal session; every other user must
        // have one open.
        if (!user.OnlyForPlugins && !Services.Users.HasPersonalSession(user))
        {
            throw new ConstraintViolationException(
                "Cafe session opening needs open personal session for {0}.", user.Name);
        }
        ICashRegister cashRegister = Services.LocalDevices.DefaultCashRegister;

        if (cashRegister == null)
            throw new ConstraintViolationException("Default cash register is not configured.");

        // A register that already has an open cafe session is rejected instead of being opened
        // again.
        if (Services.CafeSessions.IsCafeSessionOpen(cashRegister))
        {
            throw new ConstraintViolationException("Cafe session is already open on cash register “{0}”.",
                cashRegister.FriendlyName);
        }

        // The X-report permission is demanded only when the cafe session settings require
        // confirming the X-report.
        if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
        {
            EditSessionWriter.CheckPermission(user, "confirm X-Report", Permission.CAN_RECALCULATE_AND_X_REPORT);
        }

        Log.Debug(@"Trying to open cafe session.");
        // TryManageCafeSession returns null while other cash operations block the register;
        // opening proceeds only inside the returned operation.
        using (var cafeSessionOperation = Services.CafeSessions.TryManageCafeSession(cashRegister))
        {
            if (cafeSessionOperation == null)
            {
                throw new CafeSessionException(
                    "Cannot starting cafe session opening because some cash operations are blocking the cash register “{0}”.",
                    cashRegister.FriendlyName);
            }

            cashRegister.TryInitStartBookCash();

            // The device-level session is opened only when the license does not report module
            // 21052601; a failed result is logged and aborts the opening.
            if (!Services.License.IsModulePresent(21052601))
            {
                var result = Services.LocalDevices.OpenSession(cashRegister, user);
                if (!result.Success)
                {
                    Log.ErrorFormat(@"Failed to open session: {0}", result.Message);
                    throw new CafeSessionException(@"Failed to open session: {0}", result.Message);
                }
            }

            // The X-report is built and printed before the session is recorded as open, so a print
            // failure leaves the cafe session closed.
            var xReportMarkup = Services.Reports.GetAndExecuteXReport(false, cashRegister).GetMarkup();
            var printResult = Services.LocalDevices.PrintXReport(cashRegister, xReportMarkup, user);
            if (!printResult.Success)
            {
                Log.ErrorFormat(@"Failed to print X-Report: {0}", printResult.Message);
                throw new CafeSessionException(@"Failed to print X-Report: {0}", printResult.Message);
            }

            // The printed event and the opening notification come before OpenCafeSession, which is
            // the last step. It receives the same user for both user arguments and an empty
            // locked-objects token, because no order lock is held here.
            Services.FrontEvents.FireXReportPrinted();

            Services.ApiExtensions.Notifications.OnCafeSessionOpening(cashRegister);
            Services.CafeSessions.OpenCafeSession(cashRegister, user, user, LockedObjectsTokenExtensions.Empty);
        }
    }
}
}
