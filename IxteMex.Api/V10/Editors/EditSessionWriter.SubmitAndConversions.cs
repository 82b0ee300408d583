/*
 * Turns the actions of an edit session into saved changes and results. WriteChanges runs every
 * action in list order against the shared context. Each action fills a map of changed entities
 * and, keyed by action number, the pending created API entities that GetSubmittedEntities later
 * resolves. ApplyAutoChanges adjusts orders flagged for braratroCard. Submit saves the changed
 * common and front entities and reports their revisions. GenerateUserEvents queues journal events
 * in context.UserEvents, and SaveUserEvents persists them. The static Convert methods resolve
 * client stubs to builders inside a given order by id.
 */
namespace IxteMex.Api.V10.Editors {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Api.Editors;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;
    using Stubs = IxteMex.Api.Editors.Stubs;

    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Only non-empty change sets are saved. Common entities are saved before front entities,
        /// and the result is built from both collections even when they are empty.
        /// </summary>
        public ISubmittedEntities Submit() {
            var commonEntityBuilders = context.CachedEntities.GetChangedCommonEntities();
            if (commonEntityBuilders.Count > 0) {
                Services.CommonEntities.Save(commonEntityBuilders);
            }

            var frontEntityBuilders = context.CachedEntities.GetChangedFrontEntities();
            if (frontEntityBuilders.Count > 0) {
                // The session already holds locks on these entities, so their lock tokens are
                // merged and passed in; the change event is raised.
                var lockedObjectsToken = context.LocksOnEntities.Select(l => l.LockedObjects).Concat();
                Services.FrontEntities.Save(true, lockedObjectsToken, frontEntityBuilders);
            }

            return GetSubmittedEntities(frontEntityBuilders, commonEntityBuilders);
        }

        public void GenerateUserEvents(IDictionary<int, object> createdEntities) {
            // Each changed delivery order gets one delivery-edited event, with the session user
            // passed in both user positions.
            foreach (var order in context.CachedEntities.ChangedDeliveryOrders) {
                var client = order.Delivery.GetCustomer();
                context.UserEvents.Add(
                    Services.FrontEvents.CreateDeliveryEdited(order, context.User, client, context.User));
            }

            if (createdEntities != null) {
                // Создадим событие в журнале о пересборе бине-блюда
                var allOrders = context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders);
                // Only compound items among the created entities get a journal event. A null map
                // skips this step, while delivery events above are still added.
                createdEntities.Values
                    .OfType<ICompoundOrderItemBuilder>()
                    .ForEach(compoundItem => {
                        // Looks up the owning order by scanning every changed order. A compound
                        // item that is in no changed order gets no event.
                        var order = allOrders.FirstOrDefault(o => o.Items.Contains(compoundItem));
                        if (order == null) return;

                        AddCompoundItemJournalEvent(order, compoundItem);
                    });
            }
        }

        public void SaveUserEvents() {
            // Events are saved in the order they were added. This includes delivery, compound-item
            // and course events.
            foreach (var userEvent in context.UserEvents)
                userEvent.SaveEvent();
        }

        public void Dispose() {
            // The session is disposed first. The lock holders gathered during the session are then
            // disposed as well.
            session.Dispose();
            context.LocksOnEntities.DisposeItems();
        }

        private ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities) {
            var projector = new Data.Projector();

            // Each pending created entity is resolved against the saved entities. A result of null
            // drops that action number from the map, so callers find only entities that were
            // actually produced.
            var createdEntities = actionNumbersToCreatedApiEntities
                .Select(kvp => {
                    var result = kvp.Value.GetResult(projector, changedFrontEntities, changedCommonEntities);
                    return new {
                        ActionNumber = kvp.Key,
                        Entity = result
                    };
                })
                .Where(kvp => kvp.Entity != null)
                .ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);

            // Revisions are keyed by entity id. ToDictionary throws on a repeated front id, and
            // the Add below throws if a common entity shares an id with a front entity.
            var changedEntityRevisions = changedFrontEntities.ToDictionary(
                entity => entity.Id,
                entity => entity.LocalRevision);
            changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));

            return new SubmittedEntities(createdEntities, session.Number, changedEntityRevisions);
        }

        private static IServiceFactory Services => ServiceFactory.Instance;

        private void PreCheckActionsPermissions() {
            // Pairs each action with each permission it needs, then groups by permission. Each
            // permission is therefore checked once against all actions that require it. For
            // example, two actions both needing permission P give one check of P with both
            // actions.
            session.Actions.SelectMany(action => action.GetRequiredPermissions(), (action, permission) => new { action, permission })
                .GroupBy(a => a.permission, a => a.action)
                .ForEach(permissionActions => {
                    var user = context.User;

                    CheckPermission(user, permissionActions.Key, permissionActions);
                });
        }

        public IDictionary<int, object> WriteChanges() {
            var changedEntities = new Dictionary<int, object>();
            // The loop index is the action number. It is the key under which created entities are
            // stored and later returned from GetSubmittedEntities.
            for (var i = 0; i < session.Actions.Count; i++)
                session.Actions[i].WriteChanges(context, changedEntities, actionNumbersToCreatedApiEntities, i);
            return changedEntities;
        }

        public void ApplyAutoChanges() {
            ApplyBraratroCardDiscounts();
        }

        private void ApplyBraratroCardDiscounts() {
            // Nothing is done when the service is disabled or no order is flagged for update.
            if (!Services.BraratroCard51.IsEnabled) return;
            if (context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count == 0) return;

            // Gathers the flagged orders from both changed collections. If a flagged id has no
            // changed order, the count check below throws. For example, 3 flagged ids but only 2
            // matching changed orders is an error.
            var orders = context.CachedEntities.ChangedDeliveryOrders
                .Concat(context.CachedEntities.ChangedOrders)
                .Where(o => context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.ContainsKey(o.Id))
                .ToList();
            if (orders.Count != context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count)
                throw new InvalidOperationException("Changed orders don't match orders that need to be updated in braratroCard.");

            // Ids of the flagged orders that the front service already returns. These are used to
            // choose which orders go through UpdateOrderSilent first.
            var existingOrderIds = Services.FrontEntities
                .TryGetByIds<IBaseOrderEntity>(context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Keys.ToList())
                .Select(o => o.Id)
                .ToHashSetImplicit();

            var logger = LogFactory.Instance.GetLogger<EditSessionWriter>();
            logger.Debug($"Updating orders: " +
                            $"{(orders.Select(o => o.ToLogString()).Join(", "))}" +
                            $" in braratroCard.");

            // The flag is true when the order id is not in existingOrderIds.
            var ordersWithExistingOrderFlag = orders.Select(o => (
                Order: o,
                ExistsInFront: !existingOrderIds.Contains(o.Id)));

            // For flagged orders, a null UpdateOrderSilent result logs a warning and skips binding
            // that order's clients.
            foreach (var (order, exists) in ordersWithExistingOrderFlag) {
                /* update in braratroCard will not work until order is commited in Front with orderService,
                   so this condition will be false when dohead is updated */
                if (exists &&
                    ServiceFactory.Instance.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null) {
                    logger.Warn($"Couldn't update order {order.ToLogString()} in braratroCard.");
                    continue;
                }

                // Every client recorded for the order is bound to it. The binding is awaited
                // synchronously, one client at a time.
                foreach (var clientId in context.CachedEntities.OrderWithClientsToUpdateInBraratroCard[order.Id]) {
                    // A client cached in the session is preferred and converted with ToCustomer.
                    // Otherwise it is loaded from common entities, and a missing client throws.
                    var client = context.CachedEntities.Clients.ContainsKey(clientId)
                        ? context.CachedEntities.Clients[clientId].ToCustomer()
                        : Services.CommonEntities.TryGet<ICustomerEntity>(clientId) ?? throw new InvalidOperationException(
                            $"Client with id {clientId} not found.");

                    ServiceFactory.Instance.CustomerToOrderBinding.AddCustomerToOrder(order, client, phoneNumberVerified: false)
                        .Wait();
                }

                logger.Debug($"Updated order {order.ToLogString()} in braratroCard.");
            }
        }

        /// <summary>
        /// Adds a new-item event carrying the item amount and the order's full sum. It also adds a
        /// course-change event when the item's course is other than 1.
        /// </summary>
        private void AddCompoundItemJournalEvent(IBaseOrder order, ICompoundOrderItemBuilder compoundItem) {
            if (order == null) {
                throw new ArgumentNullException("order");
            }

            if (compoundItem == null) {
                throw new ArgumentNullException("compoundItem");
            }

            // A missing primary component is rejected before any event is created.
            if (compoundItem.PrimaryComponent == null) {
                throw new ArgumentNullException("PrimaryComponent");
            }

            var itemPrice = compoundItem.GetAmount();
            var orderFullSum = Services.Orders.GetFullSum(order);

            context.UserEvents.Add(
                Services.FrontEvents.CreateNewItemAddedToOrder(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), itemPrice, orderFullSum));
            if (compoundItem.Course != 1) {
                context.UserEvents.Add(
                    Services.FrontEvents.CreateChangedItemCourse(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), compoundItem.Course, context.User));
            }
        }

        internal static Address ConvertAddress(IxteMex.Api.Data.Brd.AddressDto address) {
            if (address == null) {
                throw new ArgumentNullException(nameof(address));
            }

            IRegion region = null;
            // No id or Guid.Empty means no region, and the region stays null.
            if (address.RegionId.GetValueOrDefault() != Guid.Empty) {
                region = Services.ServerEntities.Get<IRegion>(address.RegionId.Value);
            }

            // The resulting address is never main. Distance is cast to a nullable int.
            Address result =
                new Address(
                    line1: address.Line1,
                    line2: address.Line2,
                    house: address.House,
                    building: address.Building,
                    flat: address.Flat,
                    entrance: address.Entrance,
                    floor: address.Floor,
                    doorphone: address.Doorphone,
                    index: address.Index,
                    externalCartographyId: address.ExternalCartographyId,
                    additionalInfo: address.AdditionalInfo,
                    streetId: address.StreetId,
                    region: region,
                    isMain: false,
                    title: address.Title,
                    subtitle: address.Subtitle,
                    distance: (int?)address.Distance);

            // The converted values are logged at Info level before being returned.
            LogAddress(result);

            return result;
        }

        /// <summary>
        /// Writes each address field on its own line. isMain is always shown as false, matching the
        /// value set in ConvertAddress.
        /// </summary>
        private static void LogAddress(Address address) {
            LogFactory.Instance.GetLogger<EditSessionWriter>().Info(
                $"Sending following address data to Front:\r\n" +
                $"line1: {address.Line1},\r\n" +
                $"line2: {address.Line2},\r\n" +
                $"house: {address.House},\r\n" +
                $"building: {address.Building},\r\n" +
                $"flat: {address.Flat},\r\n" +
                $"entrance: {address.Entrance},\r\n" +
                $"floor: {address.Floor},\r\n" +
                $"doorphone: {address.Doorphone},\r\n" +
                $"index: {address.Index},\r\n" +
                $"externalCartographyId: {address.ExternalCartographyId},\r\n" +
                $"additionalInfo: {address.AdditionalInfo},\r\n" +
                $"streetId: {address.StreetId},\r\n" +
                $"region: {address.Region},\r\n" +
                $"isMain: {false},\r\n" +
                $"title: {address.Title},\r\n" +
                $"subtitle: {address.Subtitle},\r\n" +
                $"distance: {address.Distance}");
        }

        /// <summary>
        /// Each Convert method returns null when no entry in the order has the stub's id.
        /// SingleOrDefault throws if two entries share that id.
        /// </summary>
        internal static IBaseOrderGuest ConvertOrderGuestItem(Stubs.IOrderGuestItemStub guestStub, IBaseOrderBuilder order) {
            return order.Guests.SingleOrDefault(g => g.Id == guestStub.Id);
        }

        internal static IOrderCombo ConvertOrderCombo(Stubs.IOrderComboStub comboStub, IBaseOrderBuilder order) {
            return order.Combos.SingleOrDefault(c => c.Id == comboStub.Id);
        }

        internal static IRootOrderItemBuilder ConvertOrderRootItem(Stubs.IOrderRootItemStub entityStub, IBaseOrderBuilder order) {
            return order.Items.SingleOrDefault(i => i.Id == entityStub.Id);
        }

        internal static IProductOrderItemBuilder ConvertOrderProductItem(Stubs.IOrderProductItemStub entityStub, IBaseOrderBuilder order) {
            // Only product items are searched, so a root item of another kind with the same id
            // gives null.
            return order.Items
                .OfType<IProductOrderItemBuilder>()
                .SingleOrDefault(i => i.Id == entityStub.Id);
        }

        internal static ICompoundOrderItemBuilder ConvertOrderCompoundItem(Stubs.IOrderCompoundItemStub entityStub, IBaseOrderBuilder order) {
            return order.Items
                .OfType<ICompoundOrderItemBuilder>()
                .SingleOrDefault(i => i.Id == entityStub.Id);
        }

        internal static ICookingOrderItemBuilder ConvertOrderCookingItem(Stubs.IOrderCookingItemStub entityStub, IBaseOrderBuilder order) {
            return order.Items
                .OfType<ICookingOrderItemBuilder>()
                .SingleOrDefault(i => i.Id == entityStub.Id);
        }

        /// <summary>
        /// The three ConvertOrderModifierItem overloads differ in which collection they search.
        /// They look in a product item's choice binding entries, a compound item's common
        /// modifiers, or a component's own modifiers, chosen by the owner's static type.
        /// </summary>
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(Stubs.IOrderModifierItemStub entityStub, IProductOrderItemBuilder orderItem) {
            return orderItem.ChoiceBindingEntries
                .SingleOrDefault(c => c.Id == entityStub.Id);
        }

        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(Stubs.IOrderModifierItemStub entityStub, ICompoundOrderItemBuilder orderItem) {
            return orderItem.CommonModifiers
                .SingleOrDefault(c => c.Id == entityStub.Id);
        }

        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(Stubs.IOrderModifierItemStub entityStub,
                                                                            ICompoundItemComponentBuilder component) {
            return component.Modifiers
                .SingleOrDefault(c => c.Id == entityStub.Id);
        }
    }
}
