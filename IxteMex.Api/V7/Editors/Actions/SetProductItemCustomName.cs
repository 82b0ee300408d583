extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Сохраняет имя, которое вбил официант при продаже товара незарегистрированного блюда (блюда без карточки, для
    /// подсказки кухне и все прочее)
    /// </summary>
    [Serializable]
    internal sealed class SetProductItemCustomName : IEditActionBase
    {
        /// <summary>
        /// Выполняет предпроверку сохранения имени, которое вбил официант при продаже товара незарегистрированного блюда
        /// </summary>
        /// <param name="customName">Сохраняемое имя</param>
        internal static void PreCheckArgumentsCore(string customName)
        {
            // Ignore null name (set item to default)
            if (customName != null)
                EditSessionWriter.PrecheckStringPropertyConstraints(customName, "customName", true, 75);
        }

        /// <summary>
        /// Проверяет условия выполнения сохранения имени, которое вбил официант при продаже товара незарегистрированного
        /// блюда
        /// </summary>
        /// <param name="oldCustomName">Старое имя</param>
        /// <param name="newCustomName">Новое имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="context">Контекст сессии</param>
        internal static void CheckArgumentsCore(string oldCustomName, string newCustomName,
                                              [NotNull] IBaseOrderBuilder order, SessionContext context)
        {
            // Setting the same name again, null to null included, skips the status and access
            // checks, so it succeeds even on an order that is not new.
            if (oldCustomName == newCustomName)
                return; // Возвращаем состояние в то же состояние - можно
            //дальше ничего не проверяем и не меняем

            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            // A real change needs a new order that the user may access.
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        /// <summary>
        /// Выполняет сохранения имени, которое вбил официант при продаже товара незарегистрированного блюда
        /// </summary>
        /// <param name="customName">Сохраняемое имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Строка документа</param>
        /// <param name="context">Контекст сессии</param>
        private static void Apply(string customName, IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, SessionContext context)
        {
            // An unchanged name writes nothing, since its checks were skipped.
            if (orderItem.DishCustomName == customName)
                return;

            // A null name is allowed and clears the item's custom name.
            orderItem.DishCustomName = customName;
            // Whoever sets the name becomes the item's waiter.
            orderItem.Waiter = context.User;
        }

        /// <summary>
        /// Сохраняемое имя
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// Заказ
        /// </summary>
        [NotNull]
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Строка документа
        /// </summary>
        [NotNull]
        public IOrderProductItemStub OrderItem { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("SetProductItemCustomName.Order");

            if (OrderItem == null)
                throw new ArgumentNullException("SetProductItemCustomName.OrderItem");

            // Length and content rules are checked before any entity is loaded, so a bad name
            // fails without touching the order.
            PreCheckArguments(CustomName, Order, OrderItem);
        }

        /// <summary>
        /// Выполняет предпроверку сохранения имени, которое вбил официант при продаже товара незарегистрированного блюда
        /// </summary>
        /// <param name="customName">Сохраняемое имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Строка документа</param>
        private void PreCheckArguments([NotNull] string customName, [NotNull] IOrderStub order, [NotNull] IOrderProductItemStub orderItem)
        {
            PreCheckArgumentsCore(customName);
        }

        /// <summary>
        /// Проверяет условия выполнения сохранения имени, которое вбил официант при продаже товара незарегистрированного
        /// блюда
        /// </summary>
        /// <param name="customName">Новое имя</param>
        /// <param name="order">Заказ</param>
        /// <param name="orderItem">Строка документа</param>
        /// <param name="context">Контекст сессии</param>
        private void CheckArguments([NotNull] string customName, [NotNull] IBaseOrderBuilder order,
                                  [NotNull] IProductOrderItemBuilder orderItem, SessionContext context)
        {
            // The current name is read from the entity, so the no-change shortcut compares with
            // the stored value, not with the stub.
            CheckArgumentsCore(orderItem.DishCustomName, customName, order, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The property is read once so the check and the write use the same value.
            var customName = CustomName;
            var orderEntity = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The order is resolved first because converting a new item stub needs its order.
            var orderItemEntity = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem,
                () => EditSessionWriter.ConvertOrderProductItem(OrderItem, orderEntity));

            CheckArguments(customName, orderEntity, orderItemEntity, context);
            Apply(customName, orderEntity, orderItemEntity, context);

            context.CachedEntities.AddChangedOrder(orderEntity);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            // An existing item stub is not checked here, unlike the order.
            if (OrderItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns>Строковое представление объекта</returns>
        public override string ToString()
        {
            // The name is printed as is; a null name gives an empty string between the quotes.
            return String.Concat(
                GetType().Name,
                ": CustomName=\"", CustomName,
                "\", Order=\"", (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                "\", OrderItem=\"", (OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null",
                "\"");
        }
    }
}
