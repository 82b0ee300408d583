/*
 * Defines the read-only dependency properties of a kitchen view model that wraps one order item,
 * and builds the text shown next to that item. The static constructor registers each property key
 * and publishes its public DependencyProperty. It then builds a tracker that recomputes Amount
 * from the wrapped item whenever the Amount of a product or modifier reached through OrderItem
 * changes. UpdateAdditionalInfo branches on the runtime type of OrderItem to fill AdditionalInfo
 * and, for compound items with two components, a separate text for each component.
 */
namespace IxteMex.Model.Kitchen
{
    #region using

    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Documents;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Framework.Common.ObjectPaths;
    using Brarovo.Framework.Common;
    using IxteMex.Common.Ui.DependencyTracking;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

    #endregion

    // ReSharper disable ConvertClosureToMethodGroup

    internal partial class KitchenOrderItemIndependentWithAdditionalInfoModel
    {
        /// <summary>
        /// One tracker is shared by all instances; the constructor in the other partial starts it
        /// for each instance.
        /// </summary>
        private static readonly DependenciesTracker<KitchenOrderItemIndependentWithAdditionalInfoModel>
            Tracker;

        /// <summary>
        /// Each private key gives write access to its property, while the public DependencyProperty
        /// beside it gives only read access, so outside code can bind but cannot set.
        /// </summary>
        private static readonly DependencyPropertyKey AdditionalInfoPropertyKey;

        /// <summary>
        /// <see cref="AdditionalInfo"/>
        /// </summary>
        public static readonly DependencyProperty AdditionalInfoProperty;

        private static readonly DependencyPropertyKey IsSelectedPropertyKey;

        /// <summary>
        /// <see cref="IsSelected"/>
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty;

        private static readonly DependencyPropertyKey AmountPropertyKey;

        /// <summary>
        /// <see cref="Amount"/>
        /// </summary>
        public static readonly DependencyProperty AmountProperty;

        private static readonly DependencyPropertyKey CookingStartedByWaiterStartAnimationPropertyKey;

        /// <summary>
        /// <see cref="CookingStartedByWaiterStartAnimation"/>
        /// </summary>
        public static readonly DependencyProperty CookingStartedByWaiterStartAnimationProperty;

        static KitchenOrderItemIndependentWithAdditionalInfoModel()
        {
            // Each key is registered from an expression that selects the property, and its public
            // DependencyProperty is read from the key right after. The public field stays null
            // until this line runs.
            AdditionalInfoPropertyKey = DependencyPropertyHelper<KitchenOrderItemIndependentWithAdditionalInfoModel>.RegisterReadOnly(o => o.AdditionalInfo);
            AdditionalInfoProperty = AdditionalInfoPropertyKey.DependencyProperty;

            IsSelectedPropertyKey =
                DependencyPropertyHelper<KitchenOrderItemIndependentWithAdditionalInfoModel>.RegisterReadOnly(
                    o => o.IsSelected);
            IsSelectedProperty = IsSelectedPropertyKey.DependencyProperty;

            AmountPropertyKey =
                DependencyPropertyHelper<KitchenOrderItemIndependentWithAdditionalInfoModel>.RegisterReadOnly(
                    o => o.Amount);
            AmountProperty = AmountPropertyKey.DependencyProperty;

            CookingStartedByWaiterStartAnimationPropertyKey =
                DependencyPropertyHelper<KitchenOrderItemIndependentWithAdditionalInfoModel>.RegisterReadOnly(
                    o => o.CookingStartedByWaiterStartAnimation);
            CookingStartedByWaiterStartAnimationProperty =
                CookingStartedByWaiterStartAnimationPropertyKey.DependencyProperty;

            // The path is rooted at OrderItem and is combined below with both the product Amount
            // and the modifier Amount, so the tracker reacts whichever of the two types the item
            // is.
            var orderItemPath = ObjectPath.Create<KitchenOrderItemIndependentWithAdditionalInfoModel>(
                m => m.OrderItem);

            // Amount has no setter. This dependency writes it through AmountPropertyKey by calling
            // GetAmount on OrderItem each time a watched Amount changes.
            Tracker = new DependenciesTracker<KitchenOrderItemIndependentWithAdditionalInfoModel>()
                .AddDependency(AmountPropertyKey,
                    o => global::IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions.KitchenOrderItemModelExtensions.GetAmount(o.OrderItem),
                    orderItemPath.Combine(KitchenOrderItemProductModel.AmountProperty),
                    orderItemPath.Combine(KitchenOrderItemModifierModel.AmountProperty));
        }

        /// <summary>
        /// The constructor calls this once, and it is public so it can be called again. Every
        /// branch overwrites AdditionalInfo. AdditionalInfoForPrimary and
        /// AdditionalInfoForSecondary are set only in the two-component compound branch and
        /// otherwise keep their earlier values.
        /// </summary>
        public void UpdateAdditionalInfo()
        {
            switch (OrderItem)
            {
                // For a product, the text is built from its modifiers.
                case IKitchenOrderItemProductModel p:
                    AdditionalInfo = KitchenOrderItemModelExtensions.CalculateModifiersItems(p);
                    break;
                // For a modifier, the text is one run naming the owner item and carrying the
                // owner's status rather than the modifier's own status.
                case IKitchenOrderItemModifierModel m:
                    {
                        var owner = m.Owner;
                        var ownerRun =
                            KitchenOrderItemModelExtensions.CreateRunWithStatus(
                                KitchenOrderItemModelExtensions.CalculateItemText(owner),
                                owner.Status);
                        AdditionalInfo = new[] { ownerRun };
                        break;
                    }
                default:
                    // Any item that is neither a product nor a modifier is cast to the compound
                    // interface; an item of another type makes this cast throw
                    // InvalidCastException. CompoundModel is assigned only here.
                    CompoundModel = (IKitchenOrderItemCompoundModel)OrderItem;
                    // With a single component, all modifiers go into AdditionalInfo and no
                    // per-component text is built.
                    if (CompoundModel.SecondaryComponent == null)
                    {
                        AdditionalInfo = KitchenOrderItemModelExtensions.CalculateCompoundItemAllModifiersText(CompoundModel);
                    }
                    else
                    {
                        // With two components, AdditionalInfo holds only the shared modifiers and
                        // each component gets its own text. Both component texts use the compound
                        // item's status.
                        AdditionalInfo = KitchenOrderItemModelExtensions.CalculateCompoundItemCommonModifiersText(CompoundModel);
                        AdditionalInfoForPrimary = KitchenOrderItemModelExtensions.CalculateCompoundComponentModifiersText(CompoundModel.PrimaryComponent, CompoundModel.Status);

                        if (CompoundModel.SecondaryComponent != null)
                        {
                            AdditionalInfoForSecondary = KitchenOrderItemModelExtensions.CalculateCompoundComponentModifiersText(CompoundModel.SecondaryComponent, CompoundModel.Status);
                        }
                    }

                    break;
            }
        }

        public IKitchenOrderItemModel OrderItem { get; }

        /// <summary>
        /// Public setter, so code outside the class assigns the parent block.
        /// </summary>
        public IKitchenBlock ParentBlockItem { get; set; }

        public IKitchenOrderItemCompoundModel CompoundModel { get; private set; }

        /// <summary>
        /// Only AdditionalInfo among the three text collections is a dependency property.
        /// AdditionalInfoForPrimary and AdditionalInfoForSecondary are plain auto-properties.
        /// </summary>
        public IReadOnlyCollection<Run> AdditionalInfo
        {
            get => (IReadOnlyCollection<Run>)GetValue(AdditionalInfoProperty);
            private set => SetValue(AdditionalInfoPropertyKey, value);
        }

        public IReadOnlyCollection<Run> AdditionalInfoForPrimary { get; private set; }

        public IReadOnlyCollection<Run> AdditionalInfoForSecondary { get; private set; }

        /// <summary>
        /// UpdateWaiterNameSettings in the other partial writes this from the kitchen settings
        /// filter.
        /// </summary>
        public bool ShowWaiterNameInOrder { get; private set; }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);

            // The internal setter lets code in the same assembly change the selection, while
            // bindings can only read it.
            internal set => SetValue(IsSelectedPropertyKey, value);
        }

        public decimal Amount => (decimal)GetValue(AmountProperty);

        public bool CookingStartedByWaiterStartAnimation => (bool)GetValue(CookingStartedByWaiterStartAnimationProperty);
    }
}
