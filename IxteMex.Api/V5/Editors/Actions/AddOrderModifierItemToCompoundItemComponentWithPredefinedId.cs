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
	internal sealed class AddOrderModifierItemToCompoundItemComponentWithPredefinedId : IEditActionBase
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
		/// Order that contains the compound item component specified below.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// Compound item component that the modifier will be attached to.
		/// </summary>
		public IOrderCompoundItemComponentStub Component { get; set; }

		#endregion

		#region IEditActionBase

		/// <summary>
		/// Only an existing order yields a lock id.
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
			if (Component == null)
				throw new ArgumentNullException(nameof(AddOrderModifierItem) + '.' + nameof(Component));
			
			PreCheckArguments(Id, Amount, PredefinedPrice, Modifier, ParentGroup, Order, Component);
		}

		private void PreCheckArguments(Guid id, int amount, decimal? predefinedPrice, [NotNull] IProduct modifier, IProductGroup parentGroup, [NotNull] IOrderStub order, [NotNull] IOrderCompoundItemComponentStub component)
		{
			// The identifier is caller-chosen, so Guid.Empty is rejected.
			if (id == Guid.Empty)
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order modifier item cannot be Guid.Empty.");
			AddOrderModifierItem.PreCheckArguments(amount, predefinedPrice, modifier);
		}

		#endregion

		#region Implementation

		/// <summary>
		/// A component has no status of its own here. The checks run on the compound item that owns
		/// it, looked up through the order.
		/// </summary>
		private void CheckArguments(Guid id, int amount, decimal? predefinedPrice, [NotNull] Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, [NotNull] IBaseOrderBuilder order, [NotNull] ICompoundItemComponentBuilder component, SessionContext context)
		{
			var compoundItem = EditSessionWriter.GetOrderCompoundItemByComponent(component, order);
			AddOrderModifierItemWithPredefinedId.CheckArguments(order, compoundItem, context);
		}

		/// <summary>
		/// The owning compound item is looked up again because only it holds the splittable
		/// bindings. The parent amount is the component's own amount, not that of the whole
		/// compound item. The new entry is attached to the component, not to the compound item.
		/// </summary>
		private static ActionResult<IChoiceBindingEntryBuilder> Apply(Guid id, int amount, decimal? predefinedPrice, Brarovo.CashServer.Services.Data.IProduct modifier, Brarovo.CashServer.Services.Data.IProductGroup parentGroup, IBaseOrderBuilder order, ICompoundItemComponentBuilder component, SessionContext context)
		{
			var compoundItem = EditSessionWriter.GetOrderCompoundItemByComponent(component, order);
			var result = AddOrderModifierItemWithPredefinedId.CreateModifier(id, amount, component.Amount, predefinedPrice, modifier, parentGroup, order, compoundItem.FixedSplittableSimpleModifiers, compoundItem.FixedSplittableGroupModifiers, compoundItem, false, context);
			component.Modifiers.Add(result.Entity);
			return result;
		}

		#endregion

		/// <summary>
		/// Resolve, check, then apply; a failed check adds nothing to the component.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var id = Id;
			var amount = Amount;
			var predefinedPrice = PredefinedPrice;
			var modifier = EditSessionWriter.GetProduct(Modifier);
			var parentGroup = ParentGroup == null ? null : EditSessionWriter.GetProductGroup(ParentGroup);
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// A component created earlier in this session is reused; otherwise the stub is
			// converted against the resolved order.
			var orderComponent = EditSessionWriter.GetOrderCompoundItemComponent(createdEntities, Component, () => EditSessionWriter.ConvertOrderCompoundItemComponent(Component, order));

			CheckArguments(id, amount, predefinedPrice, modifier, parentGroup, order, orderComponent, context);

			var action = Apply(id, amount, predefinedPrice, modifier, parentGroup, order, orderComponent, context);

			createdEntities[i] = action.Entity;
			actionNumbersToCreatedApiEntities[i] = action;

			// Marks the order as changed so that the component's new modifier is saved with it.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new order stub is checked against this session and action; any other order must be
			// an existing entity.
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);

			// An existing component is not checked here; it is resolved in WriteChanges.
			if (Component is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Component, sessionNumber, actionIndex);
		}
	}
}
