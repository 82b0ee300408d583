using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.braratroCard51;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.MarkingOfGoods;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.OrderTags;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Receipts;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Loyalty;
using Brarovo.CashServer.Services.MobileNotifications.Requests;
using Brarovo.CashServer.Services.Notifications;
using Brarovo.CashServer.Services.Synchronization;
using Brarovo.CrossPlatformUtils.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Работа с заказом
	/// </summary>
	internal sealed partial class OrderService : ServiceBase, IOrderService {
        /// <param name="group">Отдел.</param>
        /// <exception cref="ArgumentNullException"><paramref name="group" /> is <see langword="null" />.</exception>
        public bool NeedToSplitOrderBySettings(IGroup group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            return Services.Config.NeedSplitOrderBetweenCashRegisters  || group.IsMultiTaxationSystemsConfiguration();
        }

        /// <summary>
        /// Создает новый заказ на основе <paramref name="sourceOrderBuilder"/>
        /// и в нём оставляет только блюда, комбо-наборы, платежи и гостей, связанных с гостем <paramref name="targetGuestId"/>.
        /// </summary>
        /// <param name="sourceOrderBuilder">Существующий (в этом кассовом сервере) заказ.</param>
        /// <param name="targetGuestId">Гость, для которого создаётся новый заказ.</param>
        private static IBaseOrderBuilder CreateNewOrderBasedOn(IBaseOrderBuilder sourceOrderBuilder, Guid targetGuestId)
        {
            // The clone gets a new Id, so the source order is left untouched until the child is
            // fully built.
            IBaseOrderBuilder newOrderBuilder= sourceOrderBuilder.Clone(Guid.NewGuid());
            RemoveOrderEntitiesExceptGuest(newOrderBuilder, targetGuestId);

            // The clone carries the source's removed items and bonus items, which belong only to
            // the source order and would otherwise appear twice.
            newOrderBuilder.RemovedOrderItems.Clear();
            newOrderBuilder.Number = Services.MainCashInfo.GetNextOrderNumber();
            newOrderBuilder.BonusItems.Clear();
            // Сброс связей к создавшим заказам
            newOrderBuilder.SourceOrderInfo = null;
            // A child of a child keeps pointing to the first order of the group; only a
            // first-level split starts a new group at the source order.
            newOrderBuilder.GroupOrderInfo = sourceOrderBuilder.GroupOrderInfo ?? new OrderIdAndNum(sourceOrderBuilder.Id, sourceOrderBuilder.Number);
            // Both the child and the source get ChildOrderInfo pointing to the source order, so
            // the pair can be linked after saving.
            newOrderBuilder.ChildOrderInfo = new OrderIdAndNum(sourceOrderBuilder.Id, sourceOrderBuilder.Number);
            // У вновь создаваемых заказов всего 1 гость
            newOrderBuilder.InitialGuestsAmount = 1;

            return newOrderBuilder;
        }

        private static void RemoveOrderEntitiesExceptGuest(IBaseOrderBuilder orderBuilder, Guid targetGuestId) {
            orderBuilder.Items.RemoveAll(x => x.GuestId != targetGuestId);
            orderBuilder.Combos.RemoveAll(x => x.GuestId != targetGuestId);
            orderBuilder.Payments.RemoveAll(x => x.GuestId != targetGuestId);
            orderBuilder.Guests.RemoveAll(x => x.Id != targetGuestId);
            
            // The keys are copied to an array before removal, because removing from the dictionary
            // while enumerating its Keys would throw.
            var keysToRemove = orderBuilder.DetailedVatInvoiceParameters
                ?.Keys
                .Where(x => x != targetGuestId)
                .ToArray();
            orderBuilder.DetailedVatInvoiceParameters?.RemoveRange(keysToRemove);
            // An empty map is replaced with null, so later checks can treat "no VAT invoice
            // parameters" as a single state.
            if (orderBuilder.DetailedVatInvoiceParameters?.Count == 0)
                orderBuilder.DetailedVatInvoiceParameters = null;
        }

        /// <summary>
        /// Удаляет из заказа блюда, комбо-наборы, платежи и гостя, связанные с гостем <paramref name="targetGuestId"/>.
        /// </summary>
        /// <param name="orderBuilder">Изменяемый заказ.</param>
        /// <param name="targetGuestId">Гость, для которого идёт разделение.</param>
        private static void RemoveGuestOrderEntities(IBaseOrderBuilder orderBuilder, Guid targetGuestId)
        {
            orderBuilder.Items.RemoveAll(x => x.GuestId == targetGuestId);
            orderBuilder.Combos.RemoveAll(x => x.GuestId == targetGuestId);
            orderBuilder.Payments.RemoveAll(x => x.GuestId == targetGuestId);
            orderBuilder.Guests.RemoveAll(x => x.Id == targetGuestId);

            var keysToRemove = orderBuilder.DetailedVatInvoiceParameters
                ?.Keys
                .Where(x => x == targetGuestId)
                .ToArray();
            orderBuilder.DetailedVatInvoiceParameters?.RemoveRange(keysToRemove);
            if (orderBuilder.DetailedVatInvoiceParameters?.Count == 0)
                orderBuilder.DetailedVatInvoiceParameters = null;
        }

        private void ProcessParentAndChildOrdersAndSave(
            IBaseOrderBuilder sourceOrderBuilder,
            IBaseOrderBuilder childOrderBuilder,
            (decimal newSumDeltaForSourceOrder, decimal newSumDeltaForChildOrder) deltas,
            ILockedObjectsToken parentAndChildOrdersToken,
            Action<string> changeProgressBarMessage)
        {
            // The child is built for exactly one guest, and that guest's Id is what gets removed
            // from the source below.
            if (childOrderBuilder.Guests.Count != 1)
            {
                throw new InvalidOperationException(
                    $"Cannot process child order {childOrderBuilder.ToLogString()}. Order {childOrderBuilder.ToLogString()} must contain one guest, actual is {childOrderBuilder.Guests.Count}.");
            }

            // This is the total of both parts, e.g. 700 + 300 = 1000; each order's share of sum
            // discounts is its own delta out of this total.
            var paymentsProportion = deltas.newSumDeltaForSourceOrder + deltas.newSumDeltaForChildOrder;

            if (sourceOrderBuilder.BraratroCard51Info.OrderSplit)
                UpdateBraratroCardDiscountItemsId(childOrderBuilder);

            // With combo split mode, loyalty-card logic is run in both directions, each order
            // seeing the other as its counterpart, before discounts are split.
            if (sourceOrderBuilder.PaymentSplitMode == PaymentSplitMode.Combo &&
                childOrderBuilder.Combos.Any())
            {
                ProcessBraratroCard51LogicAfterOrderWasSplitted(sourceOrderBuilder,childOrderBuilder.AsSequence());
                ProcessBraratroCard51LogicAfterOrderWasSplitted(childOrderBuilder, sourceOrderBuilder.AsSequence());
            }

            SplitDiscountsProportionally(childOrderBuilder, deltas.newSumDeltaForChildOrder, paymentsProportion);
            // This runs after the child's discounts are split but before the guest's entities are
            // removed from the source, so the source still holds the moved items at this point.
            ProcessBraratroCard51LogicAfterOrderWasSplitted(sourceOrderBuilder, childOrderBuilder.AsSequence());

            var childOrderGuestId = childOrderBuilder.Guests.Single().Id;
            // The guest is removed from the source only after the child's discounts are
            // recalculated, since that step still needs the full source.
            RemoveGuestOrderEntities(sourceOrderBuilder, childOrderGuestId);

            if (sourceOrderBuilder.BraratroCard51Info.OrderSplit)
                Services.BraratroCard51DiscountsCaching.ClearDiscountCache();

            // The source is split with its remaining share, e.g. 700 of 1000, after its guest
            // entities are gone.
            SplitDiscountsProportionally(sourceOrderBuilder, deltas.newSumDeltaForSourceOrder, paymentsProportion);

            // One guest has moved to the child, so the source count drops by one.
            sourceOrderBuilder.InitialGuestsAmount--;
            sourceOrderBuilder.ChildOrderInfo = new OrderIdAndNum(sourceOrderBuilder.Id, sourceOrderBuilder.Number);

            // Both orders are saved together under one token, so the parent and child are stored
            // as a pair.
            Services.FrontEntities.Save(new[] { sourceOrderBuilder, childOrderBuilder }.Select(x => x.ToBaseOrder()), parentAndChildOrdersToken);

            if (Services.ApiExtensions.Notifications.HasChildOrderCreatedHandlers)
            {
                Services.ApiExtensions.Notifications.OnChildOrderCreated(sourceOrderBuilder.Id, childOrderBuilder.Id, parentAndChildOrdersToken, changeProgressBarMessage);

                // Обновляем локальные объекты, т.к. они могут изменяться в обработчиках события
                sourceOrderBuilder = Services.FrontEntities.Get<IBaseOrderEntity>(sourceOrderBuilder.Id).CreateBuilder();
                // Event handlers may have changed the saved orders, so the events below are built
                // from freshly loaded copies.
                childOrderBuilder = Services.FrontEntities.Get<IBaseOrderEntity>(childOrderBuilder.Id).CreateBuilder();
            }

            IOrderPrices orderPrices =
                Services.PriceList.CalculateOrGetFixedPriceInfos(childOrderBuilder);

            // Prices for the events come from the child order, because the moved dishes now belong
            // to it.
            var baseOrderEntryForEvents = GetIncludedItems(childOrderBuilder)
                .SelectMany(item => item.GetLinearEventEntries(orderPrices))
                .ToList();

            OrderEventHelper.FireDishMovedBetweenOrders(sourceOrderBuilder, childOrderBuilder,
                baseOrderEntryForEvents);
        }

        /// <summary>
        /// Заменяет в скидках создаваемого заказа старые Id блюд, использовавшиеся для расчета суммы скидок, на реальные, которые были до процедуры разделения (используя таблицу соответствий)
        /// </summary>
        /// <param name="childOrderBuilder">создаваемый заказ, куда перемещаются блюда</param>
        private static void UpdateBraratroCardDiscountItemsId(IBaseOrderBuilder childOrderBuilder)
        {
            //сначала собираем набор связки блюдо-скидка из таких скидок
            var orderItemsSplitCorrespondence =
                childOrderBuilder.Items.WithIncludedChildren().Where(t =>
                    t.GetCopiedFromId() != Guid.Empty).Select(t => (t.Id, CopiedFromId: t.GetCopiedFromId())).ToArray();

            //на каждый такой набор добавляем измененную связку скидка-блюдо (с актуальным значением блюда)
            foreach (var braratroCardDiscountItem in childOrderBuilder.Discounts.Items.OfType<IBraratroCardDiscountItem>())
            {
                foreach (var orderItemsSplitCorrespondenceElement in orderItemsSplitCorrespondence)
                {
                    braratroCardDiscountItem.UpdateDiscountItemId(orderItemsSplitCorrespondenceElement.Id,
                        orderItemsSplitCorrespondenceElement.CopiedFromId);
                }
            }
        }


        /// <summary>
        /// Перераспределяет скидки согласно части, которую занимает заказ в заказе суммарном
        /// </summary>
        /// <param name="orderBuilder">Модифицируемый заказ</param>
        internal static void SplitDiscountsProportionally(
            IBaseOrderBuilder orderBuilder,
            decimal orderSumBeforeSplit, 
            decimal orderSum)
        {
            // A closed order is not repriced; only fixed discounts for its present entries are
            // kept and the rounding discounts are fixed again.
            if (orderBuilder.Status == OrderStatus.CLOSED)
            {
                //не рассчитываем уже закрытые заказы, может произойти пересчет со старыми ценами
                orderBuilder.Discounts.ClearFixedDiscountsExceptOfEntries(orderBuilder.Items.WithIncludedChildren());
                orderBuilder.Discounts.RefixRoundDiscounts(orderBuilder);
                return;
            }

            orderBuilder.UpdateDiscountsApplicableEntries();

            SplitDiscounts(orderBuilder, orderSumBeforeSplit, orderSum);

            var prices = Services.PriceList.CalculateOrderPrices(orderBuilder.Items, orderBuilder);

            var appliedDiscounts = Services.Discounts.ApplyDiscounts(orderBuilder, prices).ToArray();

            var taxes = Services.PriceList.CalculateOrderTaxes(orderBuilder.Items, orderBuilder, prices,
                appliedDiscounts);

            // The difference is taken from the expected share, e.g. a result of 305 against an
            // expected 300 gives a change of 5, which is recorded as a correction discount.
            var changeSum = Services.Orders.GetResultSum(orderBuilder, prices, appliedDiscounts, taxes) -
                            orderSumBeforeSplit;
            if (changeSum != 0)
            {
                // Необходимо зафиксировать скидку для того, чтобы не были переприменены другие фиксированные скидки, 
                // которые могут попасть в неё по номиналу
                Services.Discounts.AddCorrectionDiscountItem(orderBuilder, changeSum);
            }
        }


        /// <summary>
        /// Перераспределяет скидки согласно пропорции, в которой создаваемый заказ и исходный были разделены.
        /// </summary>
        /// <param name="orderBuilder">Кандидат на заказ, в котором необходимо перераспределить скидки</param>
        /// <param name="proportion">Пропорция (доля), которую занимают оставляемые блюда на исходном заказе или фрагмента на дочернем</param>
        /// <param name="totalSum">Сумма пропорции</param>
        internal static void SplitDiscounts(IBaseOrderBuilder orderBuilder, decimal proportion, decimal totalSum)
        {
            var simpleDiscounts = orderBuilder.Discounts.Items.OfType<ISimpleDiscountItem>().Where(x =>
                x.Type.DiscountByFlexibleSum() || x.Type.DiscountBySum());

            foreach (var discount in simpleDiscounts)
            {
                // Only sum discounts applied to the whole order are split; discounts tied to
                // entries or guests move together with them.
                if (discount.ApplicableEntryIds == null && discount.ApplicableGuestIds == null)
                {
                    if (discount is IBraratroCardDiscountItem braratroCardDiscountItem && orderBuilder.BraratroCard51Info.OrderSplit)
                    {
                        // Card discounts in a split order reduce their item sums by the other
                        // part's share of the total.
                        braratroCardDiscountItem.DecreaseDiscountItemsSum(totalSum, totalSum - proportion);
                    }
                    else
                    {
                        // The discount sum is distributed over the two shares and this order keeps
                        // the first part, e.g. 100 over (300, 700) gives 30.
                        var distrubutedSums = new[] {proportion, totalSum - proportion}
                            .CurrencySpecificDistributeUniformly(discount.GetDiscountSum());

                        discount.SetSumForcibly(distrubutedSums.First());
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies the discounts (<paramref name="discountItemsToCopy"/>, else the source's own;
        /// flyer discounts only with <paramref name="moveFliers"/>) to the target order. A sum
        /// discount on the whole order is shared as <see cref="SplitDiscounts"/> shares it: the
        /// target gets <paramref name="guestDiscountRatio"/> of it, the source keeps the rest, and
        /// at a ratio of 1 the source is left as it is (the front saves it only otherwise).
        /// </summary>
        public void CopyAndSplitDiscounts(IBaseOrderBuilder sourceOrder, IBaseOrderBuilder targetOrder, bool moveFliers,
            ILockedObjectsToken token, IEnumerable<IDiscountItem> discountItemsToCopy, decimal guestDiscountRatio)
        {
            if (sourceOrder == null)
                throw new ArgumentNullException(nameof(sourceOrder));
            if (targetOrder == null)
                throw new ArgumentNullException(nameof(targetOrder));

            foreach (var discount in (discountItemsToCopy ?? sourceOrder.Discounts.Items).ToList())
            {
                if (discount is IFlyerDiscountItem && !moveFliers)
                    continue;

                var copy = (IDiscountItem)discount.Clone();
                if (copy is ISimpleDiscountItem simpleCopy && simpleCopy.ApplicableEntryIds == null && simpleCopy.ApplicableGuestIds == null
                    && (simpleCopy.Type.DiscountByFlexibleSum() || simpleCopy.Type.DiscountBySum()))
                {
                    var sourceDiscount = guestDiscountRatio == decimal.One
                        ? null
                        : sourceOrder.Discounts.Items.OfType<ISimpleDiscountItem>().FirstOrDefault(d => d.Equals(discount));
                    if (copy is IBraratroCardDiscountItem braratroCardDiscountItem && sourceOrder.BraratroCard51Info.OrderSplit)
                    {
                        braratroCardDiscountItem.DecreaseDiscountItemsSum(decimal.One, decimal.One - guestDiscountRatio);
                        (sourceDiscount as IBraratroCardDiscountItem)?.DecreaseDiscountItemsSum(decimal.One, guestDiscountRatio);
                    }
                    else
                    {
                        var distributedSums = new[] { guestDiscountRatio, decimal.One - guestDiscountRatio }
                            .CurrencySpecificDistributeUniformly(simpleCopy.GetDiscountSum());
                        simpleCopy.SetSumForcibly(distributedSums[0]);
                        sourceDiscount?.SetSumForcibly(distributedSums[1]);
                    }
                }

                targetOrder.Discounts.Add(copy);
            }
        }

        /// <summary>
        /// Moves the dishes, combos, payments and the guest <paramref name="childOrderGuestId"/>
        /// into a new (child) order of <paramref name="childSum"/> and returns it locked. In the
        /// split by price every item is first cut between that guest and the others by the sums.
        /// </summary>
        public ILockHolder<IBaseOrderBuilder> CreateChildOrderForGuest(IBaseOrderEntity sourceOrder, Guid childOrderGuestId, decimal childSum,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            if (sourceOrder == null)
                throw new ArgumentNullException(nameof(sourceOrder));
            if (token == null)
                throw new ArgumentNullException(nameof(token));

            var sourceOrderBuilder = sourceOrder.CreateBuilder();
            var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrderBuilder);
            var deltas = GetSplitOrderItemsProportions(sourceOrderBuilder, childSum, prices);

            if (sourceOrderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByPrice)
                SplitOrderItemsPropotrionally(sourceOrderBuilder, childOrderGuestId, deltas.newSumDeltaForChildOrder, deltas.newSumDeltaForSourceOrder);

            var childOrderBuilder = CreateNewOrderBasedOn(sourceOrderBuilder, childOrderGuestId);
            var childLockHolder = childOrderBuilder.ToBaseOrder().GetNewLockSilent();
            if (!childLockHolder.IsSuccessLock)
                return LockableExtensions.GetFailedLock<IBaseOrderBuilder>();

            Log.Info($"Order {sourceOrderBuilder.ToLogString()} is split, child order {childOrderBuilder.ToLogString()} is created for guest {childOrderGuestId}.");
            ProcessParentAndChildOrdersAndSave(sourceOrderBuilder, childOrderBuilder, deltas,
                token.Concat(childLockHolder.LockedObjects), changeProgressBarMessage);

            // The child is read back: the child order created handlers may have changed it.
            return childLockHolder.WrapWith(Services.FrontEntities.Get<IBaseOrderEntity>(childOrderBuilder.Id).CreateBuilder());
        }

        public (decimal newSumDeltaForSourceOrder, decimal newSumDeltaForChildOrder) GetSplitOrderItemsProportions(
            IBaseOrderBuilder orderBuilder, decimal childPaymentSum, IOrderPrices prices)
        {
           // The source share is the full order sum minus what the child pays; the two always add
           // up to the full sum.
           return (newSumDeltaForSourceOrder: GetFullSum(orderBuilder, prices) - childPaymentSum,
               newSumDeltaForChildOrder: childPaymentSum);
        }

        /// <summary>
        /// Распределяет элементы заказа <paramref name="orderBuilder"/> между гостями <paramref name="guestId"/> и всеми остальными гостями пропорционально
        /// их вкладу в сумму заказа.
        /// </summary>
        /// <param name="orderBuilder">Исходный заказ для разделения</param>
        /// <param name="guestId">Гость, для которого заказ разделяется в этот раз.</param>
        /// <param name="guestPaymentSum">Сумма заказа для <paramref name="guestId"/>.</param>
        /// <param name="sourceOrderSumExceptGuest">Сумма исходного заказа, за вычетом <paramref name="guestPaymentSum"/>.</param>
        private void SplitOrderItemsPropotrionally(
            IBaseOrderBuilder orderBuilder,
            Guid guestId,
            decimal guestPaymentSum,
            decimal sourceOrderSumExceptGuest)
        {
            // With a single guest there is nobody left to keep the remaining share of each item.
            if (orderBuilder.Guests.Count < 2)
            {
                throw new InvalidOperationException(
                    $"Cannot split order items in order {orderBuilder.ToLogString()} for guest {guestId}. Source order guests count must be greater than 1, actual os {orderBuilder.Guests.Count}.");
            }

            // Only cooking items can be cut by amount; any other live item stops the whole split
            // before anything changes.
            if (orderBuilder.Items.WhereNotDeleted().Any(x => !(x is ICookingOrderItemBuilder)))
            {
                throw new InvalidOperationException(
                    $"Cannot split order items in order {orderBuilder.ToLogString()} for guest {guestId}. Order contains items that cannot be splitted.");
            }

            var portions = new[] { guestPaymentSum, sourceOrderSumExceptGuest };
            var targetGuest = orderBuilder.Guests.Single(x => x.Id == guestId);
            // The leftover parts of the target guest's items go to the lowest-ranked other guest.
            var remainingGuest = orderBuilder.Guests.OrderBy(x => x.OrderRank).First(x => x.Id != guestId);

            foreach (var cookingItem in orderBuilder.Items.WhereNotDeleted().Cast<ICookingOrderItemBuilder>().ToList())
            {
                // The item amount is split by the two sums, and the first part goes to the target
                // guest, e.g. 3 units over (1, 2) gives 1.
                var splittedAmountInt = portions.DistributeUniformly(cookingItem.GetAmount()).First();
                var splittedItem = SplitCookingItem(orderBuilder, cookingItem, splittedAmountInt);
                if (splittedItem.GuestId != targetGuest.Id)
                {
                    MoveOrderItemToAnotherGuest(orderBuilder, splittedItem, targetGuest);
                }

                // If the item was the target guest's own, its remaining part is handed to another
                // guest, so the target keeps only the cut-off share.
                if (cookingItem.GuestId == guestId)
                {
                    MoveOrderItemToAnotherGuest(orderBuilder, cookingItem, remainingGuest);
                }
            }
        }
    }
}
