extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V10Preview1.Editors.Actions;

namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Сессия внесения изменений в документы системы.
    /// </summary>
    /// <remarks>
    /// <para>Предоставляет возможность комплексного изменения такого объекта, как несколько элементов заказа,
    /// изменение платежей и многое другое.</para>
    /// <para>Сессия не может быть открыта параллельно несколько раз. Методы IDataEditorsService.LockFullEdit и
    /// IDataEditorsService.LockSimpleEdit выбросят исключение, если необходимая сессия уже существует.</para>
    /// <para>Все действия, выполняемые плагином, передаются в соответствующий метод сессии внесения
    /// изменений для сохранения изменений в IDataEditorsService.SaveChanges</para>
    /// <para>Подробнее о выполняемых действиях можно узнать в разделе <see cref="IFullEditSession"/>.</para>
    /// </remarks>
    [Serializable]
    [DataContract]
    public sealed class EditSession : IEditSession
    {
        /// <summary>
        /// This text is used as the object name in every ObjectDisposedException the session
        /// throws.
        /// </summary>
        private const string DISPOSED_OBJECT_NAME = "Edit session";

        /// <summary>
        /// Actions are kept in call order and never merged or removed. Two calls that target the
        /// same item queue two separate actions, and both reach the host in that order. Arguments
        /// are not checked here, so null values are queued exactly as passed.
        /// </summary>
        private readonly List<IEditActionBase> editActions;
        private readonly int number;
        /// <summary>
        /// Set only by Dispose and never reset, so a disposed session cannot be reopened. Every
        /// queuing method checks this flag before it adds anything, so no action is appended after
        /// Dispose.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// True, если был создан хотя бы один EditAction.
        /// </summary>        
        public bool HasChanges => Actions.Any();
        
        /// <summary>
        /// Добавить к событию в журнале дополнительный атрибут
        /// </summary>
        /// <param name="attributeName">Имя атрибута</param>
        /// <param name="value">Значение атрибута</param>
        /// <param name="journalEvent">Событие журнала, к которому нужно добавить атрибут</param>
        public void SetJournalEventAttribute(string attributeName, string value, INewJournalEventStub journalEvent)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetJournalEventAttribute {AttributeName = attributeName, Value = value, JournalEvent = journalEvent};
            editActions.Add(action);
        }

        /// <summary>
        /// Привязать продажу к событию журнала
        /// </summary>
        /// <param name="order">Привязываемое событие журнала</param>
        /// <param name="journalEvent">Событие журнала, к которому нужно добавить атрибут</param>
        public void AttachToJournalEvent(IOrderStub order, INewJournalEventStub journalEvent)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AttachOrderToJournalEvent {Order = order, JournalEvent = journalEvent};
            editActions.Add(action);
        }

        /// <summary>
        /// Создать новую сессию.
        /// </summary>
        /// <param name="number">Номер сессии (пока всегда равен 1).</param>
        public EditSession(int number)
        {
            editActions = new List<IEditActionBase>();
            // The number is stored as given and is not validated. The Number property returns it
            // unchanged.
            this.number = number;
        }
        
        /// <summary>
        /// Закончить внесение изменений. Несохраненные изменения будут утеряны.
        /// </summary>
        public void Dispose()
        {
            // Dispose only raises the flag and does not clear editActions. The queued actions stay
            // in memory but cannot be read, because the Actions getter now throws. Calling Dispose
            // more than once has the same effect as calling it once.
            disposed = true;
        }
        
        /// <summary>
        /// Уникальный номер сессии. 
        /// </summary>
        public int Number => number;

        /// <summary>
        /// Every public member that adds an edit throws once the session is disposed. This getter
        /// throws too, so HasChanges also throws after Dispose instead of returning false.
        /// </summary>
        internal IReadOnlyList<IEditActionBase> Actions
        {
            get
            {
                // This is the only read path for the queued actions, and it is internal. Plugins
                // can only append through the public methods; they cannot inspect or reorder the
                // queue.
                if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
                return editActions;
            }
        }

        /// <summary>
        /// Пометить заказ как заказ с авторасчётом доставки
        /// </summary>
        /// <param name="order">Заказ</param>
        public void AddDeliveryAutoAddition(IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AddDeliveryAutoAddition {Order = order};
            editActions.Add(action);
        }

        /// <summary>
        ///  Установить хэш ограничений API-плагинов, который был проверен последним.
        /// </summary>
        /// <param name="lastVerifiedDeliveryRestrictionsHash">Хэш ограничений, который был проверен плагином последним.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryLastVerifiedRestrictionsHash(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryLastVerifiedRestrictionsHash {LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Устанавливает ожидаемую длительность доставки заказа.
        /// <para>
        /// Если параметр не задан (<c>NULL</c>), то при расчете времени связанных с доставкой событий система будет использовать время доставки
        /// на основе рассчитанного времени готовности блюд. 
        /// </para>
        /// </summary>
        /// <param name="expectedDeliveryDuration">
        /// Ожидаемая длительность доставки заказа или <c>NULL</c> в случае, если необходимо полагаться на развёртывание плана производства.
        /// </param>
        /// <param name="order">
        /// Заказ.
        /// </param>
        public void ChangeDeliveryExpectedDuration(TimeSpan? expectedDeliveryDuration, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryExpectedDuration {ExpectedDeliveryDuration = expectedDeliveryDuration , Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить зону доставки
        /// </summary>
        /// <param name="zone">Зона</param>
        /// <param name="order">Заказ</param>
        public void ChangeDeliveryZone(string zone, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryZone {Zone = zone , Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Пометить заказ для расчёта доставки без её пересчёта 
        /// </summary>
        /// <param name="fixedRestrictions">Рассчитан без пересчёта доставки</param>
        /// <param name="order">Заказ</param>
        public void ChangeDeliveryFixedRestrictions(bool fixedRestrictions, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryFixedRestrictions {FixedRestrictions = fixedRestrictions , Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Перевести заказ в тип "Обслуживание за столом".
        /// </summary>
        /// <param name="order">Заказ.</param>
        public void ConvertToTableServiceOrder(IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ConvertToTableServiceOrder {Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить тип заказа.
        /// </summary>
        /// <param name="type">Тип заказа.</param>
        /// <param name="order">Заказ для изменения типа.</param>            
        public void SetOrderType(IOrderType type, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetOrderType {Type = type, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить время расчёта заказа.
        /// </summary>
        /// <param name="pricingTime">Время расчёта заказа или <see langword="null" />, чтобы удалить значение.</param>
        /// <param name="order">Заказ для изменения времени расчёта.</param>
        public void ChangeOrderPricingTime(DateTime? pricingTime, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderPricingTime {PricingTime = pricingTime, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить скидочные купоны, применённые плагином "Лояльность клиентов braratroCard5".
        /// </summary>
        /// <param name="braratroCard5Coupons">Скидочные купоны.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeOrderBraratroCard5Coupons(List<string> braratroCard5Coupons, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderBraratroCard5Coupons {BraratroCard5Coupons = braratroCard5Coupons, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить ориентировочное количество гостей заказа.
        /// </summary>
        /// <param name="estimatedGuestsCount">Ориентировочное количество гостей.</param>
        /// <param name="order">Заказ.</param>            
        public void ChangeEstimatedOrderGuestsCount(int estimatedGuestsCount, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeEstimatedOrderGuestsCount {EstimatedGuestsCount = estimatedGuestsCount, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить в заказ или изменить уже имеющуюся внешние данные <paramref name="externalDataItem"/>.
        /// </summary>
        /// <param name="key">
        /// Ключ внешних данных.
        /// <para>Ключ внешних данных является уникальным в пределах одного заказа в рамках одного системного плагина.</para>
        /// <para>Ключ внешних данных имеет формат строки и не должен превышать 255 символов.</para>
        /// </param>
        /// <param name="externalDataItem">Сохраняемые данные.
        /// <para>Если параметр задан как <see langword="null" />, из заказа происходит удаление внешних данных по ключу.</para>
        /// </param>
        /// <param name="order">Заказ для изменения.</param>
        public void AddOrderExternalData(string key, ExternalDataItem externalDataItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // A null externalDataItem is queued unchanged. The doc comment says this means
            // deletion, while DeleteOrderExternalData queues a separate action type. The
            // 255-character key limit is not checked here.
            var action = new AddOrderExternalData {Key = key, ExternalDataItem = externalDataItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить из заказа внешние данные.
        /// </summary>
        /// <param name="key">Ключ внешних данных.</param>
        /// <param name="order">Заказ для изменения.</param>
        public void DeleteOrderExternalData(string key, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteOrderExternalData {Key = key, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить количество готового блюда.
        /// </summary>
        /// <param name="amount">Новое количество блюда.</param>
        /// <param name="cookingItem">Готовое блюдо, для которого нужно изменить количество.</param>
        /// <param name="order">Заказ, которому принадлежит готовое блюдо.</param>
        public void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The decimal amount is queued without range checks; zero and negative values pass
            // through.
            var action = new ChangeOrderCookingItemAmount {Amount = amount, CookingItem = cookingItem, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить курс готового блюда.
        /// </summary>
        /// <param name="course">Новый курс блюда.</param>
        /// <param name="cookingItem">Готовое блюдо, для которого нужно изменить курс.</param>
        /// <param name="order">Заказ, которому принадлежит готовое блюдо.</param>
        public void ChangeOrderCookingItemCourse(OrderItemCourse course, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderCookingItemCourse {Course = course, CookingItem = cookingItem, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить размер у готового блюда.
        /// </summary>
        /// <param name="size">Новый размер блюда.</param>
        /// <param name="cookingItem">Готовое блюдо, для которого нужно изменить размер.</param>
        /// <param name="order">Заказ, которому принадлежит готовое блюдо.</param>
        public void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderCookingItemSize {Size = size, CookingItem = cookingItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Перемещение элемента заказа к другому гостю.
        /// </summary>
        /// <param name="product">Элемент заказа - блюдо.</param>
        /// <param name="destinationGuest">Гость, которому перемещается блюдо.</param>
        /// <param name="order">Заказ для перемещения.</param>
        public void MoveOrderItemToAnotherGuest(IOrderRootItemStub product, IOrderGuestItemStub destinationGuest, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The destination guest is queued without checking that it belongs to the same order.
            var action = new MoveOrderItemToAnotherGuest {Product = product, DestinationGuest = destinationGuest, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество модификатора в блюде или компоненте элемента составного блюда.
        /// </summary>
        /// <param name="amount">Новое количество модификатора.</param>
        /// <param name="order">Заказ, которому принадлежит элемент.</param>
        /// <param name="orderItem">Блюдо с модификатором.</param>
        /// <param name="modifier">Модификатор.</param>
        /// <param name="payableAmount">Количество модификатора, стоимость которого включается в стоимость родительского блюда.</param>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier, int? payableAmount = null)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // This overload is chosen by the static type of orderItem. A product item queues
            // ChangeOrderModifierItemAmount, and the compound and component overloads below queue
            // different action types. Passing an argument typed as a wider interface can therefore
            // select another overload. A null payableAmount is queued as null.
            var action = new ChangeOrderModifierItemAmount {Amount = amount, PayableAmount = payableAmount, Order = order, OrderItem = orderItem, Modifier = modifier};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить количество модификатора во всех экземплярах блюда, представленных в виде строк заказа.
        /// </summary>
        /// <param name="amount">Новое количество модификатора.</param>
        /// <param name="order">Заказ, которому принадлежит элемент.</param>
        /// <param name="orderItem">Составное блюдо.</param>
        /// <param name="modifier">Модификатор.</param>
        /// <param name="payableAmount">Количество модификатора, стоимость которого включается в стоимость экземпляра блюда.</param>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier, int? payableAmount = null)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The compound-item overload queues ChangeCompoundCommonModifierAmount, which is a
            // distinct type from the product-item action even though the public method name is the
            // same.
            var action = new ChangeCompoundCommonModifierAmount {Amount = amount, PayableAmount = payableAmount, Order = order, OrderItem = orderItem, Modifier = modifier};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить количество модификатора в составляющем блюде элемента составного блюда.
        /// </summary>
        /// <param name="amount">Новое количество модификатора.</param>
        /// <param name="order">Заказ, которому принадлежит элемент.</param>
        /// <param name="compoundComponent">Составляющее блюдо элемента составного блюда.</param>
        /// <param name="modifier">Модификатор.</param>
        /// <param name="payableAmount">Количество модификатора, стоимость которого включается в стоимость составляющего блюда.</param>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier, int? payableAmount = null)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The component overload queues ChangeCompoundComponentModifierAmount and stores the
            // item under CompoundComponent rather than OrderItem.
            var action = new ChangeCompoundComponentModifierAmount {Amount = amount, PayableAmount = payableAmount, Order = order, CompoundComponent = compoundComponent, Modifier = modifier};
            editActions.Add(action);
        }

        /// <summary>
        /// Пометить готовое блюдо как поданное.
        /// </summary>
        /// <param name="cookingItem">Готовое блюдо для простановки статуса поданного блюда.</param>
        /// <param name="order">Заказ для простановки статуса поданного блюда.</param>
        public void ServeOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ServeOrderCookingItem {CookingItem = cookingItem, Order = order};
            editActions.Add(action);
        }
        /// <summary>
        /// Отметить готовое блюдо как ещё не поданное.
        /// </summary>
        /// <param name="cookingItem">Готовое блюдо для установки статуса неподанного блюда.</param>
        /// <param name="order">Заказ для установки статуса неподанного блюда.</param>
        public void UnserveOrderCookingItem(IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new UnserveOrderCookingItem {CookingItem = cookingItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Сгруппировать готовые блюда.
        /// </summary>
        /// <param name="cookingItems">Готовые блюда.</param>
        /// <param name="order">Заказ, которому принадлежат готовые блюда.</param>
        public void GroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new GroupOrderCookingItems {CookingItems = cookingItems, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Разгруппировать готовые блюда из группы.
        /// </summary>
        /// <param name="cookingItems">Готовые блюда.</param>
        /// <param name="order">Заказ, которому принадлежат готовые блюда.</param>
        public void UngroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new UngroupOrderCookingItems {CookingItems = cookingItems, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить гостя заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="guest">Гость для удаления.</param>
        public void DeleteOrderGuest(IOrderStub order, IOrderGuestItem guest)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteOrderGuest {Order = order, Guest = guest};
            editActions.Add(action);
        }

        /// <summary>
        /// Переименовать гостя.
        /// </summary>
        /// <param name="id">Id гостя.</param>
        /// <param name="newName">Имя для установки.</param>
        /// <param name="order">Заказ, содержащий гостя.</param>
        public void RenameOrderGuest(Guid id, string newName, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new RenameOrderGuest {Id = id, NewName = newName, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить из заказа элемент заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Элемент заказа для удаления.</param>
        public void DeleteOrderItem(IOrderStub order, IOrderRootItem orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteOrderItem {Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить модификатор из блюда.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Блюдо, к которому принадлежит модификатор.</param>
        /// <param name="modifier">Удаляемый модификатор.</param>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The three DeleteOrderModifierItem overloads are told apart only by the static type
            // of orderItem. Each queues its own action type.
            var action = new DeleteOrderModifierItem {Order = order, OrderItem = orderItem, Modifier = modifier};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Удалить модификатор из составного блюда.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Составное блюдо, к которому принадлежит модификатор.</param>
        /// <param name="modifier">Удаляемый модификатор.</param>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The compound-item variant queues DeleteOrderModifierItemFromCompoundItem.
            var action = new DeleteOrderModifierItemFromCompoundItem {Order = order, OrderItem = orderItem, Modifier = modifier};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Удалить из блюда элемент составного блюда модификатор составляющего блюда.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="orderItem">Составляющее блюдо, к которому принадлежит модификатор.</param>
        /// <param name="modifier">Удаляемый модификатор.</param>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemComponentStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The component variant queues DeleteOrderModifierItemFromCompoundItemComponent.
            var action = new DeleteOrderModifierItemFromCompoundItemComponent {Order = order, OrderItem = orderItem, Modifier = modifier};
            editActions.Add(action);
        }

        /// <summary>
        /// Списать позиции заказа.
        /// </summary>
        /// <param name="comment">Комментарий.</param>
        /// <param name="writeoffOptions">Опции списания.</param>
        /// <param name="order">Заказ для списания.</param>
        /// <param name="orderItems">Списываемые позиции.</param>
        public void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IReadOnlyList<IOrderRootItemStub> orderItems)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeletePrintedOrderItems {Comment = comment, WriteoffOptions = writeoffOptions, Order = order, OrderItems = orderItems};
            editActions.Add(action);
        }

        /// <summary>
        /// Списать модификатор попечатанной позиции.
        /// </summary>
        /// <param name="comment">Комментарий.</param>
        /// <param name="writeoffOptions">Опции списания.</param>
        /// <param name="order">Заказ для списания.</param>
        /// <param name="orderItemProduct">Списываемая позиция.</param>
        /// <param name="orderModifierItem">Списываемый модификатор.</param>
        public void DeletePrintedOrderModifierItem(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderProductItemStub orderItemProduct, IOrderModifierItemStub orderModifierItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeletePrintedOrderModifierItem {Comment = comment, WriteoffOptions = writeoffOptions, Order = order, OrderItemProduct = orderItemProduct, OrderModifierItem = orderModifierItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить комментарий блюда.
        /// </summary>
        /// <param name="comment">Новый комментарий.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="cookingItem">Готовое блюдо для редактирования комментария.</param>
        public void ChangeOrderItemComment(string comment, IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderItemComment {Comment = comment, Order = order, CookingItem = cookingItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить комментарий блюда.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="cookingItem">Готовое блюдо для редактирования комментария.</param>
        public void DeleteOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteOrderItemComment {Order = order, CookingItem = cookingItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить комментарий напечатанного блюда.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="cookingItem">Готовое блюдо для редактирования комментария.</param>
        public void DeletePrintedOrderItemComment(IOrderStub order, IOrderCookingItemStub cookingItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeletePrintedOrderItemComment {Order = order, CookingItem = cookingItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить официанта у блюда.
        /// <param name="order">Заказ, которому принадлежит элемент.</param>
        /// <param name="orderItem">Измененяем элемент заказа.</param>
        /// <param name="waiter">Новый официант элемента заказа.</param>
        /// </summary>
        public void ChangeOrderItemWaiter(IOrderStub order, IOrderRootItemStub orderItem, IUser waiter)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderItemWaiter {Order = order, OrderItem = orderItem, Waiter = waiter};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить официанта у заказа.
        /// <param name="order">Заказ, которому принадлежит элемент.</param>
        /// <param name="waiter">Новый официант заказа.</param>
        /// </summary>
        public void ChangeOrderWaiter(IOrderStub order, IUser waiter)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderWaiter {Order = order, Waiter = waiter};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидку в заказ.
        /// </summary>
        /// <param name="discount">Скидка.</param>
        /// <param name="order">Заказ.</param>
        /// <remarks>Подробнее о создании скидки в разделе и зависит от типа приминения и типа ограничения.
        /// См. <see cref="IDiscountType">подробнее</see></remarks>
        public void AddDiscount(IDiscountType discount, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AddDiscount {Discount = discount, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидку с фиксированной суммой в заказ.
        /// </summary>
        /// <param name="sum">Сумма скидки.</param>
        /// <param name="discount">Скидка.</param>
        /// <param name="order">Заказ.</param>
        /// <remarks>Подробнее о создании скидки в разделе и зависит от типа приминения и типа ограничения. См. <see cref="IDiscountType">подробнее</see>
        /// </remarks>
        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discount, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AddFlexibleSumDiscount {Sum = sum, Discount = discount, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидку по карте в заказ.
        /// </summary>
        /// <param name="cardNumber">Номер карты.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="discountCard">Носитель скидки.</param>
        public void AddDiscountByCardNumber(string cardNumber, IOrderStub order, IDiscountCard discountCard)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AddDiscountByCardNumber {CardNumber = cardNumber, Order = order, DiscountCard = discountCard};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидку с фиксированной суммой по карте в заказ.
        /// </summary>
        /// <param name="cardNumber">Номер карты, для которой действует скидка.</param>
        /// <param name="sum">Сумма скидки.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="discountCard">Носитель скидки.</param>
        /// <remarks>Подробнее о создании скидки в разделе и зависит от типа приминения и типа ограничения. См. <see cref="IDiscountType">подробнее</see>
        /// </remarks>
        public void AddFlexibleSumDiscountByCardNumber(string cardNumber, decimal sum, IOrderStub order, IDiscountCard discountCard)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AddFlexibleSumDiscountByCardNumber {CardNumber = cardNumber, Sum = sum, Order = order, DiscountCard = discountCard};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить скидки карт лояльности в заказ.
        /// </summary>
        /// <param name="discounts">Скидки.</param>
        /// <param name="order">Заказ.</param>
        public void AddCardLoyaltyDiscounts(IReadOnlyCollection<CardLoyaltyDiscount> discounts, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AddCardLoyaltyDiscounts {Discounts = discounts, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить или изменить селективную скидку в заказ.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="discountType">Скидка.</param>
        /// <param name="products">Список элементов заказа со скидкой, которые могут применятся в натуральном выражении.</param>
        /// <param name="modifiers">Список модификаторов со скидкой, которые могут применятся в натуральном выражении.</param>
        /// <param name="components">Список составляющих блюд со скидкой, которые могут применятся в натуральном выражении.</param>
        public void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType, IReadOnlyList<IOrderProductItemStub> products, IReadOnlyList<IOrderModifierItemStub> modifiers, IReadOnlyList<IOrderCompoundItemComponentStub> components)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The three lists are queued as given. An empty or null list is not rejected at this
            // point.
            var action = new ChangeSelectiveDiscount {Order = order, DiscountType = discountType, Products = products, Modifiers = modifiers, Components = components};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить или изменить селективную скидку в заказ c распределением указанных сумм отдельно по каждому элементу заказа под скидку.
        /// </summary>
        /// <param name="itemsIdWithSum">Список идентификаторов элементов заказа и их соответствующих сумм, которые участвуют в скидке.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="discountType">Скидка.</param>
        public void ChangeSelectiveDiscount(IReadOnlyList<(Guid itemId, decimal sum)> itemsIdWithSum, IOrderStub order, IDiscountType discountType)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // This ChangeSelectiveDiscount overload queues a different action type from the
            // list-based overload above. Each tuple pairs an item id with its own sum; for
            // example, (id1, 10m) and (id2, 5m) give separate amounts per item. Duplicate ids are
            // not filtered here.
            var action = new ChangeSelectiveDiscountWithSeparateSums {ItemsIdWithSum = itemsIdWithSum, Order = order, DiscountType = discountType};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить скидку.
        /// </summary>
        /// <param name="discountItem">Элемент скидки.</param>
        /// <param name="order">Заказ.</param>
        public void DeleteDiscount(IDiscountItem discountItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteDiscount {DiscountItem = discountItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить сумму оплаты.
        /// </summary>
        /// <param name="paymentSum">Сумма оплаты.</param>
        /// <param name="minPaymentSum">Минимальное значение, допустимое для ввода в диалоговом окне. Если параметр не задан (null), то берется из <paramref name="paymentItem"/></param>
        /// <param name="maxPaymentSum">Максимальное значение, допустимое для ввода в диалоговом окне. Если параметр не задан (null), то берется из <paramref name="paymentItem"/></param>
        /// <param name="paymentItem">Оплата.</param>
        /// <param name="order">Заказ.</param>
        public void ChangePaymentItemSum(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // A null minimum or maximum is queued as null; per the doc comment, the value then
            // comes from the payment item.
            var action = new ChangePaymentItemSum {PaymentSum = paymentSum, MinPaymentSum = minPaymentSum, MaxPaymentSum = maxPaymentSum, PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить сумму предварительной оплаты
        /// </summary>
        /// <param name="paymentSum">Номинал предварительной оплаты</param>
        /// <param name="paymentItem">Оплата</param>
        /// <param name="order">Заказ</param>
        /// <remarks>Предварительная оплата с нулевым номиналом будет удалена автоматически</remarks>
        public void ChangePreliminaryPaymentItemSum(decimal paymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // A zero sum is queued like any other value; removal of zero-sum preliminary payments
            // is described as happening later.
            var action = new ChangePreliminaryPaymentItemSum {PaymentSum = paymentSum, PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить дополнительные данные формы оплаты наличными <paramref name="paymentItem"/>.
        /// </summary>
        /// <param name="customData">Дополнительные данные формы оплаты наличными</param>
        /// <param name="paymentItem">Форма оплаты наличными</param>
        /// <param name="order">Заказ</param>
        public void ChangePaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangePaymentItemCustomData {CustomData = customData, PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить дополнительные данные формы предварительной оплаты наличными <paramref name="paymentItem"/>.
        /// </summary>
        /// <param name="customData">Дополнительные данные формы предварительной оплаты наличными</param>
        /// <param name="paymentItem">Форма предварительной оплаты наличными</param>
        /// <param name="order">Заказ</param>
        public void ChangePreliminaryPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangePreliminaryPaymentItemCustomData {CustomData = customData, PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить дополнительные данные формы оплаты внешней оплатой.
        /// </summary>
        /// <param name="customData">Дополнительные данные формы оплаты внешней оплатой.</param>
        /// <param name="paymentItem">Форма формы внешней оплаты.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeExternalPaymentItemCustomData(string customData, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeExternalPaymentItemCustomData {CustomData = customData, PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить оплату.
        /// </summary>
        /// <param name="paymentItem">Оплата.</param>
        /// <param name="order">Заказ.</param>
        public void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeletePaymentItem {PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Удалить предварительную оплату
        /// </summary>
        /// <param name="paymentItem">Оплата</param>
        /// <param name="order">Заказ</param>
        public void DeletePreliminaryPaymentItem(IPaymentItem paymentItem, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeletePreliminaryPaymentItem {PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить внешнюю оплату.
        /// </summary>
        /// <param name="paymentItem">Оплата.</param>
        /// <param name="order">Заказ.</param>
        public void DeleteExternalPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteExternalPaymentItem {PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить фискализованную внешнюю оплату <paramref name="paymentItem"/>.
        /// </summary>
        /// <param name="paymentItem">Оплата.</param>
        /// <param name="order">Заказ.</param>
        public void DeleteExternalFiscalizedPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteExternalFiscalizedPaymentItem {PaymentItem = paymentItem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить название улицы.
        /// </summary>
        /// <param name="name">Название улицы.</param>
        /// <param name="street">Улица.</param>            
        public void ChangeStreetName(string name, IStreetStub street)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeStreetName {Name = name, Street = street};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить или восстановить улицу.
        /// </summary>
        /// <param name="delete">Удалить улицу</param>
        /// <param name="street">Улица.</param>
        public void DeleteOrRestoreStreet(bool delete, IStreetStub street)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteOrRestoreStreet {Delete = delete, Street = street};
            editActions.Add(action);
        }
        /// <summary>
        /// Заменить привязанного сотрудника.
        /// </summary>
        /// <param name="client">Клиент.</param>
        /// <param name="linkedCounteragent">Сотрудник.</param>
        public void ChangeClientLinkedCounteragent(IClientStub client, IUser linkedCounteragent)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientLinkedCounteragent {Client = client, LinkedCounteragent = linkedCounteragent};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить данные организации покупателя.
        /// </summary>
        /// <remarks>При выполнении <see cref="IDataEditorsService.SaveChanges"/> для изменения значений всех полей необходимо обязательное заполнение BRD-поля Имя</remarks>
        /// <param name="name">Название организации.</param>
        /// <param name="code">ИНН.</param>
        /// <param name="accountingReasonCode">Код причины постановки на учет в налоговом органе.</param>
        /// <param name="address">Адрес.</param>
        /// <param name="counteragentRecipientCode">КПП получателя.</param>
        /// <param name="publicOrganizationProjectCode">Код проекта из системы учета исполнения госзакупок (E-tender).</param>
        /// <param name="publicOrganizationTenderCode">Код распределения из системы учета исполнения госзакупок (E-tender).</param>
        /// <param name="fullAddressPostCode">Почтовый индекс (адрес).</param>
        /// <param name="fullAddressCountry">Страна/регион (адрес).</param>                      
        /// <param name="fullAddressRegion">Область/край (адрес).</param>
        /// <param name="fullAddressCity">Город (адрес).</param>
        /// <param name="fullAddressStreet">Улица (адрес).</param>
        /// <param name="fullAddressHouse">Дом, корпус, строение (адрес).</param>
        /// <param name="financiallyResponsiblePerson">Лицо, ответственное за финансово-хозяйственную деятельность.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientOrganizationDetailsInfo(string name, string code, string accountingReasonCode, string address, string counteragentRecipientCode, string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, string financiallyResponsiblePerson, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientOrganizationDetailsInfo
            {
                Name = name, Code = code,
                AccountingReasonCode = accountingReasonCode,
                Address = address,
                CounteragentRecipientCode = counteragentRecipientCode,
                PublicOrganizationProjectCode = publicOrganizationProjectCode, PublicOrganizationTenderCode = publicOrganizationTenderCode,
                FullAddressPostCode = fullAddressPostCode, FullAddressCountry = fullAddressCountry,
                FullAddressRegion = fullAddressRegion, FullAddressCity = fullAddressCity,
                FullAddressStreet = fullAddressStreet, FullAddressHouse = fullAddressHouse, FinanciallyResponsiblePerson = financiallyResponsiblePerson,
                Client = client
            };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить действительное имя клиента.
        /// </summary>
        /// <param name="name">Действительное имя клиента</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientName(string name, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientName {Name = name, Client = client};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить действительную фамилию клиента.
        /// </summary>
        /// <param name="surname">Действительная фамилия клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientSurname(string surname, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientSurname {Surname = surname, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить псевдоним клиента.
        /// </summary>
        /// <param name="nick">Псевдоним клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientNick(string nick, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientNick {Nick = nick, Client = client};
            editActions.Add(action);
        }
                
        /// <summary>
        /// Изменить номер бонусной карты клиента.
        /// </summary>
        /// <param name="cardNumber">Номер бонусной карты клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientCardNumber(string cardNumber, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientCardNumber {CardNumber = cardNumber, Client = client};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить комментарий к клиенту.
        /// </summary>
        /// <param name="comment">Комментарий к клиенту.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientComment(string comment, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientComment {Comment = comment, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить телефоны клиента.
        /// </summary>
        /// <param name="phones">Телефоны клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientPhones(List<PhoneDto> phones, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientPhones {Phones = phones, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить емейлы клиента.
        /// </summary>
        /// <param name="emails">Емейлы клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientEmails(List<EmailDto> emails, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientEmails {Emails = emails, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить адреса клиента.
        /// </summary>
        /// <param name="addresses">Адреса клиента.</param>
        /// <param name="mainAddressIndex">Индекс основого адреса клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientAddresses(List<AddressDto> addresses, int? mainAddressIndex, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // A null mainAddressIndex is queued as null. The index is not compared against the
            // address count here.
            var action = new ChangeClientAddresses {Addresses = addresses, MainAddressIndex = mainAddressIndex, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить основной адрес клиента.
        /// </summary>
        /// <param name="mainAddressIndex">Индекс основого адреса клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientMainAddressIndex(int mainAddressIndex, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The index is not range-checked against the client's addresses.
            var action = new ChangeClientMainAddressIndex {MainAddressIndex = mainAddressIndex, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить информации о внесении в чёрный список.
        /// </summary>
        /// <param name="isInBlacklist">Находится ли клиент в чёрном списке.</param>
        /// <param name="reason">Причина.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientBlacklistInfo(bool isInBlacklist, string reason, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientBlacklistInfo {IsInBlacklist = isInBlacklist, Reason = reason, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить BraratroBizId клиента.
        /// </summary>
        /// <param name="braratroBizId">Идентификатор в braratroBiz.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientBraratroBizId(Guid braratroBizId, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientBraratroBizId {BraratroBizId = braratroBizId, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить рекламный источник клиента.
        /// </summary>
        /// <param name="marketingSource">Рекламный источник.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientMarketingSource(IMarketingSource marketingSource, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientMarketingSource {MarketingSource = marketingSource, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить дату рождения клиента.
        /// </summary>
        /// <param name="birthDate">Дата рождения клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientBirthDate(DateTime? birthDate, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientBirthDate {BirthDate = birthDate, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить дату последнего заказа клиента.
        /// </summary>
        /// <param name="lastOrderDate">Дата последнего заказа клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientLastOrderDate(DateTime lastOrderDate, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientLastOrderDate {LastOrderDate = lastOrderDate, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить пол клиента.
        /// </summary>
        /// <param name="gender">Пол клиента.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientGender(Gender gender, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientGender {Gender = gender, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить признак получения уведомлений о статусах заказа для клиента.
        /// </summary>
        /// <param name="receivesOrderStatusNotifications">Получает ли клиент уведомления о статусах заказа.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientReceivesOrderStatusNotifications(bool receivesOrderStatusNotifications, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientReceivesOrderStatusNotifications {ReceivesOrderStatusNotifications = receivesOrderStatusNotifications, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить признак получения уведомлений об изменениях лояльной системы для клиента.
        /// </summary>
        /// <param name="receivesLoyaltySystemNotifications">Получает ли клиент уведомления об изменениях лояльной системы.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientReceivesLoyaltySystemNotifications(bool receivesLoyaltySystemNotifications, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientReceivesLoyaltySystemNotifications {ReceivesLoyaltySystemNotifications = receivesLoyaltySystemNotifications, Client = client};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить признак получения уведомлений об акциях.
        /// </summary>
        /// <param name="receivesPromotionalNotifications">Получает ли клиент уведомления об акциях.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientReceivesPromotionalNotifications(bool receivesPromotionalNotifications, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientReceivesPromotionalNotifications {ReceivesPromotionalNotifications = receivesPromotionalNotifications, Client = client};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить признак предоставления согласия клиента на обработку данных.
        /// </summary>
        /// <param name="consent">Клиент предоставил согласие на обработку данных</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientPersonalDataConsent(bool? consent, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeClientPersonalDataConsent {Consent = consent, Client = client};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить статус проблемы доставки.
        /// </summary>
        /// <param name="hasProblem">Новый статус.</param>
        /// <param name="order">Заказ.</param>            
        public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryProblemStatus {HasProblem = hasProblem, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить комментарий проблемы доставки.
        /// </summary>
        /// <param name="comment">Новый комментарий.</param>
        /// <param name="order">Заказ.</param>            
        public void ChangeDeliveryProblemComment(string comment, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryProblemComment {Comment = comment, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить телефон доставки.
        /// </summary>
        /// <param name="phone">Телефон.</param>
        /// <param name="order">Заказ.</param>            
        public void ChangeDeliveryPhone(string phone, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryPhone {Phone = phone, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить email доставки.
        /// </summary>
        /// <param name="email">email.</param>
        /// <param name="order">Заказ.</param>            
        public void ChangeDeliveryEmail(string email, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The text is queued as given, with no format check.
            var action = new ChangeDeliveryEmail {Email = email, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Обновить подключаемые данные для плагина в доставке.
        /// </summary>
        /// <param name="customApiData">Новые подключаемые данные для плагинов.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryCustomApiData(string customApiData, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryCustomApiData {CustomApiData = customApiData, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить имя клиента доставки.
        /// </summary>
        /// <param name="clientName">Новое имя клиента доставки.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryClientName(string clientName, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryClientName {ClientName = clientName, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить комментарий для заказа на доставку
        /// </summary>
        /// <param name="comment">Новый комментарий для заказа на доставку</param>
        /// <param name="order">Заказ на доставку</param>
        public void ChangeDeliveryComment(string comment, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryComment {Comment = comment, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить ожидаемое время доставки.
        /// </summary>
        /// <param name="expectedDeliverTime">Новое ожидаемое время доставки.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryExpectedDeliverTime(DateTime expectedDeliverTime, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryExpectedDeliverTime {ExpectedDeliverTime = expectedDeliverTime, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить предсказанное время завершения приготовления заказа.
        /// </summary>
        /// <param name="predictedCookingCompleteTime">Предполагаемое время завершения приготовления заказа.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryOrderPredictedCookingCompleteTime(DateTime? predictedCookingCompleteTime, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryOrderPredictedCookingCompleteTime {PredictedCookingCompleteTime = predictedCookingCompleteTime, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Установить предсказанное время доставки.
        /// </summary>
        /// <param name="predictedDeliveryTime">Предсказанное время доставки.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryPredictedDeliveryTime(DateTime? predictedDeliveryTime, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryPredictedDeliveryTime {PredictedDeliveryTime = predictedDeliveryTime, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Установить расчётное время прибытия курьера.
        /// </summary>
        /// <param name="estimatedTimeOfArrival">Расчётное время прибытия курьера.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryEstimatedTimeOfArrival(DateTime? estimatedTimeOfArrival, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryEstimatedTimeOfArrival {EstimatedTimeOfArrival = estimatedTimeOfArrival, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить адрес доставки.
        /// </summary>
        /// <param name="address">Адрес.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryAddress(AddressDto address, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryAddress {Address = address, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить курьера для доставки.
        /// </summary>
        /// <param name="isCourierSelectedManually">Выбран ли курьер вручную.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="courier">Курьер.</param>
        public void ChangeDeliveryCourier(bool isCourierSelectedManually, IDeliveryOrderStub order, IUser courier)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryCourier {IsCourierSelectedManually = isCourierSelectedManually, Order = order, Courier = courier};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить внешний сервис-курьер
        /// </summary>
        /// <param name="serviceId">Идентификатор внешнего сервиса-курьера</param>
        /// <param name="serviceName">Название внешнего сервиса-курьера</param>
        /// <param name="order">Заказ на доставку</param>
        public void ChangeDeliveryExternalCourierService(Guid serviceId, string serviceName, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryExternalCourierService {ServiceId = serviceId, ServiceName = serviceName, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить время подтверждения заказа.
        /// </summary>
        /// <param name="confirmTime">Новое время подтверждения.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryConfirmTime(DateTime? confirmTime, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryConfirmTime {ConfirmTime = confirmTime, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Пометить заказ как "Не доставлено"
        /// </summary>
        /// <param name="order">Заказ.</param>
        public void SetDeliveryUndelivered(IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetDeliveryUndelivered {Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Пометить заказ как "Доставлено".
        /// </summary>
        /// <param name="order">Заказ.</param>
        public void SetDeliveryDelivered(IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetDeliveryDelivered {Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить фактическое время доставки.
        /// </summary>
        /// <param name="actualDeliverTime">Новое фактическое время доставки.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryActualDeliverTime(DateTime? actualDeliverTime, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryActualDeliverTime {ActualDeliverTime = actualDeliverTime, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить время закрытия заказа и заказа блюд в нём.
        /// </summary>
        /// <param name="closeTime">Новое время закрытия.</param>
        /// <param name="order">Заказ.</param>
        public void SetDeliveryCloseTime(DateTime? closeTime, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetDeliveryCloseTime {CloseTime = closeTime, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Установить длительность доставки
        /// </summary>
        /// <param name="duration">Длительность доставки</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryDuration(TimeSpan duration, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryDuration {Duration = duration, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Установить оператора доставки.
        /// </summary>
        /// <param name="order">Заказ для изменения</param>
        /// <param name="deliveryOperator">Назначаемый оператор</param>
        public void ChangeDeliveryOperator(IDeliveryOrderStub order, IUser deliveryOperator)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryOperator {Order = order, DeliveryOperator = deliveryOperator};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить признак "Разделять позиции по заказам гостей"
        /// </summary>
        /// <param name="splitBetweenPersons">Новый статус признака "Разделять позиции по заказам гостей"</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliverySplitBetweenPersons(bool splitBetweenPersons, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliverySplitBetweenPersons {SplitBetweenPersons = splitBetweenPersons, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Пометить заказ как созданный гостем в braratroBiz.
        /// </summary>
        /// <param name="order">Заказ.</param>
        public void SetDeliveryCustomerAuthorizedInBraratroBiz(IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetDeliveryCustomerAuthorizedInBraratroBiz {Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить рекламный источник заказа на доставку.
        /// </summary>
        /// <param name="order">Заказ для которого указывается рекламный источник.</param>
        /// <param name="marketingSource">Рекламный источник.</param>
        public void ChangeDeliveryMarketingSource(IDeliveryOrderStub order, IMarketingSource marketingSource)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeDeliveryMarketingSource {Order = order, MarketingSource = marketingSource};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить координаты курьера.
        /// </summary>
        /// <param name="latitude">Новая широта.</param>
        /// <param name="longitude">Новая долгота.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryLocation(double? latitude, double? longitude, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // Latitude and longitude are independent nullables; one may be null while the other is
            // set.
            var action = new ChangeDeliveryLocation {Latitude = latitude, Longitude = longitude, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить идентификаторы.
        /// </summary>
        /// <param name="movedToDeliveryId">Идентификатор заказа, куда был перемещён заказ.</param>
        /// <param name="movedToTerminalGroupId">Идентификатор группы терминалов, где обрабатывается новый заказ.</param>
        /// <param name="movedFromDeliveryId">Идентификатор исходного заказа.</param>
        /// <param name="movedFromTerminalGroupId">Идентификатор группы терминалов, где обрабатывался исходный заказ.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeDeliveryMoveIds(Guid? movedToDeliveryId, Guid? movedToTerminalGroupId, Guid? movedFromDeliveryId, Guid? movedFromTerminalGroupId, IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // All four move ids are nullable and are queued independently, so any combination of
            // set and null values is accepted here.
            var action = new ChangeDeliveryMoveIds {MovedToDeliveryId = movedToDeliveryId, MovedToTerminalGroupId = movedToTerminalGroupId,
                MovedFromDeliveryId = movedFromDeliveryId, MovedFromTerminalGroupId = movedFromTerminalGroupId, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить комментарий резерва столика.
        /// </summary>
        /// <param name="comment">Новый комментарий резерва столика.</param>
        /// <param name="reserve">Резерв.</param>
        public void ChangeReserveComment(string comment, IReserveStub reserve)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeReserveComment {Comment = comment, Reserve = reserve};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить длительность резерва столика.
        /// </summary>
        /// <param name="duration">Новая длительность резерва столика.</param>
        /// <param name="reserve">Резерв.</param>
        public void ChangeReserveDuration(TimeSpan duration, IReserveStub reserve)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeReserveDuration {Duration = duration, Reserve = reserve};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить предварительное время начала резерва столика.
        /// </summary>
        /// <param name="estimatedStartTime">Новое предварительное время начала резерва столика.</param>
        /// <param name="reserve">Резерв.</param>
        public void ChangeReserveEstimatedStartTime(DateTime estimatedStartTime, IReserveStub reserve)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeReserveEstimatedStartTime {EstimatedStartTime = estimatedStartTime, Reserve = reserve};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить количество гостей резерва столика.
        /// </summary>
        /// <param name="guestsCount">Новое количество гостей резерва столика.</param>
        /// <param name="reserve">Резерв.</param>
        public void ChangeReserveGuestsCount(int guestsCount, IReserveStub reserve)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeReserveGuestsCount {GuestsCount = guestsCount, Reserve = reserve};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить столики резерва.
        /// </summary>
        /// <param name="tables">Столики.</param>
        /// <param name="reserve">Резерв.</param>
        public void ChangeReserveTables(IReadOnlyList<ITable> tables, IReserveStub reserve)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeReserveTables {Tables = tables, Reserve = reserve};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить настройку об отправке напоминаний по резерву столика.
        /// </summary>
        /// <param name="shouldRemind">Отправлять ли клиенту напоминания по резерву столика.</param>
        /// <param name="reserve">Резерв.</param>
        public void ChangeReserveReminder(bool shouldRemind, IReserveStub reserve)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeReserveReminder {ShouldRemind = shouldRemind, Reserve = reserve};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Связать резерв с заказом.
        /// </summary>
        /// <param name="reserve">Резерв.</param>
        /// <param name="order">Заказ.</param>
        public void BindReserveToOrder(IReserveStub reserve, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The link is queued in one action; no matching action is queued on the order side.
            var action = new BindReserveToOrder {Reserve = reserve, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить отсутствие даты закрытия резерва.
        /// </summary>
        /// <param name="reserve">Резерв.</param>
        /// <remarks>При выполнении <see cref="IDataEditorsService.SaveChanges"/> статус резерва будет переведен в <see cref="ReserveStatus.Active"/></remarks>
        public void ReopenReserve(IReserveStub reserve)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ReopenReserve {Reserve = reserve};
            editActions.Add(action);
        }

        /// <summary>
        /// Назначить резервируемый столик столика банкетным.
        /// </summary>
        /// <param name="reserve">Резервируемый столик столика.</param>
        /// <param name="waiter">Назначаемый официант.</param>
        public void StartBanquet(IReserve reserve, IUser waiter)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // This method takes IReserve rather than the IReserveStub used by the other reserve
            // methods.
            var action = new StartBanquet {Reserve = reserve, Waiter = waiter};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить название источника апи-вызовов.
        /// </summary>
        /// <param name="originName">Название источника апи-вызовов</param>
        /// <param name="order">Заказ.</param>
        public void ChangeOrderOriginName(string originName, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderOriginName {OriginName = originName, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить комментарий заказа.
        /// </summary>
        /// <param name="comment">Новый комментарий</param>
        /// <param name="order">Заказ.</param>            
        public void ChangeOrderComment(string comment, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderComment {Comment = comment, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Перемещение элемента заказа в другой заказ.
        /// </summary>
        /// <param name="orderItem">Перемещаемый элемент заказа.</param>
        /// <param name="sourceOrder">Источник.</param>
        /// <param name="destinationGuest">Цель перемещения (гость).</param>
        /// <param name="destinationOrder">Цель перемещения (заказ).</param>
        /// <remarks>При перемещении гостя перемещается элемент заказа, который относится к этому гостю.
        /// В таком случае все модификаторы перемещаемого элемента заказа перемещаются вместе с ним.
        /// При перемещении модификатора перемещается только он.</remarks>
        public void MoveOrderItemToAnotherOrder(IOrderRootItemStub orderItem, IOrderStub sourceOrder,  IOrderGuestItemStub destinationGuest, IOrderStub destinationOrder)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The source and destination orders share the IOrderStub type, so passing them in the
            // wrong order is not caught by the compiler.
            var action = new MoveOrderItemToAnotherOrder {OrderItem = orderItem, SourceOrder = sourceOrder, DestinationGuest = destinationGuest, DestinationOrder = destinationOrder};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Сбросить, что действия водителя по печати квитка внесены вручную.
        /// </summary>
        /// <param name="order">Заказ на доставку</param>
        public void ResetIsPrintedDeliveryBillActual(IDeliveryOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ResetIsPrintedDeliveryBillActual {Order = order};
            editActions.Add(action);
        }
    
        /// <summary>
        /// Удалить комбо позицию из заказа.
        /// </summary>
        /// <param name="combo">Комбо позиция.</param>
        /// <param name="order">Заказ.</param>
        public void DeleteOrderCombo(IOrderComboStub combo, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteOrderCombo {Combo = combo, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество комбо позиций.
        /// </summary>
        /// <param name="amount">Количество.</param>
        /// <param name="combo">Комбо позиция.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeComboAmount(int amount, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The amount is queued without a sign or zero check.
            var action = new ChangeComboAmount {Amount = amount, Combo = combo, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Уменьшить количество комбо позиций на напечатанных позициях.
        /// </summary>
        /// <param name="newAmount">Новое количество.</param>
        /// <param name="writeoffOptions">Опции списания.</param>
        /// <param name="combo">Комбо позиция.</param>
        /// <param name="order">Заказ.</param>
        public void DecreasePrintedComboAmount(int newAmount, WriteoffOptions writeoffOptions, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // newAmount is the resulting count, not a decrement.
            var action = new DecreasePrintedComboAmount {NewAmount = newAmount, WriteoffOptions = writeoffOptions, Combo = combo, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить цену комбо позиции.
        /// </summary>
        /// <param name="price">Цена.</param>
        /// <param name="combo">Комбо позиция.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeComboPrice(decimal price, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeComboPrice {Price = price, Combo = combo, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить размер комбо позиции.
        /// </summary>
        /// <param name="size">Размер.</param>
        /// <param name="combo">Комбо позиция.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeComboSize(IProductSize size, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeComboSize {Size = size, Combo = combo, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить применённые плагином "Лояльность клиентов braratroCard5" условия акций,
        /// требующих ручного применения.
        /// </summary>
        /// <param name="appliedManualConditions">Применённые акции.</param>
        /// <param name="order">Заказ.</param>
        public void ChangeOrderAppliedBraratroCard5ManualConditions(List<Guid> appliedManualConditions, IOrderStub order)
        {
            // Equals(disposed, true) gives the same result as testing disposed directly. It
            // compares the boxed flag with true.
            if (Equals(disposed, true)) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderAppliedBraratroCard5ManualConditions {AppliedManualConditions = appliedManualConditions, Order = order};
            editActions.Add(action);
        }


        /// <summary>
        /// Изменить скидки программы лояльности.
        /// </summary>
        /// <param name="dynamicDiscounts">Динамические скидки, применённые плагином Лояльность Клиентов braratroCard5. Ключ: id условия акции, значение - сумма скидки</param>
        /// <param name="order">Заказ.</param>
        public void ChangeOrderLoyaltyDynamicDiscounts(IDictionary<Guid, decimal> dynamicDiscounts, IOrderStub order)
        {
            // Same disposed test as above, written through Equals on the boxed flag.
            if (Equals(disposed, true)) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderLoyaltyDynamicDiscounts {DynamicDiscounts = dynamicDiscounts, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить приоритет готовки заказа.
        /// </summary>
        /// <param name="customPriority">Пользовательское значение приоритета заказа. От 0 до 199.</param>
        /// <param name="isTopPriority">Признак первоочередного заказа.</param>
        /// <param name="order">Заказ</param>
        public void ChangeCookingPriority(int customPriority, bool isTopPriority, IOrderStub order)
        {
            // Same disposed test as above. The 0 to 199 range in the doc comment is not checked
            // here; any int is queued.
            if (Equals(disposed, true)) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeCookingPriority {CustomPriority = customPriority, IsTopPriority = isTopPriority, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить новую цену для блюда с переменной ценой
        /// </summary>
        /// <param name="openPrice">Новое значение цены переменного блюда</param>
        /// <param name="productOrderItem">Блюдо с переменной ценой, в котором производятся изменения</param>
        /// <param name="sourceOrder">Заказ, к которому относится блюдо с переменной ценой</param>
        /// <exception cref="ObjectDisposedException">Если EditSession был закрыт с помощью Dispose</exception>
        /// <remarks>Перед вызовом метода необходимо запросить блокировку IDataEditorsService.LockFullEdit для нужного заказа.
        /// После внесения изменений сессию необходимо сохранить IDataEditorsService.SaveChanges.</remarks>
        public void SetOpenPrice(decimal openPrice, IOrderProductItemStub productOrderItem, IOrderStub sourceOrder)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The order is stored as SourceOrder, not Order, unlike most actions in this class.
            var action = new SetOpenPrice {OpenPrice = openPrice, ProductOrderItem = productOrderItem, SourceOrder = sourceOrder};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Установить заказу особый расчёт по скидочной карте.
        /// </summary>
        /// <param name="priceCategory">Особый расчёт</param>
        /// <param name="order">Заказ, который нужно изменить</param>
        public void ChangePriceCategory(IPriceCategory priceCategory, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangePriceCategory {PriceCategory = priceCategory, Order = order};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Сбросить заказу особый расчёт по скидочной карте.
        /// </summary>
        /// <param name="order">Заказ, который нужно изменить</param>
        public void ResetPriceCategory(IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ResetPriceCategory {Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить дату даты согласия клиента в рамках программы лояльности.
        /// </summary>
        /// <remarks>
        /// <para>Параметр позволяет регулировать действительность согласия клиента по времени. В пределах интервала согласия считается действительным,
        /// вне его - недействительным.</para>
        /// <para>Изменение <paramref name="consentFrom"/> и <paramref name="consentTo"/> возможно только если клиент согласен обрабатывать персональные данные,
        /// см. <see cref="ChangeClientPersonalDataConsent"/>.</para>
        /// <para>Если переданы обе даты, <paramref name="consentFrom"/> должна предшествовать или совпадать с <paramref name="consentTo"/>.</para>
        /// <para>Если <paramref name="consentFrom"/> не задана (равна <see langword="null"/>), согласие действительно до наступления даты <paramref name="consentTo"/> включительно.</para>
        /// <para>Если <paramref name="consentTo"/> не задана (равна <see langword="null"/>), согласие является бессрочным.</para>
        /// </remarks>
        /// <param name="consentFrom">Дата согласия клиента с обработкой персональных данных.</param>
        /// <param name="consentTo">Дата окончания согласия клиента с обработкой персональных данных.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientConsentDates(DateTime? consentFrom, DateTime? consentTo, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The from-to ordering and the consent precondition in the remarks are not checked
            // here; both dates are queued as given.
            var action = new ChangeClientConsentDates {ConsentFrom = consentFrom, ConsentTo = consentTo, Client = client};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить дату даты согласия клиента в рамках обработки персональных данных.
        /// </summary>
        /// <remarks>
        /// <para>Параметр позволяет регулировать действительность согласия клиента по времени. В пределах интервала действия согласия является действительным,
        /// вне его - недействительным.</para>
        /// <para>Изменение <paramref name="processingFrom"/> и <paramref name="processingTo"/> возможно только если клиент согласен обрабатывать персональные данные,
        /// см. <see cref="ChangeClientPersonalDataConsent"/>.</para>
        /// <para>Если переданы обе даты, <paramref name="processingFrom"/> должна предшествовать или совпадать с <paramref name="processingTo"/>.</para>
        /// <para>Если <paramref name="processingFrom"/> не задана (равна <see langword="null"/>), согласие действительно до наступления даты <paramref name="processingTo"/> включительно.</para>
        /// <para>Если <paramref name="processingTo"/> не задана (равна <see langword="null"/>), согласие является бессрочным.</para>
        /// </remarks>
        /// <param name="processingFrom">Дата согласия клиента с обработкой персональных данных.</param>
        /// <param name="processingTo">Дата окончания согласия клиента с обработкой персональных данных.</param>
        /// <param name="client">Клиент.</param>
        public void ChangeClientPersonalDataProcessingDates(DateTime? processingFrom, DateTime? processingTo, IClientStub client)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // As with the consent dates, ordering and preconditions are not checked here.
            var action = new ChangeClientPersonalDataProcessingDates {ProcessingFrom = processingFrom, ProcessingTo = processingTo, Client = client};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить столики заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="tables">Столики.</param>
        public void ChangeOrderTables(IOrderStub order, IReadOnlyList<ITable> tables)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderTables {Order = order, Tables = tables};
            editActions.Add(action);
        }

        /// <summary>
        /// Пометить заказ долговым.
        /// </summary>
        /// <param name="tabName">Имя долга.</param>
        /// <param name="order">Заказ.</param>
        public void MarkOrderAsTab(string tabName, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new MarkOrderAsTab {TabName = tabName, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить отображаемое имя элемента заказа.
        /// </summary>
        /// <param name="customName">Пользовательское имя блюда для изменения.</param>
        /// <param name="order">Заказ с блюдом.</param>
        /// <param name="orderItem">Блюдо в заказе.</param>
        public void SetProductItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetProductItemCustomName {CustomName = customName, Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить отображаемое имя элемента заказа.
        /// </summary>
        /// <param name="customName">Пользовательское имя компонента для изменения.</param>
        /// <param name="order">Заказ с компонентом.</param>
        /// <param name="compoundComponent">Компонент составного блюда в заказе.</param>
        public void SetCompoundItemComponentCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetCompoundItemComponentCustomName {CustomName = customName, Order = order, CompoundComponent = compoundComponent};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить отображаемое имя элемента заказа.
        /// </summary>
        /// <param name="customName">Пользовательское имя позиции с услугой для изменения</param>
        /// <param name="order">Заказ с позицией с услугой.</param>
        /// <param name="orderItem">Позиция с услугой в заказе.</param>
        public void SetServiceItemCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetServiceItemCustomName {CustomName = customName, Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить отображаемое имя элемента заказа.
        /// </summary>
        /// <param name="customName">Пользовательское имя модификатора для изменения.</param>
        /// <param name="order">Заказ с модификатором.</param>
        /// <param name="orderItem">Блюдо с модификатором в заказе.</param>
        /// <param name="modifier">Модификатор в заказе.</param>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The three SetOrderModifierItemCustomName overloads differ only by the type of the
            // second item argument. This one queues SetOrderModifierItemCustomName for a product
            // item.
            var action = new SetOrderModifierItemCustomName {CustomName = customName, Order = order, OrderItem = orderItem, Modifier = modifier};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить отображаемое имя элемента заказа.
        /// </summary>
        /// <param name="customName">Пользовательское имя общего для всех экземпляров модификатора для изменения.</param>
        /// <param name="order">Заказ с модификатором.</param>
        /// <param name="orderItem">Составное блюдо с модификатором в заказе.</param>
        /// <param name="modifier">Модификатор в заказе.</param>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The compound overload queues SetCompoundItemCommonModifierCustomName, not an action
            // named after the public method.
            var action = new SetCompoundItemCommonModifierCustomName {CustomName = customName, Order = order, OrderItem = orderItem, Modifier = modifier};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Изменить отображаемое имя элемента заказа.
        /// </summary>
        /// <param name="customName">Пользовательское имя модификатора для изменения.</param>
        /// <param name="order">Заказ с модификатором.</param>
        /// <param name="compoundComponent">Компонент составного блюда с модификатором в заказе.</param>
        /// <param name="modifier">Модификатор в заказе.</param>
        public void SetOrderModifierItemCustomName(string customName, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The component overload queues SetCompoundItemComponentModifierCustomName and stores
            // the component under CompoundComponent.
            var action = new SetCompoundItemComponentModifierCustomName {CustomName = customName, Order = order, CompoundComponent = compoundComponent, Modifier = modifier};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить отображаемое имя элемента заказа.
        /// </summary>
        /// <param name="customName">Пользовательское имя периода для изменения.</param>
        /// <param name="order">Заказ с периодом.</param>
        /// <param name="orderItem">Блюдо с периодом в заказе.</param>
        /// <param name="period">Период в заказе.</param>
        public void SetServiceItemPeriodCustomName(string customName, IOrderStub order, IOrderServiceItemStub orderItem, IOrderServiceItemPeriodStub period)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetServiceItemPeriodCustomName {CustomName = customName, Order = order, OrderItem = orderItem, Period = period};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить пользовательское значение режима наличия в заказе НДС.
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="isVatIncluded">Значение, говорящее, следует ли рассчитывать НДС с учетом стоимости блюда. Если не задано, то значение берется из комплексного меню или из справочника НДС.</param>
        public void OverrideVatInclusionForOrder(IOrderStub order, bool? isVatIncluded = null)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The default null is queued as-is. Per the doc comment, null defers to the menu or
            // the VAT reference data.
            var action = new OverrideVatInclusionForOrder {IsVatIncluded = isVatIncluded, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Пометить заказ, что его обработал официант.
        /// </summary>
        /// <param name="order">Обработанный заказ</param>
        public void ResetOderLastChangeTimeByWaiter(IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ResetOderLastChangeTimeByWaiter {Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить внешний номер заказа <paramref name="order"/>.
        /// </summary>
        /// <param name="externalNumber">Новый внешний номер заказа.</param>
        /// <param name="order">Заказ, в котором меняется номер на внешний</param>
        public void ChangeOrderExternalNumber(string externalNumber, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderExternalNumber {ExternalNumber = externalNumber, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить место приготовления элементов заказа (заказа доставки).
        /// </summary>
        /// <param name="newCookingPlace">Новое место приготовления.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="cookingItems">Элементы заказа.</param>
        public void ChangeOrderItemsCookingPlace(IRestaurantSection newCookingPlace, IOrderStub order, IReadOnlyList<IOrderCookingItemStub> cookingItems)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new ChangeOrderItemsCookingPlace {NewCookingPlace = newCookingPlace, Order = order, CookingItems = cookingItems};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Помечает заказ как дополнительный к родительскому заказу.
        /// </summary>
        /// <remarks>Первый параметр - заказ, который необходимо пометить как дополнительный. Второй - родительский заказ.</remarks>
        /// <param name="current">Заказ который необходимо пометить как дополнительный</param>
        /// <param name="parent">Родительский заказ</param>
        public void MarkOrderAsAdditional(IOrderStub current, IOrderStub parent)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // Argument order matters. The first order is the one marked as additional and the
            // second is its parent; both share the same type, so swapping them compiles.
            var action = new MarkOrderAsAdditional {Current = current, Parent = parent};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить заказу особые настройки вывода на чеке.
        /// </summary>
        /// <param name="chequeAdditionalInfo">Особые настройки вывода на чеке</param>
        /// <param name="order">Заказ, который нужно изменить</param>
        public void SetChequeAdditionalInfo(ChequeAdditionalInfo chequeAdditionalInfo, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetChequeAdditionalInfo {ChequeAdditionalInfo = chequeAdditionalInfo, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Установить заказу с клиентом состояние "фиксированной скидки braratroCard5".
        /// </summary>
        /// <param name="hasFixedBraratroCardDiscounts">Значение фиксации скидки.</param>
        /// <param name="order">Заказ, который нужно изменить.</param>
        public void SetOrderHasFixedBraratroCardDiscounts(bool hasFixedBraratroCardDiscounts, IOrderStub order)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SetOrderHasFixedBraratroCardDiscounts {HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts, Order = order};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить код маркировки, привязанный к элементу заказа
        /// </summary>
        /// <param name="markingCode">Новый код маркировки, привязанный к элементу заказа. Пустая строка, если код необходимо удалить</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Элемент заказа для изменения</param>
        public void ChangeOrderItemMarkingCode(string markingCode, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // An empty string is queued unchanged; the doc comment describes it as removing the
            // code.
            var action = new ChangeOrderItemMarkingCode {MarkingCode = markingCode, Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить код маркировки, привязанный к модификатору
        /// </summary>
        /// <param name="markingCode">Новый код маркировки, привязанный к модификатору. Пустая строка, если код необходимо удалить</param>
        /// <param name="order">Заказ, в котором находится модификатор</param>
        /// <param name="modifierItem">Модификатор для изменения</param>
        public void ChangeOrderModifierItemMarkingCode(string markingCode, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // An empty string is queued unchanged; the doc comment describes it as removing the
            // code.
            var action = new ChangeOrderModifierItemMarkingCode {MarkingCode = markingCode, Order = order, ModifierItem = modifierItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Пропустить сканирование кода маркировки для элемента заказа
        /// </summary>
        /// <param name="order">Заказ, в котором находится элемент</param>
        /// <param name="orderItem">Элемент заказа, для которого нужно пропустить сканирование</param>
        public void SkipScanningOrderItemMarkingCode(IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new SkipScanningOrderItemMarkingCode {Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить идентификационные коды для проверки на единицы элемента заказа
        /// </summary>
        /// <param name="codes">Идентификационные коды для проверки</param>
        /// <param name="order">Заказ, в котором находится элемент</param>
        /// <param name="orderItem">Элемент заказа, для которого проверяются коды</param>
        public void AddIdentifierCodesToOrderItemUnit(List<OrderItemIdentifierCode> codes, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The codes list is queued as given, including when it is empty.
            var action = new AddIdentifierCodesToOrderItemUnit {Codes = codes, Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить идентификационные коды для проверки на единицы элемента модификатора
        /// </summary>
        /// <param name="codes">Идентификационные коды для проверки</param>
        /// <param name="order">Заказ, в котором находится элемент</param>
        /// <param name="modifierItem">Модификатор, для которого проверяются коды</param>
        public void AddIdentifierCodesToModifierItemUnit(List<OrderItemIdentifierCode> codes, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new AddIdentifierCodesToModifierItemUnit {Codes = codes, Order = order, ModifierItem = modifierItem};
            editActions.Add(action);
        }
        
        /// <summary>
        /// Удалить идентификационные коды проверок с единицы элемента заказа
        /// </summary>
        /// <param name="identifierCodeIds">Идентификаторы идентификационных кодов для проверки</param>
        /// <param name="order">Заказ, в котором находится элемент</param>
        /// <param name="orderItem">Элемент заказа, для единицы которого удаляются коды</param>
        public void DeleteOrderItemIdentifierCodes(List<Guid> identifierCodeIds, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The id list is queued as given; duplicate ids are not removed here.
            var action = new DeleteOrderItemIdentifierCodes {IdentifierCodeIds = identifierCodeIds, Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить идентификационные коды проверок с единицы элемента модификатора
        /// </summary>
        /// <param name="identifierCodeIds">Идентификаторы идентификационных кодов для проверки</param>
        /// <param name="order">Заказ, в котором находится элемент</param>
        /// <param name="modifierItem">Модификатор, для единицы которого удаляются коды</param>
        public void DeleteModifierItemIdentifierCodes(List<Guid> identifierCodeIds, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            var action = new DeleteModifierItemIdentifierCodes {IdentifierCodeIds = identifierCodeIds, Order = order, ModifierItem = modifierItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить результат проверки единицы элемента заказа
        /// </summary>
        /// <param name="identifierCodeId">Идентификатор кода</param>
        /// <param name="sourceKey">Ключ источника информационного сообщения, по которой получен ответ на текущую проверку</param>
        /// <param name="verificationResult">Результат проверки</param>
        /// <param name="order">Заказ, в котором находится элемент</param>
        /// <param name="orderItem">Элемент заказа, единицы которого будут менять результат</param>
        public void ChangeOrderItemVerificationResult(Guid identifierCodeId, string sourceKey, CodeVerificationResult verificationResult, IOrderStub order, IOrderProductItemStub orderItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // The code is addressed by id together with the item, so the same id under another
            // item is queued as a separate change.
            var action = new ChangeOrderItemVerificationResult {IdentifierCodeId = identifierCodeId, SourceKey = sourceKey, VerificationResult = verificationResult, Order = order, OrderItem = orderItem};
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить результат проверки единицы элемента модификатора
        /// </summary>
        /// <param name="identifierCodeId">Идентификатор кода</param>
        /// <param name="sourceKey">Ключ источника информационного сообщения, по которой получен ответ на текущую проверку</param>
        /// <param name="verificationResult">Результат проверки</param>
        /// <param name="order">Заказ, в котором находится элемент</param>
        /// <param name="modifierItem">Модификатор, единицы которого будут менять результат</param>
        public void ChangeModifierItemVerificationResult(Guid identifierCodeId, string sourceKey, CodeVerificationResult verificationResult, IOrderStub order, IOrderModifierItemStub modifierItem)
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            // Same id-plus-item addressing as the order item variant.
            var action = new ChangeModifierItemVerificationResult {IdentifierCodeId = identifierCodeId, SourceKey = sourceKey, VerificationResult = verificationResult, Order = order, ModifierItem = modifierItem};
            editActions.Add(action);
        }

        // The creating members with server ids (IEditSession.2 of the contract; 011's delivery plug-in
        // calls them): each queues its action like the members above and returns the stub of the entity
        // that action will create (this session's number and the action's index in the queue).
        private TStub Record<TStub>(IEditActionBase action) where TStub : NewEntityStub, new()
        {
            if (disposed) throw new ObjectDisposedException(DISPOSED_OBJECT_NAME);
            editActions.Add(action);
            return new TStub { SessionNumber = number, ActionNumber = editActions.Count - 1 };
        }

        public INewStreetStub CreateStreet(Guid id, string name, ICity city)
        {
            return Record<NewStreetStub>(new CreateStreetWithPredefinedId { Id = id, Name = name, City = city });
        }

        public INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime? dateCreated)
        {
            return Record<NewClientStub>(new CreateClient { Id = id, Name = name, Phones = phones, CardNumber = cardNumber, DateCreated = dateCreated });
        }

        public INewClientStub CreateClientWithOrganizationDetails(Guid id, string name, string counteragentName, string counteragentCode,
            string counteragentAccountingReasonCode, string counteragentAddress, string counteragentRecipientCode,
            string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode,
            string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet,
            string fullAddressHouse, string financiallyResponsiblePerson, DateTime? dateCreated)
        {
            return Record<NewClientStub>(new CreateClientWithOrganizationDetails
            {
                Id = id, Name = name, CounteragentName = counteragentName, CounteragentCode = counteragentCode,
                CounteragentAccountingReasonCode = counteragentAccountingReasonCode, CounteragentAddress = counteragentAddress,
                CounteragentRecipientCode = counteragentRecipientCode, PublicOrganizationProjectCode = publicOrganizationProjectCode,
                PublicOrganizationTenderCode = publicOrganizationTenderCode, FullAddressPostCode = fullAddressPostCode,
                FullAddressCountry = fullAddressCountry, FullAddressRegion = fullAddressRegion, FullAddressCity = fullAddressCity,
                FullAddressStreet = fullAddressStreet, FullAddressHouse = fullAddressHouse,
                FinanciallyResponsiblePerson = financiallyResponsiblePerson, DateCreated = dateCreated
            });
        }

        public INewDeliveryOrderStub CreateDeliveryOrder(Guid id, Guid deliveryId, int? number, DateTime creationTime, string phone,
            AddressDto address, DateTime? expectedDeliverTime, IOrderType type, IClientStub client, IUser deliveryOperator,
            TimeSpan? duration, string zone, bool fixedRestrictions, bool hasFixedBraratroCardDiscounts, string phoneExtension)
        {
            // number is the order's number; the stub takes the session's (Record reads the field).
            return Record<NewDeliveryOrderStub>(new CreateDeliveryOrderWithPredefinedId
            {
                Id = id, DeliveryId = deliveryId, Number = number, CreationTime = creationTime, Phone = phone, Address = address,
                ExpectedDeliverTime = expectedDeliverTime, Type = type, Client = client, DeliveryOperator = deliveryOperator,
                Duration = duration, Zone = zone, FixedRestrictions = fixedRestrictions,
                HasFixedBraratroCardDiscounts = hasFixedBraratroCardDiscounts, PhoneExtension = phoneExtension
            });
        }

        public INewOrderGuestItemStub AddOrderGuest(string name, IOrderStub order)
        {
            return Record<NewOrderGuestItemStub>(new AddOrderGuest { Name = name, Order = order });
        }

        public INewOrderGuestItemStub AddOrderGuest(Guid id, string name, IOrderStub order)
        {
            return Record<NewOrderGuestItemStub>(new AddOrderGuestWithId { Id = id, Name = name, Order = order });
        }

        public INewOrderProductItemStub AddOrderProductItem(Guid id, decimal amount, IProduct product, IOrderStub order,
            IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course, decimal? predefinedPrice = null)
        {
            return Record<NewOrderProductItemStub>(new AddOrderProductItemWithPredefinedId
            {
                Id = id, Amount = amount, Course = course, PredefinedPrice = predefinedPrice, Product = product, Order = order,
                Guest = guest, Size = size
            });
        }

        public INewOrderCompoundItemStub AddOrderCompoundItem(Guid id, IProduct product, IOrderStub order, IOrderGuestItemStub guest,
            IProductSize size, OrderItemCourse course)
        {
            return Record<NewOrderCompoundItemStub>(new AddOrderCompoundItemWithPredefinedId
            {
                Id = id, Course = course, Product = product, Order = order, Guest = guest, Size = size
            });
        }

        public INewOrderCompoundItemComponentStub AddPrimaryComponent(Guid id, IProduct product, IOrderStub order,
            IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            return Record<NewOrderCompoundItemComponentStub>(new AddPrimaryComponentWithPredefinedId
            {
                Id = id, PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem
            });
        }

        public INewOrderCompoundItemComponentStub AddSecondaryComponent(Guid id, IProduct product, IOrderStub order,
            IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            return Record<NewOrderCompoundItemComponentStub>(new AddSecondaryComponentWithPredefinedId
            {
                Id = id, PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem
            });
        }

        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderProductItemStub productItem, int? payableAmount = null, decimal? predefinedPrice = null)
        {
            return Record<NewOrderModifierItemStub>(new AddOrderModifierItemWithPredefinedId
            {
                Id = id, Amount = amount, PayableAmount = payableAmount, PredefinedPrice = predefinedPrice, Modifier = modifier,
                ParentGroup = parentGroup, Order = order, ProductItem = productItem
            });
        }

        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderCompoundItemStub compoundItem, int? payableAmount = null, decimal? predefinedPrice = null)
        {
            return Record<NewOrderModifierItemStub>(new AddOrderModifierItemToCompoundItemWithPredefinedId
            {
                Id = id, Amount = amount, PayableAmount = payableAmount, PredefinedPrice = predefinedPrice, Modifier = modifier,
                ParentGroup = parentGroup, Order = order, CompoundItem = compoundItem
            });
        }

        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup,
            IOrderStub order, IOrderCompoundItemComponentStub compoundItemComponent, int? payableAmount = null,
            decimal? predefinedPrice = null)
        {
            return Record<NewOrderModifierItemStub>(new AddOrderModifierItemToCompoundItemComponentWithPredefinedId
            {
                Id = id, Amount = amount, PayableAmount = payableAmount, PredefinedPrice = predefinedPrice, Modifier = modifier,
                ParentGroup = parentGroup, Order = order, Component = compoundItemComponent
            });
        }

        public INewOrderComboStub AddOrderCombo(Guid id, string name, int amount, decimal price, Guid sourceActionId, Guid programId,
            IDictionary<ComboGroupIdAndName, IOrderCookingItemStub> items, IOrderStub order, IOrderGuestItemStub guest,
            IProductSize size)
        {
            // The action reads the items as a read-only map; a null map is left to its argument check.
            return Record<NewOrderComboStub>(new AddOrderCombo
            {
                Id = id, Name = name, Amount = amount, Price = price, SourceActionId = sourceActionId, ProgramId = programId,
                ComboItems = items == null ? null : new Dictionary<ComboGroupIdAndName, IOrderCookingItemStub>(items),
                Order = order, Guest = guest, Size = size
            });
        }

        public INewPaymentItemStub AddPreliminaryPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IDeliveryOrderStub order, IOrderGuestItemStub guest)
        {
            return Record<NewPaymentItemStub>(new AddPreliminaryPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order, Guest = guest
            });
        }

        public INewPaymentItemStub AddExternalPaymentItem(Guid id, decimal paymentSum, bool isProcessed,
            IPaymentItemAdditionalData additionalData, OrganizationDetailsInfo organizationDetailsInfo, IPaymentType paymentType,
            IOrderStub order, IOrderGuestItemStub guest, IAdditionalCurrency currency)
        {
            return Record<NewPaymentItemStub>(new AddExternalPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, IsProcessed = isProcessed, AdditionalData = additionalData,
                OrganizationDetailsInfo = organizationDetailsInfo, PaymentType = paymentType, Order = order, Guest = guest,
                Currency = currency
            });
        }

        public INewPaymentItemStub AddExternalFiscalizedPaymentItem(Guid id, decimal paymentSum, IPaymentItemAdditionalData additionalData,
            IPaymentType paymentType, IOrderStub order, IOrderGuestItemStub guest, IAdditionalCurrency currency)
        {
            return Record<NewPaymentItemStub>(new AddExternalFiscalizedPaymentItemWithPredefinedId
            {
                Id = id, PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order,
                Guest = guest, Currency = currency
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
