/*
 * Adds a second product to a compound order item that has only its primary component, turning it
 * into two halves. The session first calls PreCheckArguments on the raw stubs, which rejects
 * missing inputs, an empty Id and an invalid predefined price. WriteChanges then turns the stubs
 * into builders, runs CheckArgumentsCore against the product, the compound item, the menu and the
 * stop list, and calls ApplyCore. ApplyCore halves the primary component and its parent-dependent
 * modifiers and attaches the new component with the same amount. The result is stored under the
 * action's index and the order is marked as changed.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.V10Preview1.Extensions;
using CannotAddInactiveProductException = IxteMexApiV10Preview1::IxteMex.Api.Exceptions.CannotAddInactiveProductException;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Добавить вторую компоненту в составное блюдо.
    /// </summary>
    [Serializable]
    internal sealed class AddSecondaryComponentWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// Identifier for the new secondary component. PreCheckArguments rejects Guid.Empty, and
        /// CheckArguments records the id in the session's used predefined ids before any other
        /// check runs.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Optional price, copied unchanged onto the new component;
        /// EditSessionWriter.CheckPredefinedPrice validates it during the pre-check.
        /// </summary>
        public decimal? PredefinedPrice { get; set; }

        /// <summary>
        /// API-level product. WriteChanges resolves it to the data-layer product, and this original
        /// is still passed to CheckArgumentsCore so that CannotAddInactiveProductException can
        /// report it.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

        /// <summary>
        /// Order and compound item may each point to an existing entity or to one created by an
        /// earlier action in the session; CheckEntityStubs validates which.
        /// </summary>
        public IOrderStub Order { get; set; }

        public IOrderCompoundItemStub CompoundItem { get; set; }

        /// <summary>
        /// Private entry point for WriteChanges; it forwards straight to the internal static
        /// ApplyCore.
        /// </summary>
        private static ActionResult<ICompoundItemComponentBuilder> Apply(Guid id, decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            return ApplyCore(id, predefinedPrice, product, order, compoundItem, context);
        }

        /// <summary>
        /// Needs only the price value and no loaded entities, so it can run before any stub is
        /// resolved.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal? predefinedPrice)
        {
            EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
        }

        /// <summary>
        /// Throws on the first rule that is broken, so the order of the checks decides which reason
        /// the caller sees. The table, price category and size are read from the order and the
        /// compound item, not from the product.
        /// </summary>
        internal static void CheckArgumentsCore(ICompoundOrderItemBuilder compoundItem, IProduct product, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct apiProduct, IUser user, IBaseOrderBuilder order)
        {
            if (product.Deleted)
                throw new CannotAddInactiveProductException(apiProduct);

            if (product.CookingPlaceType == null)
                throw new Exceptions.ConstraintViolationException(Exceptions.ConstraintViolationExceptionReason.TECHNICAL_PROBLEM,
                    "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);

            if (!product.IsVisibleForCurrentDepartment())
                throw new Exceptions.ConstraintViolationException(Exceptions.ConstraintViolationExceptionReason.WRONG_DCP,
                    "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", 
                    product.Name, product.Id);

            if (product.Type == ProductType.RATE)
                throw new Exceptions.ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.",
                    product.Name, product.Id);

            if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
                throw new Exceptions.ConstraintViolationException("Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services",
                    product.Name, product.Id, nameof(AddOrderServiceItem));

            if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
                throw new Exceptions.ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.",
                    product.Name, product.Id);

            // Only a compound item whose calculated status is Added accepts a component; any other
            // status is rejected and named in the message.
            var compoundItemStatus = compoundItem.CalculateOrderItemStatus();
            if (compoundItemStatus != IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemStatus.Added)
                throw new Exceptions.ConstraintViolationException("Compound item “{0}” ({1}) is in “{2}” status. Component can be added only in “{3}” status.",
                    compoundItem.GetName(), compoundItem.Id, compoundItemStatus, IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemStatus.Added);

            EditSessionWriter.CheckPrimaryComponent(compoundItem, false);

            // A compound item holds at most one secondary component, so a second add is rejected
            // rather than replacing the first.
            if (compoundItem.SecondaryComponent != null)
                throw new Exceptions.ConstraintViolationException("Compound item “{0}” ({1}) already has secondary component.", 
                    compoundItem.GetName(), compoundItem.Id);

            // The amount is checked here because ApplyCore will halve it; EditSessionWriter
            // decides whether it can be split.
            EditSessionWriter.CheckSplittedCompoundItemAmount(compoundItem.GetAmount());

            var modifierSchema = product.ModifierSchema;
            if (modifierSchema == null)
                throw new Exceptions.ConstraintViolationException("Product “{0}” ({1}) isn't bound to any template, so it can't be " +
                        "added to the order as compound item component.", product.Name, product.Id);

            var compoundItemModifier = compoundItem.ModifierSchema;
            if (!compoundItemModifier.IsSplittable)
                throw new Exceptions.ConstraintViolationException("Compound item's template {0} ({1}) doesn't allow products combining.", compoundItem.ModifierSchema.Name, compoundItem.ModifierSchema.Id);

            // Both halves must use the same template, so a product bound to a different template
            // is refused even when that template is also splittable.
            if (modifierSchema != compoundItemModifier)
                throw new Exceptions.ConstraintViolationException("Template “{0}” ({1}) of product “{2}” ({3}) is not equals to template “{4}” ({5}) of compound item “{6}” ({7}).",
                    modifierSchema.Name, modifierSchema.Id, product.Name, product.Id, compoundItemModifier.Name, compoundItemModifier.Id, compoundItem.GetName(), compoundItem.Id);

            // The size comes from the compound item, so the new half inherits the primary
            // component's size. A null size skips the disabled-size check and is passed as null to
            // the menu and stop-list lookups.
            var productSize = compoundItem.ProductSize;
            if (productSize != null && product.DisabledSizes.Contains(productSize))
                throw new Exceptions.ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).",
                    productSize.Name, productSize.Id, product.Name, product.Id);

            // The table is used only in the error messages below.
            var table = order.Tables.First;
            var priceCategory = order.GetPriceCategory();
            // Menu inclusion is resolved from the order's restaurant section, price category and
            // pricing time.
            var isIncludedInMenu = Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList
                .GetIncludedInMenu(product, productSize, order.RestaurantSection, priceCategory, null, order.PricingTime);
            if (!isIncludedInMenu)
            {
                // The two messages differ only in whether the size is named.
                if (productSize != null)
                    throw new Exceptions.ConstraintViolationException(Exceptions.ConstraintViolationExceptionReason.WRONG_DCP,
                        "Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).",
                        product.Name, product.Id, productSize.Name, productSize.Id, table.Num, table.Id);

                throw new Exceptions.ConstraintViolationException(Exceptions.ConstraintViolationExceptionReason.WRONG_DCP,
                    "Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).", product.Name, product.Id, table.Num,
                    table.Id);
            }

            // The stop list matters only when it is configured as strict. The amount checked is
            // half the primary component's current amount, which is what the new component will
            // receive: a primary amount of 1 is checked as 0.5. A hit requests the
            // CAN_SELL_STOP_LIST permission instead of throwing outright.
            if (Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict 
                && Brarovo.CashServer.Services.ServiceFactory.Instance.StopList.IsInStopList(product, productSize, compoundItem.PrimaryComponent.Amount / 2))
            {
                // The message joins a header, a newline, the product and an optional size part.
                EditSessionWriter.CheckPermission(user, Permission.CAN_SELL_STOP_LIST, string.Format("{0}{1}{2}{3}",
                    "Add product from stop list.", Environment.NewLine, string.Format("Product “{0}” ({1})", product.Name, product.Id),
                    productSize != null ? string.Format(" with size “{0}” ({1})", productSize.Name, productSize.Id) : string.Empty));    
            }
        }

        /// <summary>
        /// Changes the compound item in place and assumes CheckArgumentsCore has passed; a second
        /// call would halve again. Example: a primary amount of 1 with a parent-dependent modifier
        /// amount of 2 becomes 0.5 and 1, and the secondary gets 0.5. A modifier whose amount is
        /// independent of its parent keeps its amount.
        /// </summary>
        internal static ActionResult<ICompoundItemComponentBuilder> ApplyCore(Guid id, decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            var primaryComponent = compoundItem.PrimaryComponent;
            var secondaryComponent = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetNewCompountItemComponent(id, product);
         
            // Halving must happen before the assignment to secondaryComponent.Amount, so that both
            // halves end up equal.
            primaryComponent.Amount /= 2;

            primaryComponent.Modifiers.ForEach((m) =>
            {
                if (!m.IsAmountIndependentOfParentAmount())
                    m.Amount /= 2;
            });

            secondaryComponent.Amount = primaryComponent.Amount;
            secondaryComponent.PredefinedPrice = predefinedPrice;

            compoundItem.SecondaryComponent = secondaryComponent;

            // Wraps the new component, with the compound item's size, into the result that
            // WriteChanges stores under the action index.
            return ActionResult.FromOrderElement(order, secondaryComponent, compoundItem.ProductSize, p => p.CreateFrom, context, true);
        }

        #region Implementation of IEditActionBase

        /// <summary>
        /// The description is the runtime type name, which is also the prefix of ToString.
        /// </summary>
        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Only the order is offered for locking, and only when the stub is an API entity with an
        /// Id; otherwise nothing is yielded.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var orderEntity = Order as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        /// <summary>
        /// No permission is required up front; the stop-list permission is checked only when
        /// CheckArgumentsCore finds the product on a strict stop list.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// The null checks run here so that the private pre-check and later WriteChanges can use
        /// the stubs without guarding.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Product == null)
                throw new ArgumentNullException("AddSecondaryComponent.Product");
            if (Order == null)
                throw new ArgumentNullException("AddSecondaryComponent.Order");
            if (CompoundItem == null)
                throw new ArgumentNullException("AddSecondaryComponent.CompoundItem");

            PreCheckArguments(Id, PredefinedPrice, Product, Order, CompoundItem);
        }

        private void PreCheckArguments(Guid id, decimal? predefinedPrice, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct product, IOrderStub order, IOrderCompoundItemStub compoundItem)
        {
            // The id becomes the new component's identifier, so an empty Guid cannot be accepted.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order compound item secondary component cannot be Guid.Empty.");

            PreCheckArgumentsCore(predefinedPrice);
        }

        private void CheckArguments(Guid id, decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            // The id is recorded before validation, so it stays recorded even if a later check
            // throws.
            context.UsedPredefinedId.Add(id);
            CheckArgumentsCore(compoundItem, product, Product, context.User, order);
        }

        /// <summary>
        /// Steps run in a fixed order: resolve the stubs, check, apply, store the result under
        /// index i in both dictionaries, then mark the order as changed.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var predefinedPrice = PredefinedPrice;
            var product = EditSessionWriter.GetProduct(Product);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The fallback converts the stub using the already resolved order when the compound
            // item is not among the entities created in this session, which is why the order is
            // resolved first.
            var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem,
                () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));
            CheckArguments(id, predefinedPrice, product, order, compoundItem, context);
            var result = Apply(id, predefinedPrice, product, order, compoundItem, context);
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new order stub is checked against the session and action position, and an existing one
        /// against stored orders. The compound item is checked only when it is new.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

            if (CompoundItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)CompoundItem, sessionNumber, actionIndex);
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0}: Id=\"{1}\", PredefinedPrice=\"{2}\", Product=\"{3}\", Order=\"{4}\", CompoundItem=\"{5}\"",
                GetType().Name, Id, PredefinedPrice, FormatEntity(Product), FormatEntity(Order), FormatEntity(CompoundItem));
        }

        /// <summary>
        /// Entities are shown by Id; any other value uses its own ToString, and null prints as
        /// "null".
        /// </summary>
        private static string FormatEntity(object value)
        {
            var entity = value as IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;
            if (entity != null)
                return entity.Id.ToString();
            return value?.ToString() ?? "null";
        }
    }
}
