/*
 * Models one child modifier that has been added to an ordered product and sits under a group
 * modifier. It also carries the fixed child choice binding that sets its amount limits. A static
 * dependency tracker, shared by all instances, changes how the base model's permission flags are
 * computed. Every constructor either chains to or runs one of the two base-calling constructors,
 * and those store the group modifier and binding before they start tracking. The model also builds
 * a tooltip text from its price, price list name and discounts.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Dishes.Choice;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Common.Ui.ValueConverters;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель дочернего модификатора, добавленного к заказанной позиции.
	/// </summary>
	internal sealed class OrderItemChildModifierModel : OrderItemLeafModifierModel, IOrderItemChildModifierModel
	{
		/// <summary>
		/// Трекер зависимостей для этого класса.
		/// </summary>
		[NotNull] private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemChildModifierModel> Tracker;

		static OrderItemChildModifierModel()
		{
			ObjectPath.Create<OrderItemChildModifierModel>(o => o.ParentProduct).Combine(CanChangeAmountProperty);

			// The tracker starts from the order item wrapper. The amount flags (change, add one,
			// remove one) stay true only while State is Added and the base rule agrees, and they
			// are rechecked when State changes. CanDelete ignores the base rule and needs the
			// parent product and the group modifier to allow deletion, with this modifier not yet
			// deleted. CanCopyOne is read from the parent order item's CanCopyOne and
			// InMultipleSelection.
			Tracker = OrderItemModel.GetWrapperFor<OrderItemChildModifierModel>()
				.OverrideDependency(CanChangeAmountPropertyKey, (m, baseEvaluator) => m.State == OrderProductState.Added && baseEvaluator(), OrderItemModifierModelBase.StateProperty)
				.OverrideDependency(CanAddOnePropertyKey, (m, baseEvaluator) => m.State == OrderProductState.Added && baseEvaluator(), OrderItemModifierModelBase.StateProperty)
				.OverrideDependency(CanRemoveOnePropertyKey, (m, baseEvaluator) => m.State == OrderProductState.Added && baseEvaluator(), OrderItemModifierModelBase.StateProperty)
				.OverrideDependency(
					CanDeletePropertyKey,
					(m, _) => m.ParentProduct.CanDelete && m.GroupModifier.CanDelete && !m.Deleted,
					ObjectPath.Create<OrderItemModifierModelBase>(o => o.ParentProduct).Combine(CanDeleteProperty),
					ObjectPath.Create<OrderItemChildModifierModel>(m => m.GroupModifier).Combine(CanDeleteProperty),
					DeletedProperty)
				.OverrideDependency(
					CanCopyOnePropertyKey,
					(model, func) => model.Parent is IOrderItemModel parentModel && parentModel.CanCopyOne && parentModel.InMultipleSelection,
					ObjectPath.Create<OrderItemModifierModelBase>(o => o.ParentProduct).Combine(CanCopyOneProperty),
					StateProperty);
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public OrderItemChildModifierModel(
			Guid id,
			IOrderItemProductModel orderItemProduct,
			IOrderModel order,
			IOrderItemGroupModifierModel groupModifier,
			IChoiceBindingEntryBuilder choiceBindingEntry,
			IAvailableChildModifierModel availableModifier,
			IOrderPrices orderPrices = null) : base(id, orderItemProduct, order, choiceBindingEntry, availableModifier, orderPrices)
		{
			// A group modifier is required here, because the CanDelete and CanUncheck rules read
			// it.
			if (groupModifier == null)
			{
				throw new ArgumentNullException(nameof(groupModifier));
			}
			GroupModifier = groupModifier;
			ChoiceBinding = choiceBindingEntry.ChildChoiceBinding;

			// GroupModifier and ChoiceBinding are assigned before this call, so both are already
			// set once tracking begins.
			StartTracking(Tracker);
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public OrderItemChildModifierModel(
			Guid id,
			IOrderItemProductModel orderItemProduct,
			IOrderModel order,
			IOrderItemGroupModifierModel groupModifier,
			IChoiceBindingEntryBuilder choiceBindingEntry,
			IOrderPrices orderPrices = null) : base(id, orderItemProduct, order, choiceBindingEntry, orderPrices)
		{
			// This runs the same null check and assignments as the first constructor, but through
			// the base overload that takes no available modifier.
			if (groupModifier == null)
			{
				throw new ArgumentNullException(nameof(groupModifier));
			}
			GroupModifier = groupModifier;
			ChoiceBinding = choiceBindingEntry.ChildChoiceBinding;
			
			StartTracking(Tracker);
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public OrderItemChildModifierModel(
			Guid id,
			IOrderItemProductModel orderItemProduct,
			IOrderModel order,
			IOrderItemGroupModifierModel groupModifier,
			IAvailableChildModifierModel availableModifier,
			decimal amount) : this(
				id,
				orderItemProduct,
				order,
				groupModifier,
				availableModifier,
				Services.Orders.GetNewChoiceBindingEntry(id, availableModifier.ChoiceBinding, groupModifier.ModifierProductGroup, groupModifier.Rank, false),
				amount)
		{
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public OrderItemChildModifierModel(
			Guid id,
			IOrderItemProductModel orderItemProduct,
			IOrderModel order,
			IOrderItemGroupModifierModel groupModifier,
			IAvailableChildModifierModel availableModifier,
			IChoiceBindingEntryBuilder choiceBindingEntry,
			decimal amount) : this(
				id,
				orderItemProduct,
				order,
				groupModifier,
				choiceBindingEntry,
				availableModifier)
		{
			// The amount is applied only after the chained constructor has finished, so
			// GroupModifier, ChoiceBinding and tracking are all in place by then.
			ChangeAmount(amount);
		}

		/// <summary>
		/// Модификатор-родитель.
		/// </summary>
		public IOrderItemGroupModifierModel GroupModifier { get; }

		/// <summary>
		/// Способ выбора модификатора.
		/// </summary>
		public IFixedChildChoiceBinding ChoiceBinding { get; }

		/// <summary>
		/// Unchecking needs a binding with no minimum amount and a group that allows it. For
		/// example, a MinimumAmount of 1 gives false whatever the group says.
		/// </summary>
		public override bool CanUncheck
			=> ChoiceBinding.MinimumAmount == 0 && GroupModifier.CanUncheck;

		/// <summary>
		/// Текст тултипа с ценой, прайс-листом и применёнными скидками.
		/// </summary>
		public new string GetTooltipMessage()
		{
			// The price is formatted as money for the current culture and placed into the
			// localized price format. Because the method is declared with new, a call made through
			// a base-type reference runs the base version instead.
			var message = new StringBuilder()
				.AppendFormat(OrderScreenLocalResources.PriceFormat, new DecimalToMoneyConverter().Convert(Price, typeof(string), null, CultureInfo.CurrentCulture));

			// Each optional part goes on its own new line and is added only when it is not null.
			// An empty string still adds a blank line.
			if (PriceListDocumentName != null)
			{
				message.Append(Environment.NewLine);
				message.Append(PriceListDocumentName);
			}

			if (SelectivelyAppliedDiscounts != null)
			{
				message.Append(Environment.NewLine);
				message.Append(SelectivelyAppliedDiscounts);
			}

			// When both optional parts are null, the result is just the single price line.
			return message.ToString();
		}
	}
}
