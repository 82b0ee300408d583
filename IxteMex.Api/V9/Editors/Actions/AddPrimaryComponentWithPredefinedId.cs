/*
 * An edit action that attaches a primary component, with a caller-supplied id and an optional
 * preset price, to a compound order item. PreCheckArguments checks the raw inputs (required stubs
 * present, id not Guid.Empty, price check) and CheckEntityStubs checks the order and compound item
 * stubs. WriteChanges resolves the stubs into product, order and compound item builders, runs
 * CheckArguments and then Apply, and in that order. Shared state is the SessionContext (used
 * predefined ids, cached and changed orders) and the two dictionaries keyed by action index, where
 * each action's created entity and result are stored.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;
using V9Extensions = IxteMex.Api.V9.Extensions;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;
using IxteMexApiV9::IxteMex.Api.Editors;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.Extensions;
using OrderItemStatus = IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V9.Editors.Actions
{
	/// <summary>
	/// The public properties below are the action's whole input; everything else is derived from
	/// them when the action runs.
	/// </summary>
	[Serializable]
	internal sealed class AddPrimaryComponentWithPredefinedId : IEditActionBase
	{
		/// <summary>
		/// Thin wrapper over ApplyCore; it repeats no checks and is reached only from WriteChanges
		/// after CheckArguments has passed.
		/// </summary>
		private static ActionResult<ICompoundItemComponentBuilder> Apply(Guid id, decimal? predefinedPrice, IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			return ApplyCore(id, predefinedPrice, product, order, compoundItem, context);
		}

		internal static void PreCheckArgumentsCore(decimal? predefinedPrice)
		{
			EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure throws, so a deleted product is
		/// reported as inactive even if it would also fail later checks; apiProduct is used only to
		/// build that first exception.
		/// </summary>
		internal static void CheckArgumentsCore(ICompoundOrderItemBuilder compoundItem, IProduct product, IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct apiProduct, IUser user, IBaseOrderBuilder order)
		{
			if (product.Deleted)
				throw new CannotAddInactiveProductException(apiProduct);
			if (product.CookingPlaceType == null)
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.AccountingDataMissing, "Product “{0}” ({1}) doesn't have cooking place type.", product.Name, product.Id);
			if (!product.IsVisibleForCurrentDepartment())
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.VisibilityActionForbidden, "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.", product.Name, product.Id);
			if (product.Type == ProductType.RATE)
				throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.", product.Name, product.Id);
			if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
				throw new ConstraintViolationException("Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services", product.Name, product.Id, nameof(AddOrderServiceItem));
			// The two rounding products are rejected by id even when every earlier check passes.
			if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id || product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
			// Status is computed from the compound item rather than read from a field, and only
			// NEW is accepted, so components cannot be added once the item has moved on.
			var compoundItemStatus = V9Extensions.BaseOrderItemExtensions.CalculateOrderItemStatus(compoundItem);
			if (compoundItemStatus != OrderItemStatus.NEW)
			{
				throw new ConstraintViolationException(
					"Compound item “{0}” ({1}) is in “{2}” status. Component can be added only in “{3}” status.",
					compoundItem.GetName(),
					compoundItem.Id,
					compoundItemStatus,
					OrderItemStatus.NEW);
			}
			// A compound item holds at most one primary component; a second call for the same item
			// fails here.
			if (compoundItem.PrimaryComponent != null)
				throw new ConstraintViolationException("Compound item “{0}” ({1}) already has primary component.", compoundItem.GetName(), compoundItem.Id);
			// A product with no template throws here. Otherwise the product's template must match
			// the compound item's under the != operator.
			IModifierSchema productModifierSchema = product.ModifierSchema ?? throw new ConstraintViolationException("Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item component.", product.Name, product.Id);
			IModifierSchema compoundItemModifierSchema = compoundItem.ModifierSchema;
			if (productModifierSchema != compoundItemModifierSchema)
			{
				throw new ConstraintViolationException(
					"Template “{0}” ({1}) of product “{2}” ({3}) is not equals to template “{4}” ({5}) of compound item “{6}” ({7}).",
					productModifierSchema.Name,
					productModifierSchema.Id,
					product.Name,
					product.Id,
					compoundItemModifierSchema.Name,
					compoundItemModifierSchema.Id,
					compoundItem.GetName(),
					compoundItem.Id);
			}
			// The size comes from the compound item; when it is null, the disabled-size check is
			// skipped and null is passed on to the menu and stop-list lookups.
			var size = compoundItem.ProductSize;
			if (size != null && product.DisabledSizes.Contains(size))
				throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).", size.Name, size.Id, product.Name, product.Id);
			// The first table is taken only to fill the menu-exclusion messages below.
			var table = order.Tables.First;
			// Menu inclusion depends on product, size, restaurant section, price category and
			// pricing time together. The size-specific message is used only when a size is set.
			if (!ServiceFactory.Instance.PriceList.GetIncludedInMenu(product, size, order.RestaurantSection, order.GetPriceCategory(), null, order.PricingTime))
			{
				if (size != null)
				{
					throw new ConstraintViolationException(
						ConstraintViolationExceptionReason.VisibilityActionForbidden,
						"Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).",
						product.Name,
						product.Id,
						size.Name,
						size.Id,
						table.Num,
						table.Id);
				}
				throw new ConstraintViolationException(
					ConstraintViolationExceptionReason.VisibilityActionForbidden,
					"Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).",
					product.Name,
					product.Id,
					table.Num,
					table.Id);
			}
			// The stop list is consulted only when it is strict, and for an amount of 1, matching
			// the fixed Amount set in ApplyCore. A hit sends the user through CheckPermission for
			// CAN_SELL_STOP_LIST with a description naming the product and size.
			if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(product, size, 1m))
			{
				EditSessionWriter.CheckPermission(
					user,
					Permission.CAN_SELL_STOP_LIST,
					$"Add product from stop list.{Environment.NewLine}Product “{product.Name}” ({product.Id}){(size != null ? $" with size “{size.Name}” ({size.Id})" : string.Empty)}");
			}
		}

		internal static ActionResult<ICompoundItemComponentBuilder> ApplyCore(
			Guid id,
			decimal? predefinedPrice,
			IProduct product,
			IBaseOrderBuilder order,
			ICompoundOrderItemBuilder compoundItem,
			SessionContext context)
		{
			// The component is created with the caller's id, so the same id identifies it in later
			// actions of the session.
			var compoundItemComponent = ServiceFactory.Instance.Orders.GetNewCompountItemComponent(id, product);
			compoundItemComponent.Amount = 1;
			// A null PredefinedPrice is stored as null.
			compoundItemComponent.PredefinedPrice = predefinedPrice;
			// Linking the component to the compound item happens before the result is built, so
			// the result sees the attached component together with the item's size.
			compoundItem.PrimaryComponent = compoundItemComponent;
			return ActionResult.FromOrderElement(order, compoundItemComponent, compoundItem.ProductSize, p => p.CreateFrom, context, true);
		}

		public Guid Id { get; set; }

		public decimal? PredefinedPrice { get; set; }

		public IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct Product { get; set; }

		/// <summary>
		/// May be a new-entity stub or a reference to an existing order; CheckEntityStubs treats
		/// the two cases differently.
		/// </summary>
		public IOrderStub Order { get; set; }

		public IOrderCompoundItemStub CompoundItem { get; set; }

		string IEditActionBase.Description => nameof(AddPrimaryComponentWithPredefinedId);

		/// <summary>
		/// Yields the order's id only when Order is an IEntity; otherwise nothing is locked.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity entity)
				yield return entity.Id;
		}

		/// <summary>
		/// Nothing is required up front; the stop-list permission is checked only when needed,
		/// inside CheckArgumentsCore.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Product == null)
				throw new ArgumentNullException(nameof(AddPrimaryComponent) + "." + nameof(Product));
			if (Order == null)
				throw new ArgumentNullException(nameof(AddPrimaryComponent) + "." + nameof(Order));
			if (CompoundItem == null)
				throw new ArgumentNullException(nameof(AddPrimaryComponent) + "." + nameof(CompoundItem));
			PreCheckArguments(Id, PredefinedPrice, Product, Order, CompoundItem);
		}

		private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct product, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderCompoundItemStub compoundItem)
		{
			// An empty Guid is refused because the id is taken as the component's identity.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order compound item primary component cannot be Guid.Empty.");
			PreCheckArgumentsCore(predefinedPrice);
		}

		private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct product, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			// The id is recorded in the context before the domain checks, so it stays recorded
			// even when one of them throws.
			context.UsedPredefinedId.Add(id);
			// The API-level Product is passed alongside the resolved product because
			// CannotAddInactiveProductException is built from it.
			CheckArgumentsCore(compoundItem, product, Product, context.User, order);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Order must be resolved before the compound item, because converting a compound item
			// stub needs the resolved order.
			var id = Id;
			var predefinedPrice = PredefinedPrice;
			var product = EditSessionWriter.GetProduct(Product);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));

			CheckArguments(id, predefinedPrice, product, order, compoundItem, context);

			var item = Apply(id, predefinedPrice, product, order, compoundItem, context);
			// Both the created entity and the full result are stored under this action's index i.
			createdEntities[i] = item.Entity;
			actionNumbersToCreatedApiEntities[i] = item;
			// The order is marked as changed only after the component is attached; a throw in
			// CheckArguments or Apply skips this.
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// New stubs are checked against the session number and action index; an existing order
		/// must resolve to an IBaseOrderEntity. An existing compound item gets no check here.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if(Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
			if(CompoundItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)CompoundItem, sessionNumber, actionIndex);
		}

		/// <summary>
		/// Each reference prints its entity Id when it is an IEntity, else its own ToString, else
		/// "null".
		/// </summary>
		public override string ToString()
		{
			return $"{GetType().Name}: " +
				   $"{nameof(Id)}=\"{Id}\", " +
				   $"{nameof(PredefinedPrice)}=\"{PredefinedPrice}\", " +
				   $"{nameof(Product)}=\"{(Product as IEntity)?.Id.ToString() ?? Product?.ToString() ?? "null"}\", " +
				   $"{nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", " +
				   $"{nameof(CompoundItem)}=\"{(CompoundItem as IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null"}\"";
		}
	}
}
