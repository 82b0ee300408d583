/*
 * Serves plugin calls for one extension point: projecting an order's selective discount settings,
 * finding customers by phone or card, registering and calling external operations through a shared
 * registry, creating and submitting edit sessions, searching customers and streets, and deleting
 * orders or cancelling deliveries. Submitting drives an EditSessionWriter through a fixed sequence
 * of stages, and only a fully successful sequence is submitted and produces user events. The
 * instance state shared across calls is the plugin identity, the edit session counter, the
 * locked-objects token passed to each submission, the optional list of continuous locks, and the
 * lock that guards disposal.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Dictionaries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Search;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Data.Orders;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using SearchType = IxteMexApiV10::IxteMex.Api.Data.Search.SearchType;
using UnexpectedInternalException = IxteMexApiV10::IxteMex.Api.Exceptions.UnexpectedInternalException;

#pragma warning disable 618

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    using IEditSession = IxteMexApiV10::IxteMex.Api.Editors.IEditSession;
    using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;

    /// <summary>
    /// Front API OperationService implementation exclusive for plugin usage.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region private statics

        /// <summary>
        /// Finds the order's discount item with the same type id as the API item; SingleOrDefault
        /// throws if several match, and no match throws ArgumentException. Returns null when the
        /// item is not a simple discount item or has no applicable entry ids. Otherwise it builds
        /// settings from the product items, modifiers and compound components whose ids are keys of
        /// ApplicableEntryIds.
        /// </summary>
        private static IxteMexApiV10::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings? GetSelectiveDiscountItemSettings(IBaseOrderEntity order, IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountItem apiDiscountItem)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (apiDiscountItem == null) throw new ArgumentNullException(nameof(apiDiscountItem));

            var apiDiscountType = apiDiscountItem.DiscountType;

            var discountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);

            if (discountItem == null)
                throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain discount item of type “{apiDiscountType.Name}” ({apiDiscountType.Id})");

            // ReSharper disable once IsExpressionAlwaysFalse
            if (discountItem is not ISimpleDiscountItem simpleDiscountItem) return null;

            // ReSharper disable once ConstantNullCoalescingCondition
            if (simpleDiscountItem.ApplicableEntryIds == null) return null;

            // One projector and its per-order price, discount and tax lookups feed all three
            // queries below.
            var projector = new Projector();

            // The inner join keeps only top-level product items whose Id is a key in
            // ApplicableEntryIds, in order.Items order. Like the two queries below, it is
            // deferred, so projection runs only when the settings enumerate it.
            var orderProductItems = order.Items.OfType<IProductOrderItem>()
                                  .Join(simpleDiscountItem.ApplicableEntryIds.Keys,
                                        item => item.Id,
                                        itemId => itemId,
                                        (item, _) => projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]));

            // Modifiers are gathered from every item and its included children and projected with
            // the size of the owning top-level item. They are filtered after projection by the
            // projected Id, so non-applicable modifiers are projected too.
            var orderModifierItems = order.Items.SelectMany(item => item.WithIncludedChildren().OfType<IChoiceBindingEntry>()
                                                                                       .Select(modifier => projector.CreateFrom(modifier, item.TryGetOrderItemSize(), order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
                                        .Where(modifier => simpleDiscountItem.ApplicableEntryIds.ContainsKey(modifier.Id));

            // Compound components follow the same pattern as the modifiers: collected from all
            // items, sized by their owning item, projected, then filtered by id.
            var orderCompoundItemComponents = order.Items.SelectMany(item => item.WithIncludedChildren().OfType<ICompoundItemComponent>()
                                                                                                         .Select(component => projector.CreateFrom(component,
                                                                                                                                                    item.TryGetOrderItemSize(),
                                                                                                                                                    order,
                                                                                                                                                    projector.OrdersPrices[order],
                                                                                                                                                    projector.OrdersDiscounts[order],
                                                                                                                                                    projector.OrdersTaxes[order])))
                                                                                                         .Where(component => simpleDiscountItem.ApplicableEntryIds.ContainsKey(component.Id));

            return new SelectiveDiscountItemSettings(orderProductItems, orderModifierItems, orderCompoundItemComponents);
        }

        /// <summary>
        /// A null phone throws. The permission check comes before the blank check, so a user
        /// without guest access fails even for a blank phone. A blank or whitespace phone returns
        /// null. When normalization for the current culture gives null, the raw phone is searched
        /// as typed.
        /// </summary>
        private static ICustomerEntity? TryGetClientByPhone(IUser user, string phone)
        {
            if (phone == null) throw new ArgumentNullException(nameof(phone));

            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);

            if (phone.Trim() == string.Empty) return null;

            var query = Brarovo.Framework.Common.Phone.PhoneUtils.TryNormalize(phone, Brarovo.Framework.Localization.Localizer.Culture.Name) ?? phone;

            // The search is limited to one result, so SingleOrDefault yields that customer or
            // null.
            return Services.Search.SearchCustomersByPhone(query, 1).SingleOrDefault();
        }

        /// <summary>
        /// Unlike the phone lookup, this has no blank check and no result limit of one, so a card
        /// matching several customers makes SingleOrDefault throw.
        /// </summary>
        private static ICustomerEntity? TryGetClientByCardNumber(IUser user, string cardNumber)
        {
            if (cardNumber == null) throw new ArgumentNullException(nameof(cardNumber));

            EditSessionWriter.CheckPermission(user, "search clients by card number", Permission.CAN_ACCESS_GUEST);

            return Services.Search.SearchCustomersByCardMatch(cardNumber, -1, null).SingleOrDefault();
        }

        #endregion

        #region Execution of plugin or other extension point operations

        /// <summary>
        /// The operation is registered under this plugin's module id and name. The returned handle
        /// is whatever the registry gives back.
        /// </summary>
        private IDisposable RegisterExternalOperation(string serviceName, string operationName, Func<(byte[] request, string callerName, int pluginModuleId, Guid terminalId), byte[]?> operation)
        {
            return ServiceProviderFactory.ExternalOperations.Register(plugin.ModuleId, serviceName, operationName, operation, plugin.Name);
        }

        /// <summary>
        /// Identifies the caller to the registry by plugin name, module id and the local terminal
        /// id. The lambda lets the registry build an ExtensionPointRemotingException from an id and
        /// caller name.
        /// </summary>
        private byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal? terminal)
        {
            return ServiceProviderFactory.ExternalOperations.Call(
                pluginModuleId, serviceName, operationName, terminal, request,
                plugin.Name, plugin.ModuleId, Services.LocalDevices.LocalTerminal.Id,
                (id, callerName) => new ExtensionPointRemotingException(id, callerName));
        }

        private IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> GetExternalOperations()
        {
            return ServiceProviderFactory.ExternalOperations.GetOperationNames();
        }

        #endregion

        #region Front API operations

        /// <summary>
        /// Incremented atomically, so concurrent CreateEditSession calls get distinct session
        /// numbers starting at 1; the numbers appear in the submission logs.
        /// </summary>
        private int editSessionCounter;

        public IEditSession CreateEditSession()
        {
            Services.MainCash.CheckMainCashConnected();

            return new EditSession(Interlocked.Increment(ref editSessionCounter));
        }

        /// <summary>
        /// The cast requires a session created by CreateEditSession; any other IEditSession
        /// implementation throws InvalidCastException.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Editors.ISubmittedEntities? SubmitChanges(IUser user, IxteMexApiV10::IxteMex.Api.Editors.IEditSession editSession)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (editSession == null) throw new ArgumentNullException(nameof(editSession));

            Services.MainCash.CheckMainCashConnected();

            var session = (EditSession) editSession;

            Log.Debug($"Submitting edit session #{session.Number} for plugin “{plugin.Name}” with {session.Actions.Count} actions: {session.Actions.Select(a => a.Description).Join(", ")}");
            // The full action dump is only built when trace logging is enabled.
            if (Log.Logger.IsTraceEnabled())
                Log.Trace($"Edit session with actions:{Environment.NewLine}{session.Actions.Select(a => a.ToString()).Join(Environment.NewLine)}");

            using (var editSessionWriter = new EditSessionWriter(user, session, plugin.AllowedOperations))
            {
                IDictionary<int, object> eventsGroups;

                // Stages run in a fixed order: the pre-check runs before any lock is taken, the
                // main check after LockEntities, and the post-check and automatic changes after
                // WriteChanges. Any exception here skips Submit and events entirely.
                try
                {
                    editSessionWriter.PreCheckEditSession();
                    editSessionWriter.LockEntities(lockedObjectsToken);
                    editSessionWriter.CheckEditSession();
                    eventsGroups = editSessionWriter.WriteChanges();
                    editSessionWriter.PostCheckEditSession();
                    editSessionWriter.ApplyAutoChanges();
                }
                catch (DataException e)
                {
                    // The database exception is logged in full, but the caller only sees a generic
                    // UnexpectedInternalException without its details.
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {e}");

                    throw new UnexpectedInternalException("An unexpected database exception occured.");
                }
                catch (ConstraintViolationException e)
                {
                    // Adds Reason to the log text when present; the bare throw below rethrows the
                    // original exception with its stack intact.
                    var exceptionData = $"{e.GetType()}: {e.Message}{(e.Reason is not null ? $" Reason: {e.Reason}" : string.Empty)}{Environment.NewLine}{e.StackTrace}";

                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {exceptionData}");

                    throw;
                }
                catch (Exception e)
                {
                    Log.Debug($"Cancelled submitting edit session #{session.Number} for plugin “{plugin.Name}”: {e}");

                    throw;
                }

                // Reached only when every stage succeeded. User events are then generated from the
                // event groups WriteChanges returned, and saved.
                var submittedEntities = editSessionWriter.Submit();
                Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", session.Number, plugin.Name);

                editSessionWriter.GenerateUserEvents(eventsGroups);
                editSessionWriter.SaveUserEvents();

                // When continuous locks are kept, this session's locks are extracted and retained,
                // and their locked objects are combined with the previous token. The next
                // submission's LockEntities then receives everything still held.
                if (continuousLocks != null)
                {
                    var newLocks = editSessionWriter.ExtractLocks();
                    continuousLocks.AddRange(newLocks);
                    lockedObjectsToken = newLocks.Select(lockHolder => lockHolder.LockedObjects).ContinueWith(lockedObjectsToken).Concat();
                }

                return submittedEntities;
            }
        }

        /// <summary>
        /// Takes a read lock on disposingLock and returns it for the caller to dispose. If the
        /// service is already disposed, the lock is released at once and ObjectDisposedException
        /// names the type and extension point.
        /// </summary>
        private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            var locker = disposingLock.GetReadLock();

            if (!Disposed) return locker;

            locker.Dispose();
            throw new ObjectDisposedException($"{GetType().Name} ({extensionPoint})");
        }

        private IReadOnlyCollection<ICustomerEntity> SearchCustomers(IUser user, string query, SearchType searchType, ClientFields fields)
        {
            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
            EditSessionWriter.CheckSearchQuery(query);
            // Treats fields as a bitmask of the five low bits. For example, 5|31 = 31 passes,
            // while 32|31 = 63 throws.
            if (((int)fields | 31) != 31)
                throw new ArgumentOutOfRangeException(nameof(fields), $"\"{(int)fields}\" is not valid value of enum {nameof(ClientFields)}");

            // The number of results is capped by the configured MaxSearchResults.
            return Services.Search.SearchCustomers(query, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
        }

        private IReadOnlyCollection<IStreetEntity> SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyCollection<ICity>? cities)
        {
            EditSessionWriter.CheckSearchQuery(query);
            // Only the two low bits are allowed. For example, 3|3 = 3 passes, while 4|3 = 7
            // throws.
            if (((int)fields | 3) != 3)
                throw new ArgumentOutOfRangeException(nameof(fields), $"\"{(int)fields}\" is not valid value of enum {nameof(StreetFields)}");
            // A null filter means all cities, and an empty collection is rejected rather than
            // being read as matching none.
            if (cities != null && cities.IsEmpty())
                throw new ArgumentException("Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).", nameof(cities));

            return Services.Search.SearchStreets(query, cities, searchType.FromApi(), fields.FromApi(), Services.Config.CashServerConfig.MaxSearchResults);
        }

        private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
        {
            // Removal is blocked only by an item that was printed and has a deletion method other
            // than NonWriteoff. Unprinted items, items without a deletion method and NonWriteoff
            // deletions do not block it.
            if (order.Items.Any(i => i.PrintTime.HasValue && i.DeletionMethod is { DeletionMethodType: not DeletionMethodType.NonWriteoff }))
            {
                throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
            }
        }

        private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order)
        {
            // Delivery orders are rejected before any lock is taken; they go through
            // CancelNewDeliveryAndHideItemsFromOlap instead.
            if (order is IDeliveryOrder)
                throw new EntityUsingException(order.Id, "Delivery orders cannot be removed. Use “{0}” method to remove them.", nameof(CancelNewDeliveryAndHideItemsFromOlap));

            // The lock is taken without failing, checked explicitly below, and held until the
            // method returns, so it covers the deletion call.
            using var lockHolder = GetLockSilent(order);

            CheckLock(lockHolder);

            // Only a reserve id that still resolves to a reserve blocks deletion. A set id whose
            // reserve is not found lets deletion proceed.
            if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
                throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", nameof(CancelReserve));

            CheckOrderCanBeDeleted(order, user);
            CheckOrderCanBePermanentRemove(order);

            try
            {
                // Deletes using the objects locked above and no events. A DeleteOperationException
                // is rewrapped as EntityUsingException carrying the order id and the original
                // message.
                Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects, user, PluginCallerDeterminator.Instance);
            }
            catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException e)
            {
                throw new EntityUsingException(order.Id, "Can't delete order. " + e.Message);
            }
        }

        private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
        {
            // A deleted cancel cause is rejected before the order is locked.
            if (cancelCause.Deleted)
                throw new CannotUseInactiveEntityException(cancelCause.Id, nameof(DeliveryCancelCause));

            using var lockHolder = GetLockSilent(order);

            CheckLock(lockHolder);

            // The delivery-specific cancel check runs first, followed by the same deletion and
            // writeoff checks used for ordinary orders.
            CheckDeliveryCanBeCanceled(order, user);
            CheckOrderCanBeDeleted(order, user);
            CheckOrderCanBePermanentRemove(order);

            // Records the cancel cause, no second value, and the current local time as the
            // cancellation moment.
            var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);

            try
            {
                Services.Orders.DeleteOrderWithoutEvents(order, lockHolder.LockedObjects, user, PluginCallerDeterminator.Instance, deliveryCancellationParams);
            }
            catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException e)
            {
                throw new EntityUsingException(order.Id, "Can't delete order. " + e.Message);
            }
        }

        #endregion
    }
}
