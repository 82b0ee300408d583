/*
 * Adds a new primary component with a caller-chosen id to a compound item of an order, as one
 * action of an edit session. Stub-level input is validated first, through PreCheckArguments and
 * CheckEntityStubs. WriteChanges then resolves the stubs into the service-layer product, order and
 * compound item builders. It runs the business rules in CheckArgumentsCore and only afterwards
 * calls Apply, so no rule failure leaves a half-attached component. The created component is
 * stored under the action index, and the order is marked as changed in the session cache.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Api.Extensions;
using OrderItemStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemStatus;
using ProductType = Brarovo.Data.ProductType;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class AddPrimaryComponentWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Only forwards to ApplyCore. WriteChanges calls it after CheckArguments has passed, so
        /// the item builder is known to accept a primary component.
        /// </summary>
        private static ActionResult<ICompoundItemComponentBuilder> Apply(Guid id, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            return ApplyCore(id, predefinedPrice, product, order, compoundItem, context);
        }


        #region Checks
        /// <summary>
        /// This is internal static, so price validation can be called without an action instance.
        /// The rule itself lives in EditSessionWriter.CheckPredefinedPrice.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal? predefinedPrice)
        {
            EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
        }

        /// <summary>
        /// Each rule throws on failure, so the first violated rule decides the error and nothing
        /// has been modified yet. The apiProduct argument is used only to build the
        /// inactive-product exception, and user only for the stop-list permission check.
        /// </summary>
        internal static void CheckArgumentsCore(ICompoundOrderItemBuilder compoundItem, Brarovo.CashServer.Services.Data.IProduct product, IProduct apiProduct, Brarovo.CashServer.Services.Data.IUser user, IBaseOrderBuilder order)
        {
            if (product.Deleted) // Продукт помечен как удалённый
                throw new CannotAddInactiveProductException(apiProduct);
            if (product.CookingPlaceType == null) // Не указан цех приготовления
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.NotSet, "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
            if (!product.IsVisibleForCurrentDepartment()) // Товар недоступный в разделе который авторизован в программе
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.DepartmentRestriction, "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id);
            if (product.Type == ProductType.RATE) // Нельзя добавлять в заказ наценку
                throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name, product.Id);
            if (product.Type == ProductType.SERVICE && product.IsTimePayProduct) // Нельзя добавлять в заказ время
                throw new ConstraintViolationException("Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services", product.Name, product.Id, nameof(AddOrderServiceItem));
            // The two rounding products are rejected by id, whatever their type or visibility.
            if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
                throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
            // The status is calculated from the item rather than read from a field. Components are
            // accepted only while the item is still in Added status.
            OrderItemStatus compoundItemStatus = compoundItem.CalculateOrderItemStatus();
            if (compoundItemStatus != OrderItemStatus.Added)
                throw new ConstraintViolationException("Compound item “{0}” ({1}) is in “{2}” status. Component can be added only in “{3}” status.", compoundItem.GetName(), compoundItem.Id, compoundItemStatus, OrderItemStatus.Added);
            // This action never replaces an existing primary component; a second add on the same
            // item fails here.
            if (compoundItem.PrimaryComponent != null)
                throw new ConstraintViolationException("Compound item “{0}” ({1}) already has primary component.", compoundItem.GetName(), compoundItem.Id);

            // A product without a modifier schema cannot be a component, so the null case throws
            // inline.
            var itemSchemaModifier = product.ModifierSchema ?? throw new ConstraintViolationException("Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item component.", product.Name, product.Id);
            var currentSchemaModifier = compoundItem.ModifierSchema;
            // ReferenceEquals requires the very same schema instance that the compound item holds.
            // Two separate objects describing the same template would still be rejected.
            if (!ReferenceEquals(itemSchemaModifier, currentSchemaModifier))
                throw new ConstraintViolationException("Template “{0}” ({1}) of product “{2}” ({3}) is not equals to template “{4}” ({5}) of compound item “{6}” ({7}).",
                                        itemSchemaModifier.Name, itemSchemaModifier.Id, product.Name, product.Id, currentSchemaModifier.Name, currentSchemaModifier.Id, compoundItem.GetName(), compoundItem.Id);

            // A null size means the item has no size, and the disabled-size check is skipped.
            var productSize = compoundItem.ProductSize;
            if (productSize != null && product.DisabledSizes.Contains(productSize))
                throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).", productSize.Name, productSize.Id, product.Name, product.Id);
            // The table is read only to name it in the exclusion messages below.
            var table = order.Tables.First;
            // Only a result equal to false excludes the product. The lookup uses the order's
            // section, price category and pricing time, plus the item's size.
            if (ServiceFactory.Instance.PriceList.GetIncludedInMenu(product, productSize, order.RestaurantSection, order.GetPriceCategory(), null, order.PricingTime) == false)
            {
                if (productSize != null)
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.DepartmentRestriction, "Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).", product.Name, product.Id, productSize.Name, productSize.Id, table.Num, table.Id);
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.DepartmentRestriction, "Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).", product.Name, product.Id, table.Num, table.Id);
            }
            // The stop list is consulted only in strict mode, with a quantity of 1, which matches
            // the Amount that ApplyCore sets. Being on the stop list does not reject the product
            // by itself. It instead demands the CAN_SELL_STOP_LIST permission from the user.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(product, productSize, 1))
                EditSessionWriter.CheckPermission(user, Permission.CAN_SELL_STOP_LIST, $"Add product from stop list.{Environment.NewLine}Product “{product.Name}” ({product.Id}){(productSize != null ? $" with size “{productSize.Name}” ({productSize.Id})" : string.Empty)}");
        }
        #endregion


        /// <summary>
        /// Creates the component through the orders service using the predefined id and the
        /// product. It always sets the amount to 1 and copies the predefined price, which may be
        /// null. Assigning PrimaryComponent attaches the component to the item; CheckArgumentsCore
        /// has already ensured that slot is empty.
        /// </summary>
        internal static ActionResult<ICompoundItemComponentBuilder> ApplyCore(Guid id, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            var component = ServiceFactory.Instance.Orders.GetNewCompountItemComponent(id, product);
            component.Amount = 1;
            component.PredefinedPrice = predefinedPrice;
            compoundItem.PrimaryComponent = component;

            // The result wraps the new component together with the order and the item's size.
            return ActionResult.FromOrderElement(order,
                                                 component,
                                                 compoundItem.ProductSize,
                                                 p => p.CreateFrom,
                                                 context,
                                                 true);
        }


        #region Public properties
        /// <summary>
        /// The description is simply the class name.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Becomes the id of the new component. PreCheckArguments rejects Guid.Empty.
        /// </summary>
        public Guid Id { get; set; }

        public decimal? PredefinedPrice { get; set; }

        public IProduct Product { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderCompoundItemStub CompoundItem { get; set; }
        #endregion


        #region Public methods
        [SuppressMessage("ReSharper", "ImpureMethodCallOnReadonlyValueField")]
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub that is an IEntity yields an id to lock. A stub for an order
            // created in the same session yields nothing.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        /// <summary>
        /// No permission is demanded up front. The stop-list permission is checked conditionally
        /// during WriteChanges instead.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// The null checks run before the typed overload, so that overload can rely on non-null
        /// stubs.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Product == null)
                throw new ArgumentNullException($"{nameof(AddPrimaryComponent)}.{nameof(Product)}");
            if (Order == null)
                throw new ArgumentNullException($"{nameof(AddPrimaryComponent)}.{nameof(Order)}");
            if (CompoundItem == null)
                throw new ArgumentNullException($"{nameof(AddPrimaryComponent)}.{nameof(CompoundItem)}");
            PreCheckArguments(Id, PredefinedPrice, Product, Order, CompoundItem);
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderCompoundItemStub compoundItem)
        {
            // An empty Guid would not identify the new component, so it is refused before any
            // writing happens.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, $"Id of order compound item primary component cannot be {nameof(Guid)}.{nameof(Guid.Empty)}.");
            PreCheckArgumentsCore(predefinedPrice);
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] Brarovo.CashServer.Services.Data.IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            // The id is recorded as used before the business rules run. It stays recorded even if
            // a rule then throws.
            context.UsedPredefinedId.Add(id);
            // The API-level Product property is passed along so that the inactive-product
            // exception can report it in API terms.
            CheckArgumentsCore(compoundItem, product, Product, context.User, order);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var predefinedPrice = PredefinedPrice;
            // Stubs are resolved to service builders in this order because the compound item
            // factory needs the already resolved order.
            var product = EditSessionWriter.GetProduct(Product);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The lambda converts the compound item stub against the resolved order. It is passed
            // to GetOrderCompoundItem together with createdEntities.
            var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));
            CheckArguments(id, predefinedPrice, product, order, compoundItem, context);
            var result = Apply(id, predefinedPrice, product, order, compoundItem, context);
            // Storing the builder under index i lets later actions in the session refer to this
            // component by action number. The second dictionary keeps the full API result.
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // Registers the order as changed in the session cache after the component has been
            // attached.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New-entity stubs are checked against the session number and action index. An existing
        /// order stub must resolve to an IBaseOrderEntity, while an existing compound item stub is
        /// not checked here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
            if (CompoundItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)CompoundItem, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Entities are printed by id. A stub that is not an entity falls back to its own ToString,
        /// and a missing value prints "null".
        /// </summary>
        public override string ToString() { return $"{GetType().Name}: Id=\"{Id}\", PredefinedPrice=\"{PredefinedPrice}\", Product=\"{Product?.Id.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", CompoundItem=\"{(CompoundItem as IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null"}\""; }
        #endregion
    }
}
