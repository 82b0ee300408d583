/*
 * Defines an edit action that adds a modifier, under an id the caller supplies, to one product
 * item of an order. The session first calls PreCheckArguments and CheckEntityStubs on the API-side
 * stubs. WriteChanges then resolves those stubs to server builders and runs the static
 * CheckArguments. Apply then builds a choice binding entry through CreateModifier and appends it
 * to the item. The result is stored under the action index in both dictionaries so later actions
 * can refer to it, and the order is recorded as changed.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V7.Editors.Actions {
	[System.Serializable]
	internal sealed class AddOrderModifierItemWithPredefinedId : IEditActionBase {
		/// <summary>
		/// Checks run in this order: the modifier product must not be deleted, the order must be
		/// new, the user must have access to it, the modifier amount must fit the item, and the
		/// item's computed status must be NEW. The API product is passed only so the
		/// inactive-product exception can name it.
		/// </summary>
		internal static void CheckArguments(int amount, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder cookingItem, SessionContext context, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct apiModifier) {
			if (modifier.Deleted) {
				throw new IxteMexApiV7::IxteMex.Api.Exceptions.CannotAddInactiveProductException(apiModifier);
			}
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.Name);
			var cookingItemStatus = V7.Extensions.BaseOrderItemExtensions.CalculateOrderItemStatus(cookingItem);
			if (cookingItemStatus != IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemStatus.NEW) {
				throw new IxteMexApiV7::IxteMex.Api.Exceptions.ConstraintViolationException("Order item “{0}” ({1}) is in “{2}” status. Modifier can be added only to product in “{3}” status.", cookingItem.GetName(), cookingItem.Id, cookingItemStatus, IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemStatus.NEW);
			}
		}

		/// <summary>
		/// Passes the item's own amount as the parent amount and its fixed simple and group
		/// modifiers as the allowed bindings, with the secondary sale event id flag off. The entry
		/// is added to ChoiceBindingEntries only after CreateModifier returns, so a throw there
		/// leaves the item unchanged.
		/// </summary>
		internal static ActionResult<Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder> Apply(System.Guid id, int amount, int? payableAmount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder productItem, SessionContext context) {
			var result = CreateModifier(id, amount, payableAmount, productItem.Amount, predefinedPrice, modifier, parentGroup, order, productItem.FixedSimpleModifiers, productItem.FixedGroupModifiers,
				productItem, false, context);
			productItem.ChoiceBindingEntries.Add(result.Entity);
			return result;
		}

		/// <summary>
		/// A non-null parentGroup selects the group-modifier path and a null one selects the
		/// simple-modifier path. In either case the product must match exactly one fixed binding,
		/// otherwise EntityNotFoundException is thrown. SingleOrDefault also throws if more than
		/// one binding matches.
		/// </summary>
		internal static ActionResult<Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder> CreateModifier(System.Guid id, int amount, int? payableAmount, decimal parentAmount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IProductGroup parentGroup,
		                                                                                     Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order, System.Collections.Generic.ICollection<Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding> simpleBindings, System.Collections.Generic.ICollection<Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding> groupBindings, Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder cookingItem,
		                                                                                     bool generateItemSaleEventIdSecondary, SessionContext context)
		{
			Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder modifier;
			if (parentGroup != null) {
				// The operands are interface-typed, so == here compares references, not ids.
				var fixedGroupBinding = groupBindings.SingleOrDefault(g => g.ProductGroup == parentGroup);
				if (fixedGroupBinding == null) {
					throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(parentGroup.Id, "Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})", parentGroup.Name, cookingItem.GetName(), cookingItem.Id);
				}

				var fixedChildChoiceBinding = fixedGroupBinding.ChildBindings.SingleOrDefault(m => m.Product == product);
				if (fixedChildChoiceBinding == null) {
					throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(product.Id, "Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
				}
				// The group binding's Rank is passed to the new entry together with the matched
				// child binding and the group.
				modifier = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, fixedChildChoiceBinding, parentGroup, fixedGroupBinding.Rank, generateItemSaleEventIdSecondary);
			} else {
				var fixedSimpleBinding = simpleBindings.SingleOrDefault(m => m.Product == product);
				if (fixedSimpleBinding == null) {
					throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(product.Id, "Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
				}
				modifier = Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, fixedSimpleBinding, generateItemSaleEventIdSecondary);
			}

			// The total-amount check runs before the stored amount is scaled, using the raw
			// requested amount.
			EditSessionWriter.CheckModifierTotalAmount(parentAmount, modifier, amount);
			// If the modifier's amount is independent of the parent, the coefficient is 1. For
			// example, amount 2 on an item of amount 3 gives a total of 6, but only 2 when
			// independent.
			var amountCoefficient = modifier.IsAmountIndependentOfParentAmount() ? 1 : parentAmount;
			var totalAmount = amount * amountCoefficient;
			// The stop list is consulted only when the cafe setup marks it strict, and with the
			// scaled total rather than the per-item amount. A hit requires the user to hold
			// CAN_SELL_STOP_LIST.
			if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(product, null, totalAmount)) {
				EditSessionWriter.CheckPermission(
					context.User, 
					Permission.CAN_SELL_STOP_LIST,
					string.Format("Add product from stop list.{0}Product “{1}” ({2})", Environment.NewLine, product.Name, product.Id));
			}
			// The stored Amount is the scaled total. The optional payable amount and price are
			// copied as given, null included.
			modifier.Amount = totalAmount;
			modifier.PredefinedPayableAmount = payableAmount;
			modifier.PredefinedPrice = predefinedPrice;
			return ActionResult.FromOrderElement(order, modifier, p => p.CreateFrom, context);
		}

		/// <summary>
		/// Plain request data set by the caller before the action runs. Modifier, Order and
		/// ProductItem are required. ParentGroup may be null to mean a simple modifier.
		/// </summary>
		public System.Guid Id { get; set; }
		public int Amount { get; set; }
		public int? PayableAmount {get; set;}
		public decimal? PredefinedPrice { get; set; }
		public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct Modifier { get; set; }
		public IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup ParentGroup { get; set; }
		public IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderStub Order { get; set; }
		public IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderProductItemStub ProductItem { get; set; }

		string IEditActionBase.Description {
			get { return GetType().Name; }
		}

		/// <summary>
		/// Only an order stub that is also an IEntity yields an id to lock. An order stub that is
		/// not an IEntity yields nothing.
		/// </summary>
		System.Collections.Generic.IEnumerable<System.Guid> IEditActionBase.GetLockableEntitiesIds() {
			if (Order is IEntity entity) {
				yield return entity.Id;
			}
		}

		/// <summary>
		/// No permissions are demanded up front. Access and stop-list permissions are checked
		/// later, inside WriteChanges.
		/// </summary>
		System.Collections.Generic.IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions() {
			return Enumerable.Empty<Brarovo.Data.Permission>();
		}

		/// <summary>
		/// Null checks on the required stubs come first, so the delegated checks can use them. The
		/// exception messages use the name AddOrderModifierItem.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context) {
			if (Modifier == null) {
				throw new System.ArgumentNullException("AddOrderModifierItem.Modifier");
			}
			if (Order == null) {
				throw new System.ArgumentNullException("AddOrderModifierItem.Order");
			}
			if (ProductItem == null) {
				throw new System.ArgumentNullException("AddOrderModifierItem.ProductItem");
			}

			PreCheckArguments(Id, Amount, PayableAmount, PredefinedPrice, Modifier, ParentGroup, Order, ProductItem);
		}

		void PreCheckArguments(System.Guid id, int amount, int? payableAmount, decimal? predefinedPrice, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct modifier, IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup parentGroup, IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderStub order,
			IxteMexApiV7::IxteMex.Api.Editors.Stubs.IOrderProductItemStub productItem) {
			// The id is taken as given and becomes the new entry's id, so Guid.Empty is rejected
			// here before any entity is touched.
			if (id == Guid.Empty) {
				throw new System.ArgumentOutOfRangeException("id", id, "Id of order modifier item cannot be Guid.Empty.");
			}
			// Amount, payable amount and predefined price are validated by the shared rules of
			// AddOrderModifierItem.
			AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
		}

		/// <summary>
		/// Forwards to the static overload and supplies the API-side Modifier property for its
		/// exception.
		/// </summary>
		void CheckArguments(System.Guid id, int amount, int? payableAmount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order,
			Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder productItem, SessionContext context) {
			CheckArguments(amount, order, modifier, productItem, context, Modifier);
		}

		/// <summary>
		/// Resolution happens before any check, because the checks and Apply need server builders
		/// rather than stubs. The index i is the action's position in the session, used as the key
		/// for both output dictionaries.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, System.Collections.Generic.IDictionary<int, object> createdEntities, System.Collections.Generic.IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			var id = Id;
			var amount = Amount;
			var payableAmount = PayableAmount;
			var predefinedPrice = PredefinedPrice;
			var modifier = EditSessionWriter.GetProduct(Modifier);
			// A null ParentGroup stays null so that CreateModifier takes the simple-modifier path.
			var parentGroup = (ParentGroup == null) ? null : EditSessionWriter.GetProductGroup(ParentGroup);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The product item is looked up among entities created earlier in the session.
			// Otherwise it is converted from its stub against the already resolved order.
			var productItem = EditSessionWriter.GetOrderProductItem(createdEntities, ProductItem, () => EditSessionWriter.ConvertOrderProductItem(ProductItem, order));

			this.CheckArguments(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, productItem, context);
			var result = Apply(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, productItem, context);
			createdEntities[i] = result.Entity;
			actionNumbersToCreatedApiEntities[i] = result;
			// Done last, so the order is recorded as changed only after the checks and Apply have
			// succeeded without throwing.
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// A new order stub is checked against the session number and action index, and any other
		/// order stub is checked as an existing order entity. The product item stub is checked only
		/// when it is a new stub.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			if (Order is IxteMexApiV7::IxteMex.Api.Editors.Stubs.INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((IxteMexApiV7::IxteMex.Api.Editors.Stubs.NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else {
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
			}

			if (ProductItem is IxteMexApiV7::IxteMex.Api.Editors.Stubs.INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((IxteMexApiV7::IxteMex.Api.Editors.Stubs.NewEntityStub)ProductItem, sessionNumber, actionIndex);
			}
		}

		/// <summary>
		/// Each stub is shown by its Id when it has one, otherwise by its own ToString, and as
		/// "null" when missing.
		/// </summary>
		public override string ToString() {
			return string.Format("{0}: Id=\"{1}\", Amount=\"{2}\", PayableAmount=\"{3}\", PredefinedPrice=\"{4}\", Modifier=\"{5}\", ParentGroup=\"{6}\", Order=\"{7}\", ProductItem=\"{8}\"",
				GetType().Name, Id, Amount, PayableAmount, PredefinedPrice, Modifier?.Id.ToString() ?? Modifier?.ToString() ?? "null", ParentGroup?.Id.ToString() ?? ParentGroup?.ToString() ?? "null", (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
				(ProductItem as IEntity)?.Id.ToString() ?? ProductItem?.ToString() ?? "null");
		}
	}
}
