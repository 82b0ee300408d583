/*
 * Handles discount cards and the discount items of an order builder. Card lookup asks each
 * provider in turn: the regular card driver always comes first, and the lucky ticket driver is
 * added only when a lucky ticket device exists. Created or updated cards are queued for saving
 * through the cash server. Discount items are added with one-per-type and service-fee checks.
 * Narrowing the entries or guests a simple discount covers swaps the item for a copy and fires
 * discounted or discount-deleted events for each pair that changed. The public Remove methods go
 * through a private per-item helper, which either does nothing, drops the whole discount, or calls
 * the matching Update method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using braratroCard5.Mobile.Contracts;
using log4net;
using Brarovo.CashServer.Commands.Discounts;
using Brarovo.CashServer.Commands.ServiceChargeCommands;
using Brarovo.CashServer.Commands.Users;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.Orders.NotPersistedEntries;
using Brarovo.CashServer.Data.Users;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Availability;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontEvents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Users;
using Brarovo.CashServer.Services.EntityLog;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Interfaces;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.Nomenclature.Front;
using Brarovo.CashServer.Services.Notification;
using Brarovo.CashServer.Services.ProductionScheduler.Front;
using Brarovo.CashServer.Services.Promozavr;
using Brarovo.CashServer.Services.SeviceFees;
using Brarovo.CashServer.Services.Settings;
using Brarovo.CashServer.Services.Taxes;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using MagnetTrackData = Brarovo.Framework.Common.CardProcessor.MagnetTrackData;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Threading;
using IxteMex.Api.Data.Orders;
using IxteMex.Localization.Resources;
using Brarovo.Licensing;
using Brarovo.MobileServer;
using IDiscountService = Brarovo.CashServer.Services.IDiscountService;
using IDiscountCard = Brarovo.CashServer.Services.Data.IDiscountCard;
using IDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;

namespace Brarovo.CashServer.DiscountSystem
{
    internal sealed partial class DiscountService : ServiceBase, IDiscountService
    {
        /// <summary>
        /// Dependencies stored by the constructor. _entitiesManager supplies server entities for
        /// constraint and device queries, _dataFactory builds new cards, and _cashServer queues
        /// card saves.
        /// </summary>
        private ICashServer _cashServer;
        private IDataFactory _dataFactory;
        private IEntitiesManager _entitiesManager;
        private IOrderService _orderService;
        private IConfigService _configService;
        private IPriceListService _priceListService;
        private ICustomerToOrderBindingService _customerToOrderBindingService;
        private IBraratroCard51DiscountsCachingService _braratroCard51DiscountsCachingService;

        /// <summary>
        /// Arguments are stored without null checks; the base class receives the service provider
        /// and null.
        /// </summary>
        public DiscountService(ICashServer cashServer, IDataFactory dataFactory, IEntitiesManager entitiesManager, IOrderService orderService, IConfigService configService, IPriceListService priceListService, ICustomerToOrderBindingService customerToOrderBindingService, IBraratroCard51DiscountsCachingService braratroCard51DiscountsCachingService, IServiceProvider serviceProvider) : base(serviceProvider, null)
        {
            _cashServer = cashServer;
            _dataFactory = dataFactory;
            _entitiesManager = entitiesManager;
            _orderService = orderService;
            _configService = configService;
            _priceListService = priceListService;
            _customerToOrderBindingService = customerToOrderBindingService;
            _braratroCard51DiscountsCachingService = braratroCard51DiscountsCachingService;
        }

        /// <summary>
        /// Returns false only when a not-deleted constraint marked Unbound pairs exactly this
        /// payment type id with this discount type id. For example, a constraint {PaymentTypeId=P,
        /// DiscountTypeId=D, Unbound=true} makes (P, D) incompatible, while the same constraint
        /// with Unbound=false, or no constraint at all, leaves them compatible.
        /// </summary>
        private bool CheckCompatibility(IPaymentType paymentType, IBaseDiscountType discountType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");
            if (discountType == null)
                throw new ArgumentNullException("discountType");

            return // Checked pte is not unbound to this discount type
                !_entitiesManager.ServerEntities.GetAllNotDeleted<IPaymentTypeDiscountConstraint>()
                    .Where(constraint => constraint.Unbound)
                    .Any(constraint => constraint.PaymentTypeId == paymentType.Id && constraint.DiscountTypeId == discountType.Id);
        }

        /// <summary>
        /// Сбрасывает выставленный ранее флаг HasFixedDiscounts, так как скидка сбрасывается.
        /// </summary>
        public void ResetHasFixedDiscounts(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            // Returns early when the flag is already false, so a no-op writes no log line.
            if (!orderBuilder.BraratroCard51Info.HasFixedDiscounts)
            {
                return;
            }
            Log.Info($"Resetting flag HasFixedDiscounts for order {orderBuilder.ToLogString()} to false.");
            orderBuilder.BraratroCard51Info.HasFixedDiscounts = false;
        }

        /// <summary>
        /// Queries the lucky ticket service synchronously. The result is a card with an empty
        /// error, or null with an empty error when the service finds nothing, or null with a
        /// localized error after one of the three handled exceptions. Any other exception
        /// propagates to the caller.
        /// </summary>
        public ILuckyTicketCard GetLuckyTicketCard(MagnetTrackData trackData, out string error)
        {
            if (trackData == null)
                throw new ArgumentNullException(nameof(trackData));

            try
            {
                var cardInfo = ServiceClientFactory.LuckyTicketService
                    .GetLuckyTicketCardInfo(trackData.ToRmsType())
                    .CallSync(new DeserializationContext());

                // The error is cleared before the null check, so "not found" returns null with an
                // empty message and callers can tell it from a failure that sets a message. The
                // out parameter is assigned on every path that returns.
                error = string.Empty;
                if (cardInfo != null)
                    return new LuckyTicketCard(cardInfo);
            }
            catch (BrarovoServiceConnectionException)
            {
                Log.Warn($"Can't find Lucky Ticket Card. No server connection.");
                error = DiscountCardLocalResources.LuckyTicketNoConnectionToRmsServer;
            }
            catch (BrarovoServiceInternalException ex)
            {
                Log.WarnFormat("Can't add Lucky Ticket Card {0} to order. {1}", trackData, ex.Message);
                error = string.Format(DiscountCardLocalResources.LuckyTicketCardNotFoundWarningFormat, ex.Message);
            }
            catch (BrarovoServiceException ex)
            {
                Log.WarnFormat("Can't add Lucky Ticket Card {0} to order. {1}", trackData, ex.AdditionalMesssage);
                error = string.Format(DiscountCardLocalResources.LuckyTicketCardNotFoundWarningFormat, ex.AdditionalMesssage);
            }
            return null;
        }

        /// <summary>
        /// As an iterator this runs lazily, so the device query runs again on each enumeration, and
        /// only once the caller asks for more than the first provider.
        /// </summary>
        public IEnumerable<IDiscountCardProvider> GetDiscountCardProviders()
        {
            yield return DiscountCardDriver.Instance;

            var hasLuckyTicketDevices = _entitiesManager.ServerEntities.GetAllNotDeleted<IDiscountDevice>().Any(discountDevice => discountDevice.IsLuckyTicket);
            if (hasLuckyTicketDevices)
                yield return LuckyTicketDriver.Instance;
        }

        public IDiscountCardInfo GetCardInfo(string cardNumber)
        {
            if (cardNumber == null)
                throw new ArgumentNullException("cardNumber");

            // ToList evaluates the providers once, so the device query runs a single time and the
            // list can be indexed.
            return GetCardInfo(GetDiscountCardProviders().ToList(), cardNumber);
        }

        /// <summary>
        /// The first provider that returns a non-null card wins, so list order decides precedence:
        /// with the default list, a number known to the regular card driver never reaches the lucky
        /// ticket driver. An empty list returns null.
        /// </summary>
        public IDiscountCardInfo GetCardInfo(IList<IDiscountCardProvider> cardProviders, string cardNumber)
        {
            if (cardProviders == null)
                throw new ArgumentNullException("cardProviders");
            if (cardNumber == null)
                throw new ArgumentNullException("cardNumber");

            for (var i = 0; i < cardProviders.Count; i++)
            {
                IDiscountCardInfo cardInfo = cardProviders[i].GetCardByNumber(cardNumber);
                if (cardInfo != null)
                    return cardInfo;
            }

            return null;
        }

        /// <summary>
        /// The price category and the card discount type cannot both be set, which throws
        /// InvalidOperationException; both may be null. The lookup goes through the full provider
        /// chain, and a new card is created when nothing is found or when the match is not an
        /// IDiscountCard.
        /// </summary>
        public IDiscountCard CreateOrUpdateDiscountCard(string cardNumber, string ownerName, IClientPriceCategory clientPriceCategory, ICardDiscountType cardDiscountType)
        {
            if (cardNumber == null)
                throw new ArgumentNullException("cardNumber");
            if (ownerName == null)
                throw new ArgumentNullException("ownerName");
            if (clientPriceCategory != null && cardDiscountType != null)
                throw new InvalidOperationException();

            var discountCard = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
            if (discountCard == null)
            {
                discountCard = _dataFactory.CreateDiscountCard(cardNumber, ownerName, clientPriceCategory, cardDiscountType);
            }
            else
            {
                discountCard.Update(ownerName, cardDiscountType, clientPriceCategory);
            }
            // A new update task with a fresh Guid is enqueued on every call, for both newly
            // created and updated cards.
            _cashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(new ByValueSaveOrUpdateEntity(Guid.NewGuid(), ObjectType.DiscountCard, discountCard.Id, new ByValue<PersistedEntity>(discountCard.ConvertTo())));

            return discountCard;
        }

        /// <summary>
        /// Contains tests for this exact item. If a different item of the same Type is already
        /// present, AddOrderDiscountItem still throws DiscountOrIncreaseAlreadyExistsException.
        /// </summary>
        public void AddOrderDiscountItemIfNotExists(IBaseOrderBuilder orderBuilder, IDiscountItem discountItem, bool fireEvent = true)
        {
            if (orderBuilder.Discounts.Items.Contains(discountItem))
            {
                return;
            }
            AddOrderDiscountItem(orderBuilder, discountItem, fireEvent);
        }

        /// <summary>
        /// Enforces at most one item per discount type, plus the service-fee rule below, before
        /// adding. The event is raised only after the item is in the order, and fireEvent=false
        /// adds it silently.
        /// </summary>
        public void AddOrderDiscountItem(IBaseOrderBuilder orderBuilder, IDiscountItem discountItem, bool fireEvent = true)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));
            if (orderBuilder.Discounts.Items.Any(d => d.Type.Equals(discountItem.Type)))
            {
                throw new DiscountOrIncreaseAlreadyExistsException();
            }
            //Для заказа допустимо содержания только одного сервисного сбора (при добавлении дополнительного бросить исключение)
            var existingOrderServiceFeeDiscountTypes =
                orderBuilder.Discounts.Items
                    .Where(d => d.IsServiceFee())
                    .SelectMany(x => ServiceFactory.Instance.Discounts.TryGetServiceChargeServiceFee(x.Type, null)?.DiscountTypeToService.Keys.Except(x.Type.AsSequence())
                        ?? Enumerable.Empty<IBaseDiscountType>());

            if (discountItem.IsServiceFee() && existingOrderServiceFeeDiscountTypes.Contains(discountItem.Type))
                throw new ServiceFeeAlreadyExistsException();

            orderBuilder.Discounts.Add(discountItem);

            if (fireEvent)
                OrderEventHelper.FireOrderDiscounted(orderBuilder, discountItem.AuthData?.User, discountItem);
        }

        public void RemoveApplicableEntries(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<Guid> orderEntryIdsToRemove)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (orderEntryIdsToRemove == null)
                throw new ArgumentNullException(nameof(orderEntryIdsToRemove));

            // Only ISimpleDiscountItem items are processed. The list is snapshotted with ToList
            // because each per-item call may remove or replace items in Discounts while the loop
            // runs.
            orderBuilder.Discounts.Items.OfType<ISimpleDiscountItem>().ToList().ForEach(discountItem => RemoveApplicableEntries(orderBuilder, discountItem, orderEntryIdsToRemove));
        }

        /// <summary>
        /// Trims the given entry ids from one discount, keeping the amounts of the entries that
        /// remain. Example: {e1:10, e2:5} minus {e2} gives {e1:10}, which is passed to
        /// UpdateApplicableEntries. Minus {e3} leaves the set unchanged and returns. Minus {e1, e2}
        /// leaves nothing and removes the whole discount.
        /// </summary>
        private void RemoveApplicableEntries(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem, IEnumerable<Guid> orderEntryIdsToRemove)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));
            if (orderEntryIdsToRemove == null)
                throw new ArgumentNullException(nameof(orderEntryIdsToRemove));

            if (!orderBuilder.Discounts.Items.Contains(discountItem))
                throw new ArgumentException("Order doesn't contain this discount item, add it to order first.", "discountItem");

            // A null entry set is left untouched; there is nothing to trim.
            if (discountItem.ApplicableEntryIds == null)
                return;

            var newOrderEntryAndDiscounts =
                discountItem.ApplicableEntryIds
                .Where(x => !orderEntryIdsToRemove.Contains(x.Key))
                .ToList();

            // Returning when nothing was removed avoids replacing the item and firing empty change
            // events.
            if (newOrderEntryAndDiscounts.SetEqual(discountItem.ApplicableEntryIds))
                return;

            if (newOrderEntryAndDiscounts.IsEmpty())
            {
                // A discount with no applicable entries left is removed from the order instead of
                // being kept with an empty set.
                RemoveOrderDiscountItem(orderBuilder, discountItem, null);
                return;
            }
            UpdateApplicableEntries(orderBuilder, discountItem, newOrderEntryAndDiscounts);
        }

        public void UpdateApplicableEntriesWithUserSum(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem, IEnumerable<Guid> orderEntryIds)
        {
            // The entry and amount pairs come from the item's GetWithUserSum for the given ids and
            // then go through the normal update path.
            UpdateApplicableEntries(orderBuilder, discountItem, discountItem.GetWithUserSum(orderEntryIds));
        }

        /// <summary>
        /// The item is replaced rather than modified: a copy for the new pairs is added and the
        /// original is removed. Any reference to the old item no longer passes the Contains checks
        /// in these methods. Events still carry the original item, and each is fired only when its
        /// set is non-empty.
        /// </summary>
        public void UpdateApplicableEntries(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem, IEnumerable<KeyValuePair<Guid, decimal>> orderEntryAndDiscounts)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));
            if (orderEntryAndDiscounts == null)
                throw new ArgumentNullException(nameof(orderEntryAndDiscounts));

            if (!orderBuilder.Discounts.Items.Contains(discountItem))
                throw new ArgumentException("Order doesn't contain this discount item, add it to order first.", "discountItem");

            var discountItemCopy = discountItem.CreateCopyApplicableFor(orderEntryAndDiscounts);

            orderBuilder.Discounts.Remove(discountItem);
            orderBuilder.Discounts.Add(discountItemCopy);

            // Pairs are compared by both id and amount, so an entry whose amount changes counts as
            // both added and deleted. Example: old {e1:10, e2:5} and new {e1:10, e2:7, e3:3} give
            // added {e2:7, e3:3} and deleted {e2:5}. A null old set counts as empty, so every new
            // pair is added.
            var addedAffectedDishes = GetOrderEntries(orderBuilder.Items, discountItemCopy.ApplicableEntryIds.Except(discountItem.ApplicableEntryIds ?? Enumerable.Empty<KeyValuePair<Guid, decimal>>()));
            var deletedAffectedDishes = GetOrderEntries(orderBuilder.Items, (discountItem.ApplicableEntryIds ?? Enumerable.Empty<KeyValuePair<Guid, decimal>>()).Except(discountItemCopy.ApplicableEntryIds));
            if (addedAffectedDishes.Count > 0)
                OrderEventHelper.FireOrderDiscounted(orderBuilder, discountItem.AuthData?.User, discountItem, addedAffectedDishes);
            if (deletedAffectedDishes.Count > 0)
                OrderEventHelper.FireOrderDiscountDeleted(orderBuilder, discountItem.AuthData?.User, discountItem, deletedAffectedDishes);
        }

        /// <summary>
        /// Works like UpdateApplicableEntries but for guests.
        /// </summary>
        public void UpdateApplicableGuests(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem, IEnumerable<KeyValuePair<Guid, decimal>> guestIdsAndDiscounts)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));
            if (guestIdsAndDiscounts == null)
                throw new ArgumentNullException(nameof(guestIdsAndDiscounts));

            if (!orderBuilder.Discounts.Items.Contains(discountItem))
                throw new ArgumentException("Order doesn't contain this discount item, add it to order first.", "discountItem");

            var discountItemCopy = discountItem.CreateCopyApplicableGuestFor(guestIdsAndDiscounts);

            orderBuilder.Discounts.Remove(discountItem);
            orderBuilder.Discounts.Add(discountItemCopy);

            var addedAffectedGuestIds = discountItemCopy.ApplicableGuestIds.Except(discountItem.ApplicableGuestIds ?? Enumerable.Empty<KeyValuePair<Guid, decimal>>());
            // Changed pairs are matched to orderBuilder.Guests by id, so ids with no guest in the
            // order drop out of the events. As with entries, an amount change makes a guest appear
            // in both the added and the deleted list.
            var addedAffectedGuests = orderBuilder.Guests.Where(i => addedAffectedGuestIds.Any(g => g.Key == i.Id)).ToList();
            var deletedAffectedGuestIds = (discountItem.ApplicableGuestIds ?? Enumerable.Empty<KeyValuePair<Guid, decimal>>()).Except(discountItemCopy.ApplicableGuestIds);
            var deletedAffectedGuests = orderBuilder.Guests.Where(i => deletedAffectedGuestIds.Any(g => g.Key == i.Id)).ToList();
            if (addedAffectedGuests.Count > 0)
                OrderEventHelper.FireOrderDiscounted(orderBuilder, discountItem.AuthData?.User, discountItem, null, addedAffectedGuests);
            if (deletedAffectedGuests.Count > 0)
                OrderEventHelper.FireOrderDiscountDeleted(orderBuilder, discountItem.AuthData?.User, discountItem, null, deletedAffectedGuests);
        }

        public void RemoveApplicableGuests(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<Guid> guestIdsToRemoveDiscounts)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (guestIdsToRemoveDiscounts == null)
                throw new ArgumentNullException(nameof(guestIdsToRemoveDiscounts));

            // Snapshotted for the same reason as in RemoveApplicableEntries: items may be replaced
            // or removed during the loop.
            orderBuilder.Discounts.Items
                .OfType<ISimpleDiscountItem>()
                .ToList()
                .ForEach(discountItem => RemoveApplicableGusests(orderBuilder, discountItem, guestIdsToRemoveDiscounts));
        }

        /// <summary>
        /// Mirrors the entry version for guests: a null set is left alone, an unchanged set
        /// returns, and an empty result removes the whole discount even if it still lists
        /// applicable entries.
        /// </summary>
        private void RemoveApplicableGusests(IBaseOrderBuilder orderBuilder, ISimpleDiscountItem discountItem, IEnumerable<Guid> orderGuestIdsToRemove)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException(nameof(orderBuilder));
            if (discountItem == null)
                throw new ArgumentNullException(nameof(discountItem));
            if (orderGuestIdsToRemove == null)
                throw new ArgumentNullException(nameof(orderGuestIdsToRemove));

            if (!orderBuilder.Discounts.Items.Contains(discountItem))
                throw new ArgumentException("Order doesn't contain this discount item, add it to order first.", "discountItem");

            if (discountItem.ApplicableGuestIds == null)
                return;

            var newOrderEntryAndDiscounts =
                discountItem.ApplicableGuestIds
                .Where(x => !orderGuestIdsToRemove.Contains(x.Key))
                .ToList();

            if (newOrderEntryAndDiscounts.SetEqual(discountItem.ApplicableGuestIds))
                return;

            if (newOrderEntryAndDiscounts.IsEmpty())
            {
                RemoveOrderDiscountItem(orderBuilder, discountItem, null);
                return;
            }
            // The remaining guests keep their amounts. Example: {g1:4, g2:6} minus {g1} is passed
            // on as {g2:6}.
            UpdateApplicableGuests(orderBuilder, discountItem, newOrderEntryAndDiscounts);
        }
    }
}
