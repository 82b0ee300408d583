/*
 * Adds the primary component to a compound order item as a session edit action, using an id the
 * caller supplies. PreCheckArguments validates the raw stub values, and CheckEntityStubs validates
 * the order and compound item stubs against the session. WriteChanges then resolves the stubs into
 * builders and runs the business rules in CheckArgumentsCore. Only after those rules pass does
 * ApplyCore create the component and attach it. The static Core helpers hold the rules and the
 * mutation, so they can run apart from the stub-handling instance members.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Common;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Serialization covers the backing fields of every auto-property, so the stub objects assigned
    /// to Product, Order and CompoundItem must themselves be serializable.
    /// </summary>
    [Serializable]
    internal sealed class AddPrimaryComponentWithPredefinedId : IEditActionBase
    {
        #region Actions processor helpers

        /// <summary>
        /// Thin forwarder to ApplyCore; WriteChanges calls it only after CheckArguments has passed.
        /// </summary>
        private static ActionResult<ICompoundItemComponentBuilder> Apply(Guid id, decimal? predefinedPrice, IProduct product,
                                                                         IBaseOrderBuilder order,
                                                                         ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            return ApplyCore(id, predefinedPrice, product, order, compoundItem, context);
        }

        /// <summary>
        /// Works on the raw price alone, before any stub is resolved into an entity, so it can
        /// reject bad input early.
        /// </summary>
        internal static void PreCheckArgumentsCore(decimal? predefinedPrice)
        {
            EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
        }

        /// <summary>
        /// Runs the checks in a fixed order and throws at the first failure, so a product problem
        /// is reported before any compound item problem. apiProduct is used only to build the
        /// inactive-product exception.
        /// </summary>
        internal static void CheckArgumentsCore(ICompoundOrderItemBuilder compoundItem,
                                       IProduct product,
                                       IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct apiProduct,
                                       IUser user, IBaseOrderBuilder order)
        {
            if (product.Deleted)
                throw new CannotAddInactiveProductException(apiProduct);
            if (product.CookingPlaceType == null)
                throw new ConstraintViolationException("Product “{0}” ({1}) " +
                                                       "doesn't have cooking place type.",
                                                       product.Name, product.Id);
            if (!product.IsVisibleForCurrentDepartment())
                throw new ConstraintViolationException("Cannot add product “{0}” ({1}): " +
                                                       "it's top parent group isn't allowed for current department.",
                                                       product.Name, product.Id);
            if (product.Type == ProductType.RATE)
                throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.",
                                                       product.Name, product.Id);
            if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) is time pay service and cannot be cooked and served. " +
                    "Use {2} method to add time pay services",
                    product.Name, product.Id, nameof(AddOrderServiceItem));
            // The two rounding products are rejected by id, whatever else they allow.
            if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id ||
                product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
                throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.",
                                                       product.Name, product.Id);

            // The status is derived from the compound item, and only Added lets a component be
            // attached.
            var status = compoundItem.CalculateOrderItemStatus();
            if (status != IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemStatus.Added)
                throw new ConstraintViolationException(
                    "Compound item “{0}” ({1}) is in “{2}” status. Component can be added only in “{3}” status.",
                    compoundItem.GetName(), compoundItem.Id, status, IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemStatus.Added);
            // ApplyCore overwrites PrimaryComponent without looking, so this check alone stops an
            // existing primary component from being replaced.
            if (compoundItem.PrimaryComponent != null)
                throw new ConstraintViolationException("Compound item “{0}” ({1}) already has primary component.",
                                                       compoundItem.GetName(), compoundItem.Id);
            // The throw expression guarantees that itemSchema is non-null below, so the later Name
            // and Id accesses are safe.
            var itemSchema = product.ModifierSchema ??
                             throw new ConstraintViolationException(
                                 "Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item component.",
                                 product.Name, product.Id);
            var compoundItemSchema = compoundItem.ModifierSchema;
            // This compares object identity, not Id. Two distinct schema objects with equal ids
            // still fail the check.
            if (!ReferenceEquals(itemSchema, compoundItemSchema))
                throw new ConstraintViolationException(
                    "Template “{0}” ({1}) of product “{2}” ({3}) is not equals to template “{4}” ({5}) of compound item “{6}” ({7}).",
                    itemSchema.Name, itemSchema.Id, product.Name, product.Id,
                    compoundItemSchema.Name, compoundItemSchema.Id, compoundItem.GetName(), compoundItem.Id);

            // The size comes from the compound item, not the product. When it is null, the
            // disabled-size check is skipped and null is passed on to the menu and stop-list
            // queries.
            var size = compoundItem.ProductSize;
            if (size != null)
            {
                if (product.DisabledSizes.Contains(size))
                    throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).",
                                                           size.Name, size.Id, product.Name, product.Id);
            }

            // The table is only used to fill the error messages below.
            var table = order.Tables.First; // yep, first.

            var priceList = ServiceFactory.Instance.PriceList;
            // Menu inclusion is judged by the order's section, price category and pricing time.
            // The message includes the size only when there is one.
            if (!priceList.GetIncludedInMenu(product, size, order.RestaurantSection, order.GetPriceCategory(), null, order.PricingTime))
            {
                if (size != null)
                {
                    throw new ConstraintViolationException(
                        "Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).",
                        product.Name, product.Id, size.Name, size.Id, table.Num, table.Id);
                }
                throw new ConstraintViolationException(
                    "Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).",
                    product.Name, product.Id, table.Num, table.Id);
            }

            var serviceFactory = ServiceFactory.Instance;
            // The stop list is consulted only in strict mode, with quantity 1, which matches the
            // Amount that ApplyCore sets. A stopped product does not fail outright; the user needs
            // CAN_SELL_STOP_LIST instead. With a null size, the message ends right after the
            // product id.
            if (serviceFactory.Config.CafeSetup.Instance.StopListIsStrict
                && serviceFactory.StopList.IsInStopList(product, size, 1m))
            {
                EditSessionWriter.CheckPermission(user, Permission.CAN_SELL_STOP_LIST,
                                                  string.Format("Add product from stop list." + Environment.NewLine +
                                                  "Product “{0}” ({1}){2}", product.Name, product.Id,
                                                  size != null ? $" with size “{size.Name}” ({size.Id})" : String.Empty));
            }
        }

        #endregion

        /// <summary>
        /// Performs no validation itself. It creates the component with the caller's id, sets the
        /// amount to 1 and the optional predefined price, and attaches it as the primary component.
        /// The result is wrapped with the Projector.CreateFrom projection for the API.
        /// </summary>
        internal static ActionResult<ICompoundItemComponentBuilder> ApplyCore(Guid id, decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            var primaryComponent = ServiceFactory.Instance.Orders.GetNewCompountItemComponent(id, product);
            primaryComponent.Amount = 1m;
            primaryComponent.PredefinedPrice = predefinedPrice;
            compoundItem.PrimaryComponent = primaryComponent;
            return ActionResult.FromOrderElement<ICompoundItemComponentBuilder>(
                order,
                primaryComponent,
                (Projector p) => p.CreateFrom,
                context);
        }

        /// <summary>
        /// Must not be Guid.Empty, which PreCheckArguments rejects.
        /// </summary>
        public Guid Id { get; set; }

        public decimal? PredefinedPrice { get; set; }

        public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderCompoundItemStub CompoundItem { get; set; }

        /// <summary>
        /// Reports the runtime type name, here AddPrimaryComponentWithPredefinedId.
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only the order is locked, and only when the stub implements IEntity. Otherwise nothing
        /// is yielded and nothing is locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() { if (Order is IxteMexApiV7::IxteMex.Api.Data.Common.IEntity entity) yield return entity.Id; }

        /// <summary>
        /// Nothing is demanded up front; the stop-list permission is checked conditionally inside
        /// CheckArgumentsCore.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Enumerable.Empty<Permission>(); }

        /// <summary>
        /// The null checks must run first, because the overload below and PreCheckArgumentsCore
        /// assume non-null stubs.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Product == null)
                throw new ArgumentNullException("AddPrimaryComponent.Product");
            if (Order == null)
                throw new ArgumentNullException("AddPrimaryComponent.Order");
            if (CompoundItem == null)
                throw new ArgumentNullException("AddPrimaryComponent.CompoundItem");
            PreCheckArguments(Id, PredefinedPrice, Product, Order, CompoundItem);
        }

        /// <summary>
        /// An empty id is rejected here, before any entity lookup happens.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderCompoundItemStub compoundItem)
        {
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException($"{nameof(id)}", id, $"{nameof(Id)} of order compound item primary component cannot be Guid.Empty.");
            PreCheckArgumentsCore(predefinedPrice);
        }

        /// <summary>
        /// Passes the API-level Product property along with the resolved product, so the
        /// inactive-product exception can describe what the caller sent.
        /// </summary>
        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ICompoundOrderItemBuilder compoundItem, SessionContext context)
{
            CheckArgumentsCore(compoundItem, product, Product, context.User, order);
        }

        /// <summary>
        /// Resolution order matters: the order is resolved first, because converting a compound
        /// item stub needs it. The lambda runs only when the compound item is not already in
        /// createdEntities. The result is stored under this action's index i in both dictionaries,
        /// and only then is the order marked as changed.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = Id;
            var predefinedPrice = PredefinedPrice;
            var product = EditSessionWriter.GetProduct(Product);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, this.CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(this.CompoundItem, order));

            CheckArguments(id, predefinedPrice, product, order, compoundItem, context);

            var result = Apply(id, predefinedPrice, product, order, compoundItem, context);
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new order stub is checked against the session and action numbers, and an existing one
        /// is checked as an IBaseOrderEntity. The compound item is checked only when it is a new
        /// stub. The (object) casts let these conversions compile between the interface and the
        /// stub types.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) (object) Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>((IxteMexApiV7::IxteMex.Api.Data.Common.IEntity) (object) Order);
            if (CompoundItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) (object) CompoundItem, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Each stub prints its entity Id when it implements IEntity, otherwise its own ToString,
        /// and "null" when absent. For example, a null Product prints as Product="null".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: Id=\"{1}\", PredefinedPrice=\"{2}\", Product=\"{3}\", Order=\"{4}\", CompoundItem=\"{5}\"", GetType().Name, Id, PredefinedPrice, Product?.Id.ToString() ?? Product?.ToString() ?? "null", (Order as IxteMexApiV7::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null", (CompoundItem as IxteMexApiV7::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null");
        }
    }
}
