/*
 * An edit-session action that switches a cooking item in an order to another size on the same size
 * scale. PreCheckArguments only rejects missing arguments. WriteChanges resolves the size, order
 * and item, and CheckArguments then enforces item status, scale match, menu exclusions, order
 * status, access and stop-list rules. Only after all checks pass does Apply set the new size and
 * stamp the acting user as the item's waiter, and the order is then registered as changed in the
 * session cache. No permission is demanded up front; the stop-list permission is checked inside
 * CheckArguments only when a stopped dish is found.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Data;
using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;
using OrderItemStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Команда изменения размера продукта.
    /// </summary>
    [Serializable]
    internal sealed class ChangeOrderCookingItemSize : IEditActionBase
    {
        /// <summary>
        /// Target size, typed from the API assembly. WriteChanges maps it to the service-side size
        /// before any check runs.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

        public IOrderCookingItem CookingItem { get; set; }

        public IOrderStub Order { get; set; }

        /// <summary>
        /// Применение действия (изменения объектов в памяти контекста с целью подтвеждения (валидации) возможности данного действия).
        /// </summary>
        private static void Apply(IProductSize size, ICookingOrderItemBuilder cookingItem, IBaseOrderBuilder order, SessionContext context)
        {
            // The acting user becomes the item's waiter together with the size change.
            cookingItem.Waiter = context.User;
            cookingItem.ProductSize = size;
        }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only presence is checked here. All content checks wait until the entities are
            // resolved in WriteChanges.
            if (Size == null)
                throw new ArgumentNullException($"{nameof(ChangeOrderCookingItemSize)}.{nameof(Size)}");
            if (CookingItem == null)
                throw new ArgumentNullException($"{nameof(ChangeOrderCookingItemSize)}.{nameof(CookingItem)}");
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeOrderCookingItemSize)}.{nameof(Order)}");
        }

        private void CheckArguments(IProductSize size, ICookingOrderItemBuilder cookingItem, IBaseOrderBuilder order, SessionContext context)
        {
            // Only items still in Added status can be resized. Any other status aborts with both
            // statuses named in the message.
            var status = cookingItem.CalculateOrderItemStatus();
            if (status != OrderItemStatus.Added)
                throw new ConstraintViolationException(
                    "Order item “{0}” ({1}) is in “{2}” status. Size can be changed only for “{3}” status.", 
                    cookingItem.GetName(), cookingItem.Id, status, OrderItemStatus.Added);
            
            // An item without a current size has no scale to compare against, so it is rejected.
            var productSize = cookingItem.ProductSize;
            if (productSize == null)
                throw new ConstraintViolationException(
                    "Order item “{0}” ({1}) bound product scale.", 
                    cookingItem.GetName(), cookingItem.Id);

            // Both sizes must belong to the same scale, compared by the Scale reference.
            if (size.Scale != productSize.Scale)
                throw new ConstraintViolationException(
                    "Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but order item “{4}” ({5}) has bound scale “{6}” ({7}).",
                    size.Name, size.Id, size.Scale.Name, size.Scale.Id, cookingItem.GetName(), cookingItem.Id, productSize.Scale.Name, productSize.Scale.Id);

            var restaurantSection = order.RestaurantSection;
            var priceCategory = order.GetPriceCategory();
            var pricingTime = order.PricingTime;
            // Asks the price list which item names the menu excludes for this size, given the
            // order's section, price category and pricing time. Any result aborts, and all
            // excluded names are listed in the message.
            var excludedItems = ServiceFactory.Instance.PriceList.GetExcludedFromMenuOrderItemNames(cookingItem, size, restaurantSection, priceCategory, pricingTime);
            if (excludedItems.Any())
                throw new ConstraintViolationException(
                    "Following products are excluded from menu for size “{0}” ({1}): {2}",
                    size.Name, size.Id, string.Join(", ", excludedItems));
            
            // The order must still be in new status, and the user must have access to it.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // Builds the (dish, amount) pairs to test against the stop list. A product item gives
            // one pair. A compound item gives one or two pairs, depending on whether it has a
            // secondary component. Other builder types throw NotSupportedException.
            var products = cookingItem is IProductOrderItemBuilder productOrderItem
                ? new[] {(productOrderItem.Dish, productOrderItem.GetAmount())}
                : cookingItem is ICompoundOrderItemBuilder compoundOrderItem
                    ? compoundOrderItem.SecondaryComponent != null
                        ? new[]
                        {
                            (compoundOrderItem.PrimaryComponent.Dish, compoundOrderItem.PrimaryComponent.Amount),
                            (compoundOrderItem.SecondaryComponent.Dish, compoundOrderItem.SecondaryComponent.Amount)
                        }
                        : new[] {(compoundOrderItem.PrimaryComponent.Dish, compoundOrderItem.PrimaryComponent.Amount)}
                    : throw new NotSupportedException($"Cooking item of type {cookingItem.GetType()} is not supported.");

            // With a strict stop list, each dish that is stopped at this size requires
            // CAN_SELL_STOP_LIST. A non-strict setup skips this loop entirely.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict)
            {
                foreach (var product in products)
                {
                    if (ServiceFactory.Instance.StopList.IsInStopList(product.Item1, size, product.Item2))
                        EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
                            $"Add product from stop list.{Environment.NewLine}Product “{product.Item1.Name}” ({product.Item1.Id}) with size “{size.Name}” ({size.Id})");
                }
            }
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            // The size is resolved first. The order and item are then resolved as in the course
            // action.
            var size = EditSessionWriter.GetProductSize(Size);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var cookingItem = EditSessionWriter.GetOrderCookingItem(
                createdEntities, CookingItem, () => EditSessionWriter.ConvertOrderCookingItem(CookingItem, order));
            // The checks run before Apply, so a rejected action throws before the size or waiter
            // is modified.
            CheckArguments(size, cookingItem, order, context);
            Apply(size, cookingItem, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-order stub is checked against the session number and action index. Any other
            // stub must reference an existing base order entity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }

        public override string ToString()
        {
            // Each reference prints its entity id when it has one, otherwise its own text,
            // otherwise "null".
            return $"{GetType().Name}: Size=\"{(Size as IEntity)?.Id.ToString() ?? Size?.ToString() ?? "null"}\", CookingItem=\"{(CookingItem as IEntity)?.Id.ToString() ?? CookingItem?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }
    }
}
