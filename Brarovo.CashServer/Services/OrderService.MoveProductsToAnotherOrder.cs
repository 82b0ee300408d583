/*
 * Moves a chosen set of items from one order builder to another, keeping combos whole. It
 * validates the inputs and, on a register reporting OFD 1.2 or higher, the marking-code limit
 * before changing anything. It then removes the items and combos from the source and drops source
 * guests left without items. Next it gives the moved items new guest ids and adds them to the
 * target in rank order. Finally it renumbers serve groups, clears promotional discount links,
 * updates cooking places and prints a move cheque when already printed dishes change table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Utils;
using Brarovo.CashServer.Services.Core.Caches;
using Brarovo.CashServer.Services.Core.Convert;
using Brarovo.CashServer.Services.CourseDispatcher.Events.Models;
using Brarovo.CashServer.Services.DepartmentCards.Processors;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.ExternalMapper.ExternalDataProviders;
using Brarovo.CashServer.Services.ExternalMapper.ExternalService;
using Brarovo.CashServer.Services.ExternalMapper.ExternalServiceApi;
using Brarovo.CashServer.Services.GiftCertificates.CertificateImportEntryDescriptions.Blanks;
using Brarovo.CashServer.Services.GiftCertificates.Notifications;
using Brarovo.CashServer.Services.GiftCertificates.Orders;
using Brarovo.CashServer.Services.GiftCertificates.Orders.Builders;
using Brarovo.CashServer.Services.GiftCertificates.Orders.Payments;
using Brarovo.CashServer.Services.GiftCertificates.Orders.Payments.Additionals;
using Brarovo.CashServer.Services.GiftCertificates.Orders.Payments.Builders;
using Brarovo.CashServer.Services.GiftCertificates.Orders.Payments.OrderGiftCertificate;
using Brarovo.CashServer.Services.GiftCertificates.Orders.Utils;
using Brarovo.CashServer.Services.GiftCertificates.Requests.Orders;
using Brarovo.CashServer.Services.GiftCertificates.Requests.Orders.Builders;
using Brarovo.CashServer.Services.GiftCertificates.Responses.Orders;
using Brarovo.CashServer.Services.GiftCertificates.Responses.Orders.Builders;
using Brarovo.CashServer.Services.Jobs;
using Brarovo.CashServer.Services.CourseDispatcher;
using Brarovo.CashServer.Services.CourseDispatcherPreparing;
using Brarovo.CashServer.Services.CourseDispatcherPreparing.Entities.CookingPlaceGroups;
using Brarovo.CashServer.Services.CourseDispatcherPreparing.Events;
using Brarovo.CashServer.Services.CourseDispatcherPreparing.Events.OrderEvents;
using Brarovo.CashServer.Services.CourseDispatcherPreparing.Managers;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.ExternalItems;
using Brarovo.CashServer.Services.Data.Loyalty;
using Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramCustom;
using Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramCustom.Requests;
using Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate;
using Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate.Requests.Cards.UseBonuses;
using Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate.Requests.Purchase;
using Brarovo.CashServer.Services.Data.Loyalty.LoyaltyProgramPaylate.Requests.Purchase.WriteOff;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.CrossPlatform;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.ExternalCalls;
using Brarovo.CashServer.Services.ExternalModifiers;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Interfaces;
using Brarovo.CashServer.Services.Interfaces.Receipts;
using Brarovo.CashServer.Services.CheckItemGiftCertificates.DataContainers.Builders;
using Brarovo.CashServer.Services.CheckItemGiftCertificates.DataContainers.Requests;
using Brarovo.CashServer.Services.CheckItemGiftCertificates.DataContainers.Responses;
using Brarovo.CashServer.Services.PaymentQueues;
using Brarovo.CashServer.Services.Receipts;
using Brarovo.CashServer.Services.SiteApi;
using Brarovo.CashServer.Services.SyncMasterClasses.Lib;
using Brarovo.CashServer.Services.TmpCloseAndPrintOrder;
using Brarovo.CashServer.Services.InteropObjects;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using IxteMex.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System.Collections.Concurrent;
using Brarovo.CrossPlatformUtils.Extensions;
using Brarovo.CashServer.Services.CollectibleCards;
using Brarovo.CashServer.Services.CollectibleCards.Exceptions;
using Brarovo.CashServer.Services.CollectibleCards.Impl;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// The two builders are changed in place. cookingPlaceDictionary is not checked here and is
        /// passed on unchanged to UpgradeCookingPlaces.
        /// </summary>
        public void MoveProductsToAnotherOrder(
            IBaseOrderBuilder orderBuilderFrom,
            IBaseOrderBuilder orderBuilderTo,
            IReadOnlyCollection<IRootOrderItemBuilder> itemsToMove,
            IReadOnlyList<IBaseOrderGuest> newGuests,
            IReadOnlyDictionary<IProduct, (IRestaurantSection Place, IReadOnlyList<IRestaurantSection> ReserveCookingPlaces)> cookingPlaceDictionary)
        {
            if (orderBuilderFrom == null)
            {
                throw new ArgumentNullException(nameof(orderBuilderFrom));
            }

            if (orderBuilderTo == null)
            {
                throw new ArgumentNullException(nameof(orderBuilderTo));
            }

            if (itemsToMove == null)
            {
                throw new ArgumentNullException(nameof(itemsToMove));
            }

            if (newGuests == null)
            {
                throw new ArgumentNullException(nameof(newGuests));
            }

            // The property is read once into a local. A null register skips the marking-code check
            // entirely.
            var defaultCashRegister = DefaultCashRegister;
            if (defaultCashRegister?.IsOfdVersion12OrHigher == true)
            {
                // Adds the codes on the moved items, counted on the source, to the target's count
                // taken with no item filter. For example, 100 moved codes and 28 on the target
                // total 128, which reaches the limit and throws before either order is modified.
                if (orderBuilderFrom.CountPotentialOrExistNotDeletedCodes(
                        orderBuilderFrom.Items.Where(
                            orderItem => itemsToMove.Any(orderItemModel => orderItem.Id == orderItemModel.Id))) +
                    orderBuilderTo.ToBaseOrder().CountPotentialOrExistNotDeletedCodes(null) >=
                    128)
                {
                    throw new OrderMarkLimitReachedException();
                }
            }

            // Each distinct source guest of the moved items needs its own entry in newGuests,
            // which is what the count check below enforces.
            var movingGuestIds = itemsToMove
                .Select(item => item.GuestId)
                .Distinct()
                .ToList();

            if (movingGuestIds.Count > newGuests.Count)
            {
                throw new ArgumentException($"There are {itemsToMove.Count} items to move from {movingGuestIds.Count} guests to {newGuests.Count} guests.");
            }

            // Each element is either a combo, holding its builder and its member items, or a
            // standalone item. Later steps branch on this with Case.
            var items = SplitMovingItemsIntoComboGroups(itemsToMove, orderBuilderFrom.Combos)
                            .Select(x => x.Select(combo => new { Builder = combo.First, Items = combo.Second },
                                                           item  => item))
                            .ToList();

            // A combo is detached from the source before its member items are removed. Standalone
            // items are removed directly. Both removals pass false.
            items.ForEach(x => x.Case(combo =>
                                      {
                                          Services.Combo.RemoveCombo(orderBuilderFrom, combo.Builder);

                                          combo.Items.ForEach(comboItem => RemoveItem(orderBuilderFrom, comboItem, false));
                                      },
                                      item  => RemoveItem(orderBuilderFrom, item, false)));

            // Finds moving guests that no longer have any item left on the source and maps their
            // ids to guest objects. Take(Guests.Count - 1) leaves at least one guest on the source
            // even if every guest's items moved. ToList materialises the list before RemoveGuest
            // changes Guests, so the collection is not enumerated while it is being modified.
            movingGuestIds.Except(orderBuilderFrom.Items.Select(item => item.GuestId))
                          .Join(orderBuilderFrom.Guests,
                                guestId => guestId,
                                guest => guest.Id,
                                (guestId, guest) => guest)
                          .Take(orderBuilderFrom.Guests.Count - 1)
                          .ToList()
                          .ForEach(guest => RemoveGuest(orderBuilderFrom, guest, true));

            // Groups are keyed by the combo builder's guest for combos and by the item's own guest
            // otherwise. They keep the order in which their keys first appear. Group n takes
            // newGuests[n], so items of guests 5, 5, 3 go to newGuests[0], newGuests[0],
            // newGuests[1].
            items.GroupBy(x => x.Case(combo => combo.Builder.GuestId, item => item.GuestId))
                .Select((guestItems, guestIndex) => new { Items = guestItems, guestId = newGuests[guestIndex].Id })
                .ForEach(o => o.Items.ForEach(x => x.Case(combo =>
                                                               {
                                                                   // A combo's builder and all of its member items get
                                                                   // the same new guest, so the combo stays on one
                                                                   // guest.
                                                                   combo.Builder.GuestId = o.guestId;
                                                                   combo.Items.ForEach(comboItem => comboItem.GuestId = o.guestId);
                                                               },
                                                               item  =>
                                                               {
                                                                   item.GuestId = o.guestId;
                                                               })));


            // Sorting by OrderRank keeps the source sequence on the target. Member items are added
            // before their combo, the reverse of the removal order above.
            items.OrderBy(x => x.Case(combo => combo.Builder.OrderRank, item => item.OrderRank))
                .ForEach(x => x.Case(combo =>
                                     {
                                         combo.Items.ForEach(comboItem => AddItem(orderBuilderTo, comboItem));
                                         Services.Combo.AddCombo(orderBuilderTo, combo.Builder);
                                     },
                                     item => AddItem(orderBuilderTo, item)));


            // Определяем группы подачи на новом заказе и обновляем для переносимых блюд
            itemsToMove
                .OfType<ICookingOrderItemBuilder>()
                .Where(item => item.ServeGroupNumber != 0)
                .GroupBy(item => item.ServeGroupNumber)
                .OrderBy(serveGroup => serveGroup.Key)
                .Select(serveGroup => new
                {
                    items = serveGroup,
                    newGroupNumber = orderBuilderTo.GetNextServeGroupNumber()
                })
                .ForEach(serveGroup => serveGroup.items.ForEach(item => item.ServeGroupNumber = serveGroup.newGroupNumber));

            // Для блюд по акции зачистим у заказа ссылку на скидку, а то БЛЯТЬ НЕВОЗМОЖНО перенести ассортиментную по акцию акцию
            itemsToMove
                .OfType<IProductOrderItemBuilder>()
                .ForEach(item => item.FlyerDiscount = null);

            // Runs last among the item updates, after the guests, serve groups and discount links
            // above are final.
            UpgradeCookingPlaces(itemsToMove, cookingPlaceDictionary);

            // Если переносят напечатанные блюда, то печатают чек - снятие с заказа в связи с его переносом
            if (itemsToMove.OfType<ICookingOrderItemBuilder>().Any(item => item.Printed())
                && orderBuilderFrom.Tables.First() != orderBuilderTo.Tables.First())
            {
                PrintProductsMoveCheque(orderBuilderFrom, orderBuilderTo);
            }
        }
    }
}
