extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IRootOrderItemStub = IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs.IOrderRootItemStub;

using ICommonEntity = Brarovo.CashServer.Services.Data.ICommonEntity;
using IFrontEntity = Brarovo.CashServer.Services.Data.IFrontEntity;
using AddressDto = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto;
using IRegion = Brarovo.CashServer.Services.Data.IRegion;
using Address = Brarovo.CashServer.Services.Data.Address;

namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Сохраняет изменения, сделанные в сессии <see cref="EditSession"/>.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
        // Services is built from EditSessionWriter.cs (its Fields region): this copy stays out of the build.
#if REPEAT_OF_EDIT_SESSION_WRITER
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }
#endif

        private void PreCheckActionsPermissions()
        {
            // Groups actions by the permission they require, so each permission is checked once
            // for the user with every action that needs it.
            session.Actions.
                SelectMany(action => action.GetRequiredPermissions(), (action, permission) => new { action, permission }).
                GroupBy(a => a.permission, a => a.action).
                ForEach(permissionActions => CheckPermission(context.User, permissionActions.Key, permissionActions));
        }

        /// <summary>
        /// Записывает в БД все изменения, внесённые в сессию.
        /// </summary>
        /// <returns>Созданные (обработанные) сущности, номерам операций.</returns>
        public IDictionary<int, object> WriteChanges()
        {
            var createdServerEntities = new Dictionary<int, object>();
            // Actions run in session order, and each receives its index i, which keys the entities
            // it creates; later actions can therefore see what earlier ones created in the shared
            // dictionary.
            for (int i = 0; i < session.Actions.Count; i++)
            {
                session.Actions[i].WriteChanges(context, createdServerEntities, actionNumbersToCreatedApiEntities, i);
            }
            
            return createdServerEntities;
        }

        /// <summary>
        /// Вносит автоматические изменения, в зависимости от сохраненных в сессии заказов.
        /// </summary>
        public void ApplyAutoChanges()
        {
            ApplyBraratroCardDiscounts();
        }

        /// <summary>
        /// Вносит автоматические изменения, в зависимости от сохраненных в сессии заказов.
        /// </summary>
        private void ApplyBraratroCardDiscounts()
        {
            if (!Services.BraratroCard51.IsEnabled)
            {
                return;
            }

            // Nothing is queued for the loyalty card, so there is no need to look up changed
            // orders or touch storage.
            if (context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count == 0)
            {
                return;
            }

            List<IBaseOrderBuilder> changedOrders = context.CachedEntities.ChangedDeliveryOrders
                .Concat(context.CachedEntities.ChangedOrders)
                .Where(o => context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.ContainsKey(o.Id))
                .ToList();

            // Every order queued for a loyalty-card update must be among the changed orders of
            // this session; a mismatch aborts the whole step rather than updating a partial set.
            if (changedOrders.Count != context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count)
            {
                throw new InvalidOperationException("Changed orders don't match orders that need to be updated in braratroCard.");
            }

            // Orders already found in storage are treated as existing; only ids not found there
            // count as new and get the extra UpdateOrderSilent call before customers are bound.
            var existingOrderIds = Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Keys.ToList())
                .Select(o => o.Id)
                .ToHashSetImplicit();

            var logger = LogFactory.Instance.GetLogger<EditSessionWriter>();
            logger.Debug("Updating orders: " + changedOrders.Select(o => o.ToLogString()).Join(", ") + " in braratroCard.");

            foreach ((IBaseOrderBuilder order, bool isNewOrder) in changedOrders.Select(o => (o, !existingOrderIds.Contains(o.Id))))
            {
                // A null result from UpdateOrderSilent skips binding customers for that order and
                // only logs a warning, so one failed order does not stop the rest.
                if (isNewOrder && Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null)
                {
                    logger.Warn("Couldn't update order " + order.ToLogString() + " in braratroCard.");
                    continue;
                }

                foreach (Guid clientId in context.CachedEntities.OrderWithClientsToUpdateInBraratroCard[order.Id])
                {
                    // Clients edited in this session are taken from the cache first so unsaved
                    // changes are used; otherwise the stored customer is loaded, and a missing one
                    // throws.
                    ICustomerEntity client = context.CachedEntities.Clients.ContainsKey(clientId)
                        ? context.CachedEntities.Clients[clientId].ToCustomer()
                        : Services.CommonEntities.TryGet<ICustomerEntity>(clientId) ?? throw new InvalidOperationException($"Client with id {clientId} not found.");
                        
                    // Blocks on the asynchronous binding, so customers are bound one at a time in
                    // the order of the client ids.
                    Services.CustomerToOrderBinding.AddCustomerToOrder(order, client, false).Wait();
                }

                logger.Debug("Updated order " + order.ToLogString() + " in braratroCard.");
            }
        }

        /// <summary>
        /// Информирует фронт-клиент о добавлении блюда в заказ, формирует событие для журнала действий
        /// </summary>
        private void AddCompoundItemJournalEvent(IBaseOrder order, ICompoundOrderItemBuilder compoundItem)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (compoundItem == null)
            {
                throw new ArgumentNullException(nameof(compoundItem));
            }

            if (compoundItem.PrimaryComponent == null)
            {
                throw new ArgumentNullException(nameof(compoundItem.PrimaryComponent));
            }

            // The amount and the full order sum are read when the event is built, so they reflect
            // the order after the session's changes.
            decimal itemAmount = compoundItem.GetAmount();
            decimal orderFullSum = Services.Orders.GetFullSum(order);
            context.UserEvents.Add(Services.FrontEvents.CreateNewItemAddedToOrder(order,
                Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem),
                itemAmount,
                orderFullSum));

            // A course event is added only when the dish is not in course 1.
            if (compoundItem.Course != 1)
            {
                context.UserEvents.Add(Services.FrontEvents.CreateChangedItemCourse(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), compoundItem.Course, context.User));
            }
        }

        /// <summary>
        /// Переводит модель <see cref="AddressDto"/> в модель <see cref="Address"/>.
        /// </summary>
        internal static Address ConvertAddress(AddressDto address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            IRegion region = null;
            // No id or an empty region id means no region, so the address gets a null region
            // instead of a lookup.
            if (address.RegionId.GetValueOrDefault() != Guid.Empty)
            {
                region = Services.ServerEntities.Get<IRegion>(address.RegionId.Value);
            }

            // The address is always built with the main-address flag set to false, which the log
            // line below repeats.
            var result = new Address(address.Line1, address.Line2, address.House, address.Building,
                address.Flat, address.Entrance, address.Floor, address.Doorphone, address.Index,
                address.ExternalCartographyId, address.AdditionalInfo, address.StreetId, region,
                false, address.Title, address.Subtitle, (int?)address.Distance);

            LogAddress(result);

            return result;
        }

        private static void LogAddress(Address address)
        {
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

        internal static IBaseOrderGuest ConvertOrderGuestItem(IOrderGuestItemStub guestStub, IBaseOrderBuilder order)
        {
            // Guests, combos, items and modifiers are matched by the stub's id; SingleOrDefault
            // returns null when none matches and throws if the id occurs more than once.
            return order.Guests.SingleOrDefault(g => g.Id == guestStub.Id);
        }

        internal static IOrderCombo ConvertOrderCombo(IOrderComboStub comboStub, IBaseOrderBuilder order)
        {
            return order.Combos.SingleOrDefault(c => c.Id == comboStub.Id);
        }

        internal static IRootOrderItemBuilder ConvertOrderRootItem(IRootOrderItemStub entityStub, IBaseOrderBuilder order)
        {
            return order.Items.SingleOrDefault(i => i.Id == entityStub.Id);
        }

        internal static IProductOrderItemBuilder ConvertOrderProductItem(IOrderProductItemStub entityStub, IBaseOrderBuilder order)
        {
            return order.Items.OfType<IProductOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

        internal static ICompoundOrderItemBuilder ConvertOrderCompoundItem(IOrderCompoundItemStub entityStub, IBaseOrderBuilder order)
        {
            return order.Items.OfType<ICompoundOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

        internal static ICookingOrderItemBuilder ConvertOrderCookingItem(IOrderCookingItemStub entityStub, IBaseOrderBuilder order)
        {
            return order.Items.OfType<ICookingOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, IProductOrderItemBuilder orderItem)
        {
            return orderItem.ChoiceBindingEntries.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundOrderItemBuilder orderItem)
        {
            return orderItem.CommonModifiers.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundItemComponentBuilder component)
        {
            return component.Modifiers.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        /// <summary>
        /// Готовит экземпляр, содержащий информацию об изменениях в сохранённых в БД сущностях.
        /// </summary>
        /// <remarks>Следует вызывать только после успешного <see cref="WriteChanges"/> и <see cref="ApplyAutoChanges"/>.</remarks>
        /// <returns>Экземпляр с информацией о сохраненных сущностях.</returns>
        [NotNull]
        private ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities)
        {
            var projector = new Data.Projector();
            // Actions whose result projects to null are left out, so the returned map holds only
            // action numbers that produced an API entity.
            var createdApiEntities = actionNumbersToCreatedApiEntities
                .Select(kvp => new { kvp.Key, Value = kvp.Value.GetResult(projector, changedFrontEntities, changedCommonEntities) })
                .Where(kvp => kvp.Value != null)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            var changedEntityRevisions = changedFrontEntities
                .ToDictionary(entity => entity.Id, entity => entity.LocalRevision);

            // Front and common entity ids share one revision map; Add throws if an id appears in
            // both collections.
            changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));

            return new SubmittedEntities(createdApiEntities, session.Number, changedEntityRevisions);
        }

        /// <summary>
        /// Сохраняет обработанные изменения и возвращает информацию о сущностях, созданных в результате вызова UpdateSession/RejectSession.
        /// </summary>
        /// <returns>Экземпляр с информацией об изменениях.</returns>
        public ISubmittedEntities Submit()
        {
            IReadOnlyCollection<ICommonEntity> changedCommonEntities = context.CachedEntities.GetChangedCommonEntities();
            // Common entities are saved before front entities; each save is skipped when its
            // collection is empty.
            if (changedCommonEntities.Count > 0)
            {
                Services.CommonEntities.Save(changedCommonEntities);
            }

            IReadOnlyCollection<IFrontEntity> changedFrontEntities = context.CachedEntities.GetChangedFrontEntities();
            if (changedFrontEntities.Count > 0)
            {
                // Passes the objects held by this session's locks so the front entities can be
                // saved under those locks.
                Services.FrontEntities.Save(true, context.LocksOnEntities.Select(l => l.LockedObjects).Concat(), changedFrontEntities);
            }

            // Revisions are read after saving, so the result carries the revisions produced by the
            // save.
            return GetSubmittedEntities(changedFrontEntities, changedCommonEntities);
        }

        /// <summary>
        /// Находит все события для журнала действий
        /// </summary>
        public void GenerateUserEvents(IDictionary<int, object> createdEntities)
        {
            // Every changed delivery gets an edit event, whether or not any dish was added to it.
            foreach (var deliveryOrder in context.CachedEntities.ChangedDeliveryOrders)
            {
                ICustomerEntity customer = deliveryOrder.Delivery.GetCustomer();
                context.UserEvents.Add(Services.FrontEvents.CreateDeliveryEdited(deliveryOrder, context.User,
                    customer, context.User));
            }

            if (createdEntities != null)
            {
                var allOrders = context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders);
                // Only compound items among the created entities produce an added-dish event, and
                // only when one of the changed orders contains them; others are ignored.
                createdEntities.Values.OfType<ICompoundOrderItemBuilder>().ForEach(compoundItem =>
                {
                    IBaseOrderBuilder order = allOrders.FirstOrDefault(o => o.Items.Contains(compoundItem));

                    if (order == null)
                    {
                        return;
                    }

                    AddCompoundItemJournalEvent(order, compoundItem);
                });
            }
        }

        /// <summary>
        /// Отправляет на front-клиент все события
        /// </summary>
        public void SaveUserEvents()
        {
            // Events are saved in the order they were added to the context.
            foreach (var userEvent in context.UserEvents)
            {
                userEvent.SaveEvent();
            }
        }
        

        /// <summary>
        /// Освобождает ресурсы, использованные редактором сессии.
        /// </summary>
        public void Dispose()
        {
            // Disposes the session first, then releases every lock held on entities.
            session.Dispose();
            context.LocksOnEntities.DisposeItems();
        }
    }
}
