/*
 * Adds a secondary component to a compound order item by halving the item's primary component and
 * giving the new component the same halved amount. PreCheckArguments validates the raw stub
 * properties without touching order data, and CheckEntityStubs validates the order and item stubs
 * against the session. WriteChanges resolves the stubs into builders, runs the domain checks in
 * CheckArgumentsCore, and then mutates the item through ApplyCore. The resulting component is
 * stored under this action's index, and the order is registered as changed.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Extensions;
using OrderItemStatus = IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V7.Editors.Actions
{
	/// <summary>
	/// The public properties hold the request as API stubs; WriteChanges converts them to
	/// service-side product, order and item builders.
	/// </summary>
	[Serializable]
	internal sealed class AddSecondaryComponentWithPredefinedId : IEditActionBase
	{
		/// <summary>
		/// Forwards unchanged to ApplyCore, which holds the mutation logic.
		/// </summary>
		private static ActionResult<ICompoundItemComponentBuilder> Apply(Guid id, decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			return ApplyCore(id, predefinedPrice, product, order, compoundItem, context);
		}

		/// <summary>
		/// The only argument check that needs no order data is the predefined price, which may be
		/// null.
		/// </summary>
		internal static void PreCheckArgumentsCore(decimal? predefinedPrice)
		{
			EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
		}

		/// <summary>
		/// Checks run top to bottom and the first failure throws. apiProduct is used only for the
		/// inactive-product exception, and user is used only for the stop-list permission check.
		/// </summary>
		internal static void CheckArgumentsCore(ICompoundOrderItemBuilder compoundItem, IProduct product, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct apiProduct, IUser user, IBaseOrderBuilder order)
		{
			// ReSharper disable PossibleUnintendedReferenceComparison

			if (product.Deleted)
				throw new CannotAddInactiveProductException(apiProduct);
			if (product.CookingPlaceType == null)
				throw new ConstraintViolationException("Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
			if (!product.IsVisibleForCurrentDepartment())
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id);
			if (product.Type == ProductType.RATE)
				throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name, product.Id);
			if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
				throw new ConstraintViolationException("Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services", product.Name, product.Id, nameof(AddOrderServiceItem));
			// The rounding products are reserved, so they are rejected even when active and
			// visible.
			if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);

			// The status is derived from the compound item, and only NEW items may receive a
			// component.
			var compoundItemStatus = compoundItem.CalculateOrderItemStatus();
			if (compoundItemStatus != OrderItemStatus.NEW)
				throw new ConstraintViolationException("Compound item “{0}” ({1}) is in “{2}” status. Component can be added only in “{3}” status.", compoundItem.GetName(), compoundItem.Id, compoundItemStatus, OrderItemStatus.NEW);
			EditSessionWriter.CheckPrimaryComponent(compoundItem, false);
			if (compoundItem.SecondaryComponent != null)
				throw new ConstraintViolationException("Compound item “{0}” ({1}) already has secondary component.", compoundItem.GetName(), compoundItem.Id);
			// This validates the item's current amount, before ApplyCore halves it.
			EditSessionWriter.CheckSplittedCompoundItemAmount(compoundItem.GetAmount());

			// A product without a ModifierSchema is rejected here; the item's schema is then used
			// without a null check.
			var productTemplate = product.ModifierSchema ?? throw new ConstraintViolationException("Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item component.", product.Name, product.Id);
			var compoundItemTemplate = compoundItem.ModifierSchema;
			if (!compoundItemTemplate.IsSplittable)
				throw new ConstraintViolationException("Compound item's template {0} ({1}) doesn't allow products combining.", compoundItem.ModifierSchema.Name, compoundItem.ModifierSchema.Id);
			if (productTemplate != compoundItemTemplate)
				throw new ConstraintViolationException("Template “{0}” ({1}) of product “{2}” ({3}) is not equals to template “{4}” ({5}) of compound item “{6}” ({7}).", productTemplate.Name, productTemplate.Id, product.Name, product.Id, compoundItemTemplate.Name, compoundItemTemplate.Id, compoundItem.GetName(), compoundItem.Id);

			var orderSize = compoundItem.ProductSize;
			// Disabled sizes are checked only when the item has a size.
			if (orderSize != null && product.DisabledSizes.Contains(orderSize))
				throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).", orderSize.Name, orderSize.Id, product.Name, product.Id);

			// The first table only supplies the number and id for the exclusion messages.
			var orderTable = order.Tables.First;

			if (!ServiceFactory.Instance.PriceList.GetIncludedInMenu(product, orderSize, order.RestaurantSection, order.GetPriceCategory(), null, order.PricingTime))
			{
				if (orderSize != null)
					throw new ConstraintViolationException("Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).", product.Name, product.Id, orderSize.Name, orderSize.Id, orderTable.Num, orderTable.Id);
				throw new ConstraintViolationException("Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).", product.Name, product.Id, orderTable.Num, orderTable.Id);
			}

			// In strict stop-list mode the product is checked for half the primary amount, the
			// share the secondary component will get; for example, primary 1 checks 0.5. A hit
			// does not reject outright but demands CAN_SELL_STOP_LIST.
			if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(
				    product, orderSize, compoundItem.PrimaryComponent.Amount / 2))
			{
				EditSessionWriter.CheckPermission(user, Permission.CAN_SELL_STOP_LIST, $"Add product from stop list.{Environment.NewLine}Product “{product.Name}” ({product.Id})" + (orderSize != null ? $" with size “{orderSize.Name}” ({orderSize.Id})" : String.Empty));
			}
			// ReSharper restore PossibleUnintendedReferenceComparison

		}

		/// <summary>
		/// Mutates the compound item in place. For example, primary amount 1 with an
		/// amount-dependent modifier of 2 becomes primary 0.5 and modifier 1, and the secondary
		/// gets 0.5. Modifiers whose amount is independent of the parent keep their amount.
		/// </summary>
		internal static ActionResult<ICompoundItemComponentBuilder> ApplyCore(Guid id, decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			var primaryComponent = compoundItem.PrimaryComponent;
			var secondaryComponent = ServiceFactory.Instance.Orders.GetNewCompountItemComponent(id, product);
			primaryComponent.Amount /= 2;
			primaryComponent.Modifiers.ForEach(m =>
			{
				if (!m.IsAmountIndependentOfParentAmount())
					m.Amount /= 2;
			});
			// Assigned after the halving so that both components end with equal amounts.
			secondaryComponent.Amount = primaryComponent.Amount;
			secondaryComponent.PredefinedPrice = predefinedPrice;
			compoundItem.SecondaryComponent = secondaryComponent;
			return ActionResult.FromOrderElement(order, secondaryComponent, p => p.CreateFrom, context);
		}

		public Guid Id { get; set; }

		public decimal? PredefinedPrice { get; set; }

		public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

		public IOrderStub Order { get; set; }

		public IOrderCompoundItemStub CompoundItem { get; set; }

		/// <summary>
		/// The runtime type name is used as the description.
		/// </summary>
		string IEditActionBase.Description => GetType().Name;

		/// <summary>
		/// Only the order is locked, and only when its stub is an IEntity; an order stub that is
		/// not an IEntity yields nothing.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity orderEntity)
				yield return orderEntity.Id;
		}

		/// <summary>
		/// No permission is required up front; the stop-list permission is demanded conditionally
		/// inside CheckArgumentsCore.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		/// <summary>
		/// Null stubs are rejected before the value checks, so the private overload can use them
		/// freely.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Product == null)
				throw new ArgumentNullException(nameof(AddSecondaryComponent) + "." + nameof(Product));
			if (Order == null)
				throw new ArgumentNullException(nameof(AddSecondaryComponent) + "." + nameof(Order));
			if (CompoundItem == null)
				throw new ArgumentNullException(nameof(AddSecondaryComponent) + "." + nameof(CompoundItem));

			PreCheckArguments(Id, PredefinedPrice, Product, Order, CompoundItem);
		}

		private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderCompoundItemStub compoundItem)
		{
			// The id is supplied by the caller and becomes the new component's id, so Guid.Empty
			// is refused.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order compound item secondary component cannot be Guid.Empty.");

			PreCheckArgumentsCore(predefinedPrice);
		}

		/// <summary>
		/// id and predefinedPrice are accepted but unused; the API Product property is passed along
		/// for the exception message.
		/// </summary>
		private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			CheckArgumentsCore(compoundItem, product, Product, context.User, order);
		}

		/// <summary>
		/// The order is resolved before the compound item because the item's fallback conversion
		/// needs the order. Results are written to both dictionaries under index i.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id = Id;
			var predefinedPrice = PredefinedPrice;
			var product = EditSessionWriter.GetProduct(Product);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The lambda converts the CompoundItem stub against the already resolved order.
			var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));
			CheckArguments(id, predefinedPrice, product, order, compoundItem, context);
			var createdEntity = Apply(id, predefinedPrice, product, order, compoundItem, context);
			createdEntities[i] = createdEntity.Entity;
			actionNumbersToCreatedApiEntities[i] = createdEntity;
			// Registers the mutated order in the session cache after the component has been
			// attached.
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// The order stub is checked as new or existing, while the compound item stub is checked
		/// only when it is new.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub orderNewBase)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderNewBase, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

			if (CompoundItem is INewEntityStub itemNewBase)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)itemNewBase, sessionNumber, actionIndex);
		}

		/// <summary>
		/// Each stub prints its entity Id when it is an IEntity, otherwise its own ToString, or
		/// "null" when absent.
		/// </summary>
		public override string ToString()
		{
			return $"{GetType().Name}: Id=\"{this.Id}\", PredefinedPrice=\"{this.PredefinedPrice}\", Product=\"{(Product as IEntity)?.Id.ToString() ?? Product?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", CompoundItem=\"{(CompoundItem as IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null"}\"";
		}
	}
}
