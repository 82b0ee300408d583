extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Search;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Search;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V7.Editors;
using IxteMex.Api.V7.Extensions;

using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using CanBeNullAttribute = JetBrains.Annotations.CanBeNullAttribute;
using IPaymentItem = IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentItem;
using ChequeAdditionalInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal Members

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ExternalOperationsAndEditing.cs
        internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (editSession == null)
                throw new ArgumentNullException("editSession");

            var session = (EditSession)editSession;
            Log.Debug(
                $"Submitting edit session #{session.Number} for plugin “{plugin.Name}” with {session.Actions.Count} actions: {session.Actions.Select(a => a.Description).Join(", ")}");
            Log.Trace("Edit session with actions:" + Environment.NewLine +
                      session.Actions.Select(a => a.ToString()).Join(Environment.NewLine));
            using (var writer = new EditSessionWriter(user, session, plugin.AllowedOperations))
            {
                IDictionary<int, object> userEvents;
                try
                {
                    writer.PreCheckEditSession();
                    // Locking comes between the pre-check and the full check so the full check
                    // runs against entities no other session can change meanwhile.
                    writer.LockEntities(lockedObjectsToken);
                    writer.CheckEditSession();
                    userEvents = writer.WriteChanges();
                    writer.PostCheckEditSession();
                    writer.ApplyAutoChanges();
                }
                catch (DataException e)
                {
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {e}");
                    // Database errors are reduced to a generic internal exception so details do
                    // not reach the plugin; the full exception is only logged.
                    throw new UnexpectedInternalException("An unexpected database exception occured.");
                }
                catch (Exception e)
                {
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {e}");
                    throw;
                }
                // Submit runs only after every check and write succeeded; any exception above
                // leaves the writer to be disposed without submitting.
                var submittedEntities = writer.Submit();
                Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", session.Number, plugin.Name);

                // User events are generated and saved only after a successful submit, so a
                // cancelled session never produces them.
                writer.GenerateUserEvents(userEvents);
                writer.SaveUserEvents();

                // continuousLocks is non-null only in a continuous-lock scope; the writer's locks
                // are moved there instead of being released when the writer is disposed.
                if (continuousLocks != null)
                {
                    var locks = writer.ExtractLocks();
                    continuousLocks.AddRange(locks);
                    // The token becomes the new locks' objects followed by whatever was held
                    // before, so later sessions in the same continuous-lock scope pass all
                    // accumulated locks to LockEntities.
                    lockedObjectsToken = locks
                        .Select(lockHolder => lockHolder.LockedObjects)
                        .ContinueWith(lockedObjectsToken)
                        .Concat();
                }
                return submittedEntities;
            }
        }
#endif

        #endregion

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ExternalOperationsAndEditing.cs
        /// <summary>
        /// A read lock is held while the caller works, so disposal, which needs the write lock,
        /// waits for it. When already disposed, the lock is released before throwing so it does not
        /// leak.
        /// </summary>
        private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            var lockToken = disposingLock.GetReadLock();
            if (!Disposed) return lockToken;
            lockToken.Dispose();
            throw new ObjectDisposedException($"{GetType().Name} ({extensionPoint})");
        }
        
        private IReadOnlyCollection<ICustomerEntity> SearchCustomers(IUser user, string query, SearchType searchType, ClientFields fields)
        {
            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
            EditSessionWriter.CheckSearchQuery(query);

            // ClientFields is a flag set whose known bits all fit in 31 (five low bits); OR-ing
            // with 31 changes the value only when some other bit is set, so any unknown flag is
            // rejected here.
            if (((int) fields | 31) != 31)
                throw new ArgumentOutOfRangeException("fields", $"\"{(int) fields}\" is not valid value of enum ClientFields");

            return Services.Search.SearchCustomers(
                query, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults, SearchCustomersType.API);
        }

        private IReadOnlyCollection<IStreetEntity> SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyCollection<ICity> cities)
        {
            EditSessionWriter.CheckSearchQuery(query);

            // Same check for StreetFields, where only the two low bits (mask 3) are defined; for
            // example, a value of 4 gives 7 != 3 and is rejected.
            if (((int) fields | 3) != 3)
                throw new ArgumentOutOfRangeException("fields", $"\"{(int) fields}\" is not valid value of enum StreetFields");

            if (cities != null && cities.IsEmpty())
                throw new ArgumentException($"Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", "cities");

            return Services.Search.SearchStreets(query, cities, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
        }
#endif

        /// <summary>
        /// Orders whose items were printed and then deleted with a write-off cannot be removed
        /// permanently, since removal would drop the write-off from reports.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ExternalOperationsAndEditing.cs
        private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
        {
            if (order.Items.Any(i => i.PrintTime.HasValue && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NotDeleted))
                throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
        }

        private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order)
        {
            // Deliveries go through CancelNewDeliveryAndHideItemsFromOlap, which carries a cancel
            // cause.
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be removed. Use “{0}” method to remove them.", nameof(CancelNewDeliveryAndHideItemsFromOlap));
            }
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                CheckOrderCanBeDeleted(order, user, false);
                CheckOrderCanBePermanentRemove(order);
                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects, user, PluginCallerDeterminator.Instance);
                }
                catch (DeleteOperationException e)
                {
                    throw new EntityUsingException(order.Id, "Can't delete order. " + e.Message);
                }
            }
        }

        private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
        {
            // A deleted cancel cause cannot be attached to a new cancellation.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, nameof(DeliveryCancelCause));
            }
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                CheckDeliveryCanBeCanceled(order, user);
                CheckOrderCanBeDeleted(order, user, false);
                CheckOrderCanBePermanentRemove(order);
                // The comment argument is null and the cancellation time is the local server time.
                var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects, user,
                        PluginCallerDeterminator.Instance, deliveryCancellationParams);
                }
                catch (DeleteOperationException e)
                {
                    throw new EntityUsingException(order.Id, "Can't delete order. " + e.Message);
                }
            }
        }
#endif

        private void ProcessPrepay([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] IPaymentItem apiPaymentItem, [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo, [CanBeNull] OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (apiPaymentItem == null)
                throw new ArgumentNullException(nameof(apiPaymentItem));

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                var orderBuilder = order.CreateBuilder();
                var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (paymentItem == null)
                    throw new ArgumentException(
                        $"Order №{order.Number} ({order.Id}) doesn't contain payment item ({apiPaymentItem.Id}).");
                if (paymentItem.Status != PaymentItemStatus.New)
                    throw new ConstraintViolationException($"Cannot process payment item in status {paymentItem.Status}.");
                if (paymentItem.Prepay)
                    throw new ConstraintViolationException("Cannot process prepay.");
                if (!paymentItem.Type.IsPrepayAllowed())
                    throw new ConstraintViolationException($"Cannot process payment item of type “{paymentItem.Type.Name}”.");

                EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
                // An item fiscalized elsewhere must also be external and processed externally, or
                // it would be fiscalized twice.
                if (paymentItem.IsFiscalizedExternally)
                {
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally)
                        throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
                }
                // Only preliminary or external items can become prepays. Preliminary ones are
                // allowed only on deliveries and must support silent payment; external ones need
                // either external processing or silent payment.
                if (paymentItem.IsPreliminary)
                {
                    if (!(orderBuilder is IDeliveryOrderBuilder))
                        throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
                    if (paymentItem.IsExternal)
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
                    if (!paymentItem.CanPaySilently(orderBuilder))
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                }
                else if (paymentItem.IsExternal)
                {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderBuilder))
                        throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                }
                else
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");

                var localCashRegister = Services.LocalDevices.DefaultCashRegister;
                // With fiscal-group override by order type, the register configured for that type
                // replaces the default one, and it may be null.
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE
                    && order.OrderType != null)
                {
                    localCashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }

                if (localCashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");
                if (!Services.CafeSessions.IsCafeSessionOpen(localCashRegister))
                    throw new ConstraintViolationException(
                        $"Cafe session is closed on cash register {localCashRegister.Id}.");

                EditSessionWriter.CheckChequeAdditionalInfo(localCashRegister, chequeAdditionalInfo);

                // When the setting forbids mixing terminals, every existing prepay must belong to
                // a register of this terminal.
                if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    if (order.GetPrepayDictionary().Any(c => !localCashRegisters.Contains(c.Key)))
                        throw new ConstraintViolationException(
                            "Delivery order can not contain prepays on different cash registers due to settings.");
                }

                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var orderSum = Services.Orders.GetResultSum(order, prices);

                var currentChequePaymentsSum = order.GetPaymentItems().Where(i => i.Id != paymentItem.Id)
                    .Concat(order.GetPrepayItems().Where(i => i.Id != paymentItem.Id))
                    .Sum(i => i.Sum);

                // currentChequePaymentsSum leaves this item out of both payment and prepay items,
                // and this item's sum is added back, so equality means this prepay completes the
                // order. For example, with an order sum of 100, other payments of 60 and this item
                // at 40, the sums are 100 and 100, so the flag is true.
                var isOrderPaidAfterThisPrepay = orderSum == currentChequePaymentsSum + paymentItem.Sum;

                // A null token means another cash operation holds the register, so processing
                // stops before any change to the order.
                using (var cafeSessionToken = Services.CafeSessions.TryUseCafeSession(localCashRegister))
                {
                    if (cafeSessionToken == null)
                        throw new CafeSessionException(
                            "Cannot process payment item because some cash operations are blocking the cash register “{0}”.",
                            localCashRegister.FriendlyName);

                    Log.DebugFormat(
                        "Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order #{4} ({5})...",
                        paymentItem.Id,
                        paymentItem.Sum,
                        paymentItem.Type.Name,
                        paymentItem.Type.Id,
                        order.Number,
                        order.Id);

                    // The item is first taken out of its preliminary or external list and its flag
                    // cleared, then marked as prepay, so it is not counted twice.
                    if (paymentItem.IsPreliminary)
                    {
                        Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)orderBuilder, paymentItem);
                        paymentItem.IsPreliminary = false;
                    }
                    else if (paymentItem.IsExternal)
                    {
                        Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
                        paymentItem.IsExternal = false;
                    }

                    paymentItem.SetIsPrepay(true);
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);

                    var authData = Services.DataFactory.CreateAuthData(user);
                    var cafeSession = Services.CafeSessions[localCashRegister];
                    if (cafeSession == null)
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");

                    try
                    {
                        // Silent background actions are passed so no UI is shown for a plugin
                        // call.
                        Services.Orders.CheckAndProcessPrepay(orderBuilder, paymentItem, cafeSession, authData.User,
                            lockHolder.LockedObjects, ServiceBackgroundRunner.SilentAction);

                        // Discounts, including zero ones, are fixed from the same price infos used
                        // for the sum above, so the cheque matches the computed total.
                        var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, prices).ToList();

                        Services.Orders.AddPrepays(
                            orderBuilder,
                            cafeSession,
                            new[] {paymentItem},
                            authData,
                            lockHolder.LockedObjects,
                            null,
                            ServiceBackgroundRunner.SilentAction,
                            chequeAdditionalInfo.ConvertFromApi(),
                            paymentItem.TaxationSystem,
                            organizationDetailsInfo.ConvertFromApi(),
                            null,
                            false,
                            discounts,
                            prices,
                            Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, prices, discounts),
                            PluginCallerDeterminator.Instance,
                            true);

                        // The cash memo is printed only when this prepay completes payment and the
                        // payment type asks for copies.
                        if (isOrderPaidAfterThisPrepay && paymentItem.Type.CashMemoChequeCopiesCount > 0)
                        {
                            PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
                        }
                    }
                    catch (BrarovoException e)
                    {
                        Log.Warn(e);
                        // Business errors during processing are logged and wrapped with the order
                        // id, and the order is not saved.
                        throw new EntityUsingException(order.Id, "Can't process prepay for order. " + e.Message);
                    }

                    // A successful prepay clears any earlier prepay-failure register marker before
                    // the order is saved.
                    orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;

                    // The order is saved under the same lock it was checked with.
                    orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);

                    Log.DebugFormat(
                        "Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order #{4} ({5}) completed.",
                        paymentItem.Id,
                        paymentItem.Sum,
                        paymentItem.Type.Name,
                        paymentItem.Type.Id,
                        order.Number,
                        order.Id);
                }
            }
        }
        
    }
}
