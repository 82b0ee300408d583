/*
 * Carries an edit session, a list of actions, from validation through locking, writing and saving.
 * A SessionContext built from the user and allowed operations is shared by every step: it holds
 * the cached entities the actions change, the lock holders, the queued user events and the
 * predefined ids already seen. PreCheckEditSession, CheckEditSession and PostCheckEditSession
 * validate the session. LockEntities gathers lock holders. WriteChanges lets each action change
 * the cached entities. ApplyAutoChanges and GenerateUserEvents read those changes. Submit saves
 * them, passing the held locks to the front-entity save, and Dispose releases whatever locks
 * remain in the context.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CashSessions;
using Brarovo.CashServer.Services.Data.Cooking;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.BraratroCard;
using Brarovo.CashServer.Services.Data.Kitchens;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Customers;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V8.Data;
using Brarovo.Data.Validation;

namespace IxteMex.Api.V8.Editors {
    internal sealed partial class EditSessionWriter : IDisposable {
        #region constructors

        /// <summary>
        /// Only user and editSession are checked for null; allowedOperations is handed to the
        /// SessionContext unchecked. The session object is owned from here on, because Dispose
        /// disposes it.
        /// </summary>
        public EditSessionWriter(IUser user, EditSession editSession, LicensableOperations allowedOperations)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            if (editSession == null)
                throw new ArgumentNullException("editSession");

            context = new SessionContext(user, allowedOperations);
            session = editSession;
        }

        #endregion

        #region public methods

        public void PreCheckEditSession()
        {
            // A session with zero actions is rejected before any per-action check or permission
            // check runs.
            if (this.session.Actions.Count == 0)
                throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");

            PreCheckActions();
            PreCheckActionsPermissions();
        }

        public void CheckEditSession()
        {
            CheckEntitiesStubs();
        }

        public void PostCheckEditSession()
        {
            CheckUniquePredefinedId();
            CheckMultipleOrdersOnTable();
            CheckOrdersHaveGuests();
            CheckCompoundItemsHavePrimaryComponents();
            CheckModifiers();
            CheckReserveWithOrdersConstraints();
            CheckOrdersTypes();
            CheckDeliveriesPropertyAndOrderTypes();
            CheckDeliveriesStatusAndTimeConstraints();
        }

        /// <summary>
        /// Walks the whole order tree and passes every id to context.UsedPredefinedId. That covers
        /// the order itself, its payments, combos and guests, and a delivery order's delivery. It
        /// also covers each item, a product item's choice bindings, and a compound item's
        /// components and common modifiers. Because the tracker lives in the context, ids are
        /// compared across all orders checked in the session, not just within one.
        /// </summary>
        private void CheckUniquePredefinedIdInOrder(IBaseOrder order)
        {
            context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(order.Id);
            CheckContextPredefinedIdsDuplicated(order.Payments.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Combos.Select(item => item.Id));
            CheckContextPredefinedIdsDuplicated(order.Guests.Select(item => item.Id));
            if (order is IDeliveryOrder deliveryOrder) {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(deliveryOrder.Delivery.Id);
            }
            foreach (var item in order.Items) {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(item.Id);
                if (item is IProductOrderItem product) {
                    CheckContextPredefinedIdsDuplicated(product.ChoiceBindingEntries.Select(bindings => bindings.Id));
                } else if (item is ICompoundOrderItem compoundItem) {
                    context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compoundItem.PrimaryComponent.Id);
                    CheckContextPredefinedIdsDuplicated(compoundItem.PrimaryComponent.Modifiers.Select(bindings => bindings.Id));
                    // A compound item may have no secondary component, so its id and modifiers are
                    // checked only when it is present.
                    if (compoundItem.SecondaryComponent != null) {
                        context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(compoundItem.SecondaryComponent.Id);
                        CheckContextPredefinedIdsDuplicated(compoundItem.SecondaryComponent.Modifiers.Select(bindings => bindings.Id));
                    }
                    CheckContextPredefinedIdsDuplicated(compoundItem.CommonModifiers.Select(bindings => bindings.Id));
                }
            }
        }

        /// <summary>
        /// Applies the same per-id check to every id in the sequence; an empty sequence checks
        /// nothing.
        /// </summary>
        private void CheckContextPredefinedIdsDuplicated(IEnumerable<Guid> ids)
        {
            foreach (var id in ids) {
                context.UsedPredefinedId.CheckAndThrowExceptionIfNeed(id);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Resolves the ServiceFactory singleton on each access rather than caching it in the
        /// instance.
        /// </summary>
        private static IServiceFactory Services { get { return ServiceFactory.Instance; } }

        private void PreCheckActionsPermissions()
        {
            // Pairs every action with each permission it requires, then groups by permission. Each
            // permission is therefore checked once, together with all actions needing it. For
            // example, if actions A and B both require P and action C requires Q, CheckPermission
            // runs twice: P with A and B, and Q with C.
            session.Actions.SelectMany(action => action.GetRequiredPermissions().Select(permission => new {action, permission}))
                   .GroupBy(a => a.permission, a => a.action)
                   .ForEach(permissionActions => CheckPermission(context.User, permissionActions.Key, permissionActions));
        }

        private ILockable[] GetLockableEntities()
        {
            // Ids that the actions themselves report as lockable, without duplicates.
            var actionsWithCreatedEntities = session.Actions.SelectMany(a => a.GetLockableEntitiesIds()).Distinct().ToList();

            // Ids from GetCreateOrUpdateEntitiesImpl that actions did not report are fetched with
            // TryGet, and those not found are dropped. The action-reported ids are appended
            // afterwards via Get, with no null filter. If the created-or-updated ids are {1,2,2,3}
            // and actions report {3}, then 1 and 2 go through TryGet and 3 through Get.
            return GetCreateOrUpdateEntitiesImpl().Distinct()
                .Except(actionsWithCreatedEntities)
                .Select(Services.FrontEntities.TryGet<IFrontEntity>)
                .Where(entity => entity != null)
                .Concat(actionsWithCreatedEntities.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)))
                .Cast<ILockable>()
                .ToArray();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Actions run in session order, and each receives its index. The index keys what the
        /// action records in actionNumbersToCreatedApiEntities, which GetSubmittedEntities later
        /// turns into per-action results.
        /// </summary>
        public IDictionary<int, object> WriteChanges()
        {
            var createdEntities = new Dictionary<int, object>();
            for (var i = 0; i < session.Actions.Count; i++) {
                session.Actions[i].WriteChanges(context, createdEntities, actionNumbersToCreatedApiEntities, i);
            }
            return createdEntities;
        }

        public void ApplyAutoChanges()
        {
            ApplyBraratroCardDiscounts();
        }

        private void ApplyBraratroCardDiscounts()
        {
            // Nothing happens when the card service is disabled or no order was flagged for a
            // client update.
            if (!Services.BraratroCard51.IsEnabled)
                return;
            if (context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count == 0)
                return;

            // Picks the changed regular and delivery orders whose ids were flagged during
            // WriteChanges.
            var ordersToUpdate = context.CachedEntities.ChangedDeliveryOrders
                .Concat(context.CachedEntities.ChangedOrders)
                .Where(o => context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.ContainsKey(o.Id)).ToList();

            // Every flagged order id must match exactly one changed order. For example, two
            // flagged ids with only one of them found among the changed orders throws here.
            if (ordersToUpdate.Count != context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count)
                throw new InvalidOperationException("Changed orders don't match orders that need to be updated in braratroCard.");

            // Flagged orders already present in front storage; any order absent from this set is
            // treated as new below.
            var existingOrderIds = Services.FrontEntities
                .TryGetByIds<IBaseOrderEntity>(context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Keys.ToList())
                .Select(o => o.Id).ToHashSetImplicit();

            var log = LogFactory.Instance.GetLogger<EditSessionWriter>();
            log.Debug("Updating orders: " + ordersToUpdate.Select(o => o.ToLogString()).Join(", ") + " in braratroCard.");
            foreach (var (order, isNew) in ordersToUpdate.Select(o => (o, !existingOrderIds.Contains(o.Id)))) {
                // A new order is first pushed to the discounts cache, blocking on Result. A null
                // result logs a warning and skips client binding for that order only.
                if (isNew && Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null) {
                    log.Warn("Couldn't update order " + order.ToLogString() + " in braratroCard.");
                    continue;
                }
                foreach (var clientId in context.CachedEntities.OrderWithClientsToUpdateInBraratroCard[order.Id]) {
                    // The client is taken from the session's cached clients when present, then
                    // from common entities, and a missing client throws.
                    var client = context.CachedEntities.Clients.ContainsKey(clientId)
                        ? context.CachedEntities.Clients[clientId].ToCustomer()
                        : Services.CommonEntities.TryGet<ICustomerEntity>(clientId) ?? throw new InvalidOperationException($"Client with id {clientId} not found.");
                    // Wait blocks until the binding completes, so orders are processed one at a
                    // time.
                    Services.CustomerToOrderBinding.AddCustomerToOrder(order, client, false).Wait();
                }

                log.Debug("Updated order " + order.ToLogString() + " in braratroCard.");
            }
        }

        public void GenerateUserEvents(IDictionary<int, object> createdEntities)
        {
            // Every changed delivery order gets a delivery-edited event built from its customer.
            foreach (var delivery in context.CachedEntities.ChangedDeliveryOrders) {
                var customer = delivery.Delivery.GetCustomer();

                context.UserEvents.Add(Services.FrontEvents.CreateDeliveryEdited(delivery, context.User, customer, context.User));
            }

            // With null createdEntities, only the delivery events above are queued.
            if (createdEntities != null) {
                var allOrders =
                    context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders);

                // A compound item created in the session produces journal events only if some
                // changed order contains it; the first such order is used.
                createdEntities.Values.OfType<ICompoundOrderItemBuilder>().ForEach(compoundItem => {
                    var order = allOrders.FirstOrDefault(o => o.Items.Contains(compoundItem));
                    if (order == null) {
                        return;
                    }

                    AddCompoundItemJournalEvent(order, compoundItem);
                });
            }
        }

        public void SaveUserEvents()
        {
            // Events are saved in the order they were queued by GenerateUserEvents and
            // AddCompoundItemJournalEvent.
            foreach (var userEvent in context.UserEvents)
                userEvent.SaveEvent();
        }

        #endregion

        #region implementation of IDisposable

        /// <summary>
        /// Only lock holders still in the context are disposed; holders already taken by
        /// ExtractLocks stay with their caller.
        /// </summary>
        public void Dispose()
        {
            session.Dispose();
            context.LocksOnEntities.DisposeItems();
        }

        #endregion

        public void LockEntities(ILockedObjectsToken lockedObjectsToken)
        {
            if (lockedObjectsToken == null)
                throw new ArgumentNullException("lockedObjectsToken");

            var entitiesToLockArray = GetLockableEntities();
            // With nothing to lock, no lock is requested and the context's lock list is unchanged.
            if (entitiesToLockArray.Length == 0) {
                return;
            }

            var lockHolder = Services.Locks.GetDetailedLock(lockedObjectsToken, entitiesToLockArray);
            // On a failed lock the exception reports the blocking terminal and, when known, the
            // projected locking user; otherwise the user is null.
            if (!lockHolder.LockHolder.IsSuccessLock) {
                var user = lockHolder.LockedUser != null ? new Projector().CreateFrom(lockHolder.LockedUser) : null;
                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.", lockHolder.LockedTerminalName, user);
            }

            // Storing the holder lets Submit pass its locked objects to the save and lets Dispose
            // release it.
            context.LocksOnEntities.Add(lockHolder.LockHolder);
        }

        public IReadOnlyCollection<ILockHolder> ExtractLocks()
        {
            // Copies then clears, so ownership of the holders passes to the caller and Dispose
            // will not release them.
            var locks = context.LocksOnEntities.ToList();
            context.LocksOnEntities.Clear();
            return locks;
        }

        public ISubmittedEntities Submit()
        {
            // Common entities are saved before front entities, and an empty set of changes skips
            // that save.
            var changedCommonEntities = context.CachedEntities.GetChangedCommonEntities();
            if (changedCommonEntities.Count > 0) {
                Services.CommonEntities.Save(changedCommonEntities);
            }

            var changedFrontEntities = context.CachedEntities.GetChangedFrontEntities();
            if (changedFrontEntities.Count > 0) {
                // The locked objects of all holders gathered by LockEntities accompany the
                // front-entity save.
                var locks = context.LocksOnEntities.Select(l => l.LockedObjects).Concat();
                Services.FrontEntities.Save(true, locks, changedFrontEntities);
            }

            return GetSubmittedEntities(changedFrontEntities, changedCommonEntities);
        }

        private ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities,
            IReadOnlyCollection<ICommonEntity> changedCommonEntities)
        {
            var projector = new Projector();
            // Each recorded action result is projected against the saved entities; null results
            // are dropped, so the dictionary holds only actions that yielded an entity.
            var entities = actionNumbersToCreatedApiEntities.Select(kvp => new { ActionNumber = kvp.Key, Entity = kvp.Value.GetResult(projector, changedFrontEntities, changedCommonEntities) })
                .Where(kvp => kvp.Entity != null)
                .ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);

            // Front entities contribute their SyncRevision and common entities their
            // LocalRevision, all keyed by id. A common entity id already present among the front
            // entities makes Add throw.
            var changedEntityRevisions = changedFrontEntities.OfType<ISynchronizedFrontEntity>().ToDictionary(entity => entity.Id, entity => entity.SyncRevision);
            changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));

            return new SubmittedEntities(entities, session.Number, changedEntityRevisions);
        }

        private void AddCompoundItemJournalEvent(IBaseOrder order, ICompoundOrderItemBuilder compoundItem)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (compoundItem == null)
                throw new ArgumentNullException("compoundItem");
            // The primary component is required because the item is journaled as a whole compound
            // entry.
            if (compoundItem.PrimaryComponent == null)
                throw new ArgumentNullException("PrimaryComponent");

            // The new-item event carries both the item amount and the order's full sum as computed
            // after this session's changes.
            var itemAmount = compoundItem.GetAmount();
            var orderBill = Services.Orders.GetFullSum(order);
            context.UserEvents.Add(Services.FrontEvents.CreateNewItemAddedToOrder(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), itemAmount, orderBill));

            // Course 1 yields only the new-item event; any other course, such as 2, adds a second
            // changed-course event.
            if (compoundItem.Course != 1) {
                context.UserEvents.Add(Services.FrontEvents.CreateChangedItemCourse(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), compoundItem.Course, context.User));
            }
        }

        /// <summary>
        /// Maps the DTO fields positionally into the server address. The region is looked up only
        /// for a non-empty RegionId and stays null otherwise.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.Address ConvertAddress(IxteMexApiV8::IxteMex.Api.Data.Brd.AddressDto address)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            Brarovo.CashServer.Services.Data.IRegion region = null;
            if (address.RegionId != Guid.Empty) {
                region = Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRegion>(address.RegionId);
            }

            return new Brarovo.CashServer.Services.Data.Address(address.Line1, address.Line2, address.House, address.Building, address.Flat,
                address.Entrance, address.Floor, address.Doorphone, address.Index, address.ExternalCartographyId,
                address.AdditionalInfo, address.StreetId, region, false);
        }
    }
}
