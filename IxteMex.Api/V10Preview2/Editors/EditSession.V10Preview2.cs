extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMex.Api.V10Preview2.Editors.Actions;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Объект для набора изменений в системе
    /// </summary>
    [DataContract]
    [Serializable]
    public sealed partial class EditSession : IxteMexApiV10::IxteMex.Api.Editors.IEditSession
    {
        /// <summary>
        /// Reads through Actions, so once the session is disposed this throws
        /// ObjectDisposedException instead of returning false. It is true as soon as one edit is
        /// queued, even if that edit would change nothing.
        /// </summary>
        public bool HasChanges => Actions.Any();

        public void SetJournalEventAttribute(string attributeName, string value, IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewJournalEventStub journalEvent)
        {
            // Every edit method checks the disposed flag before it builds anything, so a disposed
            // session never gains a new action and the caller learns at once.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The attribute name and value are stored exactly as given. Nothing here checks them
            // for null, emptiness or duplicates, so a second call with the same name queues a
            // second action.
            var action = new SetJournalEventAttribute
            {
                AttributeName = attributeName,
                Value = value,
                JournalEvent = journalEvent
            };

            editActions.Add(action);
        }

        /// <summary>
        /// This queues the order-to-event link as its own action. The event stub may also be the
        /// target of SetJournalEventAttribute calls in the same session.
        /// </summary>
        public void AttachToJournalEvent(IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewJournalEventStub journalEvent)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new AttachOrderToJournalEvent
            {
                Order = order,
                JournalEvent = journalEvent
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// </summary>
        /// <param name="number">Порядковый номер сессии изменений в системе</param>
        public EditSession(int number)
        {
            // The list starts empty, so HasChanges is false until the first edit is queued.
            editActions = new List<IEditActionBase>();
            // The number is only stored and handed back through Number. This class never checks it
            // for uniqueness or sign.
            this.number = number;
        }

        /// <summary>
        /// Удаляет сессию
        /// </summary>
        public void Dispose()
        {
            // Dispose only raises the flag. Queued actions stay in the list but can no longer be
            // read through Actions. Calling Dispose twice has the same effect as calling it once,
            // and the session cannot be reopened.
            disposed = true;
        }

        /// <summary>
        /// Порядковый номер сессии
        /// </summary>
        public int Number
        {
            // The value never changes after construction, so it stays readable after Dispose.
            get { return number; }
        }

        /// <summary>
        /// Действия для реализации
        /// </summary>
        internal IReadOnlyList<IEditActionBase> Actions => disposed ? throw new ObjectDisposedException("Edit session") : editActions;

        // Методы для измения конкретных параметров объектов

        /// <summary>
        /// Добавление автодоставки к заказу на доставку.
        /// </summary>
        /// <param name="order">Заказ на доставку.</param>
        public void AddDeliveryAutoAddition([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            // A null order is not rejected here despite the NotNull annotation. The stub is queued
            // as is and is only used when the host applies the session.
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The action holds only the order stub. What gets added is decided when the host
            // applies the actions.
            var action = new AddDeliveryAutoAddition
            {
                Order = order
            };

            // Actions are appended in call order and never merged or deduplicated. Two calls for
            // the same order produce two actions, applied in that order.
            editActions.Add(action);
        }
        /// <summary>
        /// Изменить хэш последней проверенной параметров доставки в заказе
        /// </summary>
        /// <param name="lastVerifiedDeliveryRestrictionsHash">Новый хэш выборки ресторанов</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryLastVerifiedRestrictionsHash(string lastVerifiedDeliveryRestrictionsHash,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The hash is passed through unchanged. A null or empty string is queued like any
            // other value.
            var action = new ChangeDeliveryLastVerifiedRestrictionsHash
            {
                LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить ожидаемое время выполнения доставки заказа.
        /// </summary>
        /// <param name="expectedDeliveryDuration">Новая дата и время.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryExpectedDuration(TimeSpan? expectedDeliveryDuration, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null duration is queued as a real value. Whether null clears the field is up to
            // the action that applies it.
            var action = new ChangeDeliveryExpectedDuration
            {
                ExpectedDeliveryDuration = expectedDeliveryDuration,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить зону доставки в заказе
        /// </summary>
        /// <param name="zone">Новая зона. Соответствует значению <see cref="CatalogPoint.Name"/></param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryZone(string zone, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The zone is stored as a plain string and not checked against any catalog here.
            var action = new ChangeDeliveryZone
            {
                Zone = zone,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить зафиксирован ли выбранный ресторан в заказе
        /// </summary>
        /// <param name="fixedRestrictions">Новое значение зафиксирован ли выбранный ресторан.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryFixedRestrictions(bool fixedRestrictions, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The flag is queued even when it matches the order's current value.
            var action = new ChangeDeliveryFixedRestrictions
            {
                FixedRestrictions = fixedRestrictions,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Перевести заказ с тип "Самовывоз" в "Обслуживание за столом".
        /// </summary>
        /// <param name="order">Заказ для перевода.</param>
        public void ConvertToTableServiceOrder([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Only the order stub is captured. The order's current type is not checked when the
            // call is made.
            var action = new ConvertToTableServiceOrder
            {
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сделать заказ определенного типа.
        /// </summary>
        /// <param name="type">Новый тип заказа.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void SetOrderType(IOrderType type, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null type is not rejected here and is queued unchanged.
            var action = new SetOrderType
            {
                Type = type,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить время пробития чека на указанное время.
        /// </summary>
        /// <param name="pricingTime">Новое время заказа.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void ChangeOrderPricingTime(DateTime? pricingTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The nullable time is stored unchanged. A null is queued as a distinct request, not
            // skipped.
            var action = new ChangeOrderPricingTime
            {
                PricingTime = pricingTime,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить список купонов braratroCard 5. 
        /// </summary>
        /// <param name="braratroCard5Coupons">Список купонов braratroCard 5</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderBraratroCard5Coupons([NotNull] List<string> braratroCard5Coupons, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The list reference is placed on the action. An empty list is queued like any other
            // and is not treated as "no change".
            var action = new ChangeOrderBraratroCard5Coupons
            {
                BraratroCard5Coupons = braratroCard5Coupons,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить ожидаемое количество гостей на заказе.
        /// </summary>
        /// <param name="estimatedGuestsCount">Новое значение ожидаемого количества гостей.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void ChangeEstimatedOrderGuestsCount(int estimatedGuestsCount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The count is not range-checked here, so zero or negative values reach the action
            // unchanged.
            var action = new ChangeEstimatedOrderGuestsCount
            {
                EstimatedGuestsCount = estimatedGuestsCount,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавляет навое значение в ExternalData для заказа.
        /// </summary>
        /// <param name="key">Новый ключ для ExternalData.</param>
        /// <param name="externalDataItem">Новое значение для ExternalData.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void AddOrderExternalData([NotNull] string key, [NotNull] ExternalDataItem externalDataItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The key, item and order are queued together. Duplicate keys across calls produce
            // separate actions, applied in call order.
            var action = new AddOrderExternalData
            {
                Key = key,
                ExternalDataItem = externalDataItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удаляет значение из ExternalData заказа.
        /// </summary>
        /// <param name="key">Ключ для удаления.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void DeleteOrderExternalData([NotNull] string key, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A delete queued after an add for the same key runs after it, because actions keep
            // call order.
            var action = new DeleteOrderExternalData
            {
                Key = key,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество для кухонной позиции.
        /// </summary>
        /// <param name="amount">Новое количество для кухонной позиции.</param>
        /// <param name="cookingItem">Кухонная позиция для изменения.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void ChangeOrderCookingItemAmount(decimal amount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub cookingItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The amount is a decimal and is not checked for zero or sign here.
            var action = new ChangeOrderCookingItemAmount
            {
                Amount = amount,
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить курс для кухонной позиции.
        /// </summary>
        /// <param name="course">Курс для кухонной позиции.</param>
        /// <param name="cookingItem">Кухонная позиция для изменения.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void ChangeOrderCookingItemCourse(OrderItemCourse course, [NotNull] IOrderCookingItem cookingItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This overload takes the non-stub IOrderCookingItem type for the cooking item, unlike
            // ChangeOrderCookingItemAmount.
            var action = new ChangeOrderCookingItemCourse
            {
                Course = course,
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить размер порции для кухонной позиции.
        /// </summary>
        /// <param name="size">Новый размер порции для кухонной позиции.</param>
        /// <param name="cookingItem">Кухонная позиция для изменения.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void ChangeOrderCookingItemSize(IProductSize size, [NotNull] IOrderCookingItem cookingItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null size is passed through to the action without a check.
            var action = new ChangeOrderCookingItemSize
            {
                Size = size,
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Переместить товарную позицию к другому гостю.
        /// </summary>
        /// <param name="product">Товарная позиция для перемещения.</param>
        /// <param name="destinationGuest">Гость к кторому перемещать.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void MoveOrderItemToAnotherGuest([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderRootItemStub product, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub destinationGuest, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This moves a single item. MoveOrderItemsToAnotherGuest below queues one action for a
            // whole list instead.
            var action = new MoveOrderItemToAnotherGuest()
            {
                Product = product,
                DestinationGuest = destinationGuest,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Переместить товарные позиции к другому гостю.
        /// </summary>
        /// <param name="products">Товарные позиции для перемещения.</param>
        /// <param name="destinationGuest">Гость к кторому перемещать.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void MoveOrderItemsToAnotherGuest([NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderRootItemStub> products, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub destinationGuest, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The whole list goes into one action. An empty list still queues an action and makes
            // HasChanges true.
            var action = new MoveOrderItemsToAnotherGuest()
            {
                Products = products,
                DestinationGuest = destinationGuest,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество для модификатора.
        /// </summary>
        /// <param name="amount">Новое количество для модификатора.</param>
        /// <param name="order">Заказ для изменения.</param>
        /// <param name="orderItem">Товарная позиция включающая модификатор.</param>
        /// <param name="modifier">Модификатор для изменения.</param>
        /// <param name="payableAmount">Новое количество к оплате для модификатора.</param>
        public void ChangeOrderModifierItemAmount(int amount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifier,
            int? payableAmount = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // payableAmount defaults to null when omitted. It is stored next to Amount, not
            // derived from it.
            var action = new ChangeOrderModifierItemAmount()
            {
                Amount = amount,
                PayableAmount = payableAmount,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <inheritdoc cref="ChangeOrderModifierItemAmount(int, IxteMex.Api.Editors.Stubs.IOrderStub, IxteMex.Api.Editors.Stubs.IOrderProductItemStub,IxteMex.Api.Editors.Stubs.IOrderModifierItemStub,System.Nullable{int})"/>
        [Obsolete("Use ChangeOrderModifierItemAmount instead. See description in V10Preview2Changes.md#IOrderModifierItem")]
        public void ChangeOrderModifierItemAmount(int amount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemStub orderItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifier,
            int? payableAmount = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This obsolete overload differs only by the orderItem type and queues
            // ChangeCompoundCommonModifierAmount, not ChangeOrderModifierItemAmount. The
            // argument's static type picks the action.
            var action = new ChangeCompoundCommonModifierAmount()
            {
                Amount = amount,
                PayableAmount = payableAmount,
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <inheritdoc cref="ChangeOrderModifierItemAmount(int, IxteMex.Api.Editors.Stubs.IOrderStub, IxteMex.Api.Editors.Stubs.IOrderProductItemStub,IxteMex.Api.Editors.Stubs.IOrderModifierItemStub,System.Nullable{int})"/>
        [Obsolete("Use ChangeOrderModifierItemAmount instead. See description in V10Preview2Changes.md#IOrderModifierItem")]
        public void ChangeOrderModifierItemAmount(int amount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemComponentStub compoundComponent, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifier,
            int? payableAmount = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This obsolete overload targets a compound component and queues
            // ChangeCompoundComponentModifierAmount.
            var action = new ChangeCompoundComponentModifierAmount()
            {
                Amount = amount,
                PayableAmount = payableAmount,
                Order = order,
                CompoundComponent = compoundComponent,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить готовность кухонной позиции.
        /// </summary>
        /// <param name="cookingItem">Кухонная позиция.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void ServeOrderCookingItem([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub cookingItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Serve and unserve are separate actions. If both are queued for the same item, both
            // are applied, in call order.
            var action = new ServeOrderCookingItem()
            {
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Отменить готовность кухонной позиции.
        /// </summary>
        /// <param name="cookingItem">Кухонная позиция.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void UnserveOrderCookingItem([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub cookingItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new UnserveOrderCookingItem()
            {
                CookingItem = cookingItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сгруппировать кухонные позиции.
        /// </summary>
        /// <param name="cookingItems">Кухонные позиции для группировки.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void GroupOrderCookingItems([NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub> cookingItems, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The list is captured as one action. Nothing here checks that its items belong to the
            // order.
            var action = new GroupOrderCookingItems()
            {
                CookingItems = cookingItems,
                Order = order,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Разгруппировать кухонные позиции.
        /// </summary>
        /// <param name="cookingItems">Кухонные позиции для разгруппировки.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void UngroupOrderCookingItems([NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub> cookingItems, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This is the counterpart of GroupOrderCookingItems. It takes the same list shape and
            // queues one action.
            var action = new UngroupOrderCookingItems()
            {
                CookingItems = cookingItems,
                Order = order,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить гостя.
        /// </summary>
        /// <param name="order">Заказ из которого удалить.</param>
        /// <param name="guest">Гость для удаления.</param>
        public void DeleteOrderGuest([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IOrderGuestItem guest)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The guest is passed as IOrderGuestItem, not a stub type.
            var action = new DeleteOrderGuest()
            {
                Order = order,
                Guest = guest
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Переименовать гостя.
        /// </summary>
        /// <param name="id">ID гостя для переименования.</param>
        /// <param name="newName">Новое имя гостя.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void RenameOrderGuest(Guid id, string newName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The guest is found by Guid here, not by stub, so the id alone identifies it within
            // the order.
            var action = new RenameOrderGuest()
            {
                Id = id,
                NewName = newName,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить товарную позицию из заказа.
        /// </summary>
        /// <param name="order">Заказ из которого удаляем.</param>
        /// <param name="orderItem">Товарная позиция для удаления.</param>
        public void DeleteOrderItem([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IOrderRootItem orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The item is passed as IOrderRootItem, not a stub type.
            var action = new DeleteOrderItem()
            {
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить модификатор из товарной позиции в заказе.
        /// </summary>
        /// <param name="order">Заказ из которого удаляем.</param>
        /// <param name="orderItem">Товарная позиция из которой удаляем.</param>
        /// <param name="modifier">Модификатор для удаления.</param>
        public void DeleteOrderModifierItem([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem, [NotNull] IOrderModifierItem modifier)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This overload queues DeleteOrderModifierItem for a plain product item. The two
            // obsolete overloads below queue different action types.
            var action = new DeleteOrderModifierItem()
            {
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <inheritdoc cref="DeleteOrderModifierItem(Api.Editors.Stubs.IOrderStub,Api.Editors.Stubs.IOrderProductItemStub,IxteMex.Api.Data.Orders.IOrderModifierItem)"/>
        [Obsolete("Use DeleteOrderModifierItem instead. See description in V10Preview2Changes.md#IOrderModifierItem")]
        public void DeleteOrderModifierItem([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemStub orderItem, [NotNull] IOrderModifierItem modifier)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This is picked when orderItem is statically a compound item stub.
            var action = new DeleteOrderModifierItemFromCompoundItem()
            {
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <inheritdoc cref="DeleteOrderModifierItem(Api.Editors.Stubs.IOrderStub,Api.Editors.Stubs.IOrderProductItemStub,IxteMex.Api.Data.Orders.IOrderModifierItem)"/>
        [Obsolete("Use DeleteOrderModifierItem instead. See description in V10Preview2Changes.md#IOrderModifierItem")]
        public void DeleteOrderModifierItem([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemComponentStub orderItem, [NotNull] IOrderModifierItem modifier)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This is picked when orderItem is statically a compound item component stub.
            var action = new DeleteOrderModifierItemFromCompoundItemComponent()
            {
                Order = order,
                OrderItem = orderItem,
                Modifier = modifier
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить распечатанные позиции из заказа с комментарием и способом списания
        /// </summary>
        /// <param name="comment">Комментарий.</param>
        /// <param name="writeoffOptions">Параметры списывания.</param>
        /// <param name="order">Заказ, из которого удаляем.</param>
        /// <param name="orderItems">Товарные позиции для удаления.</param>
        public void DeletePrintedOrderItems([NotNull] string comment, [NotNull] WriteoffOptions writeoffOptions, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderRootItemStub> orderItems)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The comment and write-off options are queued with the items. An empty item list
            // still queues an action.
            var action = new DeletePrintedOrderItems()
            {
                Comment = comment,
                WriteoffOptions = writeoffOptions,
                Order = order,
                OrderItems = orderItems,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить распечатанный модификатор из товарной позицию в заказе с комментарием и способом списания
        /// </summary>
        /// <param name="comment">Комментарий.</param>
        /// <param name="writeoffOptions">Параметры списывания.</param>
        /// <param name="order">Заказ из которого удаляем.</param>
        /// <param name="orderItemProduct">Товарная позиция из которой удаляем.</param>
        /// <param name="orderModifierItem">Модификатор для удаления.</param>
        public void DeletePrintedOrderModifierItem([NotNull] string comment, [NotNull] WriteoffOptions writeoffOptions, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItemProduct, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub orderModifierItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This is the printed-modifier variant. It carries the same comment and write-off data
            // as DeletePrintedOrderItems.
            var action = new DeletePrintedOrderModifierItem()
            {
                Comment = comment,
                WriteoffOptions = writeoffOptions,
                Order = order,
                OrderItemProduct = orderItemProduct,
                OrderModifierItem = orderModifierItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить комментарий распечатанной позиции кухонного заказа.
        /// </summary>
        /// <param name="comment">Новый комментарий распечатанной позиции кухонного заказа.</param>
        /// <param name="order">Заказ, в котором хранится кухонная позиция.</param>
        /// <param name="cookingItem">Распечатанная позиция кухонного заказа, комментарий которой изменяется.</param>
        public void ChangeOrderItemComment([NotNull] string comment, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub cookingItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The comment is required by annotation but not checked here.
            var action = new ChangeOrderItemComment()
            {
                Comment = comment,
                Order = order,
                CookingItem = cookingItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить комментарий напечатанной позиции непечатного заказа.
        /// </summary>
        /// <param name="order">Заказ, в котором хранится позиция.</param>
        /// <param name="cookingItem">Позиция заказа, комментарий которой удаляется.</param>
        public void DeleteOrderItemComment([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub cookingItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This and DeletePrintedOrderItemComment take the same arguments but queue different
            // action types, so the two are not interchangeable.
            var action = new DeleteOrderItemComment()
            {
                Order = order,
                CookingItem = cookingItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить комментарий напечатанной позиции заказа.
        /// </summary>
        /// <param name="order">Заказ, в котором хранится позиция.</param>
        /// <param name="cookingItem">Позиция заказа, комментарий которой удаляется.</param>
        public void DeletePrintedOrderItemComment([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub cookingItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new DeletePrintedOrderItemComment()
            {
                Order = order,
                CookingItem = cookingItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сменить официанта принявшего товарную позицию.
        /// </summary>
        /// <param name="order">Заказ на котором происходят изменения.</param>
        /// <param name="orderItem">Изменяемая товарная позиция.</param>
        /// <param name="waiter">Новый официант. <value>null</value> для сброса значения принявшего официанта.</param>
        public void ChangeOrderItemWaiter([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderRootItemStub orderItem, [CanBeNull] IUser waiter)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null waiter is a valid request here: per the parameter note it resets the item's
            // waiter.
            var action = new ChangeOrderItemWaiter()
            {
                Order = order,
                OrderItem = orderItem,
                Waiter = waiter,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сменить официанта для всего заказа.
        /// </summary>
        /// <param name="order">Заказ на котором происходят изменения.</param>
        /// <param name="waiter">Новый официант.</param>
        public void ChangeOrderWaiter([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IUser waiter)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Unlike ChangeOrderItemWaiter, the waiter here is annotated NotNull, so this call
            // gives no reset.
            var action = new ChangeOrderWaiter()
            {
                Order = order,
                Waiter = waiter
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавляет скидку по типу скидки.
        /// </summary>
        /// <param name="discount">Тип скидки.</param>
        /// <param name="order">Заказ к которому применяется скидка.</param>
        public void AddDiscount([NotNull] IDiscountType discount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Each call queues a discount of the given type. Repeating the call queues it again.
            var action = new AddDiscount()
            {
                Discount = discount,
                Order = order,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавляет скидку по гибкой сумме заказа.
        /// </summary>
        /// <param name="sum">Сумма скидки.</param>
        /// <param name="discount">Тип скидки.</param>
        /// <param name="order">Заказ к которому применяется скидка.</param>
        public void AddFlexibleSumDiscount(decimal sum, [NotNull] IDiscountType discount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The sum is stored as given, with no sign or zero check here.
            var action = new AddFlexibleSumDiscount()
            {
                Sum = sum,
                Discount = discount,
                Order = order,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидку по карте.
        /// </summary>
        /// <param name="cardNumber">Номер карты.</param>
        /// <param name="order">Заказ к которому применяется скидка.</param>
        /// <param name="discountCard">Карта скидки.</param>
        public void AddDiscountByCardNumber([NotNull] string cardNumber, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IDiscountCard discountCard)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The card number and the card object are both stored. Nothing here checks that they
            // match.
            var action = new AddDiscountByCardNumber()
            {
                CardNumber = cardNumber,
                Order = order,
                DiscountCard = discountCard
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидку с гибкой суммой заказа по карте.
        /// </summary>
        /// <param name="cardNumber">Номер карты.</param>
        /// <param name="sum">Сумма скидки.</param>
        /// <param name="order">Заказ к которому применяется скидка.</param>
        /// <param name="discountCard">Карта скидки.</param>
        public void AddFlexibleSumDiscountByCardNumber([NotNull] string cardNumber, decimal sum, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, [NotNull] IDiscountCard discountCard)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This combines the flexible sum with a card. Both values are queued unchanged.
            var action = new AddFlexibleSumDiscountByCardNumber()
            {
                CardNumber = cardNumber,
                Sum = sum,
                Order = order,
                DiscountCard = discountCard
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидки по программе лояльности картой клиента.
        /// </summary>
        /// <param name="discounts">Скидки</param>
        /// <param name="order">Заказ, к которому применяются скидки</param>
        public void AddCardLoyaltyDiscounts([NotNull] IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.Data.Orders.CardLoyaltyDiscount> discounts, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The collection goes into one action. An empty collection still counts as a change.
            var action = new AddCardLoyaltyDiscounts()
            {
                Discounts = discounts,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет скидку у товаров/модификаторов/компонентов. Распределяет общую сумму скидки между компонентами пропорционально стоимости позиций без скидки.
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="discountType">Тип скидки</param>
        /// <param name="products">Товары, на которые применяется скидка</param>
        /// <param name="modifiers">Модификаторы, на которые применяется скидка</param>
        /// <param name="components">Компоненты, на которые применяется скидка</param>
        public void ChangeSelectiveDiscount(
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IDiscountType discountType,
            [NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub> products,
            [NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub> modifiers,
            [NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemComponentStub> components)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Per the summary, the total is spread in proportion to the undiscounted item costs.
            // For example, items worth 100 and 300 sharing a discount of 40 would take 10 and 30.
            // This method itself only queues the lists.
            var action = new ChangeSelectiveDiscount
            {
                Order = order,
                DiscountType = discountType,
                Products = products,
                Modifiers = modifiers,
                Components = components
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет скидку у товаров/модификаторов. Указывается сумма скидки на каждый компонент отдельно.
        /// </summary>
        /// <param name="itemsIdWithSum">IDs и суммы компонентов.</param>
        /// <param name="order">Заказ</param>
        /// <param name="discountType">Тип скидки</param>
        public void ChangeSelectiveDiscount(
            [NotNull] IReadOnlyList<(Guid itemId, decimal sum)> itemsIdWithSum,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IDiscountType discountType)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This overload sets each sum explicitly per item id, so no proportional split takes
            // place. Duplicate ids in the list reach the action unchanged.
            var action = new ChangeSelectiveDiscountWithSeparateSums
            {
                ItemsIdWithSum = itemsIdWithSum,
                Order = order,
                DiscountType = discountType
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить скидку из заказа.
        /// </summary>
        /// <param name="discountItem">Скидка для удаления.</param>
        /// <param name="order">Заказ используемый для удаления скидки.</param>
        public void DeleteDiscount([NotNull] IDiscountItem discountItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The discount to remove is passed as IDiscountItem, not a stub type.
            var action = new DeleteDiscount()
            {
                DiscountItem = discountItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить сумму оплаты для оплаты сохранённой в кассовом сервере.
        /// </summary>
        /// <param name="paymentSum">Сумма оплаты.</param>
        /// <param name="minPaymentSum">Минимальное значения суммы оплаты.</param>
        /// <param name="maxPaymentSum">Максимальное значения суммы оплаты.</param>
        /// <param name="paymentItem">Оплата для изменения.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void ChangePaymentItemSum(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IPaymentItemStub paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Minimum and maximum are optional bounds queued with the sum. This class does not
            // check that the sum lies within them.
            var action = new ChangePaymentItemSum()
            {
                PaymentSum = paymentSum,
                MinPaymentSum = minPaymentSum,
                MaxPaymentSum = maxPaymentSum,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }
        /// <summary>
        /// Изменить сумму раннего внесения для оплаты сохранённой в кассовом сервере
        /// </summary>
        /// <param name="paymentSum">Сумма оплаты.</param>
        /// <param name="paymentItem">Оплата для изменения.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void ChangePreliminaryPaymentItemSum(decimal paymentSum,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IPaymentItemStub paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This is the preliminary-payment variant. It takes no min or max bounds.
            var action = new ChangePreliminaryPaymentItemSum()
            {
                PaymentSum = paymentSum,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить пользовательские данные для оплаты сохранённой в кассовом сервере.
        /// </summary>
        /// <param name="customData">Новое значение пользовательских данных.</param>
        /// <param name="paymentItem">Оплата для изменения.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void ChangePaymentItemCustomData([NotNull] string customData,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IPaymentItemStub paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Payment custom data is edited by three separate methods, one per payment kind. Each
            // queues its own action type.
            var action = new ChangePaymentItemCustomData()
            {
                CustomData = customData,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить пользовательские данные для оплаты на ранее внесённых средствах, которые хранятся в заказе
        /// </summary>
        /// <param name="customData">Новое значение пользовательских данных.</param>
        /// <param name="paymentItem">Оплата для изменения.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void ChangePreliminaryPaymentItemCustomData([NotNull] string customData,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IPaymentItemStub paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangePreliminaryPaymentItemCustomData()
            {
                CustomData = customData,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить пользовательские данные для оплаты не на кассе
        /// </summary>
        /// <param name="customData">Новое значение пользовательских данных.</param>
        /// <param name="paymentItem">Оплата для изменения.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void ChangeExternalPaymentItemCustomData([NotNull] string customData,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IPaymentItemStub paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeExternalPaymentItemCustomData()
            {
                CustomData = customData,
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить сохранённую оплату из заказа.
        /// </summary>
        /// <param name="paymentItem">Оплата для удаления.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void DeletePaymentItem([NotNull] IPaymentItem paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Payment deletion likewise has one action type per payment kind. Calling the wrong
            // method queues the wrong action.
            var action = new DeletePaymentItem()
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }
        /// <summary>
        /// Удалить сохранённое раннее внесение для оплаты из заказа.
        /// </summary>
        /// <param name="paymentItem">Оплата для удаления.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void DeletePreliminaryPaymentItem([NotNull] IPaymentItem paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This one requires a delivery order stub, unlike the other payment deletions.
            var action = new DeletePreliminaryPaymentItem()
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить оплату еще не внесенную в кассовый сервер
        /// </summary>
        /// <param name="paymentItem">Оплата для удаления.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void DeleteExternalPaymentItem([NotNull] IPaymentItem paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new DeleteExternalPaymentItem()
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить фискализированную оплату еще не внесенную в кассовый сервер
        /// </summary>
        /// <param name="paymentItem">Оплата для удаления.</param>
        /// <param name="order">Заказ содержащий оплату.</param>
        public void DeleteExternalFiscalizedPaymentItem([NotNull] IPaymentItem paymentItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new DeleteExternalFiscalizedPaymentItem()
            {
                PaymentItem = paymentItem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет имя улицы.
        /// </summary>
        /// <param name="name">Новое имя.</param>
        /// <param name="street">Улица.</param>
        public void ChangeStreetName(string name, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IStreetStub street)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeStreetName()
            {
                Name = name,
                Street = street
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить или восстановить улицу.
        /// </summary>
        /// <param name="delete">Флаг удаления.</param>
        /// <param name="street">Улица.</param>
        public void DeleteOrRestoreStreet(bool delete, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IStreetStub street)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A single flag covers both directions: true deletes, false restores.
            var action = new DeleteOrRestoreStreet()
            {
                Delete = delete,
                Street = street,
            };

            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменяет название поля <see cref="Client.LinkedCounteragent"/>.
        /// </summary>
        /// <param name="client">Объект клиента.</param>
        /// <param name="linkedCounteragent">Новое значени поля <see cref="Client.LinkedCounteragent"/>.</param>
        public void ChangeClientLinkedCounteragent([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client, [CanBeNull] IUser linkedCounteragent)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null counteragent is allowed by annotation and is queued as given.
            var action = new ChangeClientLinkedCounteragent()
            {
                Client = client,
                LinkedCounteragent = linkedCounteragent,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет информацию об организации
        /// </summary>
        /// <param name="name">Наименование</param>
        /// <param name="code">ИНН</param>
        /// <param name="accountingReasonCode">Код постановки на учет в налоговом органе</param>
        /// <param name="address">Адрес данных</param>
        /// <param name="counteragentRecipientCode">Код плательщика</param>
        /// <param name="publicOrganizationProjectCode">Код проекта для бюджетной организации</param>
        /// <param name="publicOrganizationTenderCode">Код конкурса для бюджетной организации</param>
        /// <param name="fullAddressPostCode">Индекс</param>
        /// <param name="fullAddressCountry">Страна</param>
        /// <param name="fullAddressRegion">Регион</param>
        /// <param name="fullAddressCity">Город</param>
        /// <param name="fullAddressStreet">Улица</param>
        /// <param name="fullAddressHouse">Дом</param>
        /// <param name="financiallyResponsiblePerson">Материально ответственно лицо</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientOrganizationDetailsInfo(string name, string code, string accountingReasonCode, string address, string counteragentRecipientCode, string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, string financiallyResponsiblePerson, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");
            
            // All fourteen fields go into one action. A null for any field is stored as null and
            // is not skipped.
            var action = new ChangeClientOrganizationDetailsInfo()
            {
                Name = name,
                Code = code,
                AccountingReasonCode = accountingReasonCode,
                Address = address,
                CounteragentRecipientCode = counteragentRecipientCode,
                PublicOrganizationProjectCode = publicOrganizationProjectCode,
                PublicOrganizationTenderCode = publicOrganizationTenderCode,
                FullAddressPostCode = fullAddressPostCode,
                FullAddressCountry = fullAddressCountry,
                FullAddressRegion = fullAddressRegion,
                FullAddressCity = fullAddressCity,
                FullAddressStreet = fullAddressStreet,
                FullAddressHouse = fullAddressHouse,
                FinanciallyResponsiblePerson = financiallyResponsiblePerson,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет имя клиента.
        /// </summary>
        /// <param name="name">Новое имя клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientName(string name, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientName()
            {
                Name = name,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет фамилию клиента.
        /// </summary>
        /// <param name="surname">Новая фамилия клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientSurname(string surname, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientSurname()
            {
                Surname = surname,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет ник клиента.
        /// </summary>
        /// <param name="nick">Новое ник клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientNick(string nick, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientNick()
            {
                Nick = nick,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет номер карточки лояльности клиента.
        /// </summary>
        /// <param name="cardNumber">Новый номер карточки лояльности.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientCardNumber(string cardNumber, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientCardNumber()
            {
                CardNumber = cardNumber,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет комментарий клиента.
        /// </summary>
        /// <param name="comment">Новый комментарий клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientComment(string comment, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientComment()
            {
                Comment = comment,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Меняет телефоны клиента.
        /// </summary>
        /// <param name="phones">Новые значения телефонов клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientPhones([NotNull] List<IxteMexApiV10::IxteMex.Api.Data.Brd.PhoneDto> phones, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The list reference replaces the client's phones as a whole request. An empty list is
            // still queued.
            var action = new ChangeClientPhones()
            {
                Phones = phones,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Меняет e-mail клиента.
        /// </summary>
        /// <param name="emails">Новые E-mail клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientEmails([NotNull] List<IxteMexApiV10::IxteMex.Api.Data.Brd.EmailDto> emails, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientEmails()
            {
                Emails = emails,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет адреса клиента.
        /// </summary>
        /// <param name="addresses">Новые адреса клиента.</param>
        /// <param name="mainAddressIndex">Индекс основного адреса.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientAddresses(
            [NotNull] List<IxteMexApiV10::IxteMex.Api.Data.Brd.AddressDto> addresses, int? mainAddressIndex, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null index is stored next to the list. Nothing here checks that the index lies
            // within the list.
            var action = new ChangeClientAddresses()
            {
                Addresses = addresses,
                MainAddressIndex = mainAddressIndex,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет индекс основного адреса клиента.
        /// </summary>
        /// <param name="mainAddressIndex">Индекс основного адреса.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientMainAddressIndex(int mainAddressIndex, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The index is not range-checked against the client's addresses here.
            var action = new ChangeClientMainAddressIndex()
            {
                MainAddressIndex = mainAddressIndex,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет информацию о блэклисте клиента.
        /// </summary>
        /// <param name="isInBlacklist">Флаг показывает, находится ли клиент в блэклисте.</param>
        /// <param name="reason">Причина занесения в блэклист</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientBlacklistInfo(bool isInBlacklist, string reason, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The reason is queued even when isInBlacklist is false.
            var action = new ChangeClientBlacklistInfo()
            {
                IsInBlacklist = isInBlacklist,
                Reason = reason,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет braratroBizId клиента.
        /// </summary>
        /// <param name="braratroBizId">braratroBizId клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientBraratroBizId(Guid braratroBizId, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // An empty Guid is not filtered out here.
            var action = new ChangeClientBraratroBizId
            {
                BraratroBizId = braratroBizId,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет источник информации о клиенте
        /// </summary>
        /// <param name="marketingSource">Источник информации о клиенте.</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientMarketingSource(IMarketingSource marketingSource, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientMarketingSource
            {
                MarketingSource = marketingSource,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет дату рождения клиента
        /// </summary>
        /// <param name="birthDate">Дата рождения клиента.</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientBirthDate(DateTime? birthDate, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientBirthDate
            {
                BirthDate = birthDate,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет время последнего заказа клиента
        /// </summary>
        /// <param name="lastOrderDate">Время последнего заказа клиента.</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientLastOrderDate(DateTime lastOrderDate, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientLastOrderDate
            {
                LastOrderDate = lastOrderDate,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет пол клиента
        /// </summary>
        /// <param name="gender">Пол клиента.</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientGender(Gender gender, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientGender
            {
                Gender = gender,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет настройку получения уведомлений о статусах заказов
        /// </summary>
        /// <param name="receivesOrderStatusNotifications">Получает ли клиент уведомления о статусе заказа</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientReceivesOrderStatusNotifications(bool receivesOrderStatusNotifications, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientReceivesOrderStatusNotifications
            {
                ReceivesOrderStatusNotifications = receivesOrderStatusNotifications,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет настройку получения уведомлений о программах лояльности
        /// </summary>
        /// <param name="receivesLoyaltySystemNotifications">Получает ли клиент уведомления о программах лояльности</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientReceivesLoyaltySystemNotifications(bool receivesLoyaltySystemNotifications, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientReceivesLoyaltySystemNotifications
            {
                ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет настройку получения рекламных сообщений
        /// </summary>
        /// <param name="receivesPromotionalNotifications">Получает ли клиент рекламные сообщения</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientReceivesPromotionalNotifications(bool receivesPromotionalNotifications, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientReceivesPromotionalNotifications
            {
                ReceivesPromotionalNotifications = receivesPromotionalNotifications,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет наличие согласия на обработку персональных данных клиента
        /// </summary>
        /// <param name="consent">Наличие согласия на обработку персональных данных клиента</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientPersonalDataConsent(bool? consent, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The nullable consent is queued as given, so null is a distinct third value.
            var action = new ChangeClientPersonalDataConsent
            {
                Consent = consent,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить наличие проблемы в заказе на доставку
        /// </summary>
        /// <param name="hasProblem">Новое наличие проблемы.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryProblemStatus(bool hasProblem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryProblemStatus
            {
                HasProblem = hasProblem,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить причину проблемы в заказе на доставку
        /// </summary>
        /// <param name="comment">Новая причина проблемы.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryProblemComment(string comment, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryProblemComment
            {
                Comment = comment,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить телефон клиента в заказе на доставку.
        /// </summary>
        /// <param name="phone">Новый телефон клиента.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryPhone(string phone, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryPhone
            {
                Phone = phone,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить e-mail клиента в заказе на доставку.
        /// </summary>
        /// <param name="email">Новый e-mail клиента.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryEmail(string email, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryEmail
            {
                Email = email,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить анонимный объект с дополнительной информацией о заказе
        /// </summary>
        /// <param name="customApiData">Новый анонимный объект с дополнительной информацией о заказе.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryCustomApiData([NotNull] string customApiData, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The custom data string is required by annotation and is stored unchanged.
            var action = new ChangeDeliveryCustomApiData
            {
                CustomApiData = customApiData,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить имя клиента в заказе на доставку.
        /// </summary>
        /// <param name="clientName">Новое имя пользователя</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryClientName(string clientName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryClientName
            {
                ClientName = clientName,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить комментарий к заказу на доставку
        /// </summary>
        /// <param name="comment">Новый комментарий к заказу на доставку.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryComment(string comment, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryComment
            {
                Comment = comment,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить время доставки заказа
        /// </summary>
        /// <param name="expectedDeliverTime">Новое время доставки.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryExpectedDeliverTime(DateTime expectedDeliverTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryExpectedDeliverTime
            {
                ExpectedDeliverTime = expectedDeliverTime,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить прогнозируемое время выдачи доставки
        /// </summary>
        /// <param name="predictedCookingCompleteTime">Новое значение прогнозируемого времени выдачи доставки.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryOrderPredictedCookingCompleteTime(DateTime? predictedCookingCompleteTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryOrderPredictedCookingCompleteTime
            {
                PredictedCookingCompleteTime = predictedCookingCompleteTime,
                Order = order
            };

            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить прогнозируемое время доставки
        /// </summary>
        /// <param name="predictedDeliveryTime">Новое значение прогнозируемого времени доставки.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryPredictedDeliveryTime(DateTime? predictedDeliveryTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryPredictedDeliveryTime
            {
                PredictedDeliveryTime = predictedDeliveryTime,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить прогнозируемое время Гостя в зале доставки
        /// </summary>
        /// <param name="estimatedTimeOfArrival">Новое значение прогнозируемого времени Гостя в зале доставки.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryEstimatedTimeOfArrival(DateTime? estimatedTimeOfArrival, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryEstimatedTimeOfArrival
            {
                EstimatedTimeOfArrival = estimatedTimeOfArrival,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить адрес доставки в заказе на доставку.
        /// </summary>
        /// <param name="address">Новый адрес доставки.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryAddress([NotNull] AddressDto address, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The address object is stored on the action as given.
            var action = new ChangeDeliveryAddress
            {
                Address = address,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить данные о курьере в заказе на доставку.
        /// </summary>
        /// <param name="isCourierSelectedManually">Флаг того, что курьер выбран вручную.</param>
        /// <param name="order">Заказ на доставку.</param>
        /// <param name="courier">Новый курьер. <value>null</value> для сброса курьера.</param>
        public void ChangeDeliveryCourier(bool isCourierSelectedManually, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order, [CanBeNull] IUser courier)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null courier resets the courier. The manual-selection flag is queued either way.
            var action = new ChangeDeliveryCourier
            {
                IsCourierSelectedManually = isCourierSelectedManually,
                Order = order,
                Courier = courier,
            };

            editActions.Add(action);
        }



        /// <summary>
        /// Изменить данные о сервисе внешнего курьера для заказа на доставку
        /// </summary>
        /// <param name="serviceId">Идентификатор сервиса.</param>
        /// <param name="serviceName">Имя сервиса.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryExternalCourierService(Guid serviceId, [NotNull] string serviceName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The service id and name are stored together. An empty Guid is not rejected.
            var action = new ChangeDeliveryExternalCourierService
            {
                ServiceId = serviceId,
                ServiceName = serviceName,
                Order = order,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет время подтверждения заказа на доставку.
        /// </summary>
        /// <param name="confirmTime">Время подтверждения.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryConfirmTime(DateTime? confirmTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryConfirmTime
            {
                ConfirmTime = confirmTime,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет статус недоставки на заказе на доставку.
        /// </summary>
        /// <param name="order">Заказ на доставку.</param>
        public void SetDeliveryUndelivered([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Undelivered and delivered are separate actions. If both are queued, both are
            // applied, in call order.
            var action = new SetDeliveryUndelivered
            {
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет статус доставленности на заказе на доставку.
        /// </summary>
        /// <param name="order">Заказ на доставку.</param>
        public void SetDeliveryDelivered([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SetDeliveryDelivered
            {
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет время выдачи заказа на доставку.
        /// </summary>
        /// <param name="actualDeliverTime">Время доставки.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryActualDeliverTime(DateTime? actualDeliverTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryActualDeliverTime
            {
                ActualDeliverTime = actualDeliverTime,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет время закрытия заказа на доставку.
        /// </summary>
        /// <param name="closeTime">Время закрытия.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void SetDeliveryCloseTime(DateTime? closeTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SetDeliveryCloseTime
            {
                CloseTime = closeTime,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет продолжительность заказа на доставку.
        /// </summary>
        /// <param name="duration">Продолжительность заказа.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryDuration(TimeSpan duration, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryDuration
            {
                Duration = duration,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить оператора заказа на доставку.
        /// </summary>
        /// <param name="order">Заказ на доставку.</param>
        /// <param name="deliveryOperator">Новый оператор, сбросит оператора на <value>null</value>.</param>
        public void ChangeDeliveryOperator([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order, [CanBeNull] IUser deliveryOperator)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryOperator
            {
                Order = order,
                DeliveryOperator = deliveryOperator,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить распределение заказа на доставку между персонами.
        /// </summary>
        /// <param name="splitBetweenPersons">Флаг того, что заказ распределен между персонами.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliverySplitBetweenPersons(bool splitBetweenPersons, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliverySplitBetweenPersons
            {
                SplitBetweenPersons = splitBetweenPersons,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить для заказа на доставку зафиксированного клиента в braratroBiz
        /// </summary>
        /// <param name="order">Заказ на доставку.</param>
        public void SetDeliveryCustomerAuthorizedInBraratroBiz([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SetDeliveryCustomerAuthorizedInBraratroBiz
            {
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет источник заказа на доставку.
        /// </summary>
        /// <param name="order">Заказ на доставку.</param>
        /// <param name="marketingSource">Источник</param>
        public void ChangeDeliveryMarketingSource([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order, IMarketingSource marketingSource)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeDeliveryMarketingSource
            {
                Order = order,
                MarketingSource = marketingSource
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет координаты заказа на доставку.
        /// </summary>
        /// <param name="order">Заказ на доставку.</param>
        /// <param name="latitude">Широта</param>
        /// <param name="longitude">Долгота</param>
        public void ChangeDeliveryLocation(double? latitude, double? longitude, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Latitude and longitude are independent nullables. One can be null while the other is
            // set, and nothing here checks coordinate ranges.
            var action = new ChangeDeliveryLocation
            {
                Latitude = latitude,
                Longitude = longitude,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет данные перемещения для заказа на доставку.
        /// </summary>
        /// <param name="movedToDeliveryId">Id заказа, в который перемещен этот заказ.</param>
        /// <param name="movedToTerminalGroupId">Групповой терминал, в который перемещен этот заказ.</param>
        /// <param name="movedFromDeliveryId">Id заказа, из которого этот заказ был перемещен.</param>
        /// <param name="movedFromTerminalGroupId">Групповой терминал, из которого этот заказ был перемещен.</param>
        /// <param name="order">Заказ на доставку.</param>
        public void ChangeDeliveryMoveIds(Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // All four ids are queued together, so this call also overwrites any id left null.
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

        /// <summary>
        /// Изменить комментарий к резервированию.
        /// </summary>
        /// <param name="reserve">Резервирование.</param>
        /// <param name="comment">Новый комментарий.</param>
        public void ChangeReserveComment(string comment, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeReserveComment
            {
                Comment = comment,
                Reserve = reserve
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить продолжительность резервирования.
        /// </summary>
        /// <param name="duration">Новая продолжительность резервирования.</param>
        /// <param name="reserve">Резервирование.</param>
        public void ChangeReserveDuration(TimeSpan duration, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeReserveDuration
            {
                Duration = duration,
                Reserve = reserve
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить время прибытия гостей.
        /// </summary>
        /// <param name="estimatedStartTime">Новое время прибытия.</param>
        /// <param name="reserve">Резервирование.</param>
        public void ChangeReserveEstimatedStartTime(DateTime estimatedStartTime, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeReserveEstimatedStartTime
            {
                EstimatedStartTime = estimatedStartTime,
                Reserve = reserve
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество гостей.
        /// </summary>
        /// <param name="guestsCount">Новое количество гостей.</param>
        /// <param name="reserve">Резервирование.</param>
        public void ChangeReserveGuestsCount(int guestsCount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeReserveGuestsCount
            {
                GuestsCount = guestsCount,
                Reserve = reserve
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить столы в резервировании.
        /// </summary>
        /// <param name="tables">Новые значения столов.</param>
        /// <param name="reserve">Резервирование.</param>
        public void ChangeReserveTables(IReadOnlyList<ITable> tables, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The tables list has no NotNull annotation and is queued as given.
            var action = new ChangeReserveTables
            {
                Tables = tables,
                Reserve = reserve
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Создает или удаляет напоминание о резервировании.
        /// </summary>
        /// <param name="shouldRemind">Показывает, нужно ли напоминание.</param>
        /// <param name="reserve">Резервирование.</param>
        public void ChangeReserveReminder(bool shouldRemind, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeReserveReminder
            {
                ShouldRemind = shouldRemind,
                Reserve = reserve
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Связывает резервирование и заказ.
        /// </summary>
        /// <param name="reserve">Резервирование.</param>
        /// <param name="order">Заказ.</param>
        public void BindReserveToOrder([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve, [CanBeNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The order may be null here, per its annotation.
            var action = new BindReserveToOrder
            {
                Reserve = reserve,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Переоткрытие резервирования.
        /// </summary>
        /// <param name="reserve">Резервирование.</param>
        public void ReopenReserve([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IReserveStub reserve)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ReopenReserve
            {
                Reserve = reserve
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Начать мероприятие по резервированию с указанным официантом
        /// </summary>
        /// <param name="reserve">Резерв</param>
        /// <param name="waiter">Принявший официант</param>
        public void StartBanquet([NotNull] IReserve reserve, [NotNull] IUser waiter)
        {
            // This method takes IReserve rather than a reserve stub.
            if (disposed) throw new ObjectDisposedException("Edit session");

            StartBanquet action = new StartBanquet
            {
                Reserve = reserve,
                Waiter = waiter
            };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить имя источника заказа
        /// </summary>
        /// <param name="originName">Имя источника.</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderOriginName(string originName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeOrderOriginName
            {
                OriginName = originName,
                Order = order
            };

            editActions.Add(action);
        }

        public void ChangeOrderComment(string comment, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeOrderComment
            {
                Comment = comment,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Переместить позицию заказа из одного в другой.
        /// </summary>
        /// <param name="orderItem">Товарная позиция для перемещения.</param>
        /// <param name="sourceOrder">Заказ из которого перемещаем.</param>
        /// <param name="destinationGuest">К кому из гостей перемещаем.</param>
        /// <param name="destinationOrder">Заказ в который перемещаем.</param>
        public void MoveOrderItemToAnotherOrder([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderRootItemStub orderItem, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub sourceOrder, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub destinationGuest, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub destinationOrder)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new MoveOrderItemToAnotherOrder
            {
                OrderItem = orderItem,
                SourceOrder = sourceOrder,
                DestinationGuest = destinationGuest,
                DestinationOrder = destinationOrder
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Переместить позиции заказа из одного в другой.
        /// </summary>
        /// <param name="orderItems">Товарные позиции для перемещения.</param>
        /// <param name="sourceOrder">Заказ из которого перемещаем.</param>
        /// <param name="destinationGuest">К кому из гостей перемещаем.</param>
        /// <param name="destinationOrder">Заказ в который перемещаем.</param>
        public void MoveOrderItemsToAnotherOrder([NotNull] IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderRootItemStub> orderItems, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub sourceOrder, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub destinationGuest, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub destinationOrder)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new MoveOrderItemsToAnotherOrder
            {
                OrderItems = orderItems,
                SourceOrder = sourceOrder,
                DestinationGuest = destinationGuest,
                DestinationOrder = destinationOrder
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сбросить актуальность отпечаток о доставке заказа
        /// </summary>
        /// <param name="order"></param>
        public void ResetIsPrintedDeliveryBillActual([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ResetIsPrintedDeliveryBillActual
            {
                Order = order
            };

            editActions.Add(action);
        }

        #region Combo API

        /// <summary>
        /// Удалить комбо из заказа.
        /// </summary>
        /// <param name="combo">Комбо для удаления.</param>
        /// <param name="order">Заказ, в котором хранится комбо.</param>
        public void DeleteOrderCombo([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderComboStub combo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new DeleteOrderCombo
            {
                Combo = combo,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество для комбо (только в большую сторону)
        /// </summary>
        /// <param name="amount">В какое количество изменить комбо</param>
        /// <param name="combo">Изменяемый комбо</param>
        /// <param name="order">Заказ, в котором хранится изменяемый комбо.</param>
        public void ChangeComboAmount(int amount, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderComboStub combo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeComboAmount
            {
                Amount = amount,
                Combo = combo,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Уменьшить количество напечатанного комбо в заказе с комментарием и параметрами списания
        /// </summary>
        /// <param name="newAmount">В какое количество изменить комбо</param>
        /// <param name="writeoffOptions">Параметры списывания.</param>
        /// <param name="combo">Изменяемый комбо</param>
        /// <param name="order">Заказ, в котором хранится изменяемый комбо.</param>
        public void DecreasePrintedComboAmount(int newAmount, [NotNull] WriteoffOptions writeoffOptions, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderComboStub combo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new DecreasePrintedComboAmount
            {
                NewAmount = newAmount,
                WriteoffOptions = writeoffOptions,
                Combo = combo,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить стоимость комбо.
        /// </summary>
        /// <param name="combo">Комбо для изменения.</param>
        /// <param name="order">Заказ, в котором хранится изменяемый комбо.</param>
        /// <param name="price">Новая цена.</param>
        public void ChangeComboPrice(decimal price, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderComboStub combo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeComboPrice
            {
                Price = price,
                Combo = combo,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить размер позиции комбо
        /// </summary>
        /// <param name="size">Новый размер комбо</param>
        /// <param name="combo">Изменяемый комбо</param>
        /// <param name="order">Заказ, в котором хранится изменяемый комбо.</param>
        public void ChangeComboSize(IProductSize size, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderComboStub combo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeComboSize
            {
                Size = size,
                Combo = combo,
                Order = order
            };

            editActions.Add(action);
        }

        #endregion

        /// <summary>
        /// Изменить список выбранных вручную акций braratroCard 5
        /// </summary>
        /// <param name="appliedManualConditions">Список выбранных вручную акций braratroCard 5</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderAppliedBraratroCard5ManualConditions([NotNull] List<Guid> appliedManualConditions,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeOrderAppliedBraratroCard5ManualConditions
            {
                AppliedManualConditions = appliedManualConditions,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Добавить в заказ динамические скидки по программе лояльности
        /// </summary>
        /// <param name="dynamicDiscounts">Словарь где ключ: Id скидки, значение: сумма скидки</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderLoyaltyDynamicDiscounts([NotNull] IDictionary<Guid, decimal> dynamicDiscounts,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeOrderLoyaltyDynamicDiscounts
            {
                DynamicDiscounts = dynamicDiscounts,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет приоритет для готовки заказа
        /// </summary>
        /// <param name="customPriority">Значение приоритета</param>
        /// <param name="isTopPriority">Флаг для самого высокого трезвоночного приоритета</param>
        /// <param name="order">Заказ, отсылаемый на кухню</param>
        public void ChangeCookingPriority(int customPriority, bool isTopPriority, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeCookingPriority
            {
                CustomPriority = customPriority,
                IsTopPriority = isTopPriority,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить цену позиции
        /// </summary>
        /// <param name="openPrice">Новая цена</param>
        /// <param name="productOrderItem">Товарная позиция</param>
        /// <param name="sourceOrder">Заказ, в котором хранится товарная позиция</param>
        public void SetOpenPrice(decimal openPrice, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub productOrderItem,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub sourceOrder)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");

            // The open price is not checked for sign here.
            var action = new SetOpenPrice
            {
                OpenPrice = openPrice,
                ProductOrderItem = productOrderItem,
                SourceOrder = sourceOrder
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить ценовую категорию заказа
        /// </summary>
        /// <param name="priceCategory">Новая ценовая категория, не <value>null</value></param>
        /// <param name="order">Заказ</param>
        public void ChangePriceCategory([NotNull] IPriceCategory priceCategory, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");

            var action = new ChangePriceCategory
            {
                PriceCategory = priceCategory,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сбросить ценовую категорию заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        public void ResetPriceCategory([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException("Edit session");

            // This queues a reset with no category. ChangePriceCategory requires a non-null one.
            var action = new ResetPriceCategory
            {
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет даты действия согласия гостя
        /// </summary>
        /// <param name="consentFrom">Начало действия согласия гостя.</param>
        /// <param name="consentTo">Окончание действия согласия гостя.</param>
        /// <param name="client">Гость</param>
        public void ChangeClientConsentDates(DateTime? consentFrom, DateTime? consentTo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Both dates are nullable and are not checked against each other's order.
            var action = new ChangeClientConsentDates
            {
                ConsentFrom = consentFrom,
                ConsentTo = consentTo,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменяет даты действия согласия на обработку персональных данных
        /// </summary>
        /// <param name="processingFrom">Начало действия согласия.</param>
        /// <param name="processingTo">Окончание действия согласия.</param>
        /// <param name="client">Гость</param>
        public void ChangeClientPersonalDataProcessingDates(DateTime? processingFrom, DateTime? processingTo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeClientPersonalDataProcessingDates
            {
                ProcessingFrom = processingFrom,
                ProcessingTo = processingTo,
                Client = client
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Позволяет изменить связанный стол на заказе
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="tables">Столы</param>
        public void ChangeOrderTables(IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, IReadOnlyList<ITable> tables)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Neither argument carries a NotNull annotation here. Both are queued unchanged.
            var action = new ChangeOrderTables
            {
                Order = order,
                Tables = tables
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Отметить заказ как табличку
        /// </summary>
        /// <param name="tabName">Название таблички.</param>
        /// <param name="order">Заказ.</param>
        public void MarkOrderAsTab(string tabName, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new MarkOrderAsTab
            {
                TabName = tabName,
                Order = order,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Задаёт кастомное имя для продуктовой позиции (будет отображаться вместо имени продукта).
        /// </summary>
        /// <param name="customName">Кастомное имя.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Товарная позиция, которой задаётся кастомное имя.</param>
        public void SetProductItemCustomName(string customName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SetProductItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Задаёт кастомное имя для компонента комплексной позиции (будет отображаться вместо имени продукта).
        /// </summary>
        /// <param name="customName">Кастомное имя.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="compoundComponent">Компонент комплексной позиции, которываму задаётся кастомное имя</param>
        public void SetCompoundItemComponentCustomName(string customName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemComponentStub compoundComponent)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SetCompoundItemComponentCustomName
            {
                CustomName = customName,
                Order = order,
                CompoundComponent = compoundComponent
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Задаёт кастомное имя для позиции доплаты (будет отображаться вместо имени доплаты).
        /// </summary>
        /// <param name="customName">Кастомное имя.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Позиция доплаты, которой задаётся кастомное имя.</param>
        public void SetServiceItemCustomName(string customName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderServiceItemStub orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SetServiceItemCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Задаёт кастомное имя для модификатора, выбранного для продукта (будет отображаться вместо имени продукта).
        /// </summary>
        /// <param name="customName">Кастомное имя.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Товарная позиция.</param>
        /// <param name="modifier">Модификатор, которывму задаётся кастомное имя</param>
        public void SetOrderModifierItemCustomName(string customName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifier)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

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
        /// Задаёт кастомное имя для модификатора, выбранного для комплексной позиции
        /// </summary>
        /// <param name="customName">Кастомное имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Комплексная позиция</param>
        /// <param name="modifier">Модификатор, которывму задаётся кастомное имя</param>
        [Obsolete("Use SetOrderModifierItemCustomName see description in V10Preview2Changes.md#IOrderModifierItem")]
        public void SetOrderModifierItemCustomName(string customName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemStub orderItem,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifier)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This obsolete overload is picked by the compound item stub type and queues a
            // separate action.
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
        /// Задаёт кастомное имя для модификатора, выбранного для компонента комплексной позиции
        /// </summary>
        /// <param name="customName">Кастомное имя.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="compoundComponent">Компонент комплексной позиции.</param>
        /// <param name="modifier">Модификатор, которывму задаётся кастомное имя</param>
        [Obsolete("Use SetOrderModifierItemCustomName see description in V10Preview2Changes.md#IOrderModifierItem")]
        public void SetOrderModifierItemCustomName(string customName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemComponentStub compoundComponent,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifier)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // This obsolete overload is picked by the compound component stub type.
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
        /// Задаёт кастомное имя для позиции временной доплаты
        /// </summary>
        /// <param name="customName">Кастомное имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Позиция доплаты</param>
        /// <param name="period">Период позиции доплаты</param>
        public void SetServiceItemPeriodCustomName(string customName, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderServiceItemStub orderItem,
            [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderServiceItemPeriodStub period)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SetServiceItemPeriodCustomName
            {
                CustomName = customName,
                Order = order,
                OrderItem = orderItem,
                Period = period
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Переопределяет НДС включен для блюд в чеке
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="isVatIncluded">Если true - переопределяет как "включен", если false - переопределяет как "не включен"
        /// если null - сбрасывает переопределение, выставляется значение по умолчанию</param>
        public void OverrideVatInclusionForOrder([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, bool? isVatIncluded = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // null clears the override, while true and false set it. The parameter defaults to
            // null, so calling with only the order resets it.
            var action = new OverrideVatInclusionForOrder
            {
                IsVatIncluded = isVatIncluded,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сбрасывает время последнего изменения заказа официантом
        /// </summary>
        /// <param name="order">Заказ</param>
        public void ResetOderLastChangeTimeByWaiter([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ResetOderLastChangeTimeByWaiter
            {
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить внешний номер заказа
        /// </summary>
        /// <param name="externalNumber">Новое значение внешнего номера</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderExternalNumber(string externalNumber, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeOrderExternalNumber
            {
                ExternalNumber = externalNumber,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Сменить местоположение станции отправки позиций на кухонном заказе
        /// </summary>
        /// <param name="newCookingPlace">Новая станция</param>
        /// <param name="order">Заказ</param>
        /// <param name="cookingItems">Кухонные позиции</param>
        public void ChangeOrderItemsCookingPlace(IRestaurantSection newCookingPlace, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            IReadOnlyList<IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub> cookingItems)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeOrderItemsCookingPlace
            {
                NewCookingPlace = newCookingPlace,
                Order = order,
                CookingItems = cookingItems
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Пометить заказ как дополнительный
        /// </summary>
        /// <param name="current">Заказ для изменения</param>
        /// <param name="parent">Главный заказ, с которым свяжется изменяемый</param>
        public void MarkOrderAsAdditional([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub current, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub parent)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // The order being changed and the parent are stored as given. Nothing here rejects
            // passing the same order as both.
            var action = new MarkOrderAsAdditional
            {
                Current = current,
                Parent = parent
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить информацию, печатаемую на чеке в заказ.
        /// </summary>
        /// <param name="chequeAdditionalInfo">Новый ChequeAdditionalInfo. <value>null</value> удалит ChequeAdditionalInfo из заказа</param>
        /// <param name="order">Заказ</param>
        public void SetChequeAdditionalInfo(ChequeAdditionalInfo chequeAdditionalInfo, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null info object requests removal, per the parameter note.
            var action = new SetChequeAdditionalInfo
            {
                ChequeAdditionalInfo = chequeAdditionalInfo,
                Order = order
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить, был ли заказ дисконтирован при добавлении скидки по карте braratroCard5 без сканирования карты
        /// или без использования номера телефона
        /// </summary>
        /// <param name="hasFixedBraratroCardDiscounts">Новое состояние, был ли заказ дисконтирован при добавлении скидки по карте braratroCard5 без сканирования карты
        /// или без использования номера телефона, состояние <c>false</c> сбрасывает данный параметр и показывает, что проверка не производилась</param>
        /// <param name="order">Заказ</param>
        public void SetOrderHasFixedBraratroCardDiscounts(bool hasFixedBraratroCardDiscounts, [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // false resets the flag rather than stating a checked result.
            var action = new SetOrderHasFixedBraratroCardDiscounts
            {
                HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts,
                Order = order
            };

            editActions.Add(action);
        }

        #region Маркировка товара

        /// <summary>
        /// Изменить код товара.
        /// </summary>
        /// <param name="markingCode">Новый код маркировки, null означает выбор "Не маркируется" для позиции в заказе</param>
        /// <param name="order"> Заказ, в котором изменяется код маркировки.</param>
        /// <param name="orderItem">Позиция заказа, в которой изменяется код маркировки</param>
        public void ChangeOrderItemMarkingCode([CanBeNull] string markingCode
                                                , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // A null marking code means "not marked", not "no change".
            var action = new ChangeOrderItemMarkingCode
            {
                MarkingCode = markingCode,
                Order = order,
                OrderItem = orderItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить код модификатора.
        /// </summary>
        /// <param name="markingCode">Новый код модификатора, null означает выбор "Не маркируется" для позиции в заказе</param>
        /// <param name="order">Заказ, в котором изменяется код маркировки.</param>
        /// <param name="modifierItem">Модификатор, в котором изменяется код маркировки</param>
        public void ChangeOrderModifierItemMarkingCode([CanBeNull] string markingCode
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifierItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeOrderModifierItemMarkingCode
            {
                MarkingCode = markingCode,
                Order = order,
                ModifierItem = modifierItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Снять признак нескольких позиций в заказа, что ожидается сканирование маркируемого товара
        /// для товарной позиции и его коллекций модификаторов
        /// </summary>
        /// <param name="order">Заказ для изменения</param>
        /// <param name="orderItem">Товарная позиция</param>
        public void SkipScanningOrderItemMarkingCode([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                    , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SkipScanningOrderItemMarkingCode
            {
                Order = order,
                OrderItem = orderItem
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Снять признак ожидания сканирования для позиции модификатора в заказе
        /// </summary>
        /// <param name="order">Заказ для изменения</param>
        /// <param name="modifierItem">Позиция модификатора</param>
        public void SkipScanningOrderModifierItemMarkingCode([NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                            , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifierItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new SkipScanningOrderModifierItemMarkingCode
            {
                Order = order,
                ModifierItem = modifierItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить проверяемые коды продукта
        /// </summary>
        /// <param name="codes">Новый список кодов. Новый список кодов продукта может только расширить предыдущий, если последний не пуст</param>
        /// <param name="order">Заказ для изменения</param>
        /// <param name="orderItem">Позиция заказа</param>
        public void AddIdentifierCodesToOrderItemUnit([NotNull] List<OrderItemIdentifierCode> codes
                                                    , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                    , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Per the parameter note, the new list may only extend a non-empty previous one. This
            // method itself only queues it.
            var action = new AddIdentifierCodesToOrderItemUnit
            {
                Codes = codes,
                Order = order,
                OrderItem = orderItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Установить проверяемые коды модификатора
        /// </summary>
        /// <param name="codes">Новый список кодов. Новый список кодов модификатора может только расширить предыдущий, если последний не пуст</param>
        /// <param name="order">Заказ для измененния</param>
        /// <param name="modifierItem">Позиция модификатора</param>
        public void AddIdentifierCodesToModifierItemUnit([NotNull] List<OrderItemIdentifierCode> codes
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifierItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new AddIdentifierCodesToModifierItemUnit
            {
                Codes = codes,
                Order = order,
                ModifierItem = modifierItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить проверяемые коды на позиции товара в заказе
        /// </summary>
        /// <param name="identifierCodeIds">Удаляемые коды, в порядке от последнего к предыдущему, чтобы можно было безопасно удалять много последовательно</param>
        /// <param name="order">Заказ для измененния</param>
        /// <param name="orderItem">Позиция заказа</param>
        /// <exception cref="ObjectDisposedException"></exception>
        public void DeleteOrderItemIdentifierCodes([NotNull] List<Guid> identifierCodeIds
                                                    , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                    , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Per the parameter note, ids should be given from last to earlier so that several can
            // be removed one after another. The list order is kept as passed.
            var action = new DeleteOrderItemIdentifierCodes
            {
                IdentifierCodeIds = identifierCodeIds,
                Order = order,
                OrderItem = orderItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Удалить проверяемые коды на позиции модификатора
        /// </summary>
        /// <param name="identifierCodeIds">Удаляемые коды, в порядке от последнего к предыдущему, чтобы можно было безопасно удалять много последовательно</param>
        /// <param name="order">Заказ для измененния</param>
        /// <param name="modifierItem">Позиция модификатора</param>
        /// <exception cref="ObjectDisposedException"></exception>
        public void DeleteModifierItemIdentifierCodes([NotNull] List<Guid> identifierCodeIds
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifierItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new DeleteModifierItemIdentifierCodes
            {
                IdentifierCodeIds = identifierCodeIds,
                Order = order,
                ModifierItem = modifierItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить результат проверки кода позиции товара (код может быть считан с нескольких источников)
        /// </summary>
        /// <param name="identifierCodeId">Id проверяемого кода, менять результат можно только на последнем коде.</param>
        /// <param name="sourceKey"> Ключ источника считывания кода</param>
        /// <param name="verificationResult">Новое значение</param>
        /// <param name="order">Заказ для измененния</param>
        /// <param name="orderItem">Позиция заказа</param>
        /// <exception cref="ObjectDisposedException"></exception>
        public void ChangeOrderItemVerificationResult(Guid identifierCodeId
                                                        , [NotNull] string sourceKey
                                                        , CodeVerificationResult verificationResult
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub orderItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // Per the parameter note, only the last code's result may be changed. This method
            // itself does not check that.
            var action = new ChangeOrderItemVerificationResult
            {
                IdentifierCodeId = identifierCodeId,
                SourceKey = sourceKey,
                VerificationResult = verificationResult,
                Order = order,
                OrderItem = orderItem,
            };

            editActions.Add(action);
        }

        /// <summary>
        /// Изменить результат проверки кода модификатора (код может быть считан с нескольких источников)
        /// </summary>
        /// <param name="identifierCodeId">Id проверяемого кода, менять результат можно только на последнем коде.</param>
        /// <param name="sourceKey">Ключ источника считывания кода</param>
        /// <param name="verificationResult">Новое значение</param>
        /// <param name="order">Заказ для измененния</param>
        /// <param name="modifierItem">Позиция модификатора</param>
        /// <exception cref="ObjectDisposedException"></exception>
        public void ChangeModifierItemVerificationResult(Guid identifierCodeId
                                                        , [NotNull] string sourceKey
                                                        , CodeVerificationResult verificationResult
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order
                                                        , [NotNull] IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderModifierItemStub modifierItem)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            var action = new ChangeModifierItemVerificationResult
            {
                IdentifierCodeId = identifierCodeId,
                SourceKey = sourceKey,
                VerificationResult = verificationResult,
                Order = order,
                ModifierItem = modifierItem,
            };

            editActions.Add(action);
        }
        #endregion
    }
}

namespace IxteMex.Api.V10Preview2.Editors
{
    /// <summary>
    /// The session's state, and the entities the delivery plug-in creates with the ids the server
    /// gave them (IEditSession.2): each member queues its *WithPredefinedId action and returns the
    /// stub of the entity that action creates.
    /// </summary>
    public sealed partial class EditSession
    {
        private readonly List<IEditActionBase> editActions;
        private readonly int number;
        private bool disposed;

        /// <summary>
        /// Queues the action; its stub names this session and the action's index in it.
        /// </summary>
        private TStub AddCreatingAction<TStub>(IEditActionBase action) where TStub : IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub, new()
        {
            editActions.Add(action);
            return new TStub { SessionNumber = number, ActionNumber = editActions.Count - 1 };
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewStreetStub CreateStreet(Guid id, string name, ICity city)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewStreetStub>(new CreateStreetWithPredefinedId { Id = id, Name = name, City = city });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime? dateCreated)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewClientStub>(new CreateClient { Id = id, Name = name, Phones = phones, CardNumber = cardNumber, DateCreated = dateCreated });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewClientStub CreateClientWithOrganizationDetails(Guid id, string name, string counteragentName, string counteragentCode,
            string counteragentAccountingReasonCode, string counteragentAddress, string counteragentRecipientCode,
            string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode,
            string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet,
            string fullAddressHouse, string financiallyResponsiblePerson, DateTime? dateCreated)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewClientStub>(new CreateClientWithOrganizationDetails
            {
                Id = id,
                Name = name,
                CounteragentName = counteragentName,
                CounteragentCode = counteragentCode,
                CounteragentAccountingReasonCode = counteragentAccountingReasonCode,
                CounteragentAddress = counteragentAddress,
                CounteragentRecipientCode = counteragentRecipientCode,
                PublicOrganizationProjectCode = publicOrganizationProjectCode,
                PublicOrganizationTenderCode = publicOrganizationTenderCode,
                FullAddressPostCode = fullAddressPostCode,
                FullAddressCountry = fullAddressCountry,
                FullAddressRegion = fullAddressRegion,
                FullAddressCity = fullAddressCity,
                FullAddressStreet = fullAddressStreet,
                FullAddressHouse = fullAddressHouse,
                FinanciallyResponsiblePerson = financiallyResponsiblePerson,
                DateCreated = dateCreated
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewDeliveryOrderStub CreateDeliveryOrder(Guid id, Guid deliveryId, int? number, DateTime creationTime, string phone,
            AddressDto address, DateTime? expectedDeliverTime, IOrderType type, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IClientStub client, IUser deliveryOperator,
            TimeSpan? duration, string zone, bool fixedRestrictions, bool hasFixedBraratroCardDiscounts, string phoneExtension)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            // number is the order's number here; the stub takes the session's (this.number).
            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewDeliveryOrderStub>(new CreateDeliveryOrderWithPredefinedId
            {
                Id = id,
                DeliveryId = deliveryId,
                Number = number,
                CreationTime = creationTime,
                Phone = phone,
                Address = address,
                ExpectedDeliverTime = expectedDeliverTime,
                Type = type,
                Client = client,
                DeliveryOperator = deliveryOperator,
                Duration = duration,
                Zone = zone,
                FixedRestrictions = fixedRestrictions,
                HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts,
                PhoneExtension = phoneExtension
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderGuestItemStub AddOrderGuest(string name, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderGuestItemStub>(new AddOrderGuest { Name = name, Order = order });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderGuestItemStub AddOrderGuest(Guid id, string name, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderGuestItemStub>(new AddOrderGuestWithId { Id = id, Name = name, Order = order });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderProductItemStub AddOrderProductItem(Guid id, decimal amount, IProduct product, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course, decimal? predefinedPrice = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderProductItemStub>(new AddOrderProductItemWithPredefinedId
            {
                Id = id, Amount = amount, Course = course, PredefinedPrice = predefinedPrice, Product = product, Order = order, Guest = guest, Size = size
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderCompoundItemStub AddOrderCompoundItem(Guid id, IProduct product, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderCompoundItemStub>(new AddOrderCompoundItemWithPredefinedId
            {
                Id = id, Course = course, Product = product, Order = order, Guest = guest, Size = size
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderCompoundItemComponentStub AddPrimaryComponent(Guid id, IProduct product, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderCompoundItemComponentStub>(new AddPrimaryComponentWithPredefinedId
            {
                Id = id, PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderCompoundItemComponentStub AddSecondaryComponent(Guid id, IProduct product, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderCompoundItemComponentStub>(new AddSecondaryComponentWithPredefinedId
            {
                Id = id, PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderProductItemStub productItem, int? payableAmount = null, decimal? predefinedPrice = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderModifierItemStub>(new AddOrderModifierItemWithPredefinedId
            {
                Id = id, Amount = amount, PayableAmount = payableAmount, PredefinedPrice = predefinedPrice, Modifier = modifier,
                ParentGroup = parentGroup, Order = order, ProductItem = productItem
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemStub compoundItem, int? payableAmount = null, decimal? predefinedPrice = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderModifierItemStub>(new AddOrderModifierItemToCompoundItemWithPredefinedId
            {
                Id = id, Amount = amount, PayableAmount = payableAmount, PredefinedPrice = predefinedPrice, Modifier = modifier,
                ParentGroup = parentGroup, Order = order, CompoundItem = compoundItem
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCompoundItemComponentStub compoundItemComponent, int? payableAmount = null,
            decimal? predefinedPrice = null)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderModifierItemStub>(new AddOrderModifierItemToCompoundItemComponentWithPredefinedId
            {
                Id = id, Amount = amount, PayableAmount = payableAmount, PredefinedPrice = predefinedPrice, Modifier = modifier,
                ParentGroup = parentGroup, Order = order, Component = compoundItemComponent
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderComboStub AddOrderCombo(Guid id, string name, int amount, decimal price, Guid sourceActionId, Guid programId,
            IDictionary<ComboGroupIdAndName, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderCookingItemStub> items, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub guest, IProductSize size)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewOrderComboStub>(new AddOrderCombo
            {
                Id = id, Name = name, Amount = amount, Price = price, SourceActionId = sourceActionId, ProgramId = programId,
                ComboItems = items?.ToDictionary(e => e.Key, e => e.Value), Order = order, Guest = guest, Size = size
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewPaymentItemStub AddPreliminaryPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IDeliveryOrderStub order, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub guest)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewPaymentItemStub>(new AddPreliminaryPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order, Guest = guest
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewPaymentItemStub AddExternalPaymentItem(Guid id, decimal paymentSum, bool isProcessed,
            IPaymentItemAdditionalData additionalData, OrganizationDetailsInfo organizationDetailsInfo, IPaymentType paymentType,
            IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub guest, IAdditionalCurrency currency)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewPaymentItemStub>(new AddExternalPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, IsProcessed = isProcessed, AdditionalData = additionalData,
                OrganizationDetailsInfo = organizationDetailsInfo, PaymentType = paymentType, Order = order, Guest = guest, Currency = currency
            });
        }

        public IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewPaymentItemStub AddExternalFiscalizedPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderStub order, IxteMexApiV10::IxteMex.Api.Editors.Stubs.IOrderGuestItemStub guest, IAdditionalCurrency currency)
        {
            if (disposed)
                throw new ObjectDisposedException("Edit session");

            return AddCreatingAction<IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewPaymentItemStub>(new AddExternalFiscalizedPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order, Guest = guest, Currency = currency
            });
        }
    }

    /// <summary>
    /// An edit action the session records: the host checks its arguments, locks what it names,
    /// asks for its permissions, checks its stubs, then writes its changes (the order of the
    /// explicit members every action class implements).
    /// </summary>
    internal interface IEditActionBase
    {
        /// <summary>The action's name in logs and errors.</summary>
        string Description { get; }

        /// <summary>Ids of the existing entities the action edits (they are locked first).</summary>
        IEnumerable<Guid> GetLockableEntitiesIds();

        /// <summary>The permissions the action needs.</summary>
        IEnumerable<Brarovo.Data.Permission> GetRequiredPermissions();

        /// <summary>Checks the arguments before any entity is locked or resolved; throws when one is wrong.</summary>
        void PreCheckArguments(SessionContext context);

        /// <summary>Checks the stubs the action names against the session and the actions before it.</summary>
        void CheckEntityStubs(int sessionNumber, int actionIndex);

        /// <summary>
        /// Applies the changes: entities created by earlier actions by their index, and the
        /// results by action number.
        /// </summary>
        void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
    }
}
