using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// A common modifier of a compound dish (one of its CommonModifiers): it applies to the whole
    /// compound, so it is not split between the halves, and follows the compound's State and
    /// Deleted.
    /// </summary>
    internal sealed class OrderItemCompoundModifierModel : OrderItemCompoundModifierModelBase, IOrderItemCompoundModifierModel, IHasAllergenGroups
    {
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemCompoundModifierModel> Tracker;

        static OrderItemCompoundModifierModel()
        {
            var parentPath = ObjectPath.Create<OrderItemCompoundModifierModel>(o => o.Parent);
            Tracker = GetWrapperFor<OrderItemCompoundModifierModel>()
                .AddDependency(StatePropertyKey, m => m.Parent.State, parentPath.Combine(OrderItemCompoundModel.StateProperty))
                .AddDependency(DeletedPropertyKey, m => m.Parent.Deleted, parentPath.Combine(DeletedProperty));
        }

        public OrderItemCompoundModifierModel(Guid id, IOrderModel order, IOrderItemCompoundModel parent,
                                              IChoiceBindingEntry choiceBindingEntry, IOrderPrices orderPrices)
            : base(id, order, choiceBindingEntry)
        {
            Parent = parent ?? throw new ArgumentNullException(nameof(parent));
            Update(choiceBindingEntry, orderPrices);
            StartTracking(Tracker);
        }

        public IOrderItemCompoundModel Parent { get; }

        public bool CanUncheck => ChoiceBindingEntry.GetMinimumAmount() == 0;

        public bool IsSplittable => false;

        public override void Update(IChoiceBindingEntry cbe, IOrderPrices orderPrices)
        {
            base.Update(cbe, orderPrices);
            Amount = ChoiceBindingEntry.CalculateRelativeAmount(Parent.Amount);
        }

        public override void SetPriceListDocumentId(Guid? priceListDocumentId)
        {
            Parent.CompoundOrderItem.CommonModifiers.Single(e => e.Id == Id).PriceListDocumentId = priceListDocumentId;
        }

        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups()
        {
            return Services.AllergenGroup.GetAllergenGroupsForProduct(ChoiceBindingEntry.Dish.Id).ToList();
        }

        protected override int GetDefaultAmount()
        {
            return ChoiceBindingEntry.GetDefaultAmount(Parent.CompoundOrderItem);
        }
    }
}
