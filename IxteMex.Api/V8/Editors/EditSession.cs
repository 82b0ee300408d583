extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Editors
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    using IxteMexApiV8::IxteMex.Api.Data.Assortment;
    using IxteMexApiV8::IxteMex.Api.Data.Brd;
    using IxteMexApiV8::IxteMex.Api.Data.Organization;
    using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
    using IxteMexApiV8::IxteMex.Api.Data.Orders;
    using IxteMexApiV8::IxteMex.Api.Data.Payments;
    using IxteMexApiV8::IxteMex.Api.Data.Security;
    using IxteMexApiV8::IxteMex.Api.Editors;
    using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
    using IxteMex.Api.V8.Editors.Actions;

    #endregion

    #region Public Types

    /// <summary>
    ///     Объект "Сеанс редактирования". Используется для редактирования данных в velvoBex.
    ///     Внесённые за сеанс изменения не сохраняются немедленно, а накапливаются до применения сеанса.
    /// </summary>
    [DataContract, Serializable]
    public sealed partial class EditSession : IEditSession, IDisposable
    {
        /// <summary>
        /// The recorded actions in call order; the session's number goes into every stub it hands
        /// out; once disposed, it records and shows nothing.
        /// </summary>
        private readonly List<IEditActionBase> editActions;
        private readonly int number;
        private bool disposed;

        #region Properties

        /// <summary>
        /// This goes through Actions, so reading it after Dispose throws ObjectDisposedException
        /// instead of returning false. It is true as soon as one action is queued, even if a later
        /// action undoes it, because nothing is ever removed or merged.
        /// </summary>
        public bool HasChanges => Actions.Any();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Пользовательский атрибут для документа.
        /// </summary>
        /// <param name="journalEvent">
        ///     Документ, для которого добавляется пользовательский атрибут.
        /// </param>
        /// <param name="attributeName">
        ///     Имя атрибута документа.
        /// </param>
        /// <param name="value">
        ///     Значение атрибута.
        /// </param>
        public void SetJournalEventAttribute(string attributeName, string value, INewJournalEventStub journalEvent)
        {
            // Every queuing method starts with this check so nothing can be added after Dispose.
            // Arguments are not validated here: nulls, empty strings, negative or zero amounts and
            // repeated calls are all queued as given and left to whatever later applies the
            // actions.
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Building the action only records the values. Nothing is changed on the document
            // until the session is applied.
            var action = new SetJournalEventAttribute { AttributeName = attributeName, Value = value, JournalEvent = journalEvent };

            // Appending keeps call order, so a later action on the same object is queued after an
            // earlier one and is never merged with it.
            editActions.Add(action);
        }

        /// <summary>
        /// Привязывает заказ к документу.
        /// </summary>
        /// <param name="order">
        /// Заказ, который привязывается к документу.
        /// </param>
        /// <param name="journalEvent">
        /// Документ, к которому привязывается заказ.
        /// </param>
        public void AttachToJournalEvent(IOrderStub order, INewJournalEventStub journalEvent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AttachOrderToJournalEvent { Order = order, JournalEvent = journalEvent };

            editActions.Add(action);
        }
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The list starts empty, so HasChanges is false until the first queuing call. The number
        /// is stored as given and exposed unchanged through Number.
        /// </summary>
        public EditSession(int number)
        {
            editActions = new List<IEditActionBase>();
            this.number = number;
        }

        /// <summary>
        /// Выбросит исключение ObjectDisposedException в случае каких-либо попыток доступиться полям объекта после вызова Dispose.
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets the flag. The queued actions are not cleared or applied, and a
            // second call does nothing more. From here on every queuing method and the Actions
            // getter throw ObjectDisposedException.
            disposed = true;
        }

        #endregion

        #region Public Properties


        public int Number => number;

        #endregion

        #region Properties

        /// <summary>
        /// This returns the session's own list rather than a copy, so a caller sees actions queued
        /// after the read. The list holds actions in the order the methods were called, with
        /// duplicates kept, and that order is the only sequencing the session records.
        /// </summary>
        internal IReadOnlyList<IEditActionBase> Actions
        {
            get
            {
                // Once disposed, the queued actions can no longer be read, even though Dispose
                // leaves the list itself in place.
                if (disposed)
                {
                    throw new ObjectDisposedException("Edit session");
                }

                return editActions;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Установить хэш ограничений в заказе о районах и временном радиусе Деливери.
        /// </summary>
        public void ChangeDeliveryLastVerifiedRestrictionsHash(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryLastVerifiedRestrictionsHash { LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить ожидаемую продолжительность доставки заказа Деливери.
        /// </summary>
        public void ChangeDeliveryExpectedDuration(TimeSpan? expectedDeliveryDuration, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryExpectedDuration { ExpectedDeliveryDuration = expectedDeliveryDuration, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить район заказа Деливери.
        /// </summary>
        public void ChangeDeliveryZone(string zone, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryZone { Zone = zone, Order = order };

            editActions.Add(action);
        }

        #region Operations on Order

        /// <summary>
        /// Конвертировать заказ из быстрого официанта в заказ из зала.
        /// </summary>
        public void ConvertToTableServiceOrder(IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ConvertToTableServiceOrder { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить в качестве типа заказа <paramref name="type" />
        /// </summary>
        public void SetOrderType(IOrderType type, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetOrderType { Type = type, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить время проведения заказа.
        /// </summary>
        public void ChangeOrderPricingTime(DateTime? pricingTime, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderPricingTime { PricingTime = pricingTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает номер купона braratro Card 5
        /// </summary>
        public void ChangeOrderBraratroCard5Coupon(string braratroCard5Coupon, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderBraratroCard5Coupon { BraratroCard5Coupon = braratroCard5Coupon, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает предполагаемое количество гостей стола для заказа
        /// </summary>
        public void ChangeEstimatedOrderGuestsCount(int estimatedGuestsCount, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeEstimatedOrderGuestsCount { EstimatedGuestsCount = estimatedGuestsCount, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить внешние данные к заказу
        /// </summary>
        public void AddOrderExternalData(string key, string value, bool isPublic, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderExternalData { Key = key, Value = value, IsPublic = isPublic, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить внешние данные из заказа
        /// </summary>
        public void DeleteOrderExternalData(string key, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderExternalData { Key = key, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установка количества продукта в позиции
        /// </summary>
        public void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderCookingItemAmount { Amount = amount, CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установка курса продукта
        /// </summary>
        public void ChangeOrderCookingItemCourse(OrderItemCourse course, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderCookingItemCourse { Course = course, CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет размер продукта (и цену)
        /// </summary>
        public void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderCookingItemSize { Size = size, CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Перемещение продукта к другому гостю
        /// </summary>
        public void MoveOrderItemToAnotherGuest(IOrderRootItemStub product, IOrderGuestItemStub destinationGuest, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new MoveOrderItemToAnotherGuest { Product = product, DestinationGuest = destinationGuest, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает количество модификатора в заказе
        /// </summary>
        /// <remarks>
        /// Вызывать необходимо и в случае, если пользователь хочет изменить способ деления, payableAmount,
        /// а количество остается как и было. Тогда в amount следует передать текущее значение amount.
        /// </remarks>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier, int? payableAmount = default(int?))
        {
            // The modifier amount overloads differ only in the static type of the item argument.
            // That type alone picks which action is queued, so a product item, a compound item and
            // a compound component each get their own action type.
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // A null payableAmount is stored as null, not replaced by the amount. The remarks ask
            // callers who only change the division to pass the current amount again.
            var action = new ChangeOrderModifierItemAmount { Amount = amount, PayableAmount = payableAmount, Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает количество модификатора для общих модификаторов для Составного продукта в заказе
        /// </summary>
        /// <remarks>
        /// Вызывать необходимо и в случае, если пользователь хочет изменить способ деления, payableAmount,
        /// а количество остается как и было. Тогда в amount следует передать текущее значение amount.
        /// </remarks>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier, int? payableAmount = default(int?))
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This overload records a change to a common modifier of a compound item, so it queues
            // a different action from the product item overload above.
            var action = new ChangeCompoundCommonModifierAmount { Amount = amount, PayableAmount = payableAmount, Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает количество модификатора для компонента Составного продукта
        /// </summary>
        /// <remarks>
        /// Вызывать необходимо и в случае, если пользователь хочет изменить способ деления, payableAmount,
        /// а количество остается как и было. Тогда в amount следует передать текущее значение amount.
        /// </remarks>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier, int? payableAmount = default(int?))
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Here the target is a single compound component, not the whole compound item.
            var action = new ChangeCompoundComponentModifierAmount { Amount = amount, PayableAmount = payableAmount, Order = order, CompoundComponent = compoundComponent, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Перевод позиции (партии) в поданные
        /// </summary>
        public void ServeOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ServeOrderCookingItem { CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Отмена перевода позиции (партии) в поданные.
        /// </summary>
        public void UnserveOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new UnserveOrderCookingItem { CookingItem = cookingItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Объедение позиций (партий) 
        /// </summary>
        public void GroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new GroupOrderCookingItems { CookingItems = cookingItems, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Разобъединение позиций (партий)
        /// </summary>
        public void UngroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new UngroupOrderCookingItems { CookingItems = cookingItems, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление гостя (стола) из заказа
        /// </summary>
        public void DeleteOrderGuest(IOrderStub order, IOrderGuestItem guest)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderGuest { Order = order, Guest = guest };

            editActions.Add(action);
        }

        /// <summary>
        /// Переименование гостя в заказе
        /// </summary>
        public void RenameOrderGuest(Guid id, string newName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new RenameOrderGuest { Id = id, NewName = newName, Order = order };

            editActions.Add(action);
        }
        #region DeleteOrderItem

        /// <summary>
        /// Удаление позиции из заказа
        /// </summary>
        public void DeleteOrderItem(IOrderStub order, IOrderRootItem orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderItem { Order = order, OrderItem = orderItem };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление модификатора из заказа
        /// </summary>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The three DeleteOrderModifierItem overloads are chosen at compile time by the item's
            // declared type. Passing a variable typed more generally than these interfaces will
            // not compile, rather than falling back to one of them.
            var action = new DeleteOrderModifierItem { Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление модификатора из заказа
        /// </summary>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderModifierItemFromCompoundItem { Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление модификатора из заказа
        /// </summary>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemComponentStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderModifierItemFromCompoundItemComponent { Order = order, OrderItem = orderItem, Modifier = modifier };

            editActions.Add(action);
        }

        #endregion

        /// <summary>
        /// Удаление напечатанных позиций заказа
        /// </summary>
        public void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IReadOnlyList<IOrderRootItemStub> orderItems)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePrintedOrderItems { Comment = comment, WriteoffOptions = writeoffOptions, Order = order, OrderItems = orderItems };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление напечатанного модификатора позиции заказа
        /// </summary>
        public void DeletePrintedOrderModifierItem(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderProductItemStub orderItemProduct, IOrderModifierItemStub orderModifierItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePrintedOrderModifierItem { Comment = comment, WriteoffOptions = writeoffOptions, Order = order, OrderItemProduct = orderItemProduct, OrderModifierItem = orderModifierItem };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить комментарий для позиции
        /// </summary>
        public void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderItemComment { Comment = comment, Order = order, CookingItem = cookingItem };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить комментарий для позиции
        /// </summary>
        public void DeleteOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderItemComment { Order = order, CookingItem = cookingItem };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить комментарий для напечатанной позиции
        /// </summary>
        public void DeletePrintedOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePrintedOrderItemComment { Order = order, CookingItem = cookingItem };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить официанта для позиции заказа.
        /// </summary>
        public void ChangeOrderItemWaiter(IOrderStub order, IOrderRootItemStub orderItem, IUser waiter)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderItemWaiter { Order = order, OrderItem = orderItem, Waiter = waiter };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить официанта для заказа.
        /// </summary>
        public void ChangeOrderWaiter(IOrderStub order, IUser waiter)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderWaiter { Order = order, Waiter = waiter };

            editActions.Add(action);
        }

        #region Add Discount

        /// <summary>
        /// Добавить в чек скидку по (<paramref name="discount" />)
        /// </summary>
        public void AddDiscount(IDiscountType discount, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddDiscount { Discount = discount, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить в чек скидку с уменьшаемой суммой (<paramref name="sum" />) по (<paramref name="discount" />)
        /// </summary>
        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discount, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddFlexibleSumDiscount { Sum = sum, Discount = discount, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить в чек скидку по карте лояльности (<paramref name="discountCard" />) с указанным номером 
        /// (<paramref name="cardNumber" />) и к заказу (<paramref name="order" />)
        /// </summary>
        public void AddDiscountByCardNumber(string cardNumber, IOrderStub order, IDiscountCard discountCard)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddDiscountByCardNumber { CardNumber = cardNumber, Order = order, DiscountCard = discountCard };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить в чек скидку с уменьшаемой суммой (<paramref name="sum" />) по карте лояльности (<paramref name="discountCard" />)
        /// с указанным номером(<paramref name="cardNumber" />) и к заказу (<paramref name="order" />)
        /// </summary>
        public void AddFlexibleSumDiscountByCardNumber(string cardNumber, decimal sum, IOrderStub order, IDiscountCard discountCard)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddFlexibleSumDiscountByCardNumber { CardNumber = cardNumber, Sum = sum, Order = order, DiscountCard = discountCard };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить в чек группу скидок braratroCard к заказу (<paramref name="order" />)
        /// </summary>
        public void AddBraratroCardDiscounts(IReadOnlyCollection<BraratroCardDiscount> discounts, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddBraratroCardDiscounts { Discounts = discounts, Order = order };

            editActions.Add(action);
        }

        #endregion

        #region ChangeSelectiveDiscount

        /// <summary>
        /// Изменить выборочную скидку в заказе
        /// </summary>
        public void ChangeSelectiveDiscount(
            IOrderStub order, 
            IDiscountType discountType, 
            IReadOnlyList<IOrderProductItemStub> products, 
            IReadOnlyList<IOrderModifierItemStub> modifiers, 
            IReadOnlyList<IOrderCompoundItemComponentStub> components)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The three lists are stored as the caller's references. Changing those lists before
            // the session is applied changes what the action holds.
            var action = new ChangeSelectiveDiscount { Order = order, DiscountType = discountType, Products = products, Modifiers = modifiers, Components = components };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить выборочную скидку в заказе
        /// </summary>
        public void ChangeSelectiveDiscount(
            IReadOnlyList<(Guid itemId, decimal itemSum)> itemsIdWithSum,
            IOrderStub order, 
            IDiscountType discountType)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This overload stores the caller's list of item ids with sums as given, so no sum is
            // checked against the items here and duplicate ids are kept.
            var action = new ChangeSelectiveDiscountWithSeparateSums() { ItemsIdWithSum = itemsIdWithSum, Order = order, DiscountType = discountType };

            editActions.Add(action);
        }

        #endregion

        /// <summary>
        /// Удалить скидку из заказа по указанному <paramref name="discountItem" />
        /// </summary>
        public void DeleteDiscount(IDiscountItem discountItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteDiscount { DiscountItem = discountItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Смена суммы платежа
        /// </summary>
        public void ChangePaymentItemSum(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Null limits are stored as null. The session does not check that paymentSum lies
            // between minPaymentSum and maxPaymentSum.
            var action = new ChangePaymentItemSum { PaymentSum = paymentSum, MinPaymentSum = minPaymentSum, MaxPaymentSum = maxPaymentSum, PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Смена суммы предварительной оплаты
        /// </summary>
        public void ChangePreliminaryPaymentItemSum(decimal paymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePreliminaryPaymentItemSum { PaymentSum = paymentSum, PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Смена данных о платеже
        /// </summary>
        public void ChangePaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePaymentItemCustomData { CustomData = customData, PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Смена данных о предварительной оплате
        /// </summary>
        public void ChangePreliminaryPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangePreliminaryPaymentItemCustomData { CustomData = customData, PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Смена данных о внешнем платеже.
        /// </summary>
        /// <param name="customData">Информация о платеже.</param>
        /// <param name="paymentItem">Платеж.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeExternalPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeExternalPaymentItemCustomData { CustomData = customData, PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление платежа
        /// </summary>
        public void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление предварительной оплаты
        /// </summary>
        public void DeletePreliminaryPaymentItem(IPaymentItem paymentItem, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePreliminaryPaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление внешнего платежа
        /// </summary>
        public void DeleteExternalPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteExternalPaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаление внешнего фискализированного платежа
        /// </summary>
        public void DeleteExternalFiscalizedPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteExternalFiscalizedPaymentItem { PaymentItem = paymentItem, Order = order };

            editActions.Add(action);
        }

        #endregion

        #region ChangeStreet

        /// <summary>
        /// Переименовывает улицу с указанным <paramref name="street" />
        /// </summary>
        public void ChangeStreetName(string name, IStreetStub street)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeStreetName { Name = name, Street = street };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаляет / Возвращает улицу с указанным <paramref name="street" />
        /// </summary>
        public void DeleteOrRestoreStreet(bool delete, IStreetStub street)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // One action type covers both directions. The flag decides whether the street is
            // deleted or restored.
            var action = new DeleteOrRestoreStreet { Delete = delete, Street = street };

            editActions.Add(action);
        }

        #endregion

        #region ChangeClient
        /// <summary>
        /// Изменяет связанного внешнего контрагента у указанного клиента
        /// </summary>
        public void ChangeClientLinkedCounteragent(IClientStub client, IUser linkedCounteragent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientLinkedCounteragent { Client = client, LinkedCounteragent = linkedCounteragent };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет данные у юридического лица
        /// </summary>
        public void ChangeClientOrganizationDetailsInfo(string name, string code, string accountingReasonCode, string address, string counteragentRecipientCode, string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientOrganizationDetailsInfo { Name = name, Code = code, AccountingReasonCode = accountingReasonCode, Address = address, CounteragentRecipientCode = counteragentRecipientCode, PublicOrganizationProjectCode = publicOrganizationProjectCode, PublicOrganizationTenderCode = publicOrganizationTenderCode, FullAddressPostCode = fullAddressPostCode, FullAddressCountry = fullAddressCountry, FullAddressRegion = fullAddressRegion, FullAddressCity = fullAddressCity, FullAddressStreet = fullAddressStreet, FullAddressHouse = fullAddressHouse, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет имя клиента
        /// </summary>
        public void ChangeClientName(string name, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientName { Name = name, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет фамилию клиента
        /// </summary>
        public void ChangeClientSurname(string surname, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientSurname { Surname = surname, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет ник клиента
        /// </summary>
        public void ChangeClientNick(string nick, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientNick { Nick = nick, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет карту лояльности клиента
        /// </summary>
        public void ChangeClientCardNumber(string cardNumber, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientCardNumber { CardNumber = cardNumber, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет комментарий у клиента
        /// </summary>
        public void ChangeClientComment(string comment, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientComment { Comment = comment, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Заменяет список всех телефонов клиента на указанный (старые телефоны удаляются, новые добавляются)
        /// </summary>
        public void ChangeClientPhones(List<PhoneDto> phones, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The phone list replaces all existing phones when applied, so an empty list means the
            // client is left with no phones.
            var action = new ChangeClientPhones { Phones = phones, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Заменяет список всех E-mail адресов клиента на указанные (старые адреса удаляются, новые добавляются)
        /// </summary>
        public void ChangeClientEmails(List<EmailDto> emails, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // As with phones, an empty list here means all e-mail addresses are removed.
            var action = new ChangeClientEmails { Emails = emails, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Заменяет список всех адресов доставки клиента на указанные (старые адреса удаляются, новые добавляются).
        /// Задает индекс главного адреса <paramref name="mainAddressIndex" />
        /// </summary>
        public void ChangeClientAddresses(List<AddressDto> addresses, int? mainAddressIndex, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The index is stored separately from the list and is not checked against its length
            // here. For example, with two addresses only 0 and 1 point into the list, but 5 would
            // be queued just the same.
            var action = new ChangeClientAddresses { Addresses = addresses, MainAddressIndex = mainAddressIndex, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает индекс главного адреса клиенту
        /// </summary>
        public void ChangeClientMainAddressIndex(int mainAddressIndex, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientMainAddressIndex { MainAddressIndex = mainAddressIndex, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает является ли клиен в чёрном списке (если да, то причину - <paramref name="reason" />)
        /// </summary>
        public void ChangeClientBlacklistInfo(bool isInBlacklist, string reason, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The reason is stored even when isInBlacklist is false.
            var action = new ChangeClientBlacklistInfo { IsInBlacklist = isInBlacklist, Reason = reason, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает Id клиента в braratro BIZ
        /// </summary>
        public void ChangeClientBraratroBizId(Guid braratroBizId, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientBraratroBizId { BraratroBizId = braratroBizId, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает источник рекламы <paramref name="marketingSource" /> (способ получения информации о заведении) для клиента
        /// </summary>
        public void ChangeClientMarketingSource(IMarketingSource marketingSource, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientMarketingSource { MarketingSource = marketingSource, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает день рождения клиенту
        /// </summary>
        public void ChangeClientBirthDate(DateTime? birthDate, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientBirthDate { BirthDate = birthDate, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает дату последнего заказа клиента
        /// </summary>
        public void ChangeClientLastOrderDate(DateTime lastOrderDate, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientLastOrderDate { LastOrderDate = lastOrderDate, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает пол клиенту
        /// </summary>
        public void ChangeClientGender(Gender gender, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientGender { Gender = gender, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить настройку подписки клиента на получение уведомлений о статусе заказа
        /// </summary>
        public void ChangeClientReceivesOrderStatusNotifications(bool receivesOrderStatusNotifications, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientReceivesOrderStatusNotifications { ReceivesOrderStatusNotifications = receivesOrderStatusNotifications, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить настройку подписки клиента на получение уведомлений о бонусной системе
        /// </summary>
        public void ChangeClientReceivesLoyaltySystemNotifications(bool receivesLoyaltySystemNotifications, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientReceivesLoyaltySystemNotifications { ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить настройку подписки клиента на получение промо-уведомлений
        /// </summary>
        public void ChangeClientReceivesPromotionalNotifications(bool receivesPromotionalNotifications, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientReceivesPromotionalNotifications { ReceivesPromotionalNotifications = receivesPromotionalNotifications, Client = client };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает наличие согласия клиента на обработку персональных данных
        /// </summary>
        public void ChangeClientPersonalDataConsent(bool? consent, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // A nullable consent lets the caller record "unknown" as well as yes or no.
            var action = new ChangeClientPersonalDataConsent { Consent = consent, Client = client };

            editActions.Add(action);
        }
        #endregion

        #region ChangeDelivery

        /// <summary>
        /// Сбросить (Установить) статус проблем с заказом для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryProblemStatus { HasProblem = hasProblem, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить комментарий в случае проблем с заказом (с данными)
        /// </summary>
        public void ChangeDeliveryProblemComment(string comment, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryProblemComment { Comment = comment, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить номер телефона по доставке для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryPhone(string phone, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryPhone { Phone = phone, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить почту по доставке для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryEmail(string email, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryEmail { Email = email, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить пользовательские API-данные по доставке для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryCustomApiData(string customApiData, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryCustomApiData { CustomApiData = customApiData, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить имя клиента по доставке для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryClientName(string clientName, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryClientName { ClientName = clientName, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить комментарий для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryComment(string comment, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryComment { Comment = comment, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить ожидаемое время доставки по заказу для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryExpectedDeliverTime(DateTime expectedDeliverTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryExpectedDeliverTime { ExpectedDeliverTime = expectedDeliverTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает предсказанное время окончания приготовления заказа
        /// </summary>
        public void ChangeDeliveryOrderPredictedCookingCompleteTime(DateTime? predictedCookingCompleteTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryOrderPredictedCookingCompleteTime { PredictedCookingCompleteTime = predictedCookingCompleteTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает предсказанное время доставки доставляемого заказа
        /// </summary>
        public void ChangeDeliveryPredictedDeliveryTime(DateTime? predictedDeliveryTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryPredictedDeliveryTime { PredictedDeliveryTime = predictedDeliveryTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить адрес доставки для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryAddress(AddressDto address, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryAddress { Address = address, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить Курьера для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryCourier(bool isCourierSelectedManually, IDeliveryOrderStub order, IUser courier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The manual selection flag travels with the courier, so both are set by the same
            // action.
            var action = new ChangeDeliveryCourier { IsCourierSelectedManually = isCourierSelectedManually, Order = order, Courier = courier };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить внешний сервис курьерской доставки для заказа
        /// </summary>
        public void ChangeDeliveryExternalCourierService(Guid serviceId, string serviceName, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryExternalCourierService { ServiceId = serviceId, ServiceName = serviceName, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить время подтверждения заказа на доставку
        /// </summary>
        public void ChangeDeliveryConfirmTime(DateTime? confirmTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryConfirmTime { ConfirmTime = confirmTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает статус недоставленного для заказа (с данными)
        /// </summary>
        public void SetDeliveryUndelivered(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryUndelivered { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает статус доставленного для заказа (с данными)
        /// </summary>
        public void SetDeliveryDelivered(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryDelivered { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить актуальное время доставки для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryActualDeliverTime(DateTime? actualDeliverTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryActualDeliverTime { ActualDeliverTime = actualDeliverTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить время закрытия для заказа (с данными)
        /// </summary>
        public void SetDeliveryCloseTime(DateTime? closeTime, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryCloseTime { CloseTime = closeTime, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить продолжительность для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryDuration(TimeSpan duration, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryDuration { Duration = duration, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет оператора заказа на доставку (с данными)
        /// </summary>
        public void ChangeDeliveryOperator(IDeliveryOrderStub order, IUser deliveryOperator)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryOperator { Order = order, DeliveryOperator = deliveryOperator };

            editActions.Add(action);
        }

        /// <summary>
        /// Задает разделять ли заказ на доставку между несколькими гостями
        /// </summary>
        public void ChangeDeliverySplitBetweenPersons(bool splitBetweenPersons, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliverySplitBetweenPersons { SplitBetweenPersons = splitBetweenPersons, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Помечает, что покупатель заказа авторизован в braratro Biz.
        /// </summary>
        public void SetDeliveryCustomerAuthorizedInBraratroBiz(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryCustomerAuthorizedInBraratroBiz { Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить источник рекламы <paramref name="marketingSource" /> (способ получения информации о заведении) для заказа (с данными)
        /// </summary>
        public void ChangeDeliveryMarketingSource(IDeliveryOrderStub order, IMarketingSource marketingSource)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryMarketingSource { Order = order, MarketingSource = marketingSource };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет местоположение заказа на доставку на новое с указанными координатами.
        /// </summary>
        public void ChangeDeliveryLocation(double? latitude, double? longitude, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Latitude and longitude are nullable and stored independently, so one can be null
            // while the other is set. No range check is made here.
            var action = new ChangeDeliveryLocation { Latitude = latitude, Longitude = longitude, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет поля, хранящие информацию о перемещениях заказа.
        /// </summary>
        /// <param name="movedToDeliveryId">Идентификатор точки выдачи, в которую был перемещен заказ</param>
        /// <param name="movedToTerminalGroupId">Идентификатор ресторана, в который был перемещен заказ</param>
        /// <param name="movedFromDeliveryId">Идентификатор точки выдачи, из которой был перемещен заказ</param>
        /// <param name="movedFromTerminalGroupId">Идентификатор ресторана, из которого был перемещен заказ</param>
        /// <param name="order">Журнальная запись "Заказ на доставку"</param>
        public void ChangeDeliveryMoveIds(Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // All four ids are overwritten together, so passing null for one of them records null
            // rather than keeping the old value.
            var action = new ChangeDeliveryMoveIds
            {
                MovedToDeliveryId = movedToDeliveryId,
                MovedToTerminalGroupId = movedToTerminalGroupId,
                MovedFromDeliveryId = movedFromDeliveryId,
                MovedFromTerminalGroupId = movedFromTerminalGroupId,
                Order = order
            };

            editActions.Add(action);
        }
        #endregion ChangeDelivery

        #region ChangeReserve

        /// <summary>
        /// Установить комментарий для резерва стола
        /// </summary>
        public void ChangeReserveComment(string comment, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveComment { Comment = comment, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить продолжительность для резерва стола
        /// </summary>
        public void ChangeReserveDuration(TimeSpan duration, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveDuration { Duration = duration, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить ожидаемое время начала обслуживания для резерва стола
        /// </summary>
        public void ChangeReserveEstimatedStartTime(DateTime estimatedStartTime, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveEstimatedStartTime { EstimatedStartTime = estimatedStartTime, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить ожидаемое количество гостей для резерва стола
        /// </summary>
        public void ChangeReserveGuestsCount(int guestsCount, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveGuestsCount { GuestsCount = guestsCount, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить список зарезервированных столов
        /// </summary>
        public void ChangeReserveTables(IReadOnlyList<ITable> tables, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveTables { Tables = tables, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Активация/деактивация напоминания о приближении резерва
        /// </summary>
        public void ChangeReserveReminder(bool shouldRemind, IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeReserveReminder { ShouldRemind = shouldRemind, Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Привязка резерва <paramref name="reserve" /> к заказу <paramref name="order" />
        /// </summary>
        public void BindReserveToOrder(IReserveStub reserve, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new BindReserveToOrder { Reserve = reserve, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Повторное открытие резерва <paramref name="reserve" />
        /// </summary>
        public void ReopenReserve(IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ReopenReserve { Reserve = reserve };

            editActions.Add(action);
        }

        /// <summary>
        /// Открытие банкета по резерву <paramref name="reserve" /> официантом <paramref name="waiter" />.
        /// </summary>
        public void StartBanquet(IReserve reserve, IUser waiter)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This takes a full reserve rather than a stub, unlike the other reserve methods.
            var action = new StartBanquet { Reserve = reserve, Waiter = waiter };

            editActions.Add(action);
        }
        #endregion ChangeReserve

        #region ChangeOrder

        /// <summary>
        /// Устанавливает название заказа в источнике
        /// </summary>
        public void ChangeOrderOriginName(string originName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderOriginName
            {
                OriginName = originName,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает комментарий к заказу.
        /// </summary>
        public void ChangeOrderComment(string comment, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderComment { Comment = comment, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Перемещает корневой продукт (как стандартный, так и составной) к другому заказу
        /// (к конкретному гостю выбранного заказа)
        /// </summary>
        /// <param name="orderItem">корневой продукт</param>
        /// <param name="sourceOrder">исходный заказ</param>
        /// <param name="destinationGuest">гость заказа, в который перемещается позиция</param>
        /// <param name="destinationOrder">заказ, в который следует добавить его позиции</param>
        public void MoveOrderItemToAnotherOrder(
            IOrderRootItemStub orderItem,
            IOrderStub sourceOrder,
            IOrderGuestItemStub destinationGuest,
            IOrderStub destinationOrder
        )
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The source order and the destination guest's order are recorded separately. The
            // session does not check that the guest belongs to destinationOrder.
            var action = new MoveOrderItemToAnotherOrder
            {
                OrderItem = orderItem,
                SourceOrder = sourceOrder,
                DestinationGuest = destinationGuest,
                DestinationOrder = destinationOrder,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сбросить признак актуальности напечатанного счёта по "Заказу на доставку".
        /// </summary>
        public void ResetIsPrintedDeliveryBillActual(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ResetIsPrintedDeliveryBillActual { Order = order };

            editActions.Add(action);
        }
        #endregion

        #region Combo

        /// <summary>
        /// Удаляет комбо-набор <paramref name="combo" /> из заказа <paramref name="order" />
        /// </summary>
        public void DeleteOrderCombo(IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderCombo { Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает количество комбо-наборов
        /// </summary>
        public void ChangeComboAmount(int amount, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The amount is not checked here, so zero or negative values are queued as given.
            var action = new ChangeComboAmount { Amount = amount, Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает цену комбо-наборов.
        /// </summary>
        public void ChangeComboPrice(decimal price, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeComboPrice { Price = price, Combo = combo, Order = order };

            editActions.Add(action);
        }

        /// <summary>
        /// Устанавливает размер комбо-наборов.
        /// </summary>
        public void ChangeComboSize(IProductSize size, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeComboSize { Size = size, Combo = combo, Order = order };

            editActions.Add(action);
        }

        #endregion

        #region ChangeBraratroCard5

        /// <summary>
        /// Устанавливает список примененных ручных условий у заказа (с braratro Card 5)
        /// </summary>
        public void ChangeOrderAppliedBraratroCard5ManualConditions(List<Guid> appliedManualConditions, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The list is stored as the caller's reference, not copied.
            var action = new ChangeOrderAppliedBraratroCard5ManualConditions { AppliedManualConditions = appliedManualConditions, Order = order };

            editActions.Add(action);
        }

        #endregion

        #region CookingPriority

        /// <summary>
        /// Меняет приоритет заказа на кухне.
        /// </summary>
        /// <param name="customPriority">Пользовательский приоритет заказа.</param>
        /// <param name="isTopPriority">Статус срочности.</param>
        /// <param name="order">Заказ, приоритет которого меняется.</param>
        public void ChangeCookingPriority(int customPriority, bool isTopPriority, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The priority value and the urgency flag are stored together, so one is never changed
            // without the other.
            var action = new ChangeCookingPriority { CustomPriority = customPriority, IsTopPriority = isTopPriority, Order = order };

            editActions.Add(action);
        }
        #endregion

        #region OpenPrice

        /// <summary>
        /// Устанавливает открытую цену для позиции продукта с признаком "Цена открытая"
        /// </summary>
        public void SetOpenPrice(decimal openPrice, IOrderProductItemStub productOrderItem, IOrderStub sourceOrder)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The price is stored without a sign or range check.
            var action = new SetOpenPrice { OpenPrice = openPrice, ProductOrderItem = productOrderItem, SourceOrder = sourceOrder };

            editActions.Add(action);
        }
        #endregion

        #region Price Category

        /// <summary>
        /// Установить категорию цен в заказе
        /// </summary>
        /// <param name="priceCategory">
        /// Категория цен
        /// </param>
        /// <param name="order">
        /// Заказ
        /// </param>
        public void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Setting and resetting the price category are separate actions. Reset carries only
            // the order.
            var action = new ChangePriceCategory
                             {
                                 PriceCategory = priceCategory,
                                 Order = order
                             };

            editActions.Add(action);
        }

        /// <summary>
        /// Сбросить категорию цен в заказе
        /// </summary>
        /// <param name="order">
        /// Заказ
        /// </param>
        public void ResetPriceCategory(IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ResetPriceCategory
            {
                Order = order
            };

            editActions.Add(action);
        }

        #endregion Price Category

        #region Client Consent Options

        /// <summary>
        /// Контроль срока действия согласия на обработку данных.
        /// </summary>
        /// <param name="consentFrom">
        /// Дата начала действия согласия
        /// </param>
        /// <param name="consentTo">
        /// Дата окончания действия согласия
        /// </param>
        /// <param name="client">
        /// Клиент
        /// </param>
        public void ChangeClientConsentDates(DateTime? consentFrom, DateTime? consentTo, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientConsentDates
            {
                ConsentFrom = consentFrom,
                ConsentTo = consentTo,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Контроль срока обработки персональных данных.
        /// </summary>
        /// <param name="processingFrom">
        /// Дата начала обработки
        /// </param>
        /// <param name="processingTo">
        /// Дата окончания обработки
        /// </param>
        /// <param name="client">
        /// Клиент
        /// </param>
        public void ChangeClientPersonalDataProcessingDates(DateTime? processingFrom, DateTime? processingTo, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientPersonalDataProcessingDates
            {
                ProcessingFrom = processingFrom,
                ProcessingTo = processingTo,
                Client = client
            };

            editActions.Add(action);
        }
        #endregion Client Consent Options

        /// <summary>
        /// Изменить список столов в заказе.
        /// </summary>
        public void ChangeOrderTables(IOrderStub order, IReadOnlyList<ITable> tables)
        {
            // Same disposal check as the other methods, so a table change cannot be queued after
            // Dispose.
            if (disposed) {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderTables { Order = order, Tables = tables };

            editActions.Add(action);
        }

        #region MarkAsTab

        /// <summary>
        /// Пометить заказ как ведомость с указанием названия ведомости.
        /// </summary>
        /// <param name="tabName">Название ведомости</param>
        /// <param name="order">Целевой заказ</param>
        public void MarkOrderAsTab(string tabName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new MarkOrderAsTab
            {
                TabName = tabName,
                Order = order
            };

            editActions.Add(action);
        }

        #endregion MarkAsTab

        #region Set CustomName

        /// <summary>
        /// Добавить пользовательское имя для позиции продукта в заказе
        /// </summary>
        /// <param name="customName">Новое пользовательское имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Интересующая позиция продукта</param>
        public void SetProductItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetProductItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить пользовательское имя для позиции компонента Составного блюда в заказе
        /// </summary>
        /// <param name="customName">Новое пользовательское имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundComponent">Интересующая позиция компонента Составного блюда</param>
        public void SetCompoundItemComponentCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetCompoundItemComponentCustomName
            {
                CustomName = customName,
                Order = order,
                CompoundComponent = compoundComponent
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить пользовательское имя для позиции услуги в заказе
        /// </summary>
        /// <param name="customName">Новое пользовательское имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Интересующая позиция услуги</param>
        public void SetServiceItemCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetServiceItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить пользовательское имя для модификатора продукта в заказе
        /// </summary>
        /// <param name="customName">Новое пользовательское имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Интересующий продукт</param>
        /// <param name="modifier">Интересующий модификатор</param>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetOrderModifierItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить пользовательское имя для общего модификатора Составного блюда в заказе
        /// </summary>
        /// <param name="customName">Новое пользовательское имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Интересущий Составной продукт</param>
        /// <param name="modifier">Интересующий модификатор</param>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetCompoundItemCommonModifierCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить пользовательское имя для модификатора компонента Составного блюда в заказе
        /// </summary>
        /// <param name="customName">Новое пользовательское имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundComponent">Интересующая позиция компонента Составного блюда</param>
        /// <param name="modifier">Интересующий модификатор</param>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetCompoundItemComponentModifierCustomName
            {
                CustomName = customName,
                Order = order,
                CompoundComponent = compoundComponent,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить пользовательское имя для интервала позиции услуги в заказе
        /// </summary>
        /// <param name="customName">Новое пользовательское имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Интересущая позиция услуги</param>
        /// <param name="period">Интересующий интервал</param>
        public void SetServiceItemPeriodCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem, IOrderServiceItemPeriodStub period)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetServiceItemPeriodCustomName()
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Period = period
            };

            editActions.Add(action);
        }

        #endregion Set CustomName

        #region OverrideVatInclusionForOrder
        /// <summary>
        /// Включить, выключить или сбросить настройку включения НДС для заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="isVatIncluded">Значение НДС для заказа
        /// <para>true - заказ облагается НДС</para>
        /// <para>false - заказ не облагается НДС</para>
        /// <para>null - настройка сбрасывается</para>
        /// </param>
        public void OverrideVatInclusionForOrder(IOrderStub order, bool? isVatIncluded = default(bool?))
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Null is a distinct value here: it resets the override instead of meaning "not
            // included".
            var action = new OverrideVatInclusionForOrder
            {
                IsVatIncluded = isVatIncluded,
                Order = order
            };

            editActions.Add(action);
        }
        #endregion

        #region ResetOderLastChangeTimeByWaiter

        /// <summary>
        /// Сбросить время последнего изменения заказа официантом для указанного заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        public void ResetOderLastChangeTimeByWaiter(IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ResetOderLastChangeTimeByWaiter
            {
                Order = order
            };

            editActions.Add(action);
        }

        #endregion ResetOderLastChangeTimeByWaiter

        #region ChangeExternalNumber

        /// <summary>
        /// Изменить внешний номер заказа
        /// </summary>
        /// <param name="externalNumber">Новый внешний номер заказа</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderExternalNumber(string externalNumber, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderExternalNumber
            {
                ExternalNumber = externalNumber,
                Order = order
            };

            editActions.Add(action);
        }
        #endregion ChangeExternalNumber

        #region ChangeOrderItemsCookingPlace
        /// <summary>
        /// Установить для заказа или его позиций новое место приготовления
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="newCookingPlace">Новое место приготовления</param>
        /// <param name="cookingItems">Позиции, для которых необходимо изменить место приготовления</param>
        public void ChangeOrderItemsCookingPlace(IRestaurantSection newCookingPlace, IOrderStub order, IReadOnlyList<IOrderCookingItemStub> cookingItems)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderItemsCookingPlace { NewCookingPlace = newCookingPlace, Order = order, CookingItems = cookingItems };

            editActions.Add(action);
        }
        #endregion ChangeOrderItemsCookingPlace

        #region MarkOrderAsAdditional
        /// <summary>
        /// Установить для заказа признак "Дополнительный к заказу".
        /// </summary>
        /// <param name="current">Текущий заказ.</param>
        /// <param name="parent">Основной заказ, к которому относится текущий заказ.</param>
        public void MarkOrderAsAdditional(IOrderStub current, IOrderStub parent)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The current and parent orders are not compared here, so the same order can be passed
            // as both.
            var action = new MarkOrderAsAdditional
            {
                Current = current,
                Parent = parent
            };

            editActions.Add(action);
        }
        #endregion MarkOrderAsAdditional

        #region ChangeChequeAdditionalInfo

        /// <summary>
        /// Заменить текущее значение доп. реквизита чека в заказе
        /// </summary>
        /// <param name="chequeAdditionalInfo">Новое значение доп. реквизита чека</param>
        /// <param name="order">Заказ</param>
        public void SetChequeAdditionalInfo(ChequeAdditionalInfo chequeAdditionalInfo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetChequeAdditionalInfo
            {
                ChequeAdditionalInfo = chequeAdditionalInfo,
                Order = order
            };

            editActions.Add(action);
        }
        #endregion ChangeChequeAdditionalInfo

        #region HasFixedBraratroCardDiscounts
        /// <summary>
        /// Установить признак наличия фиксированных скидок braratroCard в заказе.
        /// </summary>
        public void SetOrderHasFixedBraratroCardDiscounts(bool hasFixedBraratroCardDiscounts, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetOrderHasFixedBraratroCardDiscounts
            {
                HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts,
                Order = order
            };

            editActions.Add(action);
        }
        #endregion

        #region ChangeOrderItemMarkingCode
        /// <summary>
        /// Установить код маркировки в продукте заказа
        /// </summary>
        public void ChangeOrderItemMarkingCode(string markingCode, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderItemMarkingCode
            {
                MarkingCode = markingCode,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }
        #endregion

        #endregion
    }

    #endregion

    /// <summary>
    /// An edit action the session records: the host checks its arguments, locks what it names,
    /// asks for its permissions, checks its stubs, then writes its changes (the explicit members
    /// every V8 action class implements).
    /// </summary>
    internal interface IEditActionBase
    {
        string Description { get; }

        IEnumerable<Guid> GetLockableEntitiesIds();

        IEnumerable<Brarovo.Data.Permission> GetRequiredPermissions();

        void PreCheckArguments(SessionContext context);

        void CheckEntityStubs(int sessionNumber, int actionIndex);

        void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
    }
}
