/*
 * An edit-session action that changes the kitchen course of one cooking item in an order.
 * PreCheckArguments checks that the stub fields are present and validates the requested course
 * before any entity is resolved. WriteChanges then resolves the order and the item into builders,
 * runs the state checks, applies the course and registers the order as changed in the session
 * cache. Apply raises a front event only when the stored course actually differs from the previous
 * one. The order is the only lockable entity, and it is offered only when its stub implements
 * IEntity.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Команда изменения кода очереди приготовления продуктов.
    /// </summary>
    [Serializable]
    internal sealed class ChangeOrderCookingItemCourse : IEditActionBase
    {
        /// <summary>
        /// Requested course. NotSet asks for the product's default course for this order instead of
        /// a fixed value.
        /// </summary>
        public OrderItemCourse Course { get; set; }

        public IOrderCookingItem CookingItem { get; set; }

        public IOrderStub Order { get; set; }

        /// <summary>
        /// Применение действия (изменения объектов в памяти контекста с целью подтвеждения (валидации) возможности данного действия).
        /// </summary>
        private static void Apply(OrderItemCourse course, ICookingOrderItemBuilder cookingItem, IBaseOrderBuilder order, SessionContext context)
        {
            // Picks the dish that decides the default course: a product item's own dish, otherwise
            // the primary component's dish. Any other builder type fails the cast to
            // ICompoundOrderItem.
            var product = cookingItem is IProductOrderItem product1 ? product1.Dish : ((ICompoundOrderItem)cookingItem).PrimaryComponent.Dish;
            // Captured before the assignment so the event can report the old value, and so that
            // nothing is raised when the value does not change.
            var previousCourse = cookingItem.Course;
            cookingItem.Course =
                course == OrderItemCourse.NotSet
                    ? ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order)
                    : (int)course;

            // The event is compared against the value just stored. With NotSet, the event
            // therefore carries the resolved default course as the new course.
            if (previousCourse != cookingItem.Course)
            {
                // Dish entries go into the right branch and every other item into the left,
                // because the event factory takes an Either of the two shapes.
                var cookingItemEither = cookingItem is IDishOrderEntry entry
                    ? Either<IRootOrderItem, IDishOrderEntry>.CreateRight(entry)
                    : Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(cookingItem);

                context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateChangedItemCourse(
                    order, cookingItemEither, cookingItem.Course, context.User, previousCourse));
            }
        }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields at most one id. An order stub that is not an IEntity contributes nothing to lock.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permission is required up front. Access is checked later against the resolved
            // order in CheckArguments.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The action-qualified member name is used as the parameter name, so the exception
            // identifies which field was missing.
            if (CookingItem == null)
                throw new ArgumentNullException($"{nameof(ChangeOrderCookingItemCourse)}.{nameof(CookingItem)}");
            if (Order == null)
                throw new ArgumentNullException($"{nameof(ChangeOrderCookingItemCourse)}.{nameof(Order)}");

            // Validates the requested course value on its own, before any entities are resolved.
            PreCheckArguments(Course, CookingItem, Order);
        }

        private void PreCheckArguments(OrderItemCourse course, IOrderCookingItem cookingItem, IOrderStub order)
        {
            EditSessionWriter.CheckProductCourse(course);
        }

        private void CheckArguments(OrderItemCourse course, ICookingOrderItemBuilder cookingItem, IBaseOrderBuilder order, SessionContext context)
        {
            // Deleted items are rejected, as are items already sent to the kitchen (a non-null
            // PrintTime).
            if (cookingItem.IsDeleted())
                throw new ConstraintViolationException(
                    "Order item product “{0}” ({1}) has already been deleted.", 
                    cookingItem.GetName(), cookingItem.Id);

            if (cookingItem.PrintTime != null)
                throw new ConstraintViolationException(
                    "Order item product “{0}” ({1}) has already been printed to kitchen.", 
                    cookingItem.GetName(), cookingItem.Id);

            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            // The requested course must also be compatible with the order's type.
            EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility(course, cookingItem.GetName(), order);
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var course = Course;
            // The order is resolved first because the fallback that converts the cooking item stub
            // into a builder needs it.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var cookingItem = EditSessionWriter.GetOrderCookingItem(
                createdEntities, CookingItem, () => EditSessionWriter.ConvertOrderCookingItem(CookingItem, order));
            // The checks run before Apply, so a rejected action throws before any builder is
            // modified.
            CheckArguments(course, cookingItem, order, context);
            Apply(course, cookingItem, order, context);
            // Records the order in the session's changed-order cache after the item has been
            // updated.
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
            // For each reference, prints the entity id when there is one, otherwise the object's
            // own text, otherwise "null".
            return $"{GetType().Name}: Course=\"{Course}\", CookingItem=\"{(CookingItem as IEntity)?.Id.ToString() ?? CookingItem?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
        }
    }
}
