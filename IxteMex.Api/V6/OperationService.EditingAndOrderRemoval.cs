extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Search;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using EntityUsingException = IxteMexApiV6::IxteMex.Api.Exceptions.EntityUsingException;
    using ConstraintViolationException = IxteMexApiV6::IxteMex.Api.Exceptions.ConstraintViolationException;
    using CannotUseInactiveEntityException = IxteMexApiV6::IxteMex.Api.Exceptions.CannotUseInactiveEntityException;
    using UnexpectedInternalException = IxteMexApiV6::IxteMex.Api.Exceptions.UnexpectedInternalException;
    #pragma warning disable 612, 618
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region Private methods

        #region Editing related

        /// <summary>
        /// Submit the whole edit session.
        /// </summary>
        /// <param name="user">The user who has originated the edit session.</param>
        /// <param name="editSession">The edit session to submit.</param>
        /// <returns>The submitted entities collection.</returns>
        internal IxteMexApiV6::IxteMex.Api.Editors.ISubmittedEntities SubmitChanges(IUser user, IxteMexApiV6::IxteMex.Api.Editors.IEditSession editSession)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (editSession == null)
                throw new ArgumentNullException("editSession");

            var session = (Editors.EditSession) editSession;

            Log.DebugFormat("Submitting edit session #{0} for plugin “{1}” with {2} actions: {3}", session.Number, plugin.Name, session.Actions.Count, session.Actions.Select(a => a.GetType().Name).Join(", "));

            using (var writer = new Editors.EditSessionWriter(user, session, plugin.AllowedOperations, lockedObjectsToken))
            {
                try
                {
                    // Order matters: cheap checks run before locking, the checks that need locked
                    // data run after it, then the write, the checks on the written state and the
                    // derived changes. Any failure before Submit leaves nothing committed, and the
                    // using block disposes the writer.
                    writer.PreCheckEditSession();
                    writer.LockEntities();
                    writer.CheckEditSession();
                    writer.WriteChanges();
                    writer.PostCheckEditSession();
                    writer.ApplyAutoChanges();
                }
                catch (DataException ex)
                {
                    // Don't log exceptions here with level other than debug: they are thrown back to client and are handled by client, we shouldn't care about it
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {ex}");
                    // Database errors are replaced by a generic exception so no storage detail
                    // reaches the plugin; the full exception is only written to the debug log.
                    throw new UnexpectedInternalException("An unexpected database exception occured.");
                }
                catch (Exception ex)
                {
                    // Don't log exceptions here with level other than debug: they are thrown back to client and are handled by client, we shouldn't care about it
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {ex}");
                    throw;
                }

                // Submit runs only after every check and write has passed; user events are
                // generated and saved after it, so they never describe a rejected session.
                var submittedEntities = writer.Submit();
                Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", session.Number, plugin.Name);

                writer.GenerateUserEvents();
                writer.SaveUserEvents();

                // With no continuous locks in this service, the locks taken by the writer are left
                // to it and released when it is disposed.
                if (continuousLocks != null)
                {
                    var newLocks = writer.ExtractLocks();
                    continuousLocks.AddRange(newLocks);
                    // Newest locks go in front of the earlier token sequence, so later submits
                    // lock against everything this service still holds. The previous token is
                    // kept, not replaced, so locks from earlier sessions stay covered.
                    lockedObjectsToken = newLocks.Select(lockHolder => lockHolder.LockedObjects).ContinueWith(lockedObjectsToken).Concat();
                }

                return submittedEntities;
            }
        }
        #endregion Editing related

        
        #region InverseRemoting

        /// <summary>
        /// Callers keep the returned read lock for the whole call, so disposal (which takes the
        /// write lock) waits for them. If the service is already disposed, the lock is released
        /// before throwing so it is not leaked.
        /// </summary>
        private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            var readLock = disposingLock.GetReadLock();
            if (!disposed)
            {
                return readLock;
            }
            readLock.Dispose();
            throw new ObjectDisposedException($@"{GetType().Name} ({extensionPoint})");
        }

        #endregion InverseRemoting

        #region V3 enums/entities into V4 conversions

        private IReadOnlyCollection<ICustomerEntity> SearchCustomers(string query, IxteMexApiV6::IxteMex.Api.Data.Search.SearchType searchType, IxteMexApiV6::IxteMex.Api.Data.Search.ClientFields fields)
        {
            Editors.EditSessionWriter.CheckSearchQuery(query);
            // Only the five low bits are valid flags: any value with another bit set, e.g. 32,
            // becomes different from 31 when OR-ed and is rejected. Zero passes.
            if (((int) fields | 31) != 31)
            {
                throw new ArgumentOutOfRangeException(nameof(fields), $@"""{(int) fields}"" is not valid value of enum ClientFields");
            }
            return Services.Search.SearchCustomers(query, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults, SearchCustomersType.All);
        }

        private IReadOnlyCollection<IStreetEntity> SearchStreets(string query, IxteMexApiV6::IxteMex.Api.Data.Search.SearchType searchType, IxteMexApiV6::IxteMex.Api.Data.Search.StreetFields fields, IReadOnlyCollection<ICity> cities)
        {
            Editors.EditSessionWriter.CheckSearchQuery(query);
            // Only the two low bits are valid flags, so values 0 to 3 pass and 4 or more are
            // rejected.
            if (((int) fields | 3) != 3)
            {
                throw new ArgumentOutOfRangeException(nameof(fields), $@"""{(int) fields}"" is not valid value of enum StreetFields");
            }
            // Null means all cities; an empty list is rejected rather than read as "no cities",
            // which would always return nothing.
            if (cities != null && cities.IsEmpty())
            {
                throw new ArgumentException(@"Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", nameof(cities));
            }
            return Services.Search.SearchStreets(query, cities, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
        }

        #endregion V3 enums/entities into V4 conversions

        #region Order action helpers

        private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
        {
            // An item blocks removal only when it was printed and its deletion method is a real
            // write-off; unprinted items or ones with no cancel reason do not.
            if (order.Items.Any(i => i.PrintTime != null && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NonWriteoff))
            {
                throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
            }
        }

        private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order)
        {
            // Delivery orders must go through the cancellation path so a cancel cause is recorded.
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, $"Delivery orders cannot be removed. Use “{nameof(CancelNewDeliveryAndHideItemsFromOlap)}” method to remove them.");
            }
            using (var orderLock = GetLockSilent(order))
            {
                // The lock is checked before any validation so the checks read a state no one else
                // can change.
                CheckLock(orderLock);
                CheckOrderCanBeDeleted(order, user, checkSession: false);
                CheckOrderCanBePermanentRemove(order);
                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, orderLock.LockedObjects, user, PluginCallerDeterminator.Instance);
                }
                catch (DeleteOperationException e)
                {
                    throw new EntityUsingException(order.Id, $"Can't delete order. {e.Message}");
                }
            }
        }
        
        private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
        {
            // A deleted cancel cause cannot be attached to a new cancellation.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }
            using (var orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);
                CheckDeliveryCanBeCanceled(order, user);
                CheckOrderCanBeDeleted(order, user, checkSession: false);
                CheckOrderCanBePermanentRemove(order);
                var cancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, orderLock.LockedObjects, user, PluginCallerDeterminator.Instance, cancellationParams);
                }
                catch (DeleteOperationException e)
                {
                    throw new EntityUsingException(order.Id, $"Can't delete order. {e.Message}");
                }
            }
        }
        
        // a repeat: the built copy stands in OperationService.PrepayAndDonations.cs
#if REPEAT_OF_OperationService_14
        private void ProcessPrepay(IUser user, IBaseOrderEntity order, IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem, IxteMexApiV6::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (apiPaymentItem == null)
            {
                throw new ArgumentNullException(nameof(apiPaymentItem));
            }
            using (var orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);
                var builder = order.CreateBuilder();
                // SingleOrDefault throws if two payment items match the API item; no match gives
                // null and is reported as an argument error.
                var paymentItem = builder.GetPaymentItems().SingleOrDefault(pi => pi.GetApiPaymentItem().Equals(apiPaymentItem));
                if (paymentItem == null)
                {
                    throw new ArgumentException($"Order №{order.Number} ({((IWithId<Guid>) order).Id}) doesn't contain payment item ({apiPaymentItem.Id}).");
                }
                if (paymentItem.Status != PaymentItemStatus.New)
                {
                    throw new ConstraintViolationException($"Cannot process payment item in status {paymentItem.Status}.");
                }
                if (paymentItem.Prepay)
                {
                    throw new ConstraintViolationException("Cannot process prepay.");
                }
                if (!paymentItem.Type.IsPrepayAllowed())
                {
                    throw new ConstraintViolationException($"Cannot process payment item of type “{paymentItem.Type.Name}”.");
                }
                Editors.EditSessionWriter.CheckOrderStatusIsOpen(builder.Status);
                Editors.EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
                
                // Exactly one of preliminary or external must hold: preliminary needs a delivery
                // order and silent payment, external needs external processing or silent payment,
                // and neither is rejected.
                if (paymentItem.IsPreliminary)
                {
                    if (!(builder is IDeliveryOrderBuilder))
                    {
                        throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
                    }
                    if (paymentItem.IsExternal)
                    {
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
                    }
                    if (!paymentItem.CanPaySilently(builder))
                    {
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                    }
                }
                else if (paymentItem.IsExternal)
                {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(builder))
                    {
                        throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                    }
                }
                else
                {
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");
                }

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                // With order-type override enabled, the order type's register replaces the default
                // one even if that lookup yields null; the null check below then applies to either
                // source.
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null)
                {
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }
                if (cashRegister == null)
                {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }
                Editors.EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, apiChequeAdditionalInfo);
                if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    // Rejects the order if any existing prepay belongs to a register that is not
                    // local to this terminal.
                    if (order.GetPrepayDictionary().Any(cashRegisterListKvp => localCashRegisters.All(localCashRegister => localCashRegister.Id != cashRegisterListKvp.Key.Id)))
                    {
                        throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
                    }
                }
                Editors.EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                var priceSnapshot = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(builder);
                var orderSum = Services.Orders.GetResultSum(order, null, priceSnapshot);
                // Paid so far counts preliminary and external items plus prepays already past the
                // open state; the item being processed is included through its preliminary or
                // external flag.
                var paymentsSum = order.GetPaymentItems().Where(pi => pi.IsPreliminary || pi.IsExternal)
                    .Concat(order.GetPrepayItems().Where(pi => pi.Status != PaymentItemStatus.OPEN))
                    .Sum(pi => pi.Sum);
                const bool notByPrint = false;
                // notByPrint is always false here, so an incomplete sum is never allowed on this
                // path.
                var allowIncompleteSum = paymentItem.IsPreliminary && notByPrint;
                // Computed before the item is converted, so the cash memo prints only when the
                // recorded payments already cover the whole order, e.g. order 500 with payments
                // 500.
                var paymentItemsTotalSum = (orderSum == paymentsSum);
                // The session is held for the whole conversion so no other cash operation can use
                // the register meanwhile; null means it is busy.
                using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (session == null)
                    {
                        throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                    }
                    Log.DebugFormat("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order #{4} ({5})...", paymentItem.Id, paymentItem.Sum, paymentItem.Type.Name, paymentItem.Type.Id, order.Number, ((IWithId<Guid>) order).Id);
                    // The item is removed from its preliminary or external list and its flag
                    // cleared before it becomes a prepay, so it is never in two lists at once.
                    if (paymentItem.IsPreliminary)
                    {
                        Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder) builder, paymentItem);
                        paymentItem.IsPreliminary = false;
                    }
                    else if (paymentItem.IsExternal)
                    {
                        Services.Orders.RemoveExternalPaymentItemForce(builder, paymentItem);
                        paymentItem.IsExternal = false;
                    }
                    paymentItem.SetIsPrepay(true);
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(builder.OrderType);
                    var authData = Services.DataFactory.CreateAuthData(user);
                    var cafeSession = Services.CafeSessions[cashRegister];
                    if (cafeSession == null)
                    {
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");
                    }
                    try
                    {
                        Services.Orders.CheckAndProcessPrepay(builder, paymentItem, cafeSession, authData.User, orderLock.LockedObjects, ServiceBackgroundRunner.SilentAction);
                        List<IAppliedDiscountItem> discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(builder, priceSnapshot).ToList();
                        ChequeAdditionalInfo info = apiChequeAdditionalInfo == null ? null : Editors.EditSessionWriter.ConvertChequeAdditionalInfo(apiChequeAdditionalInfo);
                        Services.Orders.AddPrepays(builder, cafeSession, new[] { paymentItem }, authData, orderLock.LockedObjects, cashDrawer: null, printReceiptCommand: ServiceBackgroundRunner.SilentAction, chequeAdditionalInfo: info, taxationSystem: paymentItem.TaxationSystem, allowIncompleteSum: allowIncompleteSum, discounts: discounts, priceInfos: priceSnapshot, pluginCallerDeterminator: PluginCallerDeterminator.Instance);
                        // The cash memo is printed only when the payments cover the full order and
                        // the payment type asks for at least one copy.
                        if (paymentItemsTotalSum && paymentItem.Type.CashMemoChequeCopiesCount > 0)
                        {
                            PrintManager.PrintCashMemo(builder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
                            ServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(builder, user, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
                        }
                    }
                    catch (BrarovoException e)
                    {
                        Log.Warn(e);
                        // Platform exceptions are logged with warning level and reported to the
                        // plugin as an entity-use error on this order.
                        throw new EntityUsingException(((IWithId<Guid>) order).Id, $"Can't process prepay for order. {e.Message}");
                    }
                    // A successful prepay clears the failed-prepay register marker before the
                    // order is saved under the same lock.
                    builder.CashRegisterIdPrepayFailed = Guid.Empty;
                    builder.ToBaseOrder().Save(orderLock.LockedObjects);
                    Log.DebugFormat("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order #{4} ({5}) completed.", paymentItem.Id, paymentItem.Sum, paymentItem.Type.Name, paymentItem.Type.Id, order.Number, ((IWithId<Guid>) order).Id);
                }
            }
        }
#endif

        #endregion Order action helpers

        #endregion Private methods
    }
    #pragma warning restore 612, 618
}
