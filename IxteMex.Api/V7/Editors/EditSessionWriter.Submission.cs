/*
 * Validates an edit session and pushes its changes to storage. Static guards each throw on the
 * first broken rule: discount cards, prices, collections, tables, cheque info and delivery
 * couriers. The instance methods share one SessionContext that holds the user, the held locks, the
 * cached entities and the queued user events. PreCheckEditSession and CheckEditSession validate
 * the actions, and LockEntities takes locks that Submit later passes to the front-entity save.
 * WriteChanges runs the actions by index, Submit saves the changed entities and reports revisions,
 * and GenerateUserEvents and SaveUserEvents queue and persist journal events.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common;
    using IxteMexApiV7::IxteMex.Api.Exceptions;
    using Licensing;
    using log4net;
    using IxteMexApiV7::IxteMex.Api.Editors;
    using V7.Data;

    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Checks run in order and the first failure throws EntityUsingException with the card id.
        /// The null Type check must come first because the next check dereferences Type.
        /// </summary>
        internal static void CheckCanAddDiscountByCard(IDiscountCard discountCard, string cardNumber)
        {
            if (discountCard.Type == null)
            {
                throw new EntityUsingException(discountCard.Id, $"Cannot add discount by card {discountCard.Card} because it hasn't associated discount type.");
            }

            if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
            {
                throw new EntityUsingException(discountCard.Id, string.Format("discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name));
            }

            if (!discountCard.IsMatch(cardNumber))
            {
                throw new EntityUsingException(discountCard.Id, string.Format("Card number {0} is not matched to card info Id = {1}", cardNumber, discountCard.Id));
            }
        }

        /// <summary>
        /// A length over 5000 is rejected; exactly 5000 passes.
        /// </summary>
        public static void CheckPaymentItemCustomData(string customData)
        {
            if (customData.NullSafeLength() > 5000)
            {
                throw new ArgumentException("Object to store is too large.", "customData");
            }
        }

        /// <summary>
        /// A null price means no predefined price and is accepted. Otherwise the value must lie
        /// between 0 and 9999999999.999999999 inclusive and also pass the currency check.
        /// </summary>
        public static void CheckPredefinedPrice(decimal? predefinedPrice)
        {
            if (predefinedPrice == null)
            {
                return;
            }

            if (predefinedPrice.Value < 0)
            {
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, "Predefined price cannot be negative.");
            }

            // For example, 10000000000 exceeds the bound and throws, while 9999999999.999999999
            // itself passes the range check.
            if (predefinedPrice.Value > 9999999999.999999999m)
            {
                throw new ArgumentOutOfRangeException("predefinedPrice", predefinedPrice, "Predefined price cannot be greater than " + 9999999999.999999999m);
            }

            // Runs last, so only in-range values reach the currency rounding comparison.
            CheckPriceForCurrencySettings(predefinedPrice.Value, "predefinedPrice");
        }

        public static void CheckCanAddBraratroCardDiscount(IBaseOrder order, IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Orders.BraratroCardDiscount> discounts)
        {
            // Gathers the order item ids referenced by every discount line across all given
            // discounts.
            var discountOrderItemsId = discounts.SelectMany(d => d.Discounts).Select(di => di.OrderItemId).ToList();
            // Removes the ids of the order's items, including nested children, so only references
            // to absent items remain. For example, if the discounts reference 1, 2 and 5 and the
            // order holds 1 and 2, the result is [5] and the exception lists "5". Except also
            // drops repeated ids.
            var discountLinkItems = discountOrderItemsId.Except(order.Items.WithIncludedChildren().Select(oi => oi.Id)).ToList();
            if (discountLinkItems.Any())
            {
                throw new ConstraintViolationException("Order doesn't contain items with id: {0}.", string.Join(",", discountLinkItems));
            }
        }

        public static void BraratroCardIsEnabled()
        {
            // Throws ConstraintViolationException whenever the service reports the feature as
            // disabled.
            if (!Services.BraratroCard51.IsEnabled)
            {
                throw new ConstraintViolationException("braratroCard is not enabled. Check settings.");
            }
        }

        private static void CheckPriceForCurrencySettings(decimal price, string argumentName)
        {
            // The price is accepted only if the currency-specific rounding leaves it unchanged.
            // Any value that rounding would alter throws ArgumentOutOfRangeException naming the
            // caller's argument.
            if (Brarovo.Framework.Common.Currency.CurrencyHelper.CurrencySpecificMoneyRound(price, false) != price)
            {
                throw new ArgumentOutOfRangeException(argumentName, price, $"Sum {price} doesn't fit for the currency settings.");
            }
        }

        internal static void CheckCollectionDoesNotContainDefaultValues<T>(IEnumerable<T> collection, string collectionName)
        {
            // default(T) is 0 for numeric types and null for reference types, so this rejects
            // zeros or nulls depending on T.
            if (collection.Contains(default(T)))
            {
                throw new ArgumentOutOfRangeException(string.Format("{0} collection cannot contain {1}", collectionName, default(T)));
            }
        }

        internal static void CheckCollectionDoesNotContainDuplicates<T>(IEnumerable<T> collection, string collectionName)
        {
            // Throws when HasDuplicates reports a repeat; the message names only the collection,
            // not the repeated value.
            if (collection.HasDuplicates())
            {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain duplicates");
            }
        }

        internal static void CheckTablesAreNotDeleted(IEnumerable<ITable> tables, string operationName)
        {
            // Only the first deleted table found is reported, even if several are deleted.
            var deletedTable = tables.FirstOrDefault(table => table.Deleted);
            if (deletedTable != null)
            {
                throw new EntityUsingException(deletedTable.Id, $"Table #{deletedTable.Num} is deleted and can't be used for {operationName} action.");
            }
        }

        internal static void CheckSearchQuery(string query)
        {
            // Search queries go through the shared string constraint precheck with a limit of 200.
            PrecheckStringPropertyConstraints(query, "query", false, 200);
        }

        internal static void CheckChequeAdditionalInfo(ICashRegister cashRegister, IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo info)
        {
            // The register is required even when info is null, so a null register always throws.
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }

            // No additional info means nothing to check.
            if (info == null)
            {
                return;
            }

            // Each filled field needs matching register support: phone needs SMS, email needs
            // email sending, settlement place needs settlement place support. The first
            // unsupported one throws.
            if (!info.Phone.IsNullOrEmpty() && !cashRegister.IsSmsSendingSupported())
            {
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support sms sending.");
            }

            if (!info.Email.IsNullOrEmpty() && !cashRegister.IsEmailSendingSupported())
            {
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support email sending.");
            }

            if (!info.SettlementPlace.IsNullOrEmpty() && !cashRegister.IsSettlementPlaceSupported())
            {
                throw new ConstraintViolationException($"Cash register “{cashRegister.Name}” #{cashRegister.Number} doesn't support settlement place in a cheque.");
            }
        }

        internal static void CheckDeliveryCourierAssigned(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity order)
        {
            // Either an own courier or an external courier service courier is enough. The
            // null-conditional covers orders without external service data.
            if (order.Delivery.Courier == null)
            {
                if (order.Delivery.ExternalCourierServiceData?.Courier == null)
                {
                    throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) has no assigned courier. Assign a courier using ChangeDeliveryCourier"
                        + " or ChangeDeliveryExternalCourier before sending delivery on the way.");
                }
            }
        }

        public EditSessionWriter(IUser user, EditSession editSession, LicensableOperations allowedOperations)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (editSession == null)
            {
                throw new ArgumentNullException(nameof(editSession));
            }

            // The context holds the user and allowed operations, and it collects locks, cached
            // entities and user events for the rest of the session.
            this.context = new SessionContext(user, allowedOperations);
            this.session = editSession;
        }

        public void PreCheckEditSession()
        {
            // An empty session is rejected before any per-action or permission checks run.
            if (this.session.Actions.Count == 0)
            {
                throw new InvalidOperationException("Edit session is empty. At least one action must be executed in session to submit.");
            }

            this.PreCheckActions();
            this.PreCheckActionsPermissions();
        }

        public void CheckEditSession()
        {
            this.CheckEntitiesStubs();
        }

        public void PostCheckEditSession()
        {
            // Runs the cross-entity checks in this fixed sequence, and the first one that throws
            // stops the rest.
            this.CheckMultipleOrdersOnTable();
            this.CheckOrdersHaveGuests();
            this.CheckCompoundItemsHavePrimaryComponents();
            this.CheckModifiers();
            this.CheckReserveWithOrdersConstraints();
            this.CheckOrdersTypes();
            this.CheckDeliveriesPropertyAndOrderTypes();
            this.CheckDeliveriesStatusAndTimeConstraints();
        }

        private ILockable[] GetLockableEntities()
        {
            // Ids of already existing entities that the actions declare as lockable, without
            // duplicates.
            var workWithExistedEntities = this.session.Actions.SelectMany(a => a.GetLockableEntitiesIds()).Distinct().ToList();

            // Created or updated ids that are not already in the existing list are looked up with
            // TryGet, and ids not found in storage are dropped. Existing ids use Get and are
            // appended after them, and the whole set is cast to ILockable.
            return
                this.GetCreateOrUpdateEntitiesImpl()
                    .Distinct()
                    .Except(workWithExistedEntities)
                    .Select(id => Services.FrontEntities.TryGet<IFrontEntity>(id))
                    .Where(entity => entity != null)
                    .Concat(
                        workWithExistedEntities.Select(id => Services.FrontEntities.Get<IFrontEntity>(id)))
                    .Cast<ILockable>()
                    .ToArray();
        }

        public void LockEntities(ILockedObjectsToken lockedObjectsToken)
        {
            if (lockedObjectsToken == null)
                throw new ArgumentNullException(nameof(lockedObjectsToken));

            var lockableEntities = GetLockableEntities();

            // With nothing to lock, no lock request is made and no holder is recorded.
            if (lockableEntities.Length == 0)
                return; // nothing to lock

            var holderForLock = Services.Locks.GetDetailedLock(lockedObjectsToken, lockableEntities);

            // On failure the exception carries the locking terminal name and, when known, the
            // locking user projected to the API user type.
            if (!holderForLock.LockHolder.IsSuccessLock)
            {
                IxteMexApiV7::IxteMex.Api.Data.Security.IUser lockedUser = holderForLock.LockedUser != null
                    ? new Projector().CreateFrom(holderForLock.LockedUser)
                    : null;

                throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.", holderForLock.LockedTerminalName, lockedUser);
            }

            // Kept in the context so Submit can pass the lock tokens to the save and Dispose can
            // release them.
            this.context.LocksOnEntities.Add(holderForLock.LockHolder);
        }

        public IReadOnlyCollection<ILockHolder> ExtractLocks()
        {
            // The holders are copied before the list is cleared, so ownership passes to the caller
            // and Dispose no longer releases them.
            var locks = this.context.LocksOnEntities.ToList();
            this.context.LocksOnEntities.Clear();
            return locks;
        }

        public ISubmittedEntities Submit()
        {
            // Common entities are saved before front entities, and each save is skipped when
            // nothing changed.
            IReadOnlyCollection<ICommonEntity> changedCommonEntities = this.context.CachedEntities.GetChangedCommonEntities();
            if (changedCommonEntities.Count > 0)
            {
                Services.CommonEntities.Save(changedCommonEntities);
            }

            IReadOnlyCollection<IFrontEntity> changedFrontEntities = this.context.CachedEntities.GetChangedFrontEntities();
            if (changedFrontEntities.Count > 0)
            {
                // Merges the locked objects of every held lock into one token for the save.
                var lockedObjectsToken = this.context.LocksOnEntities.Select(l => l.LockedObjects).Concat();
                Services.FrontEntities.Save(true, lockedObjectsToken, changedFrontEntities);
            }

            // Builds the result from the same changed collections that were just saved.
            return this.GetSubmittedEntities(changedFrontEntities, changedCommonEntities);
        }

        public void GenerateUserEvents(IDictionary<int, object> createdEntities)
        {
            // Each changed delivery order gets a delivery-edited event, with the delivery's
            // customer passed in the courier slot and the session user in both user slots.
            foreach (var delivery in this.context.CachedEntities.ChangedDeliveryOrders)
            {
                var courier = delivery.Delivery.GetCustomer();
                this.context.UserEvents.Add(Services.FrontEvents.CreateDeliveryEdited(
                        delivery,
                        context.User,
                        courier,
                        context.User));
            }

            if (createdEntities != null)
            {
                var allOrders = this.context.CachedEntities.ChangedOrders.Concat(this.context.CachedEntities.ChangedDeliveryOrders);
                // For each created compound item builder, the first changed order or delivery
                // order that contains it gets a journal event. Items not found in any changed
                // order are skipped.
                createdEntities.Values.OfType<ICompoundOrderItemBuilder>().ForEach(
                    compoundItem =>
                        {
                            var order = allOrders.FirstOrDefault(o => o.Items.Contains(compoundItem));
                            if (order == null)
                                return;

                            this.AddCompoundItemJournalEvent(order, compoundItem);
                        });
            }
        }

        public void SaveUserEvents()
        {
            // Events are saved in the order they were queued.
            foreach (var userEvent in this.context.UserEvents)
            {
                userEvent.SaveEvent();
            }
        }

        public void Dispose()
        {
            // Disposes the session and then every lock still held; locks removed by ExtractLocks
            // are not released here.
            session.Dispose();
            this.context.LocksOnEntities.DisposeItems();
        }

        private ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities)
        {
            var projector = new Projector();
            // Maps each action number to the API entity its result builder projects from the saved
            // entities. Actions whose result is null are left out.
            var createdEntities =
                this.actionNumbersToCreatedApiEntities.Select(kvp => new
                {
                    ActionNumber = kvp.Key,
                    Entity = kvp.Value.GetResult(
                        projector,
                        changedFrontEntities,
                        changedCommonEntities)
                }).Where(kvp => kvp.Entity != null).ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);

            // Revisions keyed by entity id: synchronized front entities report SyncRevision and
            // common entities report LocalRevision. Because Add is used, an id present in both
            // sets would throw.
            var changedEntityRevisions = changedFrontEntities
                .OfType<ISynchronizedFrontEntity>()
                .ToDictionary(entity => entity.Id, entity => entity.SyncRevision);
            changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));

            return new SubmittedEntities(createdEntities, this.session.Number, changedEntityRevisions);
        }

        private static IServiceFactory Services => Brarovo.CashServer.Services.ServiceFactory.Instance;

        private void PreCheckActionsPermissions()
        {
            // Pairs each action with each permission it requires and groups the actions by
            // permission. CheckPermission then runs once per distinct permission with every action
            // that needs it.
            this.session.Actions.SelectMany(action => action.GetRequiredPermissions(), (action, permission) => new { action, permission })
                .GroupBy(a => a.permission, a => a.action)
                .Select(actionsByPermission => actionsByPermission)
                .ForEach(permissionActions => CheckPermission(this.context.User, permissionActions.Key, permissionActions));
        }

        public IDictionary<int, object> WriteChanges()
        {
            var createdEntities = new Dictionary<int, object>();
            // Actions write in session order, and the index i is the action number under which
            // created entities are recorded.
            for (var i = 0; i < this.session.Actions.Count; ++i)
            {
                this.session.Actions[i].WriteChanges(this.context, createdEntities, this.actionNumbersToCreatedApiEntities, i);
            }
            return createdEntities;
        }

        public void ApplyAutoChanges()
        {
            // BraratroCard discounts are the only automatic change applied here.
            this.ApplyBraratroCardDiscounts();
        }
    }
}
