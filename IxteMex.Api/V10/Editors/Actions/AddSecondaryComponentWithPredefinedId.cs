/*
 * Adds the second half to a compound order item, giving the new component a caller-chosen Id and
 * an optional fixed price. PreCheckArguments works on the raw stubs only. WriteChanges resolves
 * the stubs to builders, runs CheckArgumentsCore and only then ApplyCore. ApplyCore halves the
 * primary component's amount and its amount-dependent modifiers, then gives the secondary the same
 * amount. Because ApplyCore mutates the item in place, all validation has to happen before it. The
 * static Core methods take already resolved values, so they do not depend on an action instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Extensions;
using OrderItemStatus = IxteMex.Api.Data.Orders.OrderItemStatus;

namespace IxteMex.Api.V10.Editors.Actions
{
	/// <summary>
	/// Действие, добавляющее вторую половинку в составную позицию
	/// </summary>
	[Serializable]
	internal sealed class AddSecondaryComponentWithPredefinedId : IEditActionBase
	{
		/// <summary>
		/// Id of the new secondary component. Guid.Empty is rejected in PreCheckArguments, and the
		/// Id is added to context.UsedPredefinedId when WriteChanges runs.
		/// </summary>
		public Guid Id { get; set; }
		/// <summary>
		/// Optional price for the secondary component. Null is assigned to the component as is,
		/// while any value is passed through EditSessionWriter.CheckPredefinedPrice during
		/// pre-checks.
		/// </summary>
		public decimal? PredefinedPrice { get; set; }
		public IxteMex.Api.Data.Assortment.IProduct Product { get; set; }
		public IOrderStub Order { get; set; }
		public IOrderCompoundItemStub CompoundItem { get; set; }

		string IEditActionBase.Description
		{
			get { return GetType().Name; }
		}

		/// <summary>
		/// Only the order is reported for locking, and only when the stub implements IEntity. Any
		/// other order stub yields an empty sequence.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Это - как раз тот случай, когда объект добавляемой позиции уже лочить нельзя
			// Ведь на самом деле никакого существующего Guid'а сейчас нет, а потому его лочить нельзя

			if (Order is IEntity orderEntity)
			{
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// Проверка того, можно ли добавлять соответствующий товар, делается в методе CheckArguments
			return Array.Empty<Permission>();
		}

		/// <summary>
		/// Null properties are rejected first, with the property name as the parameter name, before
		/// the typed overload checks values.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Product == null)
			{
				throw new ArgumentNullException("AddSecondaryComponent.Product");
			}
			if (Order == null)
			{
				throw new ArgumentNullException("AddSecondaryComponent.Order");
			}
			if (CompoundItem == null)
			{
				throw new ArgumentNullException("AddSecondaryComponent.CompoundItem");
			}

			PreCheckArguments(Id, PredefinedPrice, Product, Order, CompoundItem);
		}

		/// <summary>
		/// Only the Id and the price are inspected here. The product, order and compound item
		/// parameters are accepted but not examined, since the remaining checks need resolved
		/// builders.
		/// </summary>
		void PreCheckArguments([ProhibitsNull] Guid id, [CanBeNull] decimal? predefinedPrice,
			[ProhibitsNull] IxteMex.Api.Data.Assortment.IProduct product,
			[ProhibitsNull] IOrderStub order, [ProhibitsNull] IOrderCompoundItemStub compoundItem)
		{
			// Нельзя добавить объект со свойством Id, имеющим значение Guid.Empty
			if (id == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException("id", id, "Id of order compound item secondary component cannot be Guid.Empty.");
			}

			PreCheckArgumentsCore(predefinedPrice);
		}

		/// <summary>
		/// The Id is recorded as used before any check runs, so it is already in
		/// context.UsedPredefinedId even if CheckArgumentsCore throws. The API product is passed
		/// alongside the resolved one so that CannotAddInactiveProductException receives the API
		/// object.
		/// </summary>
		private void CheckArguments([ProhibitsNull] Guid id, [CanBeNull] decimal? predefinedPrice,
			[ProhibitsNull] IProduct product,
			[ProhibitsNull] IBaseOrderBuilder order, [ProhibitsNull] ICompoundOrderItemBuilder compoundItem,
			SessionContext context)
		{
			// Из итераторов добавленные Guid'ы собирать не будем. Их в этом действии будет небольшое количество, т.к. всего одна операция создания.

			context.UsedPredefinedId.Add(id);

			CheckArgumentsCore(compoundItem, product, Product, context.User, order);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			Guid id = Id;
			decimal? predefinedPrice = PredefinedPrice;
			IProduct product = EditSessionWriter.GetProduct(Product);
			IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The order must be resolved before this line because the conversion lambda captures
			// the resolved order.
			ICompoundOrderItemBuilder compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));

			// Checks run before Apply because Apply changes the primary component in place. The
			// result is stored under index i in both dictionaries, and the order is registered as
			// changed.
			CheckArguments(id, predefinedPrice, product, order, compoundItem, context);
			ActionResult<ICompoundItemComponentBuilder> apiEntity = Apply(id, predefinedPrice, product, order, compoundItem, context);
			createdEntities[i] = apiEntity.Entity;
			actionNumbersToCreatedApiEntities[i] = apiEntity;
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// A new order or compound item stub is checked against the session and action numbers. An
		/// existing order is checked as IBaseOrderEntity. An existing compound item stub gets no
		/// check here.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
			}
			if (CompoundItem is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)CompoundItem, sessionNumber, actionIndex);
			}
		}

		public override string ToString()
		{
			return string.Format("{0}: Id=\"{1}\", PredefinedPrice=\"{2}\", Product=\"{3}\", Order=\"{4}\", CompoundItem=\"{5}\"",
				GetType().Name, Id, PredefinedPrice, FormatEntity(Product), FormatEntity(Order), FormatEntity(CompoundItem));
		}

		/// <summary>
		/// Entities print as their Id, other values through ToString, and null as the text "null".
		/// </summary>
		private static string FormatEntity(object value)
		{
			return value is IEntity entity ? entity.Id.ToString() : value?.ToString() ?? "null";
		}

		private static ActionResult<ICompoundItemComponentBuilder> Apply(
			Guid id, decimal? predefinedPrice,
			IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			return ApplyCore(id, predefinedPrice, product, order, compoundItem, context);
		}

		/// <summary>
		/// Validates nothing, so it must only follow a successful CheckArgumentsCore. Example: a
		/// primary amount of 2 becomes 1 and the secondary also gets 1. A parent-dependent modifier
		/// with amount 4 drops to 2, while an independent modifier keeps its amount.
		/// </summary>
		internal static ActionResult<ICompoundItemComponentBuilder> ApplyCore(
			Guid id, decimal? predefinedPrice,
			IProduct product, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			var primaryComponent = compoundItem.PrimaryComponent;
			var secondaryComponent = ServiceFactory.Instance.Orders.GetNewCompountItemComponent(id, product);

			// Делим значения количества порции блюда и его свойств
			primaryComponent.Amount /= 2;
			primaryComponent.Modifiers.ForEach(m =>
				{
					if (!m.IsAmountIndependentOfParentAmount())
					{
						m.Amount /= 2;
					}
				});
			// Assigned after the halving, so both halves end up with equal amounts.
			secondaryComponent.Amount = primaryComponent.Amount;
			secondaryComponent.PredefinedPrice = predefinedPrice;

			compoundItem.SecondaryComponent = secondaryComponent;

			// Built after SecondaryComponent is assigned, so the result refers to a component
			// already attached to the item.
			return ActionResult.FromOrderElement<ICompoundItemComponentBuilder>(order, secondaryComponent, compoundItem.ProductSize, p => p.CreateFrom, context, true);
		}

		/// <summary>
		/// Проверяет заранее, не дожидаясь выполнения команды Apply, всё ли в порядке с аргументами (первый проход проверок)
		/// </summary>
		internal static void PreCheckArgumentsCore(decimal? predefinedPrice)
		{
			EditSessionWriter.CheckPredefinedPrice(predefinedPrice);
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure throws. The product's own state is
		/// checked first, then the compound item's status, templates, size, menu inclusion and stop
		/// list.
		/// </summary>
		internal static void CheckArgumentsCore(ICompoundOrderItemBuilder compoundItem, IProduct product, IxteMex.Api.Data.Assortment.IProduct apiProduct, IUser user, IBaseOrderBuilder order)
		{
			// Проверяем пермишен добавления товара
			if (product.Deleted)
			{
				throw new CannotAddInactiveProductException(apiProduct);
			}
			if (product.CookingPlaceType == null)
			{
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.ProductHasNoCookingPlaceType, "Product “{0}” ({1}) doesn't have cooking place type.",
					product.Name, product.Id);
			}
			if (!product.IsVisibleForCurrentDepartment())
			{
				throw new ConstraintViolationException(default(ConstraintViolationExceptionReason), "Cannot add product “{0}” ({1}): it's top parent group isn't allowed for current department.",
					product.Name, product.Id);
			}
			if (product.Type == ProductType.RATE)
			{
				throw new ConstraintViolationException("Product “{0}” ({1}) is service rate and therefore cannot be added to order directly.",
					product.Name, product.Id);
			}
			if (product.Type == ProductType.SERVICE && product.IsTimePayProduct)
			{
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) is time pay service and cannot be cooked and served. Use {2} method to add time pay services",
					product.Name, product.Id, nameof(AddOrderServiceItem));
			}
			if (product.Id == PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id ||
				product.Id == PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
			{
				throw new ConstraintViolationException("Cannot add product “{0}” ({1}): it's used only internally.", product.Name, product.Id);
			}

			// The item must be in the default OrderItemStatus value. Any other status rejects the
			// addition and names both statuses in the message.
			OrderItemStatus orderItemStatus = compoundItem.CalculateOrderItemStatus();
			if (orderItemStatus != default(OrderItemStatus))
			{
				throw new ConstraintViolationException(
					"Compound item “{0}” ({1}) is in “{2}” status. Component can be added only in “{3}” status.",
					compoundItem.GetName(), compoundItem.Id, orderItemStatus, default(OrderItemStatus));
			}

			// The primary component must pass CheckPrimaryComponent and no secondary may exist
			// yet, so adding a second half twice fails here.
			EditSessionWriter.CheckPrimaryComponent(compoundItem, false);
			if (compoundItem.SecondaryComponent != null)
			{
				throw new ConstraintViolationException("Compound item “{0}” ({1}) already has secondary component.", compoundItem.GetName(), compoundItem.Id);
			}

			EditSessionWriter.CheckSplittedCompoundItemAmount(compoundItem.GetAmount());

			// Both templates must exist and the item's template must allow splitting. The != test
			// on the interface types compares references, so the product must hold the very same
			// template instance.
			IModifierSchema productModifierSchema = product.ModifierSchema;
			if (productModifierSchema == null)
			{
				throw new ConstraintViolationException(
					"Product “{0}” ({1}) isn't bound to any template, so it can't be added to the order as compound item component.",
					product.Name, product.Id);
			}
			IModifierSchema compoundItemModifierSchema = compoundItem.ModifierSchema;
			if (!compoundItemModifierSchema.IsSplittable)
			{
				throw new ConstraintViolationException("Compound item's template {0} ({1}) doesn't allow products combining.",
					compoundItem.ModifierSchema.Name, compoundItem.ModifierSchema.Id);
			}

			if (productModifierSchema != compoundItemModifierSchema)
			{
				throw new ConstraintViolationException(
					"Template “{0}” ({1}) of product “{2}” ({3}) is not equals to template “{4}” ({5}) of compound item “{6}” ({7}).",
					productModifierSchema.Name, productModifierSchema.Id,
					product.Name, product.Id,
					compoundItemModifierSchema.Name, compoundItemModifierSchema.Id,
					compoundItem.GetName(), compoundItem.Id);
			}

			// The disabled-size check applies only when the compound item has a size. Without a
			// size, menu inclusion is queried with a null size.
			var productSize = compoundItem.ProductSize;
			if (productSize != null && product.DisabledSizes.Contains(productSize))
			{
				throw new ConstraintViolationException("Size “{0}” ({1}) is disabled for product “{2}” ({3}).",
					productSize.Name, productSize.Id,
					product.Name, product.Id);
			}

			// The first table is read only to fill the error messages. The message with size
			// details is used when the item has a size.
			var mainTable = order.Tables.First;
			if (!ServiceFactory.Instance.PriceList.GetIncludedInMenu(product, productSize,
				order.RestaurantSection, order.GetPriceCategory(), null, order.PricingTime))
			{
				if (productSize != null)
				{
					throw new ConstraintViolationException(
						default(ConstraintViolationExceptionReason),
						"Product “{0}” ({1}) with size “{2}” ({3}) is excluded from menu for order's table {4} ({5}).",
						product.Name, product.Id, productSize.Name, productSize.Id, mainTable.Num, mainTable.Id);
				}
				throw new ConstraintViolationException(
					default(ConstraintViolationExceptionReason),
					"Product “{0}” ({1}) is excluded from menu for order's table {2} ({3}).",
					product.Name, product.Id, mainTable.Num, mainTable.Id);
			}

			// The stop list is consulted only under the strict setting. It uses half the current
			// primary amount because the primary is not yet halved at this point. For example, a
			// primary amount of 2 is checked as 1, the amount the secondary will get. A hit then
			// leads to a CAN_SELL_STOP_LIST permission check with a message naming the product and
			// size.
			if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict &&
				ServiceFactory.Instance.StopList.IsInStopList(product, productSize, compoundItem.PrimaryComponent.Amount / 2))
			{
				EditSessionWriter.CheckPermission(user, Permission.CAN_SELL_STOP_LIST,
					string.Format("Add product from stop list.{0}Product “{1}” ({2}){3}", Environment.NewLine,
						product.Name, product.Id, productSize != null ? $" with size “{productSize.Name}” ({productSize.Id})" : string.Empty));
			}
		}
	}
}
