/*
 * Models a modifier that belongs to one component of a compound order item. Its state follows the
 * parent component's state through a shared dependency tracker. Its amount is derived from the
 * parent component's amount. Price list changes are written back into the matching modifier entry
 * of the compound order item's primary or secondary component. A tooltip combines the formatted
 * price with optional price list and discount lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    [SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface", Justification = "Because")]
    internal sealed class OrderItemComponentModifierModel : OrderItemCompoundModifierModelBase, IOrderItemComponentModifierModel, IHasProduct, IHasAllergenGroups, IMessageTooltipDataModel
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemComponentModifierModel> Tracker;

        static OrderItemComponentModifierModel()
        {
            // ReSharper disable once InconsistentNaming
            var Parent = ObjectPath.Create<OrderItemComponentModifierModel>(o => o.Parent);
            // Registers State as depending on the parent's State, so a change on the parent
            // component re-evaluates this modifier's State.
            Tracker = GetWrapperFor<OrderItemComponentModifierModel>()
                .AddDependency(
                    StatePropertyKey, o => o.Parent.State, Parent.Combine(OrderItemComponentModel.StateProperty));
        }

        public OrderItemComponentModifierModel(
            Guid id, IOrderModel order, IOrderItemComponentModel parent, IChoiceBindingEntry choiceBindingEntry, IOrderPrices orderPrices)
            : base(id, order, choiceBindingEntry)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (orderPrices == null)
                throw new ArgumentNullException(nameof(orderPrices));

            // Parent must be assigned before Update runs, because Update reads Parent.Amount to
            // derive this modifier's amount.
            Parent = parent;

            Update(choiceBindingEntry, orderPrices);

            // Tracking starts only after Parent and Amount are set, so the tracked State path can
            // be evaluated.
            StartTracking(Tracker);
        }

        public IOrderItemComponentModel Parent { get; }

        public override void SetPriceListDocumentId(Guid? priceListDocumentId)
        {
            // The parent's IsPrimary flag selects which component of the compound order item holds
            // this modifier's entry.
            if (Parent.IsPrimary)
            {
                // Single throws unless exactly one modifier in the component has this model's Id.
                Parent.Parent.CompoundOrderItem.PrimaryComponent.Modifiers.Single(e => e.Id == Id)
                    .PriceListDocumentId = priceListDocumentId;
            }
            else
            {
                Parent.Parent.CompoundOrderItem.SecondaryComponent.Modifiers.Single(e => e.Id == Id)
                        .PriceListDocumentId = priceListDocumentId;
            }
        }

        public override void Update(IChoiceBindingEntry cbe, IOrderPrices orderPrices)
        {
            base.Update(cbe, orderPrices);
            // Runs after the base update so the amount is recalculated from the refreshed
            // ChoiceBindingEntry relative to the parent component's current amount.
            Amount = ChoiceBindingEntry.CalculateRelativeAmount(Parent.Amount);
        }

        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups()
        {
            // Allergen groups come from the dish of the choice binding entry, and the result is
            // copied into a list.
            return ServiceFactory.Instance.AllergenGroup.GetAllergenGroupsForProduct(ChoiceBindingEntry.Dish.Id).ToList();
        }

        protected override int GetDefaultAmount()
        {
            // The default amount takes the whole compound order item, reached through the parent
            // component's parent, alongside the choice binding entry.
            return DefaultAmountHelper.GetDefaultAmount(ChoiceBindingEntry, Parent.Parent.CompoundOrderItem);
        }

        public string GetTooltipMessage()
        {
            var stringBuilder = new System.Text.StringBuilder().AppendFormat(OrderScreenLocalResources.PriceFormat,
                new Common.Ui.ValueConverters.DecimalToMoneyConverter().Convert(Price, typeof(string), null,
                    System.Globalization.CultureInfo.CurrentCulture));
            // The price list name and the discounts are each added on their own line, and only
            // when they are not null.
            if (PriceListDocumentName != null)
            {
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(PriceListDocumentName);
            }
            if (SelectivelyAppliedDiscounts != null)
            {
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(SelectivelyAppliedDiscounts);
            }
            return stringBuilder.ToString();
        }

        public IProduct Product => ChoiceBindingEntry.Dish;
    }
}
