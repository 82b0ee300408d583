/*
 * Attaches a new modifier, with an id chosen by the caller, to a product item of an order, and
 * holds the checks and modifier creation that the compound-item actions reuse. PreCheckArguments
 * validates the API arguments before any data is touched. WriteChanges then resolves the stubs to
 * builders, checks the order and item state, creates the choice binding entry, adds it to the
 * item, records it under the action index and marks the order as changed. CreateModifier finds the
 * fixed binding, either inside the named group or among the simple bindings, and computes the
 * amount that is stored.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;

using OrderItemStatus = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.OrderItemStatus;
using IxteMex.Api.V5.Extensions;
using JetBrains.Annotations;

namespace IxteMex.Api.V5.Editors.Actions
{
	/// <summary>
	/// Adds a new order modifier.
	/// </summary>
	[Serializable]
	internal sealed class AddOrderModifierItemWithPredefinedId : IEditActionBase
	{
		#region Public properties

		/// <summary>
		/// Unique identifier of new order modifier.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Amount of modifier.
		/// </summary>
		/// <remarks>
		/// This amount does NOT depend on the amount of the parent product.
		/// If the amount must depend on the amount of the parent product (When,
		/// for example, the amount of the parent increases from 1 to 2, the modifier,
		/// which is available in the amount of 2 units for each parent unit, automatically
		/// increases from 2 to 4), write parent amount multiply to this amount
		/// EXPLICITLY. This rule may have exceptions for some modifiers where amount
		/// cannot depend on the amount of the parent product (for example cherry in cocktails),
		/// In this case do not write parent amount multiply to modifier amount.
		/// </remarks>
		public int Amount { get; set; }

		/// <summary>
		/// Predefined price. Not required.
		/// </summary>
		public decimal? PredefinedPrice { get; set; }

		/// <summary>
		/// Modifier.
		/// </summary>
		public IProduct Modifier { get; set; }

		/// <summary>
		/// Parent modifier group where modifier exists. Not required.
		/// </summary>
		public IProductGroup ParentGroup { get; set; }

		/// <summary>
		/// Order that contains the cooking order item specified below.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// Cooking order item that the modifier will be attached to.
		/// </summary>
		public IOrderProductItemStub ProductItem { get; set; }

		#endregion

		#region IEditActionBase

		/// <summary>
		/// Only the order is reported for locking, and only when its stub is an IEntity; any other
		/// stub yields an empty sequence.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity order)
				yield return order.Id;
		}

		/// <summary>
		/// Nothing is demanded up front. Access is checked later, in CheckArguments against the
		/// session user and in CreateModifier for stop-listed modifiers.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		/// <summary>
		/// The null checks come first because the private overload and
		/// AddOrderModifierItem.PreCheckArguments take these values as NotNull. The messages carry
		/// the AddOrderModifierItem prefix.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Modifier == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + '.' + nameof(Modifier));
			if (Order == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + '.' + nameof(Order));
			if (ProductItem == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + '.' + nameof(ProductItem));
			
			PreCheckArguments(Id, Amount, PredefinedPrice, Modifier, ParentGroup, Order, ProductItem);
		}

		private void PreCheckArguments(Guid id, int amount, decimal? predefinedPrice, [NotNull] IProduct modifier, IProductGroup parentGroup, [NotNull] IOrderStub order, [NotNull] IOrderProductItemStub productItem)
		{
			// The id is set by the caller and becomes the id of the new entry, so Guid.Empty is
			// refused.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order modifier item cannot be Guid.Empty.");
			AddOrderModifierItem.PreCheckArguments(amount, predefinedPrice, modifier);
		}
		
		private void CheckArguments(Guid id, int amount, decimal? predefinedPrice, [NotNull] Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, [NotNull] IBaseOrderBuilder order, [NotNull] IProductOrderItemBuilder productItem, SessionContext context)
		{
			// Of its arguments, only the order, the item and the context are checked; the rest are
			// accepted for a signature that matches Apply.
			CheckArguments(order, productItem, context);
		}
		
		/// <summary>
		/// Shared with the compound-item actions, which pass a compound item here. The order must
		/// still be new and open to the session user, and the item's calculated status must be
		/// Open; otherwise a ConstraintViolationException names the item and both statuses.
		/// </summary>
		internal static void CheckArguments(IBaseOrderBuilder/*!*/ order, ICookingOrderItemBuilder/*!*/ cookingItem, SessionContext/*!*/ context)
		{
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			var orderItemStatus = cookingItem.CalculateOrderItemStatus();
			if(orderItemStatus != OrderItemStatus.Open)
			{
				throw new ConstraintViolationException("Order item product “{0}” ({1}) is in “{2}” status. Modifier can be added only to product in “{3}” status.", cookingItem.GetName(), cookingItem.Id, orderItemStatus, OrderItemStatus.Open);
			}
		}
		
		internal static ActionResult<IChoiceBindingEntryBuilder> Apply(Guid id, int amount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, IBaseOrderBuilder order, IProductOrderItemBuilder productItem, SessionContext context)
		{
			// The item's own amount is the parent amount, and false is passed for
			// generateItemSaleEventIdSecondary. The common-modifier compound action passes true.
			var result = CreateModifier(id, amount, productItem.Amount, predefinedPrice, modifier, parentGroup, order, productItem.FixedSimpleModifiers, productItem.FixedGroupModifiers, productItem, false, context);
			// The entry is added only after CreateModifier returns, so a failed lookup or amount
			// check leaves the item's list unchanged.
			productItem.ChoiceBindingEntries.Add(result.Entity);
			return result;
		}

		#endregion

		internal static ActionResult<IChoiceBindingEntryBuilder> CreateModifier(Guid id, int amount, decimal parentAmount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, IBaseOrderBuilder order, ICollection<Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding> simpleBindings, ICollection<Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding> groupBindings, ICookingOrderItemBuilder cookingItem, bool generateItemSaleEventIdSecondary, SessionContext context)
		{
			IChoiceBindingEntryBuilder choiceBindingEntry;
			var modifierProduct = modifier;
			// A stop-listed modifier needs CAN_EDIT_MENU only when the stop list is strict.
			// Otherwise it is added without that check.
			if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(modifierProduct))
			{
				EditSessionWriter.CheckPermission(context.User, Permission.CAN_EDIT_MENU, "Add modifier from stop list");
			}
			if(parentGroup != null)
			{
				// SingleOrDefault throws if two bindings match the group. If none match, the
				// result is null, which is reported as EntityNotFoundException with the group's
				// id.
				var groupEntity = groupBindings.SingleOrDefault(g => g.ProductGroup == parentGroup);
				if(groupEntity == null)
				{
					throw new EntityNotFoundException(parentGroup.Id,
						"Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})",
						parentGroup.Name,
						cookingItem.GetName(),
						cookingItem.Id);
				}
				var modifierEntity = groupEntity.ChildBindings.SingleOrDefault(m => m.Product == modifierProduct);
				if(modifierEntity == null)
				{
					throw new EntityNotFoundException(modifier.Id,
						"Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})",
						modifier.Name,
						cookingItem.GetName(),
						cookingItem.Id);
				}
				// A group entry also receives the group and the group binding's Rank. The simple
				// branch passes neither.
				choiceBindingEntry = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, modifierEntity, parentGroup, groupEntity.Rank, generateItemSaleEventIdSecondary);
			}
			else
			{
				var entity = simpleBindings.SingleOrDefault(m => m.Product == modifierProduct);
				if(entity == null)
				{
					throw new EntityNotFoundException(modifier.Id,
						"Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})",
						modifier.Name,
						cookingItem.GetName(),
						cookingItem.Id);
				}
				choiceBindingEntry = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, entity, generateItemSaleEventIdSecondary);
			}
			// The requested amount is checked against the parent amount before Amount is written.
			EditSessionWriter.CheckModifierAmount(parentAmount, choiceBindingEntry, amount);
			// Example: with amount 2 and parent amount 3, an independent entry stores 2 and any
			// other entry stores 2*3 = 6.
			choiceBindingEntry.Amount = choiceBindingEntry.IsAmountIndependentOfParentAmount() ? amount : amount*parentAmount;
			choiceBindingEntry.PredefinedPrice = predefinedPrice;
			// The API entity is built later by the delegate, which looks up the order, its prices
			// and its discounts by the order builder.
			return ActionResult.FromEntity(choiceBindingEntry, p => p.CreateFrom(choiceBindingEntry, p.Orders[order], p.OrdersPrices[p.Orders[order]], p.OrdersDiscounts[p.Orders[order]]));
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id = Id;
			var amount = Amount;
			var predefinedPrice = PredefinedPrice;
			var modifier = EditSessionWriter.GetProduct(Modifier);
			var parentGroup = ParentGroup == null ? null : EditSessionWriter.GetProductGroup(ParentGroup);
			// The order is looked up with createdEntities and the session cache, so an order
			// created earlier in the same session can be used.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The delegate is the conversion from the stub that GetOrderProductItem can fall back
			// to; it uses the order resolved above, so this line must come after it.
			var productItem = EditSessionWriter.GetOrderProductItem(createdEntities, ProductItem, () => EditSessionWriter.ConvertOrderProductItem(ProductItem, order));

			CheckArguments(id, amount, predefinedPrice, modifier, parentGroup, order, productItem, context);

			var action = Apply(id, amount, predefinedPrice, modifier, parentGroup, order, productItem, context);

			// Storing the builder under index i lets later actions in the same session refer to
			// this modifier.
			createdEntities[i] = action.Entity;
			actionNumbersToCreatedApiEntities[i] = action;

			// The order is marked as changed only after Apply has succeeded.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new order stub is checked against the session number and action index, and an
			// existing one is checked as an IBaseOrderEntity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

			// Only a new product item stub is checked here.
			if (ProductItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) ProductItem, sessionNumber, actionIndex);

		}
	}
}
