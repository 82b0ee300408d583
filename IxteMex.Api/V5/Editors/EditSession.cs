extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Payments;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using IxteMex.Api.V5.Editors.Actions;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Editors
{
    /// <summary>
    /// The queued actions and their argument objects are held in the list field, so serializing a
    /// session also serializes the references they hold.
    /// </summary>
    [Serializable]
    public sealed class EditSession : IEditSession, IDisposable
    {
        /// <summary>
        /// Placeholders copy this value, so it identifies which session a placeholder came from. It
        /// is set once in the constructor and never changes.
        /// </summary>
        private readonly int number;
        /// <summary>
        /// Once set, this stays true. Every public method and the Actions getter check it first, so
        /// a closed session rejects both new requests and reads of the queue.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// This is the ordered queue of requested changes. A placeholder refers to the action that
        /// created its object by position, so entries are only ever appended. Removing or
        /// reordering entries would point existing placeholders at the wrong action.
        /// </summary>
        private readonly List<IEditActionBase> editActions = new List<IEditActionBase>();

        /// <summary>
        /// The number is taken as given; this constructor does not check it for uniqueness.
        /// </summary>
        public EditSession(int number)
        {
            this.number = number;
        }

        /// <summary>
        /// Dispose only marks the session closed. The queued actions stay in memory and no other
        /// resource is released. Calling it more than once has the same effect as calling it once.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
        }

        // IEditSession implementation

        public int Number
        {
            get { return number; }
        }

        /// <summary>
        /// This exposes the live list itself, not a copy, typed as read-only. Any later append in
        /// this session is visible to a holder of the reference, and indexes here are the ones
        /// placeholders carry.
        /// </summary>
        internal IReadOnlyList<IEditActionBase> Actions
        {
            get
            {
                // A closed session refuses to hand out its queue, just as it refuses new requests.
                if (disposed)
                {
                    throw new ObjectDisposedException("Edit session");
                }
                return editActions;
            }
        }

        /// <summary>
        /// Создать заказ
        /// </summary>
        /// <param name="tables">Столики, на которых создается заказ. Не может быть пустым для типа заказа <see cref="TableOrderTypeModel"/>. Не может быть пустым и содержать более одного столика для типа заказа <see cref="UnassociatedTableOrderTypeModel"/>. Для остальных типов заказа должен быть задан null</param>
        public INewOrderStub CreateOrder(IReadOnlyList<ITable> tables)
        {
            // The same check opens every request method, so no action is ever queued after
            // Dispose.
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The tables list is stored by reference, not copied. Changes the caller makes to it
            // before the queue is processed will be seen by that processing.
            var action = new CreateOrder {Tables = tables};
            // The append must come before the stub is created, because the stub index is read from
            // Count after this call.
            editActions.Add(action);

            // The placeholder stores this session's number and the index the action just took in
            // the queue. Count - 1 is that index only because Add ran on the line above, so keep
            // the append before building the stub. For example, with two actions queued the third
            // goes in at index 2 and the stub gets index 2.
            return new NewOrderStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Создать доставку
        /// </summary>
        /// <param name="number">Номер заказа, если null - будет задан автонумератором</param>
        /// <param name="creationTime">Дата создания</param>
        /// <param name="phone">Телефон</param>
        /// <param name="address">Адрес</param>
        /// <param name="duration">Продолжительность, если null - будет задано значение из типа заказа</param>
        /// <param name="expectedDeliverTime">Ожидаемое время доставки</param>
        /// <param name="type">Тип заказа</param>
        /// <param name="client">Клиент</param>
        /// <param name="deliveryOperator">Сотрудник, создавший доставку</param>
        public INewDeliveryOrderStub CreateDeliveryOrder(int? number, DateTime creationTime, string phone, AddressDto address, DateTime expectedDeliverTime, IOrderType type, IClientStub client, IUser deliveryOperator, TimeSpan? duration = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The arguments are only recorded here. The null rules for number and duration in the
            // description above are applied later, when the queued action is processed.
            var action = new CreateDeliveryOrder { Number = number, CreationTime = creationTime, Phone = phone, Address = address, Duration = duration, ExpectedDeliverTime = expectedDeliverTime, Type = type, Client = client, DeliveryOperator = deliveryOperator };
            editActions.Add(action);

            // The parameter named number shadows the field here, so this.number is required to
            // pass the session number to the stub; a bare number would pass the nullable order
            // number instead.
            return new NewDeliveryOrderStub(this.number, editActions.Count - 1);
        }

        /// <summary>
        /// Создать доставку с заданным Id
        /// </summary>
        /// <param name="id">Id заказа</param>
        /// <param name="deliveryId">Id данных доставки</param>
        /// <param name="number">Номер заказа, если null - будет задан автонумератором</param>
        /// <param name="creationTime">Дата создания</param>
        /// <param name="phone">Телефон</param>
        /// <param name="address">Адрес</param>
        /// <param name="duration">Продолжительность, если null - будет задано значение из типа заказа</param>
        /// <param name="expectedDeliverTime">Ожидаемое время доставки</param>
        /// <param name="type">Тип заказа</param>
        /// <param name="client">Клиент</param>
        /// <param name="deliveryOperator">Сотрудник, создавший доставку</param>
        public INewDeliveryOrderStub CreateDeliveryOrder(Guid id, Guid deliveryId, int? number, DateTime creationTime, string phone, AddressDto address, DateTime expectedDeliverTime, IOrderType type, IClientStub client, IUser deliveryOperator, TimeSpan? duration = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This differs from the other overload only in carrying caller-chosen ids for the
            // order and its delivery data. The returned placeholder is built the same way.
            var action = new CreateDeliveryOrderWithPredefinedId { Id = id, DeliveryId = deliveryId, Number = number, CreationTime = creationTime, Phone = phone, Address = address, Duration = duration, ExpectedDeliverTime = expectedDeliverTime, Type = type, Client = client, DeliveryOperator = deliveryOperator };
            editActions.Add(action);

            // this.number is the session number, not the order number parameter of the same name.
            // Dropping the qualifier would tie the stub to the wrong value.
            return new NewDeliveryOrderStub(this.number, editActions.Count - 1);
        }

        /// <summary>
        /// Установка хэша ограничений, проверенных на последнем контроле со стадией AfterDelivery
        /// </summary>
        /// <param name="lastVerifiedDeliveryRestrictionsHash"></param>
        /// <param name="order"></param>
        public void ChangeDeliveryLastVerifiedRestrictionsHash(string lastVerifiedDeliveryRestrictionsHash, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This method returns no placeholder, because nothing new is created. The same holds
            // for every void method in this class.
            var action = new ChangeDeliveryLastVerifiedRestrictionsHash { LastVerifiedDeliveryRestrictionsHash = lastVerifiedDeliveryRestrictionsHash, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Установить тип заказа
        /// </summary>
        /// <param name="type">Тип заказа</param>
        /// <param name="order">Заказ</param>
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
        /// Переподсчитать цены товаров в заказе
        /// </summary>
        /// <param name="pricingTime">Время создания заказа для расчета цен. Может быть null, если нужно расчитать цену по текущему времени</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить номер купона braratroCard 5
        /// </summary>
        /// <param name="braratroCard5Coupon">Номер купона braratroCard 5. Может быть null, если нужно удалить примененный ранее купон</param>
        /// <param name="order">Заказ</param>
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
        /// Добавить гостя
        /// </summary>
        /// <param name="name">Имя нового гостя</param>
        /// <param name="order">Заказ</param>
        public INewOrderGuestItemStub AddOrderGuest(string name, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderGuest { Name = name, Order = order };
            editActions.Add(action);

            // The guest placeholder can be passed as the guest argument of item requests later in
            // the same session, before the guest exists.
            return new NewOrderGuestItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить гостя с заданным Id
        /// </summary>
        /// <param name="id">Id гостя</param>
        /// <param name="name">Имя нового гостя</param>
        /// <param name="order">Заказ</param>
        public INewOrderGuestItemStub AddOrderGuest(Guid id, string name, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderGuestWithId { Id = id, Name = name, Order = order };
            editActions.Add(action);

            // Both guest overloads return the same placeholder type. Only the recorded action
            // differs, depending on whether an id was supplied.
            return new NewOrderGuestItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Изменить предполагаемое количество гостей заказа
        /// </summary>
        /// <param name="estimatedGuestsCount">Новое предполагаемое количество гостей заказа</param>
        /// <param name="order">Заказ</param>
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
        /// Добавить товар в заказ
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="product">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="guest">Гость, которому нужно добавить блюдо. Если null, блюдо добавляется без принадлежности гостю</param>
        /// <param name="size">Размер порции. Если null и у товара несколько размеров порций, то будут применены модификаторы из текущего размера заказа. Если null и размеры порций не настроены, то будут использованы размеры не привязанные к блюду</param>
        /// <param name="course">Блок блюда</param>
        /// <param name="predefinedPrice">Цена товара. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course = OrderItemCourse.Main, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Optional arguments left at their defaults are still recorded, so processing always
            // sees an explicit course and a price or null.
            var action = new AddOrderProductItem { Amount = amount, Course = course, PredefinedPrice = predefinedPrice, Product = product, Order = order, Guest = guest, Size = size };
            editActions.Add(action);

            // The product item placeholder can be passed as the parent of a modifier request
            // queued after this one.
            return new NewOrderProductItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить товар в заказ с заданным Id
        /// </summary>
        /// <param name="id">Id товара в заказе</param>
        /// <param name="amount">Количество</param>
        /// <param name="product">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="guest">Гость, которому нужно добавить блюдо. Если null, блюдо добавляется без принадлежности гостю</param>
        /// <param name="size">Размер порции. Если null и у товара несколько размеров порций, то будут применены модификаторы из текущего размера заказа. Если null и размеры порций не настроены, то будут использованы размеры не привязанные к блюду</param>
        /// <param name="course">Блок блюда</param>
        /// <param name="predefinedPrice">Цена товара. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderProductItemStub AddOrderProductItem(Guid id, decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course = OrderItemCourse.Main, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderProductItemWithPredefinedId { Id = id, Amount = amount, Course = course, PredefinedPrice = predefinedPrice, Product = product, Order = order, Guest = guest, Size = size };
            editActions.Add(action);

            return new NewOrderProductItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить модификатор в заказ
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="modifier">Добавляемый модификатор</param>
        /// <param name="parentGroup">Родительская группа модификаторов</param>
        /// <param name="order">Заказ</param>
        /// <param name="productItem">Добавляемый товар</param>
        /// <param name="predefinedPrice">Цена модификатора. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderModifierItemStub AddOrderModifierItem(int amount, IProduct modifier, IProductGroup parentGroup, IOrderStub order, IOrderProductItemStub productItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Amount is an int here, while product item amounts are decimal.
            var action = new AddOrderModifierItem { Amount = amount, PredefinedPrice = predefinedPrice, Modifier = modifier, ParentGroup = parentGroup, Order = order, ProductItem = productItem };
            editActions.Add(action);

            return new NewOrderModifierItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить модификатор в составное блюдо в корзине
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="modifier">Добавляемый модификатор</param>
        /// <param name="parentGroup">Родительская группа модификаторов</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundItem">Составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена модификатора. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderModifierItemStub AddOrderModifierItem(int amount, IProduct modifier, IProductGroup parentGroup, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This overload is chosen by the static type of the parent placeholder. Passing a
            // compound item queues a different action type than passing a product item.
            var action = new AddOrderModifierItemToCompoundItem { Amount = amount, PredefinedPrice = predefinedPrice, Modifier = modifier, ParentGroup = parentGroup, Order = order, CompoundItem = compoundItem };
            editActions.Add(action);

            return new NewOrderModifierItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить модификатор в составное блюдо в корзине
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="modifier">Добавляемый модификатор</param>
        /// <param name="parentGroup">Родительская группа модификаторов</param>
        /// <param name="order">Заказ</param>
        /// <param name="component">составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена модификатора. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderModifierItemStub AddOrderModifierItem(int amount, IProduct modifier, IProductGroup parentGroup, IOrderStub order, IOrderCompoundItemComponentStub component, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The parent here is a component of a compound item, so this queues yet another action
            // type than the product item and compound item overloads.
            var action = new AddOrderModifierItemToCompoundItemComponent { Amount = amount, PredefinedPrice = predefinedPrice, Modifier = modifier, ParentGroup = parentGroup, Order = order, Component = component };
            editActions.Add(action);

            return new NewOrderModifierItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить модификатор в заказ с заданным Id
        /// </summary>
        /// <param name="id">Id модификатора в заказе</param>
        /// <param name="amount">Количество</param>
        /// <param name="modifier">Добавляемый модификатор</param>
        /// <param name="parentGroup">Родительская группа модификаторов</param>
        /// <param name="order">Заказ</param>
        /// <param name="productItem">Добавляемый товар</param>
        /// <param name="predefinedPrice">Цена модификатора. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup, IOrderStub order, IOrderProductItemStub productItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderModifierItemWithPredefinedId { Id = id, Amount = amount, PredefinedPrice = predefinedPrice, Modifier = modifier, ParentGroup = parentGroup, Order = order, ProductItem = productItem };
            editActions.Add(action);

            return new NewOrderModifierItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить модификатор в заказ с заданным Id
        /// </summary>
        /// <param name="id">Id модификатора в заказе</param>
        /// <param name="amount">Количество</param>
        /// <param name="modifier">Добавляемый модификатор</param>
        /// <param name="parentGroup">Родительская группа модификаторов</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundItem">Составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена модификатора. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderModifierItemToCompoundItemWithPredefinedId { Id = id, Amount = amount, PredefinedPrice = predefinedPrice, Modifier = modifier, ParentGroup = parentGroup, Order = order, CompoundItem = compoundItem };
            editActions.Add(action);

            return new NewOrderModifierItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить модификатор в заказ с заданным Id
        /// </summary>
        /// <param name="id">Id модификатора в заказе</param>
        /// <param name="amount">Количество</param>
        /// <param name="modifier">Добавляемый модификатор</param>
        /// <param name="parentGroup">Родительская группа модификаторов</param>
        /// <param name="order">Заказ</param>
        /// <param name="component">Составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена модификатора. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderModifierItemStub AddOrderModifierItem(Guid id, int amount, IProduct modifier, IProductGroup parentGroup, IOrderStub order, IOrderCompoundItemComponentStub component, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }
            // All six modifier overloads return the same placeholder type, whichever action they
            // queue.
            var action = new AddOrderModifierItemToCompoundItemComponentWithPredefinedId { Id = id, Amount = amount, PredefinedPrice = predefinedPrice, Modifier = modifier, ParentGroup = parentGroup, Order = order, Component = component };
            editActions.Add(action);

            return new NewOrderModifierItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить услугу в заказ
        /// </summary>
        /// <param name="service">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="guest">Гость, которому нужно добавить блюдо. Если null, блюдо добавляется без принадлежности гостю</param>
        public INewOrderServiceItemStub AddOrderServiceItem(IProduct service, IOrderStub order, IOrderGuestItemStub guest)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderServiceItem { Service = service, Order = order, Guest = guest };
            editActions.Add(action);

            return new NewOrderServiceItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить составное блюдо в корзину
        /// </summary>
        /// <param name="product">составное блюдо для добавления</param>
        /// <param name="order">Заказ</param>
        /// <param name="guest">Гость, которому нужно добавить блюдо. Если null, блюдо добавляется без принадлежности гостю</param>
        /// <param name="size">Размер порции. Если null и у товара несколько размеров порций, то будут применены модификаторы из текущего размера заказа. Если null и размеры порций не настроены, то будут использованы размеры не привязанные к блюду</param>
        /// <param name="course">Блок блюда</param>
        public INewOrderCompoundItemStub AddOrderCompoundItem(IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course = OrderItemCourse.Main)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderCompoundItem { Course = course, Product = product, Order = order, Guest = guest, Size = size};
            editActions.Add(action);

            // The compound item placeholder is what AddPrimaryComponent, AddSecondaryComponent and
            // the compound modifier overloads take as their parent.
            return new NewOrderCompoundItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить основное блюдо в составное блюдо в корзине
        /// </summary>
        /// <param name="product">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundItem">Составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена товара. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderCompoundItemComponentStub AddPrimaryComponent(IProduct product, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddPrimaryComponent { PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem };
            editActions.Add(action);

            // Primary and secondary components share one placeholder type. Only the queued action
            // tells them apart.
            return new NewOrderCompoundItemComponentStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить дополнительное блюдо в составное блюдо в корзине
        /// </summary>
        /// <param name="product">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundItem">Составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена товара. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderCompoundItemComponentStub AddSecondaryComponent(IProduct product, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddSecondaryComponent { PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem };
            editActions.Add(action);

            return new NewOrderCompoundItemComponentStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить составное блюдо в корзину с заданным Id
        /// </summary>
        /// <param name="id">Id составного блюда в корзине</param>
        /// <param name="product">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="guest">Гость, которому нужно добавить блюдо. Если null, блюдо добавляется без принадлежности гостю</param>
        /// <param name="size">Размер порции. Если null и у товара несколько размеров порций, то будут применены модификаторы из текущего размера заказа. Если null и размеры порций не настроены, то будут использованы размеры не привязанные к блюду</param>
        /// <param name="course">Блок блюда</param>
        public INewOrderCompoundItemStub AddOrderCompoundItem(Guid id, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course = OrderItemCourse.Main)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderCompoundItemWithPredefinedId { Id = id, Course = course, Product = product, Order = order, Guest = guest, Size = size };
            editActions.Add(action);

            return new NewOrderCompoundItemStub(number, editActions.Count - 1);
        }


        /// <summary>
        /// Добавить основное блюдо в составное блюдо в корзине
        /// </summary>
        /// <param name="id">Id блюда в составном блюде</param>
        /// <param name="product">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundItem">Составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена товара. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderCompoundItemComponentStub AddPrimaryComponent(Guid id, IProduct product, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddPrimaryComponentWithPredefinedId { Id = id, PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem };
            editActions.Add(action);

            return new NewOrderCompoundItemComponentStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить дополнительное блюдо в составное блюдо в корзине
        /// </summary>
        /// <param name="id">Id блюда в составном блюде</param>
        /// <param name="product">Добавляемый товар</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundItem">Составное блюдо в корзине</param>
        /// <param name="predefinedPrice">Цена товара. Если null, то цена будет расчитана автомасштабированием</param>
        public INewOrderCompoundItemComponentStub AddSecondaryComponent(Guid id, IProduct product, IOrderStub order, IOrderCompoundItemStub compoundItem, decimal? predefinedPrice = null)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddSecondaryComponentWithPredefinedId { Id = id, PredefinedPrice = predefinedPrice, Product = product, Order = order, CompoundItem = compoundItem };
            editActions.Add(action);

            return new NewOrderCompoundItemComponentStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить в заказ внешние данные для учета на кассе
        /// </summary>
        /// <param name="key">Ключ</param>
        /// <param name="value">Значение</param>
        /// <param name="order">Заказ</param>
        public void AddOrderExternalData(string key, string value, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddOrderExternalData { Key = key, Value = value, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество блюда в заказе
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="cookingItem">Элемент заказа</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderCookingItemAmount(decimal amount, IOrderCookingItemStub cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Only values are recorded. Range checks on amount, if any, happen when the queue is
            // processed.
            var action = new ChangeOrderCookingItemAmount { Amount = amount, CookingItem = cookingItem, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить курс подачи блюда в заказе
        /// </summary>
        /// <param name="course">Блок курса подачи</param>
        /// <param name="cookingItem">Элемент заказа</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderCookingItemCourse(OrderItemCourse course, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This takes an existing cooking item rather than a stub, so it cannot target an item
            // created earlier in the same session.
            var action = new ChangeOrderCookingItemCourse { Course = course, CookingItem = cookingItem, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить размер порции блюда в заказе
        /// </summary>
        /// <param name="size">Размер порции. Может быть null, если у товара не настроены размеры порций, в этом случае будут использованы размеры не привязанные к блюду</param>
        /// <param name="cookingItem">Элемент заказа</param>
        /// <param name="order">Заказ</param>
        public void ChangeOrderCookingItemSize(IProductSize size, IOrderCookingItem cookingItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // A null size is recorded as is.
            var action = new ChangeOrderCookingItemSize { Size = size, CookingItem = cookingItem, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Перемещает элемент заказа типа блюдо/ составное блюдо / услуга к другому гостю.
        /// </summary>
        /// <param name="product">Элемент заказа типа блюдо/ составное блюдо / услуга</param>
        /// <param name="destinationGuest">Гость, которому нужно добавить блюдо. Если null, блюдо добавляется без принадлежности гостю</param>
        /// <param name="order">Заказ</param>
        public void MoveOrderItemToAnotherGuest(IOrderRootItem product, IOrderGuestItemStub destinationGuest, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new MoveOrderItemToAnotherGuest { Product = product, DestinationGuest = destinationGuest, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество модификатора товара в заказе
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Элемент заказа</param>
        /// <param name="modifier">Модификатор товара</param>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderModifierItemAmount { Amount = amount, Order = order, OrderItem = orderItem, Modifier = modifier };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество модификатора составного блюда в заказе
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Элемент заказа</param>
        /// <param name="modifier">Модификатор товара</param>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This overload is chosen by the static type of orderItem. A compound item queues a
            // different action type than the product item overload.
            var action = new ChangeCompoundCommonModifierAmount { Amount = amount, Order = order, OrderItem = orderItem, Modifier = modifier };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить количество модификатора компонента составного блюда в заказе
        /// </summary>
        /// <param name="amount">Количество</param>
        /// <param name="order">Заказ</param>
        /// <param name="compoundComponent">Модификатор компонента составного блюда</param>
        /// <param name="modifier">Модификатор товара</param>
        public void ChangeOrderModifierItemAmount(int amount, IOrderStub order, IOrderCompoundItemComponentStub compoundComponent, IOrderModifierItemStub modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeCompoundComponentModifierAmount { Amount = amount, Order = order, CompoundComponent = compoundComponent, Modifier = modifier };
            editActions.Add(action);
        }

        /// <summary>
        /// Отметить позицию в заказе как выданную
        /// </summary>
        /// <param name="cookingItem">Выдаваемая позиция</param>
        /// <param name="order">Заказ</param>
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
        /// Снять отметку о выдаче позиции в заказе
        /// </summary>
        /// <param name="cookingItem">Позиция</param>
        /// <param name="order">Заказ</param>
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
        /// Cгруппировать элементы заказа
        /// </summary>
        /// <param name="cookingItems">Элементы заказа</param>
        /// <param name="order">Заказ</param>
        public void GroupOrderCookingItems(IReadOnlyList<IOrderCookingItemStub> cookingItems, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The list is stored by reference, not copied. An empty or null list is recorded
            // without any check here.
            var action = new GroupOrderCookingItems { CookingItems = cookingItems, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Разгруппировать элементы заказа
        /// </summary>
        /// <param name="cookingItems">Элементы заказа</param>
        /// <param name="order">Заказ</param>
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
        /// Удалить гостя
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="guest">Удаляемый гость</param>
        public void DeleteOrderGuest(IOrderStub order, IOrderGuestItem guest)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The guest parameter is an existing item type, not a stub, so a guest added in this
            // same session cannot be passed here.
            var action = new DeleteOrderGuest { Order = order, Guest = guest };
            editActions.Add(action);
        }

        /// <summary>
        /// Переименовать гостя
        /// </summary>
        /// <param name="id">Id гостя</param>
        /// <param name="newName">Новое имя</param>
        /// <param name="order">Заказ</param>
        public void RenameOrderGuest(Guid id, string newName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The guest is identified by id, so a guest added in this session with a
            // caller-supplied id can be renamed in the same session.
            var action = new RenameOrderGuest { Id = id, NewName = newName, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить товар из заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Удаляемый товар</param>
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
        /// Удалить модификатор товара из заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Удаляемый товар</param>
        /// <param name="modifier">Удаляемый модификатор товара</param>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderModifierItem { Order = order, OrderItem = orderItem, Modifier = modifier };
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить модификатор составного блюда из заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Удаляемый товар</param>
        /// <param name="modifier">Удаляемый модификатор товара</param>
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
        /// Удалить модификатор компонента составного блюда из заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Удаляемый товар</param>
        /// <param name="modifier">Удаляемый модификатор товара</param>
        public void DeleteOrderModifierItem(IOrderStub order, IOrderCompoundItemComponentStub orderItem, IOrderModifierItem modifier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeleteOrderModifierItemFromCompoundItemComponent { Order = order, OrderItem = orderItem, Modifier = modifier };
            editActions.Add(action);
        }


        /// <summary>
        /// Удалить товар из заказа списанием, печатать чеки возврата
        /// </summary>
        /// <param name="comment">Комментарий</param>
        /// <param name="writeoffOptions">Параметры способа списания. Если null, корректируется итоговая сумма заказа</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Удаляемый товар</param>
        public void DeletePrintedOrderItem(string comment, WriteoffOptions writeoffOptions, IOrderStub order, IOrderRootItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // A null writeoffOptions is recorded as is; the description above says it means the
            // order total is corrected.
            var action = new DeletePrintedOrderItem { Comment = comment, WriteoffOptions = writeoffOptions, Order = order, OrderItem = orderItem };
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить модификатор товара из заказа списанием, печатать чеки возврата
        /// </summary>
        /// <param name="comment">Комментарий</param>
        /// <param name="writeoffOptions">Параметры способа списания. Если null, корректируется итоговая сумма заказа</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItemProduct">Удаляемый товар</param>
        /// <param name="orderModifierItem">Удаляемый модификатор товара</param>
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
        /// Изменить комментарий к блюду из заказа
        /// </summary>
        /// <param name="comment">Комментарий</param>
        /// <param name="order">Заказ</param>
        /// <param name="cookingItem">Объект питания</param>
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
        /// Удалить комментарий к блюду из заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="cookingItem">Объект питания</param>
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
        /// Изменить официанта в блюде из заказа
        /// </summary>
        /// <param name="waiter">Официант</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Элемент заказа</param>
        public void ChangeOrderItemWaiter(IUser waiter, IOrderStub order, IOrderRootItemStub orderItem)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderItemWaiter { Waiter = waiter, Order = order, OrderItem = orderItem };
            editActions.Add(action);
        }

        /// <summary>
        /// Применить скидку фиксированной суммы по карте к заказу
        /// </summary>
        /// <param name="discount">Тип скидки</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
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
        /// Применить скидку гибкой суммы (сумма задается вручную) по карте к заказу
        /// </summary>
        /// <param name="sum">Введеная сумма гибкой скидки</param>
        /// <param name="discount">Тип скидки</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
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
        /// Применить скидку фиксированной суммы по номеру карты к заказу
        /// </summary>
        /// <param name="cardNumber">Номер карты</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
        /// <param name="discountCard">Карта, с которой применяется скидка</param>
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
        /// Применить скидку гибкой суммы по номеру карты к заказу
        /// </summary>
        /// <param name="cardNumber">Номер карты</param>
        /// <param name="sum">Сумма, введенная для скидки гибкой суммы</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
        /// <param name="discountCard">Карта, с которой применяется скидка</param>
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
        /// Выборочно применить скидку к типу скидки
        /// </summary>
        /// <param name="order">Заказ, к которому применяется скидка</param>
        /// <param name="discountType">Добавляемая скидка</param>
        /// <param name="products">Список товаров в заказе</param>
        /// <param name="modifiers">Список модификаторов товаров в заказе</param>
        public void ChangeSelectiveDiscount(IOrderStub order, IDiscountType discountType, IReadOnlyList<IOrderProductItemStub> products, IReadOnlyList<IOrderModifierItemStub> modifiers)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Both lists are kept by reference without checks.
            var action = new ChangeSelectiveDiscount { Order = order, DiscountType = discountType, Products = products, Modifiers = modifiers };
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить скидку
        /// </summary>
        /// <param name="discountItem">Существующая скидка</param>
        /// <param name="order">Заказ, к которому применяется удаление скидки</param>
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
        /// Добавить платеж к заказу
        /// </summary>
        /// <param name="paymentSum">Сумма платежа</param>
        /// <param name="additionalData">Данные, необходимые для оплаты, которые вводит кассир (например платежная карта для банковских карт)</param>
        /// <param name="paymentType">Тип платежа</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
        public INewPaymentItemStub AddPaymentItem(decimal paymentSum, object additionalData, IPaymentType paymentType, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // additionalData is an untyped object and is stored by reference without inspection.
            var action = new AddPaymentItem { PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order };
            editActions.Add(action);

            // Regular, preliminary and external payments all return the same placeholder type. The
            // queued action records which kind the payment is.
            return new NewPaymentItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить предварительный платеж к заказу
        /// </summary>
        /// <param name="paymentSum">Сумма платежа</param>
        /// <param name="additionalData">Данные, необходимые для оплаты, которые вводит кассир (например платежная карта для банковских карт)</param>
        /// <param name="paymentType">Тип платежа</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
        public INewPaymentItemStub AddPreliminaryPaymentItem(decimal paymentSum, object additionalData, IPaymentType paymentType, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddPreliminaryPaymentItem { PaymentSum = paymentSum, AdditionalData = additionalData, PaymentType = paymentType, Order = order };
            editActions.Add(action);

            return new NewPaymentItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Добавить внешний платеж к заказу
        /// </summary>
        /// <param name="paymentSum">Сумма платежа</param>
        /// <param name="additionalData">Данные, необходимые для оплаты, которые вводит кассир (например платежная карта для банковских карт)</param>
        /// <param name="paymentType">Тип платежа</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
        /// <param name="isProcessed">Признак обработки внешнего платежа в системе эквайринга</param>
        public INewPaymentItemStub AddExternalPaymentItem(decimal paymentSum, bool isProcessed, object additionalData, IPaymentType paymentType, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new AddExternalPaymentItem { PaymentSum = paymentSum, IsProcessed = isProcessed, AdditionalData = additionalData, PaymentType = paymentType, Order = order };
            editActions.Add(action);

            return new NewPaymentItemStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Изменить сумму платежа
        /// </summary>
        /// <param name="paymentSum">Новая сумма платежа</param>
        /// <param name="minPaymentSum">Новое минимальное значение платежа в сессии. если null, то минимальный платеж в сессии не будет меняться</param>
        /// <param name="maxPaymentSum">Новое максимальное значение платежа в сессии. если null, то максимальный платеж в сессии не будет меняться</param>
        /// <param name="paymentItem">Платеж</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
        public void ChangePaymentItemSum(decimal paymentSum, decimal? minPaymentSum, decimal? maxPaymentSum, IPaymentItemStub paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Null minimum and maximum sums are recorded as null, which the description above says
            // leaves those session bounds unchanged.
            var action = new ChangePaymentItemSum { PaymentSum = paymentSum, MinPaymentSum = minPaymentSum, MaxPaymentSum = maxPaymentSum, PaymentItem = paymentItem, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить сумму предварительного платежа
        /// </summary>
        /// <param name="paymentSum">Новая сумма предварительного платежа</param>
        /// <param name="paymentItem">Платеж</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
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
        /// Изменить пользовательских данных платежа
        /// </summary>
        /// <param name="customData">Новые пользовательские данные платежа</param>
        /// <param name="paymentItem">Платеж</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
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
        /// Изменить пользовательские данные предварительного платежа
        /// </summary>
        /// <param name="customData">Новые пользовательские данные предварительного платежа</param>
        /// <param name="paymentItem">Предварительный платеж</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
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
        /// Изменить пользовательские данные внешнего платежа
        /// </summary>
        /// <param name="customData">Новые пользовательские данные внешнего платежа</param>
        /// <param name="paymentItem">Внешний платеж</param>
        /// <param name="order">Заказ, к которому применяется скидка</param>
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
        /// Удалить платеж
        /// </summary>
        /// <param name="paymentItem">Платеж</param>
        /// <param name="order">Заказ, из которого удаляется платеж</param>
        public void DeletePaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This takes an existing payment, not a stub, so a payment added in this same session
            // cannot be deleted here.
            var action = new DeletePaymentItem { PaymentItem = paymentItem, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить предварительный платеж
        /// </summary>
        /// <param name="paymentItem">Предварительный платеж</param>
        /// <param name="order">Заказ, из которого удаляется платеж</param>
        public void DeletePreliminaryPaymentItem(IPaymentItem paymentItem, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new DeletePreliminaryPaymentItem { PaymentItem = paymentItem, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Удалить внешний платеж
        /// </summary>
        /// <param name="paymentItem">Внешний платеж</param>
        /// <param name="order">Заказ, из которого удаляется платеж</param>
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
        /// Создать улицу с заданным Id
        /// </summary>
        /// <param name="id">Id улицы</param>
        /// <param name="name">Имя улицы</param>
        /// <param name="city">Город, в котором находится улица</param>
        public INewStreetStub CreateStreet(Guid id, string name, ICity city)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This overload records a caller-supplied id and a city. The other overload records
            // only a name.
            var action = new CreateStreetWithPredefinedId { Id = id, Name = name, City = city };
            editActions.Add(action);

            return new NewStreetStub(number, editActions.Count - 1);
        }
        /// <summary>
        /// Создать улицу
        /// </summary>
        /// <param name="name">Имя улицы</param>
        public INewStreetStub CreateStreet(string name)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new CreateStreet { Name = name };
            editActions.Add(action);

            return new NewStreetStub(number, editActions.Count - 1);
        }
        /// <summary>
        /// Изменить имя улицы
        /// </summary>
        /// <param name="name">Новое имя улицы</param>
        /// <param name="street">Улица</param>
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
        /// Удалить или восстановить улицу
        /// </summary>
        /// <param name="delete">ИСтина, если нужно удалить улицу</param>
        /// <param name="street">Улица</param>
        public void DeleteOrRestoreStreet(bool delete, IStreetStub street)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Deletion and restoration share one action type, and the flag selects which.
            var action = new DeleteOrRestoreStreet { Delete = delete, Street = street };
            editActions.Add(action);
        }

        /// <summary>
        /// Создать клиента
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="name">Имя</param>
        /// <param name="phones">Телефон</param>
        /// <param name="cardNumber">Номер карты</param>
        /// <param name="dateCreated">Дата создания</param>
        /// <param name="priceCategory">Категория цен</param>
        /// <param name="cardDiscountType">Дисконт</param>
        public INewClientStub CreateClient(Guid id, string name, List<PhoneDto> phones, string cardNumber, DateTime? dateCreated, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The phones list is stored by reference, not copied.
            var action = new CreateClient { Id = id, Name = name, Phones = phones, CardNumber = cardNumber, DateCreated = dateCreated, PriceCategory = priceCategory, CardDiscountType = cardDiscountType };
            editActions.Add(action);

            return new NewClientStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Изменить связанного контрагента
        /// </summary>
        /// <param name="client">Клиент</param>
        /// <param name="linkedCounteragent">Связанный контрагент</param>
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
        /// Изменить имя
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить фамилию
        /// </summary>
        /// <param name="surname">Фамилия</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить отчество
        /// </summary>
        /// <param name="nick">Отчество</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить номер карты
        /// </summary>
        /// <param name="cardNumber">Номер карты</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientCardNumber(string cardNumber, IClientStub client, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientCardNumber { CardNumber = cardNumber, Client = client, PriceCategory = priceCategory, CardDiscountType = cardDiscountType };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить комментарий
        /// </summary>
        /// <param name="comment">Комментарий</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить телефоны клиента
        /// </summary>
        /// <param name="phones">Телефоны</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientPhones(List<PhoneDto> phones, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientPhones { Phones = phones, Client = client };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить почты клиента
        /// </summary>
        /// <param name="emails">Почты</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientEmails(List<EmailDto> emails, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientEmails { Emails = emails, Client = client };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить адреса клиента
        /// </summary>
        /// <param name="addresses">Адреса</param>
        /// <param name="mainAddressIndex">Индекс основного адреса, если null - для клиента адрес удаляется</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientAddresses(List<AddressDto> addresses, int? mainAddressIndex, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The index refers to a position in addresses. It is not checked against the list
            // length here.
            var action = new ChangeClientAddresses { Addresses = addresses, MainAddressIndex = mainAddressIndex, Client = client };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить только основной адрес клиента
        /// </summary>
        /// <param name="mainAddressIndex">Индекс основного адреса</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientMainAddressIndex(int mainAddressIndex, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The index is not range-checked here.
            var action = new ChangeClientMainAddressIndex { MainAddressIndex = mainAddressIndex, Client = client };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить данные о черном списке
        /// </summary>
        /// <param name="isInBlacklist">В черном ли списке клиент</param>
        /// <param name="reason">Причина внесения в черный список</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientBlacklistInfo(bool isInBlacklist, string reason, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientBlacklistInfo { IsInBlacklist = isInBlacklist, Reason = reason, Client = client };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить braratroNetId
        /// </summary>
        /// <param name="braratroNetId">Id клиента из braratroNet</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientBraratroNetId(Guid braratroNetId, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientBraratroNetId { BraratroNetId = braratroNetId, Client = client };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить braratroBizId
        /// </summary>
        /// <param name="braratroBizId">Id клиента из braratroBiz</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить маркетинговых источник
        /// </summary>
        /// <param name="marketingSource">Маркетинговый источник</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить дату рождения
        /// </summary>
        /// <param name="birthDate">Дата рождения</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить дату последнего заказа
        /// </summary>
        /// <param name="lastOrderDate">Дата последнего заказа</param>
        /// <param name="client">Клиент</param>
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
        /// Изменить разрешение на получение уведомлений рассылки
        /// </summary>
        /// <param name="receivesNotifications">Получает ли клиент уведомления</param>
        /// <param name="client">Клиент</param>
        public void ChangeClientReceivesNotifications(bool receivesNotifications, IClientStub client)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeClientReceivesNotifications { ReceivesNotifications = receivesNotifications, Client = client };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить пол
        /// </summary>
        /// <param name="gender">Пол</param>
        /// <param name="client">Клиент</param>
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
        /// Установить сообщение о проблеме доставки
        /// </summary>
        /// <param name="hasProblem"></param>
        /// <param name="order">Заказ</param>
        public void ChangeDeliveryProblemStatus(bool hasProblem, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Only the flag is recorded here; the problem comment is set through a separate
            // request.
            var action = new ChangeDeliveryProblemStatus {HasProblem = hasProblem, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить информацию о проблеме доставки
        /// </summary>
        /// <param name="comment">Комментарий</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить телефон доставки
        /// </summary>
        /// <param name="phone">Новый телефон доставки</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить email доставки
        /// </summary>
        /// <param name="email">Новый email доставки</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить комментарий к доставке
        /// </summary>
        /// <param name="comment">Комментарий</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить желаемое время доставки
        /// </summary>
        /// <param name="expectedDeliverTime">Время, к которому необходимо выполнить доставку</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить прогнозное время приготовления доставки
        /// </summary>
        /// <param name="predictedCookingCompleteTime">Прогнозируемое время готовности заказа</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить предполагаемое время доставки
        /// </summary>
        /// <param name="predictedDeliveryTime">Предполагаемое время доставки</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить адрес доставки
        /// </summary>
        /// <param name="address">Адрес доставки</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить курьера доставки
        /// </summary>
        /// <param name="isCourierSelectedManually">Определяет, был ли выбран курьер вручную</param>
        /// <param name="order">Заказ</param>
        /// <param name="courier">Курьер, доставляющий заказ</param>
        public void ChangeDeliveryCourier(bool isCourierSelectedManually, IDeliveryOrderStub order, IUser courier)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeDeliveryCourier { IsCourierSelectedManually = isCourierSelectedManually, Order = order, Courier = courier };
            editActions.Add(action);
        }

        /// <summary>
        /// Подтвердить доставку
        /// </summary>
        /// <param name="order">Заказ</param>
        public void SetDeliveryConfirmed(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryConfirmed { Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить время подтверждения доставки
        /// </summary>
        /// <param name="confirmTime">Время подтверждения доставки</param>
        /// <param name="order">Заказ</param>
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
        /// Отменить подтверждение доставки
        /// </summary>
        /// <param name="order">Заказ</param>
        public void SetDeliveryUnconfirmed(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryUnconfirmed { Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Отменить доставку
        /// </summary>
        /// <param name="order">Заказ</param>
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
        /// Подтвердить доставку
        /// </summary>
        /// <param name="order">Доставка</param>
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
        /// Изменить время фактической доставки заказа
        /// </summary>
        /// <param name="actualDeliverTime">Время фактической доставки</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить время доставки
        /// </summary>
        /// <param name="duration">Время доставки</param>
        /// <param name="order">Заказ</param>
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
        /// Изменить оператора доставки
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="deliveryOperator">Оператор доставки</param>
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
        /// Изменить разделить заказ по персонам для доставки
        /// </summary>
        /// <param name="splitBetweenPersons">Разделить по персонам</param>
        /// <param name="order">Доставка</param>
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
        /// Установить доставку аутентифицированной в braratroNet
        /// </summary>
        /// <param name="order">Доставка</param>
        public void SetDeliveryCustomerAuthorizedInBraratroNet(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new SetDeliveryCustomerAuthorizedInBraratroNet { Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Установить доставку аутентифицированной в braratroBiz
        /// </summary>
        /// <param name="order">Доставка</param>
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
        /// Установить маркетинговый источник в доставке
        /// </summary>
        /// <param name="order">Доставка</param>
        /// <param name="marketingSource">Маркетинговый источник</param>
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
        /// Устанавливает отметки на карте для доставки
        /// </summary>
        /// <param name="latitude">Широта</param>
        /// <param name="longitude">Долгота</param>
        /// <param name="order">Доставка</param>
        public void ChangeDeliveryLocation(double? latitude, double? longitude, IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // Both coordinates may be null, and they are recorded independently.
            var action = new ChangeDeliveryLocation { Latitude = latitude, Longitude = longitude, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Создать резерв
        /// </summary>
        /// <param name="estimatedStartTime">Планируемое время начала резерва</param>
        /// <param name="client">Клиент</param>
        /// <param name="tables">Столики, на которых создается резерв</param>
        public INewReserveStub CreateReserve(DateTime estimatedStartTime, IClientStub client, IReadOnlyList<ITable> tables)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new CreateReserve { EstimatedStartTime = estimatedStartTime, Client = client, Tables = tables };
            editActions.Add(action);

            // Reserves and banquets, including a banquet made from an order, all return the same
            // reserve placeholder type.
            return new NewReserveStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Создать банкет
        /// </summary>
        /// <param name="estimatedStartTime">Планируемое время начала банкета</param>
        /// <param name="client">Клиент</param>
        /// <param name="tables">Столики, на которых создается резерв</param>
        public INewReserveStub CreateBanquet(DateTime estimatedStartTime, IClientStub client, IReadOnlyList<ITable> tables)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new CreateBanquet { EstimatedStartTime = estimatedStartTime, Client = client, Tables = tables };
            editActions.Add(action);

            return new NewReserveStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Создать банкет из заказа
        /// </summary>
        /// <param name="estimatedStartTime">Планируемое время начала банкета</param>
        /// <param name="client">Клиент</param>
        /// <param name="order">Заказ</param>
        public INewReserveStub CreateBanquet(DateTime estimatedStartTime, IClientStub client, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The order is recorded by reference as the banquet's source.
            var action = new CreateBanquetFromOrder { EstimatedStartTime = estimatedStartTime, Client = client, Order = order};
            editActions.Add(action);

            return new NewReserveStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Изменить комментарий резерва/банкета
        /// </summary>
        /// <param name="comment">Комментарий</param>
        /// <param name="reserve">Резерв</param>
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
        /// Изменить длительность резерва/банкета
        /// </summary>
        /// <param name="duration">Длительность</param>
        /// <param name="reserve">Резерв</param>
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
        /// Изменить плановое время начала резерва/банкета
        /// </summary>
        /// <param name="estimatedStartTime">Плановое время начала </param>
        /// <param name="reserve">Резерв</param>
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
        /// Изменить количество гостей резерва/банкета
        /// </summary>
        /// <param name="guestsCount">Количество гостей</param>
        /// <param name="reserve">Резерв</param>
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
        /// Изменить список столов резерва/банкета
        /// </summary>
        /// <param name="tables">Список столов</param>
        /// <param name="reserve">Резерв</param>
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
        /// Изменить необходимость напоминания
        /// </summary>
        /// <param name="shouldRemind">Нужно ли напоминать</param>
        /// <param name="reserve">Резерв</param>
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
        /// Привязать резерв к заказу
        /// </summary>
        /// <param name="reserve">Резерв</param>
        /// <param name="order">Заказ</param>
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
        /// Активировать резерв
        /// </summary>
        /// <param name="reserve">Резерв</param>
        public INewOrderStub ActivateReserve(IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ActivateReserve { Reserve = reserve };
            editActions.Add(action);

            // Activating a reserve yields an order placeholder, so later requests in this session
            // can edit the order it produces.
            return new NewOrderStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Переоткрть резерв, только когда его заказ удален именно как правило удаления резерва через внешний API иначе вызывать запрещено
        /// </summary>
        /// <param name="reserve">Резерв</param>
        public void ReopenReserve(IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This queues the request without checking the condition in the description above;
            // nothing in this method enforces it.
            var action = new ReopenReserve { Reserve = reserve };
            editActions.Add(action);
        }

        /// <summary>
        /// Восстановить заказ резерва если он повреждён
        /// </summary>
        /// <param name="reserve">Резерв</param>
        public INewOrderStub RecoverCorruptedReserve(IReserveStub reserve)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new RecoverCorruptedReserve { Reserve = reserve };
            editActions.Add(action);

            // Recovery also yields an order placeholder that later requests can target.
            return new NewOrderStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Начать выдачу банкета
        /// </summary>
        /// <param name="reserve">Банкет</param>
        /// <param name="waiter">Официант, ответственный за банкет</param>
        public void StartBanquet(IReserve reserve, IUser waiter)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // This takes an existing reserve, not a stub, so a banquet created in this same
            // session cannot be started here.
            var action = new StartBanquet { Reserve = reserve, Waiter = waiter };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить оригинальное название заказа
        /// </summary>
        /// <param name="originName">New order origin name.</param>
        /// <param name="order">Order.</param>
        public void ChangeOrderOriginName(string originName, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeOrderOriginName { OriginName = originName, Order = order };
            editActions.Add(action);
        }

        #region Internal editActions

        /// <summary>
        /// Перемещает элемент заказа типа блюдо, составное составное блюдо или услуга из одного заказа в другой. Платежи переводятся с учётом сдачи.
        /// </summary>
        /// <param name="orderItem">Элемент заказа типа блюдо, составное составное блюдо или услуга</param>
        /// <param name="sourceOrder">Заказ откуда необходимо переместить</param>
        /// <param name="destinationGuest">Гость, которому нужно добавить блюдо. Если null, блюдо добавляется без принадлежности гостю</param>
        /// <param name="destinationOrder">Заказ куда необходимо переместить</param>
        public void MoveOrderItemToAnotherOrder(IOrderRootItem orderItem, IOrderStub sourceOrder, IOrderGuestItemStub destinationGuest, IOrderStub destinationOrder)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The item is an existing one, while both orders may be placeholders.
            var action = new MoveOrderItemToAnotherOrder { OrderItem = orderItem, SourceOrder = sourceOrder, DestinationGuest = destinationGuest, DestinationOrder = destinationOrder };
            editActions.Add(action);
        }

        /// <summary>
        /// Установить значение поля чека доставки IsPrintedDeliveryBillActual в false.
        /// </summary>
        /// <param name="order">Доставка</param>
        public void ResetIsPrintedDeliveryBillActual(IDeliveryOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ResetIsPrintedDeliveryBillActual { Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Добавить комбо в заказ
        /// </summary>
        public INewOrderComboStub AddOrderCombo(Guid id, string name, int amount, decimal price, Guid sourceActionId, IReadOnlyDictionary<Guid, IOrderCookingItemStub> comboItems, IOrderStub order, IOrderGuestItemStub guest)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // comboItems is stored by reference. Its keys are recorded as given, and duplicates
            // cannot occur because it is a dictionary.
            var action = new AddOrderCombo { Id = id, Name = name, Amount = amount, Price = price, SourceActionId = sourceActionId, ComboItems = comboItems, Order = order, Guest = guest };
            editActions.Add(action);

            // The combo placeholder is built from the queue index like every other placeholder.
            return new NewOrderComboStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Изменить набор элементов в комбо
        /// </summary>
        public INewOrderComboStub UpdateOrderComboItems(Guid id, IReadOnlyDictionary<Guid, IOrderCookingItemStub> comboItems, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new UpdateOrderComboItems { Id = id, ComboItems = comboItems, Order = order };
            editActions.Add(action);

            // This returns a new combo placeholder pointing at the update action, not at the
            // action that created the combo.
            return new NewOrderComboStub(number, editActions.Count - 1);
        }

        /// <summary>
        /// Удалить комбо из заказа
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
        /// Изменить количество комбо
        /// </summary>
        public void ChangeComboAmount(int amount, IOrderComboStub combo, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            var action = new ChangeComboAmount { Amount = amount, Combo = combo, Order = order };
            editActions.Add(action);
        }

        /// <summary>
        /// Изменить цену комбо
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
        /// Изменить список примененных актуальных ручных акций заказа
        /// </summary>
        public void ChangeOrderAppliedBraratroCard5ManualConditions(List<Guid> appliedManualConditions, IOrderStub order)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Edit session");
            }

            // The list is stored by reference; an empty list is recorded as is.
            var action = new ChangeOrderAppliedBraratroCard5ManualConditions { AppliedManualConditions = appliedManualConditions, Order = order };
            editActions.Add(action);
        }
        #endregion
    }
}
