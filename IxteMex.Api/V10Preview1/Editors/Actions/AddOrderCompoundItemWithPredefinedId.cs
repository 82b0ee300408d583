/*
 * Adds a new compound order item, with an id the caller supplies, to an order as one step of an
 * edit session. PreCheckArguments validates the raw stub values (non-null references, non-empty
 * id, course) and CheckEntityStubs validates the order and guest stubs. WriteChanges then resolves
 * the stubs into server-side product, order builder, guest and size. It runs CheckArguments, which
 * records the id and enforces the business constraints, and only then calls Apply, which builds
 * and adds the item. The result is stored under the action index so later actions can refer to the
 * created item, and the order is marked as changed.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using CashServerOrders = Brarovo.CashServer.Services.EntityBuilders.Orders;
using ProductType = Brarovo.Data.ProductType;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class AddOrderCompoundItemWithPredefinedId: IEditActionBase
    {
        /// <summary>
        /// Forwards unchanged to ApplyCore; WriteChanges reaches it only after CheckArguments has
        /// returned without throwing.
        /// </summary>
        private ActionResult<Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundOrderItemBuilder> Apply(
            Guid id,
            OrderItemCourse course,
            Brarovo.CashServer.Services.Data.IProduct product,
            Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order,
            Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, Brarovo.CashServer.Services.Data.IProductSize size,
            SessionContext context)
            => ApplyCore(id, course, product, order, guest, size, context);

        /// <summary>
        /// Course validation needs no resolved entities, so it can run in the pre-check phase
        /// before any stubs are looked up.
        /// </summary>
        internal static void PreCheckArgumentsCore(OrderItemCourse course)
        {
            EditSessionWriter.CheckProductCourse(course);
        }

        /// <summary>
        /// Checks run in sequence and the first failing one throws, so the exception reflects the
        /// earliest broken rule; apiProduct is used only to build the inactive-product exception.
        /// </summary>
        internal static void CheckArgumentsCore(Brarovo.CashServer.Services.Data.IProduct product, CashServerOrders.IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IProductSize size, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, SessionContext context, IProduct apiProduct)
        {
            if (product.Deleted)
                throw new CannotAddInactiveProductException(apiProduct);
            if (product.CookingPlaceType == null)
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductWithoutCookingPlaceType, "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
            if (!product.IsVisibleForCurrentDepartment())
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.AccessDenied, "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id);
            if (product.Type == ProductType.RATE)
                throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name, product.Id);
            if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
                throw new ConstraintViolationException("Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services", product.Name, product.Id, nameof(AddOrderServiceItem));
            // The two rounding products are rejected by id even when every other check passes.
            if(product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
                throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
            // A guest missing from the order throws ArgumentException naming the guest parameter,
            // not a constraint violation.
            if (!order.Guests.Contains(guest))
                throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", nameof(guest));
            // A template is mandatory because ApplyCore hands product.ModifierSchema to the item
            // builder.
            var schema = product.ModifierSchema ?? throw new ConstraintViolationException("Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item.", product.Name, product.Id);
            var scale = schema.Scale;
            // Size and template scale must agree: template without scale plus a size is rejected,
            // template with scale but no size is rejected, and when both exist the size's scale
            // must be the same scale object as the template's.
            if(scale == null && size != null)
                throw new ConstraintViolationException("Size “{0}” ({1}) is specified, but template “{2}” ({3}) hasn't scale.", size.Name, size.Id, schema.Name, schema.Id);
            if(scale != null && size == null)
                throw new ConstraintViolationException("Template “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.", schema.Name, schema.Id, scale.Name, scale.Id);
            if(scale != null && size != null && size.Scale != scale)
                throw new ConstraintViolationException("Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but template “{4}” ({5}) has scale “{6}” ({7}).", size.Name, size.Id, size.Scale.Name, size.Scale.Id, schema.Name, schema.Id, scale.Name, scale.Id);
            
            // Order status and user access are checked last, after all product-level rules.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        internal static ActionResult<Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundOrderItemBuilder> ApplyCore(Guid id, OrderItemCourse course, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
        {
            // The item builder is created with the predefined id, the order's restaurant section
            // and the product's template.
            var builder = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetNewCompoundOrderItem(id, product,
                order.RestaurantSection, product.ModifierSchema, null, null, false);
            builder.Waiter = context.User;
            builder.GuestId = guest.Id;
            // OrderItemCourse.DEFAULT is resolved from the product and order; any other value is
            // stored as its integer value.
            builder.Course = course == OrderItemCourse.DEFAULT
                ? Brarovo.CashServer.Services.ServiceFactory.Instance.Products.GetDefaultCourseFor(product, order)
                : (int)course;
            builder.ProductSize = size;

            // The item is attached to the order before the result is built, so the result refers
            // to an item already in the order.
            Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.AddItem(order, builder);

            return ActionResult.FromOrderElement(
                order,
                builder,
                p => p.CreateFrom,
                context,
                true);
        }

        public Guid Id { get; set; }

        public OrderItemCourse Course { get; set; }

        public IProduct Product { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderGuestItemStub Guest { get; set; }
        
        public IProductSize Size { get; set; }

        /// <summary>
        /// Uses the runtime class name.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order id only when the Order stub implements IEntity; otherwise the sequence
        /// is empty and nothing is locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() 
        {
            if(Order is IEntity entity)
                yield return entity.Id;
        }

        /// <summary>
        /// No permissions are declared here; order access is instead checked in CheckArgumentsCore
        /// through CheckOrderAccessPermissions.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // ReSharper disable once UnusedVariable
            var _ = Course;
            
            // Size is deliberately not null-checked: it is optional and only required when the
            // template has a scale.
            if(Product == null)
                throw new ArgumentNullException("AddOrderCompoundItem.Product");
            if(Order == null)
                throw new ArgumentNullException("AddOrderCompoundItem.Order");
            if(Guest == null)
                throw new ArgumentNullException("AddOrderCompoundItem.Guest");
            
            PreCheckArguments(Id, Course, Product, Order, Guest, Size);
        }

        void PreCheckArguments([AutoGenerated]Guid id, [AutoGenerated]OrderItemCourse course, [AutoGenerated]IProduct product, [AutoGenerated]IOrderStub order, [AutoGenerated]IOrderGuestItemStub guest, [AutoGenerated]IProductSize size)
        {
            // The id becomes the new item's id, so an empty Guid is refused up front.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order compound item cannot be Guid.Empty.");
            PreCheckArgumentsCore(course);
        }
        
        void CheckArguments([AutoGenerated]Guid id, [AutoGenerated]OrderItemCourse course, [AutoGenerated]Brarovo.CashServer.Services.Data.IProduct product, [AutoGenerated]Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, [AutoGenerated]Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, [AutoGenerated]Brarovo.CashServer.Services.Data.IProductSize size, SessionContext context)
        {
            // The id is recorded before the constraint checks, so it is already in
            // UsedPredefinedId if one of them throws.
            context.UsedPredefinedId.Add(id);
            CheckArgumentsCore(product, order, size, guest, context, Product);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The order is resolved first because the guest conversion fallback needs it; the
            // order comes from entities created earlier in the session or from the cached
            // entities.
            var id = Id;
            var course = Course;
            var product = EditSessionWriter.GetProduct(Product);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The guest is taken from entities created in this session, or else converted from the
            // stub against the resolved order.
            var guest = EditSessionWriter.GetOrderGuestItem(
                createdEntities,
                Guest,
                () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            // A missing Size stays null and is passed through, letting CheckArgumentsCore decide
            // whether a size was required.
            var productSize = Size == null ? null : EditSessionWriter.GetProductSize(Size);

            CheckArguments(id, course, product, order, guest, productSize, context);

            var result = Apply(id, course, product, order, guest, productSize, context);

            // Both maps are keyed by this action's index i, so later actions can resolve stubs
            // that point at the new item.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            
            // The order is registered as changed only after the item has been added successfully.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new order stub is validated against the session number and action index; any other
            // stub must refer to an existing order entity.
            if(Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
            
            // Only a new guest stub is validated; an existing guest is checked later against the
            // order in CheckArgumentsCore.
            if(Guest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
        }

        /// <summary>
        /// For each reference, the entity Id is shown when available, then the object's own
        /// ToString, and "null" when it is missing.
        /// </summary>
        public override string ToString()
            => $"{GetType().Name}: Id=\"{Id}\", Course=\"{Course}\", Product=\"{(Product as IEntity)?.Id.ToString() ?? Product?.ToString() ?? "null"}\", Order=\"{((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")}\", Guest=\"{((Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null")}\", Size=\"{((Size as IEntity)?.Id.ToString() ?? Size?.ToString() ?? "null")}\"";
    }
}
