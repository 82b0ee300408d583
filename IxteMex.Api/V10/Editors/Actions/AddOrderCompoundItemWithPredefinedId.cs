/*
 * Adds a compound order item, built from the product's modifier template, with an Id supplied by
 * the caller, to an order for one guest during an edit session. PreCheckArguments first checks the
 * raw API stubs: product, order and guest must be set, Id must not be Guid.Empty, and the course
 * must be valid. WriteChanges then turns the stubs into service entities, registers the Id in the
 * session context and runs CheckArgumentsCore against the real product, order, guest and size.
 * Only after those checks does ApplyCore build the item and attach it to the order. The result is
 * stored under action index i, and the order is marked as changed in the session cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using Api = IxteMex.Api;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using ProductType = Brarovo.Data.ProductType;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V10.Editors.Actions
{
    [Serializable]
    internal sealed class AddOrderCompoundItemWithPredefinedId : IEditActionBase
    {
        #region Core methods

        /// <summary>
        /// Instance entry point that passes everything unchanged to the static ApplyCore, which
        /// does the actual work.
        /// </summary>
        private ActionResult<ICompoundOrderItemBuilder> Apply(
            Guid id,
            OrderItemCourse course,
            IProduct product,
            IBaseOrderBuilder order,
            IBaseOrderGuest guest,
            IProductSize size,
            SessionContext context)
        {
            return ApplyCore(id, course, product, order, guest, size, context);
        }

        /// <summary>
        /// Runs before any entities are resolved, so only the course value itself can be checked
        /// here.
        /// </summary>
        internal static void PreCheckArgumentsCore(OrderItemCourse course)
        {
            EditSessionWriter.CheckProductCourse(course);
        }

        internal static void CheckArgumentsCore(IProduct product,
                                                IBaseOrderBuilder order,
                                                IProductSize size,
                                                IBaseOrderGuest guest,
                                                SessionContext context,
                                                Api.Data.Assortment.IProduct apiProduct)
        {
            // The checks run in a fixed order, and the first one that fails decides which
            // exception the caller sees. Product state is checked first, then guest membership,
            // then the template and size, then order status and access.
            if (product.Deleted)
                throw new CannotAddInactiveProductException(apiProduct);
            if (product.CookingPlaceType == null)
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.MustBeSpecified,
                                                       "Product “{0}” ({1}) doesn't have cooking place type.",
                                                       product.Name, product.Id);
            if (!product.IsVisibleForCurrentDepartment())
            {
                throw new ConstraintViolationException(
                    ConstraintViolationExceptionReason.NotAllowedForCurrentDepartment,
                    "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.",
                    product.Name, product.Id);
            }
            // A product of type RATE is always rejected here, whatever its other properties.
            if (product.Type == ProductType.RATE)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name,
                    product.Id);
            }
            // Time-pay services are rejected here, and the message points the caller to the
            // AddOrderServiceItem action instead.
            if ((product.Type == ProductType.SERVICE) && product.IsTimePayProduct)
            {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services",
                    product.Name,
                    product.Id,
                    nameof(AddOrderServiceItem));
            }
            // These two predefined rounding products may not be added through this action.
            if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id ||
                product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
            {
                throw new ConstraintViolationException(
                    "Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
            }
            // The guest must already belong to the order. A guest created earlier in the same
            // session passes if it was added to this order.
            if (!order.Guests.Contains(guest))
            {
                throw new ArgumentException(
                    $"Order №{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).",
                    nameof(guest));
            }
            // A template is required, because ApplyCore passes product.ModifierSchema to the item
            // builder without checking it again.
            var template = product.ModifierSchema
                           ?? throw new ConstraintViolationException(
                                  "Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item.",
                                  product.Name,
                                  product.Id);
            // Only two size cases pass the checks below: the template has no scale and no size is
            // given, or the template has a scale and a size from that same scale is given. For
            // example, a scaled template with a null size fails the second check.
            var scale = template.Scale;
            if (scale == null && size != null)
            {
                throw new ConstraintViolationException(
                    "Size “{0}” ({1}) is specified, but template “{2}” ({3}) hasn't scale.",
                    size.Name, size.Id, template.Name, template.Id);
            }
            if (scale != null && size == null)
            {
                throw new ConstraintViolationException(
                    "Template “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.",
                    template.Name, template.Id, scale.Name, scale.Id);
            }
            // A size from a different scale than the template's scale is rejected, even though
            // both are present.
            if (scale != null && size != null && size.Scale != scale)
            {
                throw new ConstraintViolationException(
                    "Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but template “{4}” ({5}) has scale “{6}” ({7}).",
                    size.Name, size.Id, size.Scale.Name, size.Scale.Id, template.Name, template.Id, scale.Name, scale.Id);
            }
            // Order status and user access are checked last, after every product and template
            // check has passed.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        internal static ActionResult<ICompoundOrderItemBuilder> ApplyCore(
            Guid id,
            OrderItemCourse course,
            IProduct product,
            IBaseOrderBuilder order,
            IBaseOrderGuest guest,
            IProductSize size,
            SessionContext context)
        {
            // The new item takes the caller's id, the order's restaurant section and the product's
            // template.
            var orderItem = ServiceFactory.Instance.Orders.GetNewCompoundOrderItem(id, product, order.RestaurantSection, product.ModifierSchema, null, null, false);
            // The current session user is recorded as the waiter for the item.
            orderItem.Waiter = context.User;
            orderItem.GuestId = guest.Id;
            // A course of NotSpecified is replaced by the product's default course for this order.
            // Any other course value is cast straight to int.
            orderItem.Course = course == OrderItemCourse.NotSpecified ? ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order) : (int)course;
            orderItem.ProductSize = size;
            // The item is added to the order only after its waiter, guest, course and size have
            // all been set.
            ServiceFactory.Instance.Orders.AddItem(order, orderItem);
            // newlyAdded: true marks the returned element as created by this action rather than
            // loaded from the existing order.
            return ActionResult.FromOrderElement(
                order,
                orderItem,
                p => p.CreateFrom,
                context,
                newlyAdded: true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Predefined id for the new item. It must not be Guid.Empty, and it is added to the
        /// session's UsedPredefinedId collection when the arguments are checked.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Course the item is served in. NotSpecified means the product's default course for the
        /// order is used.
        /// </summary>
        public OrderItemCourse Course { get; set; }

        public Api.Data.Assortment.IProduct Product { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }

        /// <summary>
        /// Optional. It must be given exactly when the product's template has a scale.
        /// </summary>
        public Api.Data.Assortment.IProductSize Size { get; set; }

        #endregion

        #region IEditActionBase Members

        /// <summary>
        /// The description is just the class name.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that is an IEntity supplies an id to lock. Any other order stub
        /// yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity orderEntity)
                yield return orderEntity.Id;
        }

        /// <summary>
        /// No extra permissions are declared. Access to the order is checked later, in
        /// CheckArgumentsCore.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // ReSharper disable once UnusedVariable
            var unused = Course; // Always has value.
            // Size is not checked for null here, because it is optional.
            if (Product == null)
                throw new ArgumentNullException("AddOrderCompoundItem.Product");
            if (Order == null)
                throw new ArgumentNullException("AddOrderCompoundItem.Order");
            if (Guest == null)
                throw new ArgumentNullException("AddOrderCompoundItem.Guest");

            PreCheckArguments(Id, Course, Product, Order, Guest, Size);
        }

        private void PreCheckArguments([Api.Extensions.AutoGenerated] Guid id, [Api.Extensions.AutoGenerated] OrderItemCourse course,
            [Api.Extensions.AutoGenerated] Api.Data.Assortment.IProduct product,
            [Api.Extensions.AutoGenerated] IOrderStub order,
            [Api.Extensions.AutoGenerated] IOrderGuestItemStub guest,
            [Api.Extensions.AutoGenerated] Api.Data.Assortment.IProductSize size)
        {
            // Guid.Empty is rejected because the Id is used as the identity of the new item.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order compound item cannot be Guid.Empty.");
            PreCheckArgumentsCore(course);
        }

        private void CheckArguments([Api.Extensions.AutoGenerated] Guid id, [Api.Extensions.AutoGenerated] OrderItemCourse course,
            [Api.Extensions.AutoGenerated] Brarovo.CashServer.Services.Data.IProduct product,
            [Api.Extensions.AutoGenerated] IBaseOrderBuilder order,
            [Api.Extensions.AutoGenerated] IBaseOrderGuest guest,
            [Api.Extensions.AutoGenerated] IProductSize size,
            SessionContext context)
        {
            // The Id is registered in the session context before the argument checks run.
            context.UsedPredefinedId.Add(id);
            // The API product is passed along so that the inactive-product exception can report
            // it.
            CheckArgumentsCore(product, order, size, guest, context, Product);
        }

        void IEditActionBase.WriteChanges(SessionContext context,
            IDictionary<int /* IEditAction.Number */, object> createdEntities,
            IDictionary<int /* IEditAction.Number */, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // Get reqired data.
            var id = Id;
            var course = Course;
            var product = EditSessionWriter.GetProduct(Product);
            // The order may have been created by an earlier action in this session (looked up in
            // createdEntities) or taken from the context cache.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The fallback converts the guest stub for the order resolved on the previous line, so
            // the order must be resolved first.
            var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest,
                                                            () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            // A null Size stays null, and the template and scale checks then decide whether that
            // is allowed.
            var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);
            // Check arguments.
            CheckArguments(id, course, product, order, guest, size, context);
            // Apply action.
            var result = Apply(id, course, product, order, guest, size, context);
            // Update context.
            createdEntities[i] = result.Entity;
            // Storing the result under index i lets later actions in the session refer to the item
            // created by this one.
            actionNumbersToCreatedApiEntities[i] = result;
            // Marks the order as changed in the session cache.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // An order stub for a new entity is checked against the session and action numbers.
            // Any other order stub is checked as an existing IBaseOrderEntity.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            // Only a guest stub for a new entity is checked here.
            if (Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
        }

        #endregion

        #region Object methods

        /// <summary>
        /// Each reference is shown by its entity Id when it has one, otherwise by its own ToString,
        /// and as "null" when it is missing.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: Id=\"{1}\", Course=\"{2}\", Product=\"{3}\", Order=\"{4}\", Guest=\"{5}\", Size=\"{6}\"",
                                 GetType().Name, Id, Course, Product?.Id.ToString() ?? Product?.ToString() ?? "null",
                                 (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                                 (Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null",
                                 Size?.Id.ToString() ?? Size?.ToString() ?? "null");
        }

        #endregion
    }
}
