/*
 * Implements the guest, search, external-operation, edit-session and order-removal parts of the
 * plugin operation service on top of the cash server services. Each order-changing method first
 * takes a silent lock on the order and checks it with CheckLock, then edits a builder created from
 * the order and saves it with the lock's locked objects before the lock is released. SubmitChanges
 * sends an edit session through an EditSessionWriter in a fixed order: pre-check, lock, check,
 * write, post-check, automatic changes, submit, then user events. When continuousLocks is set,
 * locks taken by one session are kept and folded into lockedObjectsToken, so later sessions lock
 * with them. PreventDisposing guards work against disposal through a read lock on disposingLock.
 */
extern alias IxteMexApiV8;
using UnexpectedInternalException = IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException;
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Threading;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.Guests;
    using Brarovo.CashServer.Services.Data.LegalEntities;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Tables;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Search;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Log;
    using Brarovo.Framework.Common.Phone;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Localization;
    using IxteMex.Api.Common;
    using IxteMexApiV8::IxteMex.Api.Data.Common;
    using IxteMexApiV8::IxteMex.Api.Editors;
    using IxteMexApiV8::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMexApiV8::IxteMex.Api.Extensions;
    using IxteMex.Api.V8.Data;
    using IxteMex.Api.V8.Data.Orders;
    using IxteMex.Api.V8.Editors;

    using DiscountSource = Brarovo.CashServer.Services.Data.Discounts.DiscountSource;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Binds a guest to an order and may apply the discount or price category from the guest's
        /// card. The boolean comes from CustomerToOrderBinding, but the builder is saved even when
        /// that result is false.
        /// </summary>
        private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
        {
            // The lock is held for the whole using block, so the save at the end runs under the
            // same lock that CheckLock verified.
            using (ILockHolder orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);

                // Deleted and blacklisted guests are rejected before a builder exists, so the
                // order is left unchanged.
                if (client.IsDeleted)
                {
                    throw new EntityUsingException(client.Id, "Client is deleted.");
                }

                if (client.InBlackList)
                {
                    throw new EntityUsingException(client.Id, "Client in blacklist.");
                }

                var authData = Services.DataFactory.CreateAuthData(user);
                // Looked up only for a non-blank card number. The result is cast with "as", so
                // card info of another kind becomes null and skips the card branch.
                IDiscountCard discountCard = String.IsNullOrWhiteSpace(client.CardNumber) ? null : Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard;
                IBaseOrderBuilder orderBuilder = order.CreateBuilder();
                // Passing null as the third argument. This check runs before any discount or
                // binding change is made to the builder.
                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);
                // Card discounts and price categories are applied only when the BraratroCard51
                // service is disabled; otherwise the guest is attached without them.
                if (discountCard != null && !Services.BraratroCard51.IsEnabled)
                {
                    // A card type takes precedence: a card that has both a type and a price
                    // category only adds the discount item.
                    if (discountCard.Type != null)
                    {
                        EditSessionWriter.CheckAddDiscountPermission(user);
                        if (discountCard.Type == null)
                        {
                            throw new EntityUsingException(discountCard.Id, "discountCard.Type is null.");
                        }
                        // The type must be a card type that may be applied by number. Otherwise
                        // the guest is not attached at all, because the exception leaves the using
                        // block before the save.
                        if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
                        {
                            throw new EntityUsingException(
                                discountCard.Id,
                                "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number",
                                discountCard.Type.Id,
                                discountCard.Type.Name);
                        }

                        EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);

                        // Passes client.Id, the same id that RemoveOrderClient later matches card
                        // discount items against.
                        var item = discountCard.CreateDiscountItem(DiscountSource.Card, authData, client.Id);
                        EditSessionWriter.AddDiscountItem(orderBuilder, item);
                    }
                    else if (discountCard.PriceCategory != null)
                    {
                        EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
                        // Reapplying the price category the order already has is an error rather
                        // than a no-op.
                        if (orderBuilder.AppliedPriceCategory != null
                            && discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
                        {
                            throw new EntityUsingException(
                                discountCard.PriceCategory.Id,
                                "Price category already assigned the order.");
                        }
                        // Passes client.Id so RemoveOrderClient can later clear this category when
                        // the same guest is removed.
                        AssignPriceCategory(orderBuilder, discountCard.PriceCategory, discountCard, null, client.Id);
                    }
                }

                // Runs whether or not the card branch ran, and before the guest is bound to the
                // order.
                EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData);

                // Blocks on the binding task; a faulted task surfaces here as an exception and
                // nothing is saved.
                bool result = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client, false).Result;

                if (order.BillCancelledWithoutConfirmation)
                {
                    // нужно потому что изменились скидки пересчет по аналогии со смежной задачей PMWRETAIL-15060
                    Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
                }

                // The save includes every change made to the builder above.
                orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);
                return result;
            }
        }

        /// <summary>
        /// Unbinds a guest and removes what was applied for that guest's card. If unbinding fails
        /// it returns false before anything is saved.
        /// </summary>
        private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
        {
            using (ILockHolder orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);

                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);
                // Unlike AddClientToOrder, the bill check here runs before the builder is created;
                // neither order changes the builder.
                IBaseOrderBuilder orderBuilder = order.CreateBuilder();

                bool result = Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result;
                if (!result)
                {
                    return false;
                }

                // Card discount items are matched by the customer they were added for, as V7 and V10 do.
                ICardDiscountItem discountCardItem = orderBuilder.Discounts.Items.OfType<ICardDiscountItem>()
                    .FirstOrDefault(cardItem => cardItem.CustomerId == customer.Id);
                // Only the first card discount item for this guest is removed, even if more than
                // one matches.
                if (discountCardItem != null)
                {
                    Services.Discounts.RemoveOrderDiscountItem(orderBuilder, discountCardItem, user);
                }

                var priceCategoryByDiscountCard = orderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
                if (priceCategoryByDiscountCard != null
                    //NOTE: Если скидка пристутствует в заказе, то мы её обязаны удалить, так как дополнительная скидка более не применяется
                    && priceCategoryByDiscountCard.CustomerId == customer.Id)
                {
                    // Assigning null clears the price category. It is cleared only when the
                    // category came from this guest's card.
                    Services.Orders.AssignPriceCategory(orderBuilder, null);
                }

                if (order.BillCancelledWithoutConfirmation)
                {
                    // нужно потому что изменились скидки пересчет по аналогии со смежной задачей PMWRETAIL-15060
                    Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
                }

                orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);
                // Reached only after a successful unbind, so true here always means the order was
                // changed and saved.
                return true;
            }
        }

        /// <summary>
        /// Добавление в заказ реферера карты лояльности
        /// </summary>
        private void AddBraratroCardReferrerToOrder(IBaseOrderEntity order, Guid referrerId)
        {
            // Without authorization data nothing is sent, and the caller gets no signal either
            // way.
            if (order.BraratroCard51Info.AuthorizationData != null)
            {
                // добавление реферера не обязательно - не будем фейлить если не получилось
                try
                {
                    // Wait blocks the caller until the service answers. Any exception, including a
                    // wrapped task failure, is swallowed.
                    Services.BraratroCard51.SetCustomerReferrer(order.BraratroCard51Info.AuthorizationData, referrerId).Wait();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns a lazy query: both the entity load and the IsEnabled checks run only when the
        /// result is enumerated, once per enumeration.
        /// </summary>
        private static IEnumerable<IPaymentType> GetActivePaymentTypes(string paymentSystemKey)
        {
            if (paymentSystemKey == null)
            {
                throw new ArgumentNullException("paymentSystemKey");
            }

            // String.Equals(string) compares ordinally, so the payment system name must match the
            // key exactly, including case.
            return from pt in Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
                   where pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey)
                   where Services.Payment.IsEnabled(pt)
                   select pt;
        }

        /// <summary>
        /// Projects the order entries that a selective discount applies to into API products,
        /// modifiers and compound-item components.
        /// </summary>
        private static IxteMexApiV8::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(
            IBaseOrderEntity order,
            IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountItem apiDiscountItem)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (apiDiscountItem == null)
            {
                throw new ArgumentNullException("apiDiscountItem");
            }

            IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType apiDiscountType = apiDiscountItem.DiscountType;
            // Matched by discount type id, not by item id. SingleOrDefault throws if the order
            // holds two items of the same type.
            IDiscountItem discountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
            if (discountItem == null)
            {
                throw new ArgumentException(
                    String.Format(
                        "Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})",
                        order.Number,
                        order.Id,
                        apiDiscountType.Name,
                        apiDiscountType.Id));
            }

            var simpleItem = discountItem as ISimpleDiscountItem;
            // Returns null both for non-simple items and for simple items without an
            // applicable-entry map.
            if (simpleItem?.ApplicableEntryIds == null)
            {
                return null;
            }

            // One projector serves all three queries, and its price, discount and tax tables are
            // indexed by the same order.
            var projector = new Projector();
            // Products come only from top-level order items. Modifiers and components below are
            // searched with WithIncludedChildren so nested entries are found too. All three
            // queries are lazy until enumerated.
            IEnumerable<IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderProductItem> selectedProducts =
                from item in order.Items.OfType<Brarovo.CashServer.Services.Data.Orders.IProductOrderItem>()
                join itemId in simpleItem.ApplicableEntryIds.Keys on item.Id equals itemId
                select projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);

            IEnumerable<IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderModifierItem> selectedModifiers =
                from modifier in order.Items.WithIncludedChildren().OfType<Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry>()
                join modifierId in simpleItem.ApplicableEntryIds.Keys on modifier.Id equals modifierId
                select projector.CreateFrom(modifier, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);

            IEnumerable<IxteMexApiV8::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent> selectedCompoundComponents =
                from component in order.Items.WithIncludedChildren().OfType<Brarovo.CashServer.Services.Data.Orders.ICompoundItemComponent>()
                join id in simpleItem.ApplicableEntryIds.Keys on component.Id equals id
                select projector.CreateFrom(component, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]);

            return new SelectiveDiscountItemSettings(selectedProducts, selectedModifiers, selectedCompoundComponents);
        }

        /// <summary>
        /// Finds at most one guest by phone. A null phone throws before the permission check, while
        /// a blank phone passes the permission check and then returns null.
        /// </summary>
        private static ICustomerEntity TryGetClientByPhone(IUser user, string phone)
        {
            if (phone == null)
            {
                throw new ArgumentNullException("phone");
            }

            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);

            if (phone.Trim() == string.Empty)
            {
                return null;
            }

            // If normalization for the current culture returns null, the raw input string is
            // searched exactly as given.
            string normalizedNumber = PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;

            // The search is capped at one result, so SingleOrDefault yields null when nothing
            // matches.
            return Services.Search.SearchCustomersByPhone(normalizedNumber, 1).SingleOrDefault();
        }

        /// <summary>
        /// Registers the handler under this plugin's module id and name and hands back the
        /// registration object from Register.
        /// </summary>
        private IDisposable RegisterExternalOperation(string serviceName, string operationName, Func<(Byte[] data, string clientName, int clientModuleId, Guid clientTerminalId), Byte[]> operation) =>
            ServiceProviderFactory
                .ExternalOperations
                .Register(plugin.ModuleId, serviceName, operationName, operation, plugin.Name);

        /// <summary>
        /// Sends the caller's plugin identity and the local terminal id with the request. The error
        /// factory keeps only the message, so the error code does not reach the caller.
        /// </summary>
        private Byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, Byte[] request, ITerminal terminal) =>
            ServiceProviderFactory
                .ExternalOperations
                .Call(pluginModuleId, serviceName, operationName, terminal, request, plugin.Name, plugin.ModuleId, Services.LocalDevices.LocalTerminal.Id, (errorCode, errorMessage) => new InvalidOperationException(errorMessage));

        private IReadOnlyList<(int moduleId, string serviceName, string operationName)> GetExternalOperations() =>
            ServiceProviderFactory.ExternalOperations.GetOperationNames();
            
        public IEditSession CreateEditSession()
        {
            // Interlocked.Increment gives each session a distinct number even when sessions are
            // created concurrently; that number appears in the submit log lines.
            return new EditSession(Interlocked.Increment(ref editSessionCounter));
        }

        /// <summary>
        /// Submits the changes in edit session.
        /// </summary>
        /// <param name="editSession">Editing session.</param>
        internal ISubmittedEntities SubmitChanges(IUser user, IEditSession editSession)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (editSession == null)
            {
                throw new ArgumentNullException("editSession");
            }

            // The session must be the EditSession type made by CreateEditSession; any other
            // implementation fails this cast with InvalidCastException.
            var session = (EditSession)editSession;

            Log.Debug(String.Format(
                "Submitting edit session #{0} for plugin “{1}” with {2} actions: {3}",
                session.Number,
                plugin.Name,
                session.Actions.Count,
                String.Join(", ", session.Actions.Select(a => a.Description))));

            // The debug line lists action descriptions, while this trace line logs each action's
            // full ToString on its own line.
            Brarovo.Framework.Common.Log.ILogExtensions.Trace(Log, "Edit session with actions:" + Environment.NewLine + String.Join(Environment.NewLine, session.Actions.Select(a => a.ToString())));

            // The writer is disposed when the block ends, on both success and failure; only locks
            // extracted below outlive it.
            using (var writer = new EditSessionWriter(user, session, plugin.AllowedOperations))
            {
                IDictionary<int, object> callbackData;
                try
                {
                    // The order matters: entities are locked only after the pre-check, the main
                    // check runs under those locks, and automatic changes are applied after the
                    // post-check of the written changes.
                    writer.PreCheckEditSession();
                    // The token carries the objects already held by continuous locks from earlier
                    // sessions.
                    writer.LockEntities(lockedObjectsToken);
                    writer.CheckEditSession();
                    callbackData = writer.WriteChanges();
                    writer.PostCheckEditSession();
                    writer.ApplyAutoChanges();
                }
                catch (DataException ex)
                {
                    Log.Debug(String.Format("Cancelled submitting edit session #{0} for plugin “{1}”: {2}", session.Number, plugin.Name, ex));
                    // Database errors reach the plugin only as a generic internal exception; the
                    // details stay in the debug log.
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException("An unexpected database exception occured.");
                }
                catch (Exception ex)
                {
                    Log.Debug(String.Format("Cancelled submitting edit session #{0} for plugin “{1}”: {2}", session.Number, plugin.Name, ex));
                    // A bare throw rethrows every other exception unchanged, with its original
                    // stack trace.
                    throw;
                }

                // Submit runs outside the try, so a failure here is not logged as a cancelled
                // session.
                ISubmittedEntities result = writer.Submit();
                Log.DebugFormat("Submitted edit session #{0} for plugin “{1}”", session.Number, plugin.Name);

                // User events are built from the data returned by WriteChanges, and only after a
                // successful submit.
                writer.GenerateUserEvents(callbackData);
                writer.SaveUserEvents();

                // When continuous locking is on, the writer's locks are moved into
                // continuousLocks. The token becomes the new locks' objects followed by the
                // previous token, concatenated.
                if (continuousLocks != null)
                {
                    IReadOnlyCollection<ILockHolder> locks = writer.ExtractLocks();
                    continuousLocks.AddRange(locks);
                    lockedObjectsToken = locks.Select(lockHolder => lockHolder.LockedObjects).ContinueWith(lockedObjectsToken).Concat();
                }

                return result;
            }
        }

        /// <summary>
        /// Takes a read lock on disposingLock and returns it while the service is not disposed; the
        /// caller must dispose it to release the lock. If already disposed, the lock is released
        /// first and ObjectDisposedException is thrown.
        /// </summary>
        private ReaderWriterLockSlimExtensions.ReadLock PreventDisposing()
        {
            ReaderWriterLockSlimExtensions.ReadLock disposingLockDispose = disposingLock.GetReadLock();
            if (!Disposed)
            {
                return disposingLockDispose;
            }
            disposingLockDispose.Dispose();
            throw new ObjectDisposedException(String.Format("{0} ({1})", GetType().Name, extensionPoint));
        }

        private IReadOnlyCollection<ICustomerEntity> SearchCustomers(
            IUser user,
            string query,
            IxteMexApiV8::IxteMex.Api.Data.Search.SearchType searchType,
            IxteMexApiV8::IxteMex.Api.Data.Search.ClientFields fields)
        {
            EditSessionWriter.CheckPermission(user, "search clients", Permission.CAN_ACCESS_GUEST);
            EditSessionWriter.CheckSearchQuery(query);
            // Only the lowest five bits may be set. For example, 5 | 31 = 31 passes, while 32 | 31
            // = 63 throws.
            if (((int)fields | 31) != 31)
            {
                throw new ArgumentOutOfRangeException("fields", $"\"{(int)fields}\" is not valid value of enum ClientFields");
            }

            // Results are capped by the configured maximum number of search results.
            return Services.Search.SearchCustomers(
                query,
                Api.V8.Extensions.SearchTypeExtensions.FromApi(searchType),
                Api.V8.Extensions.ClientFieldsExtensions.FromApi(fields),
                Services.Config.CashServerConfig.MaxSearchResults,
                SearchCustomersType.All);
        }

        private IReadOnlyCollection<IStreetEntity> SearchStreets(
            string query,
            IxteMexApiV8::IxteMex.Api.Data.Search.SearchType searchType,
            IxteMexApiV8::IxteMex.Api.Data.Search.StreetFields fields,
            IReadOnlyCollection<ICity> cities)
        {
            EditSessionWriter.CheckSearchQuery(query);
            // Only the Name and Braratro6Id flags are accepted; any other bit throws.
            if ((fields & ~(IxteMexApiV8::IxteMex.Api.Data.Search.StreetFields.Name | IxteMexApiV8::IxteMex.Api.Data.Search.StreetFields.Braratro6Id)) != 0)
            {
                throw new ArgumentOutOfRangeException("fields", $"\"{(int)fields}\" is not valid value of enum StreetFields");
            }
            // A null filter searches all cities, while an empty list is rejected rather than
            // treated as no cities.
            if (cities != null && cities.IsEmpty())
            {
                throw new ArgumentException(
                    "Cities filter must be either null (search in all cities) or non-empty list (seach in specified cities).",
                    "cities");
            }

            return Services.Search.SearchStreets(
                query,
                cities,
                Api.V8.Extensions.SearchTypeExtensions.FromApi(searchType),
                Api.V8.Extensions.StreetFieldsExtensions.FromApi(fields),
                Services.Config.CashServerConfig.MaxSearchResults);
        }

        /// <summary>
        /// Items that were never printed, or that have no deletion method, never block removal.
        /// </summary>
        private static void CheckOrderCanBePermanentRemove(IBaseOrder order)
        {
            // Printed items deleted by any method other than NonWriteoff block permanent removal.
            if (order.Items.Any(i =>
                   i.PrintTime.HasValue && i.DeletionMethod != null && i.DeletionMethod.DeletionMethodType != DeletionMethodType.NonWriteoff))
            {
                throw new ConstraintViolationException("Cannot remove order with writeoff printed items.");
            }
        }

        private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order)
        {
            // Delivery orders are rejected before any lock is taken.
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be removed. Use “{0}” method to remove them.", "CancelNewDeliveryAndHideItemsFromOlap");
            }

            using (var orderLock = GetLockSilent(order))
            {
                // The checks run under the lock in this order: lock, deletion rights, then printed
                // write-off items.
                CheckLock(orderLock);
                CheckOrderCanBeDeleted(order, user);
                CheckOrderCanBePermanentRemove(order);
                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, orderLock.LockedObjects, user, PluginCallerDeterminator.Instance);
                }
                catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException ex)
                {
                    // The service's delete failure is rewrapped with the order id, keeping the
                    // original message.
                    throw new EntityUsingException(order.Id, "Can't delete order. " + ex.Message);
                }
            }
        }

        private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
        {
            // A deleted cancel cause is rejected before the order is locked.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }


            using (var orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);

                CheckDeliveryCanBeCanceled(order, user);
                CheckOrderCanBeDeleted(order, user);
                CheckOrderCanBePermanentRemove(order);

                // The second argument is null and the cancellation time is local DateTime.Now.
                var deliveryCancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
                try
                {
                    Services.Orders.DeleteOrderWithoutEvents(order, orderLock.LockedObjects, user, PluginCallerDeterminator.Instance, deliveryCancellationParams);
                }
                catch (Brarovo.CashServer.Services.Exceptions.DeleteOperationException ex)
                {
                    throw new EntityUsingException(order.Id, "Can't delete order. " + ex.Message);
                }
            }
        }
    }
}
