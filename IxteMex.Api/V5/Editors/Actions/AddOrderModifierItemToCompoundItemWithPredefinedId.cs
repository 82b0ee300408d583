extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using JetBrains.Annotations;

namespace IxteMex.Api.V5.Editors.Actions
{
	/// <summary>
	/// Adds a new order modifier.
	/// </summary>
	[Serializable]
	internal sealed class AddOrderModifierItemToCompoundItemWithPredefinedId : IEditActionBase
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
		/// Order that contains the compound item specified below.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// Compound item that the modifier will be attached to.
		/// </summary>
		public IOrderCompoundItemStub CompoundItem { get; set; }

		#endregion

		#region IEditActionBase

		/// <summary>
		/// Only an existing order is locked; a new order stub contributes no id.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			if (Order is IEntity order)
				yield return order.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}

		/// <summary>
		/// The messages name AddOrderModifierItem, not this class.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Modifier == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + '.' + nameof(Modifier));
			if (Order == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + '.' + nameof(Order));
			if (CompoundItem == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + '.' + nameof(CompoundItem));
			
			PreCheckArguments(Id, Amount, PredefinedPrice, Modifier, ParentGroup, Order, CompoundItem);
		}

		private void PreCheckArguments(Guid id, int amount, decimal? predefinedPrice, [NotNull] IProduct modifier, IProductGroup parentGroup, [NotNull] IOrderStub order, [NotNull] IOrderCompoundItemStub compoundItem)
		{
			// The caller chooses the identifier, so Guid.Empty is rejected.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order modifier item cannot be Guid.Empty.");
			AddOrderModifierItem.PreCheckArguments(amount, predefinedPrice, modifier);
		}

		#endregion

		#region Implementation

		/// <summary>
		/// The status, access and Open-item checks are shared with the order-line action, applied
		/// to the compound item.
		/// </summary>
		private void CheckArguments(Guid id, int amount, decimal? predefinedPrice, [NotNull] Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, [NotNull] IBaseOrderBuilder order, [NotNull] ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			AddOrderModifierItemWithPredefinedId.CheckArguments(order, compoundItem, context);
		}

		/// <summary>
		/// Common modifiers apply to the compound item as a whole. The parent amount is its total
		/// amount, and only the common fixed bindings are searched. true is passed for
		/// generateItemSaleEventIdSecondary, unlike the other two actions.
		/// </summary>
		private static ActionResult<IChoiceBindingEntryBuilder> Apply(Guid id, int amount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
		{
			var result = AddOrderModifierItemWithPredefinedId.CreateModifier(id, amount, compoundItem.GetAmount(), predefinedPrice, modifier, parentGroup, order, compoundItem.FixedCommonSimpleModifiers, compoundItem.FixedCommonGroupModifiers, compoundItem, true, context);
			compoundItem.CommonModifiers.Add(result.Entity);
			return result;
		}

		#endregion

		/// <summary>
		/// Entities are resolved and checked before Apply, so a failed check leaves the compound
		/// item unchanged.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id = Id;
			var amount = Amount;
			var predefinedPrice = PredefinedPrice;
			var modifier = EditSessionWriter.GetProduct(Modifier);
			var parentGroup = ParentGroup == null ? null : EditSessionWriter.GetProductGroup(ParentGroup);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// A compound item created earlier in this session is reused; otherwise the stub is
			// converted against the resolved order.
			var compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));

			CheckArguments(id, amount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);

			var action = Apply(id, amount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);

			// Stored under the action index so that later actions in the session can refer to the
			// new entry.
			createdEntities[i] = action.Entity;
			actionNumbersToCreatedApiEntities[i] = action;

			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new order stub must belong to this session and action; any other order must be an
			// existing entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);

			// An existing compound item is not checked here.
			if (CompoundItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) CompoundItem, sessionNumber, actionIndex);
		}
	}
}
