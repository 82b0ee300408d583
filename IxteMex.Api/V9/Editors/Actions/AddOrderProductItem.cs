/*
 * Validates and records one edit-session action that adds a product line for a given guest to an
 * order. The interface PreCheckArguments rejects missing product, order or guest and checks
 * amount, course and predefined price before any server entities are involved. CheckEntityStubs
 * validates the order and guest stubs against the session number and action index. WriteChanges
 * resolves the API stubs into server builders through EditSessionWriter, runs the full product,
 * size, order and stop-list checks, then delegates creation to AddOrderProductItemWithPredefinedId
 * with a fresh Guid. The result is stored under the action index in both shared dictionaries, and
 * the order is marked as changed in the session cache.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V9.Editors.Actions {

    /// <summary>
    /// The action's state is held entirely in public settable properties, which the interface
    /// methods read when the action is checked and written.
    /// </summary>
    [Serializable]
    internal sealed class AddOrderProductItem : IEditActionBase {

        /// <summary>
        /// Stateless first-stage checks that run on API values alone, before any order or guest is
        /// resolved: amount, then course, then predefined price, each delegated to
        /// EditSessionWriter.
        /// </summary>
        internal static void PreCheckArguments(decimal amount, OrderItemCourse course, decimal? predefinedPrice, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product)
        {
            EditSessionWriter.CheckProductAmount(amount);
            EditSessionWriter.CheckProductCourse(course);
            EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
        }

        /// <summary>
        /// Second-stage checks on resolved server entities, throwing on the first failed rule:
        /// product state and type, then guest membership, delivery and template limits, size
        /// against scale, then order status, permissions and amount rules. apiProduct serves only
        /// to build the inactive-product exception.
        /// </summary>
        internal static void CheckArgumentsCore(OrderItemCourse course, IProduct product, decimal amount, IBaseOrderBuilder order, IProductSize size, IBaseOrderGuest guest, SessionContext context, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct apiProduct)
        {
            if (product.Deleted) {
                throw new CannotAddInactiveProductException(apiProduct);
            }
            if (product.CookingPlaceType == null) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.COOKING_PLACE_TYPE_REQUIRED,
                    "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
            }
            if (!product.IsVisibleForCurrentDepartment()) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.DISABLED_ACCESS,
                    "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id);
            }
            if (product.Type == ProductType.RATE) {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.",
                    product.Name, product.Id);
            }
            // Time-pay services are redirected to AddOrderServiceItem instead of being added here.
            if (product.Type == ProductType.SERVICE && product.IsTimePayProduct) {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services",
                    product.Name, product.Id, nameof(AddOrderServiceItem));
            }
            // The two rounding products are matched by predefined id and cannot be added through
            // this action.
            if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id) {
                throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
            }
            // A guest outside the order is reported as a bad argument rather than as a constraint
            // violation.
            if (!order.Guests.Contains(guest)) {
                throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain guest “{guest.Name}” ({guest.Id}).", nameof(guest));
            }
            if (product.IsForPurchase && order is IDeliveryOrderBuilder) {
                throw new ConstraintViolationException(
                    $"Delivery order №{order.Number} ({order.Id}) cannot contain product for purchase “{product.Name}” ({product.Id}).");
            }
            // Any product bound to a modifier template must go through AddOrderCompoundItem.
            if (product.ModifierSchema is IModifierSchema modifierSchema) {
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) is bound to the template “{2}” ({3}), so it should be added using {4} method.", product.Name, product.Id,
                    modifierSchema.Name, modifierSchema.Id, nameof(AddOrderCompoundItem));
            }
            // Size and scale must agree: product without scale plus a size fails; scale without a
            // size fails; a size from another scale fails; no scale and no size passes.
            var productScale = product.Scale;
            if (productScale == null && size != null) {
                throw new ConstraintViolationException("Size “{0}” ({1}) is specified, but product “{2}” ({3}) hasn't scale.", size.Name, size.Id, product.Name, product.Id);
            }
            if (productScale != null && size == null) {
                throw new ConstraintViolationException("Product “{0}” ({1}) has scale “{2}” ({3}), therefore product size must be specified.", product.Name, product.Id,
                    productScale.Name, productScale.Id);
            }
            if (productScale != null && size != null && size.Scale != productScale) {
                throw new ConstraintViolationException("Size “{0}” ({1}) of scale “{2}” ({3}) is specified, but product “{4}” ({5}) has scale “{6}” ({7}).",
                    size.Name, size.Id, size.Scale.Name, size.Scale.Id, product.Name, product.Id, productScale.Name, productScale.Id);
            }
            // Even a size from the right scale is rejected when the product lists it as disabled.
            if (size != null && product.DisabledSizes.Contains(size)) {
                throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).", size.Name, size.Id, product.Name, product.Id);
            }
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility(course, product.Name, order);
            EditSessionWriter.CheckProductWithCommodityMarkAmount(product, amount);
            EditSessionWriter.CheckProductFractionalAmount(product, amount);
            // The stop list is only enforced when strict mode is configured; then a listed product
            // is allowed only if the user holds CAN_SELL_STOP_LIST, and the message names the size
            // only when one was given.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(product, size, amount)) {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
                    string.Format("Add product from stop list.{0}Product “{1}” ({2}){3}", Environment.NewLine, product.Name, product.Id,
                        size != null ? string.Format(" with size “{0}” ({1})", size.Name, size.Id) : string.Empty));
            }
        }

        /// <summary>
        /// Generates a new Guid on each call, so each added line gets its own id, then reuses the
        /// predefined-id action's creation logic.
        /// </summary>
        private static ActionResult<IProductOrderItemBuilder> Apply(decimal amount, OrderItemCourse course, decimal? predefinedPrice, IProduct product,
            IBaseOrderBuilder order, IBaseOrderGuest guest, IProductSize size, SessionContext context)
        {
            return AddOrderProductItemWithPredefinedId.Apply(Guid.NewGuid(), amount, course, predefinedPrice, product, order, guest, size, context);
        }

        #region Public properties

        public decimal Amount { get; set; }
        public OrderItemCourse Course { get; set; }
        public decimal? PredefinedPrice { get; set; }
        public IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
        public IOrderStub Order { get; set; }
        public IOrderGuestItemStub Guest { get; set; }
        public IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize Size { get; set; }

        #endregion

        #region IEditActionBase Members

        /// <summary>
        /// Reports the runtime type name, so the description is "AddOrderProductItem".
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Yields the order id only when the stub is an IEntity; for a stub that is not, nothing is
        /// locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity order) {
                yield return order.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No fixed permissions are declared; the stop-list permission is checked later, only
            // when the product is actually stopped.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // ReSharper disable once UnusedVariable
            var nullCheck = Course;

            // Size and PredefinedPrice may stay null; Product, Order and Guest are required.
            if (Product == null) {
                throw new ArgumentNullException("AddOrderProductItem.Product");
            }
            if (Order == null) {
                throw new ArgumentNullException("AddOrderProductItem.Order");
            }
            if (Guest == null) {
                throw new ArgumentNullException("AddOrderProductItem.Guest");
            }
            PreCheckArguments(Amount, Course, PredefinedPrice, Product, Order, Guest, Size);
        }

        /// <summary>
        /// Receives every property but forwards only amount, course, price and product to the
        /// static check.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderGuestItemStub guest, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize size)
        {
            PreCheckArguments(amount, course, predefinedPrice, product);
        }

        /// <summary>
        /// Passes the API Product property so the inactive-product exception can refer to the
        /// caller's product.
        /// </summary>
        private void CheckArguments([AutoGenerated] decimal amount, [AutoGenerated] OrderItemCourse course, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IBaseOrderGuest guest, [AutoGenerated] IProductSize size, SessionContext context)
        {
            CheckArgumentsCore(course, product, amount, order, size, guest, context, Product);
        }

        /// <summary>
        /// i is this action's index in the session. The order must be resolved before the guest,
        /// because the guest conversion uses it. All checks run before Apply, so a failed check
        /// throws before either dictionary or the cache is updated.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var amount = Amount;
            var course = Course;
            var predefinedPrice = PredefinedPrice;
            var product = EditSessionWriter.GetProduct(Product);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The fallback converts the guest stub against the already resolved order.
            var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            var size = Size == null ? null : EditSessionWriter.GetProductSize(Size);
            CheckArguments(amount, course, predefinedPrice, product, order, guest, size, context);
            var result = Apply(amount, course, predefinedPrice, product, order, guest, size, context);
            // Storing under index i lets later actions in the same session resolve what this
            // action created.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // Records the order as changed in the session cache.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new order stub is checked against the session number and action index; any other
            // order must be an existing IBaseOrderEntity.
            if (Order is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            } else {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            // Existing guest stubs are not checked here; only new ones are.
            if (Guest is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Guest, sessionNumber, actionIndex);
            }
        }

        #endregion

        /// <summary>
        /// Prints entity ids where available, falling back to the object's own ToString and then
        /// "null"; for example Amount=2 and no Size gives Amount="2" and Size="null".
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}: Amount=\"{Amount}\", Course=\"{Course}\", PredefinedPrice=\"{PredefinedPrice}\", Product=\"{Product?.Id.ToString() ?? Product?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Guest=\"{(Guest as IEntity)?.Id.ToString() ?? Guest?.ToString() ?? "null"}\", Size=\"{Size?.Id.ToString() ?? Size?.ToString() ?? "null"}\"";
        }
    }
}
