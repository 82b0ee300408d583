/*
 * Adds a product as an order item for one guest. The course is always First, because the work is
 * delegated to AddOrderItemProductWithSpecificCourse.Apply. PreCheckArguments validates the
 * API-side amount and product before anything is resolved. CheckArgumentsCore then validates the
 * resolved product against the order: menu inclusion, department visibility, product type and
 * routine, delivery orders, guest membership, size resolution, order status and permissions, and
 * the stop list. WriteChanges resolves the stubs, runs those checks, and applies the change. It
 * records the result under action index i, caches it among the order item products, and marks the
 * order as changed.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;

namespace IxteMex.Api.V4.Editors.Actions
{
    /// <summary>
    /// Properties carry the request. The static checks and GetDefaultProductSize are internal, so
    /// other actions in the assembly can reuse them.
    /// </summary>
    [Serializable]
    sealed class AddOrderItemProduct: IEditActionBase
    {
        /// <summary>
        /// Empty constructor; input is set through the properties.
        /// </summary>
        public AddOrderItemProduct()
        {
        }

        /// <summary>
        /// Needs only API data, so it can run before any stub is resolved. The amount rule lives in
        /// EditSessionWriter.CheckProductAmount, and an inactive product throws
        /// CannotAddInactiveProductException.
        /// </summary>
        internal static void PreCheckArguments(decimal amount, IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct product)
        {
            EditSessionWriter.CheckProductAmount(amount);
            if (!product.IsActive) {
                throw new CannotAddInactiveProductException(product);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws. Product and menu rules come
        /// before order status and permission, so an unknown product is reported even on a closed
        /// order.
        /// </summary>
        internal static void CheckArgumentsCore(Brarovo.CashServer.Services.Data.IProduct product, IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            // The first table is read only to name it in the menu error message.
            ITable firstTable = order.Tables.First;

            // Check that product is included in order section menu.
            if (!ServiceFactory.Instance.Products.IsIncludedInSectionMenu(product, order.RestaurantSection, order.GetPriceCategory(), null, order.PricingTime) || product.CookingPlaceType == null) {
                // A product with no CookingPlaceType is refused with the same not-in-menu message,
                // even when the section menu includes it.
                throw new ConstraintViolationException("Product “{0}” ({1}) isn't included in menu for order's table {2} ({3})",
                                                       product.Name, product.Id, firstTable.Num, firstTable.Id);
            }

            if (!product.IsVisibleForCurrentDepartment()) {
                throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.",
                                                       product.Name, product.Id);
            }

            // Service rates are never added directly as order items.
            if (product.Type == ProductType.RATE) {
                throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.",
                                                       product.Name, product.Id);
            }

            // A time-pay service is allowed only when the cash server routine is PrestoCombine.
            if (product.Type == ProductType.SERVICE && product.IsTimePayProduct && ServiceFactory.Instance.Config.Routine != CashServerRoutine.PrestoCombine) {
                throw new ConstraintViolationException("Product “{0}” ({1}) is time pay service, which can be used only in “{2}” configuration.",
                                                       product.Name, product.Id, CashServerRoutine.PrestoCombine);
            }

		    // Delivery orders refuse any time-pay product whatever its type or the routine, which
		    // is stricter than the rule above.
		    if (order is IDeliveryOrderBuilder && product.IsTimePayProduct) {
			    throw new ConstraintViolationException("Product {0} ({1}) is service. Cannot add service to delivery order.", product.Name, product.Id);
		    }

            // A guest from another order is reported as ArgumentException rather than
            // ConstraintViolationException.
            if (!order.Guests.Contains(guest)) {
                throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain guest “{2}” ({3}).", order.Number, order.Id, guest.Name, guest.Id));
            }

            // Check product size
            Brarovo.CashServer.Services.Data.IProductScale productScale = product.Scale;
            // Products without a scale skip this step. Since no size can be passed in, a scaled
            // product is accepted only when GetDefaultProductSize can choose one.
            if (productScale != null) {
                IProductSize productSize = GetDefaultProductSize(product, order.RestaurantSection, order.GetPriceCategory(), order.PricingTime);
                if (productSize == null) {
                    throw new ConstraintViolationException("Product {0} ({1}) has scale {2} ({3}), therefore product size must be specified. This version of api doesn't support product sizes.",
                                                           product.Name, product.Id, productScale.Name, productScale.Id);
                }
            }

            // Order status and access are checked only after all product rules pass.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            // Check that this product exists in stop list. If so check permissions
            if (ServiceFactory.Instance.Config.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(product)) {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_EDIT_MENU, "Add order item from stop list");
            }
        }

        /// <summary>
        /// Fixes the course to OrderItemCourse.First.
        /// </summary>
        private static IRootOrderItemBuilder Apply(decimal amount, Brarovo.CashServer.Services.Data.IProduct product, IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, SessionContext context)
        {
            return AddOrderItemProductWithSpecificCourse.Apply(amount, OrderItemCourse.First, product, order, guest, context);
        }

        /// <summary>
        /// Prefers the scale's available default size for this section, price category and pricing
        /// time. Otherwise it falls back to the only available size, and returns null when nothing
        /// fits or the choice is ambiguous. Example: no default and two available sizes gives null,
        /// while no default and one size gives that size.
        /// </summary>
        internal static IProductSize GetDefaultProductSize(Brarovo.CashServer.Services.Data.IProduct product, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, DateTime? pricingTime)
        {
            // The caller must pass a product that has a scale.
            if (product.Scale == null) {
                throw new ArgumentException("product.Scale must be not null.");
            }
            var size = product.Scale.GetAvailableDefaultSize(product, restaurantSection, priceCategory, null, pricingTime);
            if (size != null) {
                return size;
            }
            
            var availableSizes = product.Scale.GetAvailableSizes(product, restaurantSection, priceCategory, null, pricingTime);
            // Single is safe here because Count was checked to be 1 just before.
            return availableSizes.Count == 1 ? availableSizes.Single() : null;
        }

        /// <summary>Gets amount of ordered product.</summary>
        public decimal Amount { get; set; }

        /// <summary>Gets ordered product.</summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct Product { get; set; }

        /// <summary>Gets order, in which to add order item.</summary>
        public IOrderStub Order { get; set; }

        /// <summary>Gets guest which the order item belongs to.</summary>
        public IOrderItemGuestStub Guest { get; set; }

        /// <summary>
        /// Locks only an order that already exists; a new-order stub has no stored id yet.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var existingOrderStub = Order as ExistingEntityStub;
            if (existingOrderStub != null) {
                yield return existingOrderStub.Id;
            }
        }

        /// <summary>
        /// Amount is a value type and is left to the range check in the static PreCheckArguments.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Product == null) {
                throw new ArgumentNullException("AddOrderItemProduct.Product");
            }
            if (Order == null) {
                throw new ArgumentNullException("AddOrderItemProduct.Order");
            }
            if (Guest == null) {
                throw new ArgumentNullException("AddOrderItemProduct.Guest");
            }
            PreCheckArguments(Amount, Product, Order, Guest);
        }

        /// <summary>
        /// Only amount and product are passed on; order and guest have no API-level rules here.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] decimal amount, [AutoGenerated] IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderItemGuestStub guest)
        {
            PreCheckArguments(amount, product);
        }

        /// <summary>
        /// The decimal amount takes no part in these checks.
        /// </summary>
        private void CheckArguments([AutoGenerated] decimal amount, [AutoGenerated] Brarovo.CashServer.Services.Data.IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] Brarovo.CashServer.Services.Data.IBaseOrderGuest guest, SessionContext context)
        {
            CheckArgumentsCore(product, order, guest, context);
        }

        /// <summary>
        /// The order and guest may come from earlier actions in this session through
        /// createdEntities, so they are resolved before checking. Checks must precede Apply so that
        /// an invalid request adds nothing.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities, int i)
        {
            // Convert parameters
            decimal arg_Amount = Amount;
            Brarovo.CashServer.Services.Data.IProduct arg_Product = EditSessionWriter.GetProduct(Product);
            IBaseOrderBuilder arg_Order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            Brarovo.CashServer.Services.Data.IBaseOrderGuest arg_Guest = EditSessionWriter.GetOrderItemGuest(createdEntities, context.CachedEntities, Guest);
            // Check aguments for errors
            CheckArguments(arg_Amount, arg_Product, arg_Order, arg_Guest, context);
            // Perform 'Add'
            IRootOrderItemBuilder addResult = Apply(arg_Amount, arg_Product, arg_Order, arg_Guest, context);
            // Store result somehow
            createdEntities[i] = addResult;
            // Caching by Id lets later actions in the session, such as adding modifiers, find this
            // new item.
            context.CachedEntities.OrderItemProducts[addResult.Id] = addResult;
            // Stored under the same action index i as the created entity.
            actionNumbersToCreatedApiEntities[i] = EditSessionWriter.ConvertCreatedEntityToApiEntity(addResult);
            // Update changes-related stuff
            context.CachedEntities.AddChangedOrder(arg_Order);
        }

        /// <summary>
        /// Order must be an existing or new stub or the cast fails. Guest is only validated when it
        /// is a new stub created in this session.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is ExistingEntityStub) {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>((ExistingEntityStub)Order);
            } else {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            if (Guest is NewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Guest, sessionNumber, actionIndex);
            }
        }
    }
}
