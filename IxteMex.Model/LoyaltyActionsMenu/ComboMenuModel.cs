/*
 * Keeps a tree of combo actions for a loyalty menu: a root group holding combo action leaves
 * directly or inside category groups. Update takes combos from loyalty program results and
 * UpdateRmsCombos takes RMS combo definitions; both must run on the UI dispatcher and hand
 * (program id, specification) pairs to UpdateCombo. UpdateCombo checks those pairs against the
 * existing leaves of the same kind, so leaves of the other kind are left in place. CurrentGroup is
 * the group the menu is showing: DrillDown and DrillUp move it, and each change points Combos at
 * that group's children. IsEmpty is recomputed after each update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Core.VisualConfig;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Model.DynamicRegion;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    internal sealed class ComboMenuModel : BaseDynamicRegionMenuModel, IComboMenuModel
    {
        /// <summary>
        /// Shared by all instances: the static constructor declares the dependencies once, and each
        /// instance starts using them through StartTracking at the end of its constructor.
        /// </summary>
        private static readonly DependenciesTracker<ComboMenuModel> Tracker = new DependenciesTracker<ComboMenuModel>();

        private readonly ILoyaltyActionGroupModel comboActionsRoot;
        private readonly IClientPriceCategory priceCategory;

        private static readonly DependencyProperty CurrentGroupProperty =
            DependencyPropertyHelper<ComboMenuModel>.Register(o => o.CurrentGroup, null,
                CurrentGroupChanged_UpdateCache);
        private static readonly DependencyPropertyKey IsEmptyPropertyKey =
            DependencyPropertyHelper<ComboMenuModel>.RegisterReadOnly(o => o.IsEmpty, true);

        public static readonly DependencyProperty IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;

        static ComboMenuModel()
        {
            // CanDrillUp is recomputed whenever CurrentGroup changes and is true exactly when the
            // current group is not this instance's root object.
            Tracker.AddDependency(
                    CanDrillUpPropertyKey,
                    m => !ReferenceEquals(m.CurrentGroup, m.comboActionsRoot),
                    CurrentGroupProperty);
        }

        public ComboMenuModel(
            IProductPriceProvider productPriceProvider,
            IObservable<Unit> allProductsUpdateCompletedNotifications,
            IDisposable expirationInfoSubscription,
            IClientPriceCategory priceCategory = null)
            : base(productPriceProvider, allProductsUpdateCompletedNotifications, expirationInfoSubscription)
        {
            this.priceCategory = priceCategory;
            comboActionsRoot = LoyaltyActionGroupModel.CreateRoot();
            // Set while Combos is still null, so the change handler skips SetSource; Combos is
            // then built directly over the root's children.
            CurrentGroup = comboActionsRoot;
            // The predicate accepts every node, so Combos always shows all children of whatever
            // source it was last given.
            Combos = AddDisposable(
                ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel>.Create(comboActionsRoot.Children, _ => true));
            ColumnsCount = 1;
            // Panel height minus 3, clamped to the range 1 to 6: a height of 5 gives 2 rows, 12
            // gives 6, and 2 gives 1.
            RowsCount = Math.Max(Math.Min(VisualConfiguration.Instance.FastProductPanelHeight - 3, 6), 1);
            // Called last, after the root, CurrentGroup and Combos exist, because the tracked
            // CanDrillUp expression reads the root and CurrentGroup.
            StartTracking(Tracker);
        }

        public void Update(LoyaltyResult loyaltyInfo)
        {
            if (loyaltyInfo == null)
            {
                throw new ArgumentNullException("loyaltyInfo");
            }
            UiDispatcher.VerifyAccess();
            // Flattens the combos of every program into pairs tagged with that program's id,
            // dropping RMS combos, which enter only through UpdateRmsCombos.
            var comboSpecifications = loyaltyInfo.Programs
                    .SelectMany(p => p.Combos.Select(c => (programId: p.ProgramId, combo: c)))
                    .Where(x => !x.combo.IsRmsCombo)
                    .ToList();
            UpdateCombo(comboSpecifications);
            // If the category group being shown is no longer a child of the root, the view falls
            // back to the root.
            if (!ReferenceEquals(CurrentGroup, comboActionsRoot) && !comboActionsRoot.Children.Contains(CurrentGroup))
            {
                CurrentGroup = comboActionsRoot;
            }
            IsEmpty = !comboActionsRoot.Children.Any();
        }

        public void UpdateRmsCombos(IReadOnlyCollection<IComboDefinition> rmsComboDefinitions)
        {
            if (rmsComboDefinitions == null)
            {
                throw new ArgumentNullException(nameof(rmsComboDefinitions));
            }
            UiDispatcher.VerifyAccess();
            // Definitions with no steps, or with any step that has no items, are skipped before
            // conversion; the program id comes from the converted specification.
            var comboSpecifications = rmsComboDefinitions
                    .Where(c => c.Steps.Any() && c.Steps.All(s => s.Items.Any()))
                    .Select(c =>
                    {
                        var converted = RmsComboToSpecificationConverter.Convert(c);
                        return (programId: converted.ProgramId, combo: converted);
                    })
                    .ToList();
            UpdateCombo(comboSpecifications, isRms: true);
            IsEmpty = !comboActionsRoot.Children.Any();
        }

        /// <summary>
        /// Only specifications that have at least one group, with every group holding a product,
        /// are kept. For RMS combos, the specification is replaced by the result of the price-list
        /// size filter and is dropped when that result is null.
        /// </summary>
        private void UpdateCombo(IReadOnlyCollection<(Guid programId, ComboSpecification combo)> comboSpecifications, bool isRms = false)
        {
            List<(Guid programId, ComboSpecification combo)> specificationsWithProducts = new List<(Guid, ComboSpecification)>();
            foreach (var comboSpec in comboSpecifications)
            {
                if (comboSpec.combo.Groups.Any())
                {
                    if (comboSpec.combo.Groups.All(g => g.Products.Any()))
                    {
                        if (isRms)
                        {
                            var filteredComboSpec = ComboPriceListFilter.FilterComboSizes(
                                comboSpec.combo,
                                priceCategory,
                                null,
                                ServiceFactory.Instance.PriceList,
                                true,
                                null);
                            
                            if (filteredComboSpec != null)
                            {
                                specificationsWithProducts.Add((comboSpec.programId, filteredComboSpec));
                            }
                        }
                        else
                        {
                            specificationsWithProducts.Add(comboSpec);
                        }
                    }
                }
            }
              
            // Unavailable combos are dropped, then only the first pair per SourceActionId is kept.
            // If two programs offer the same action, the earlier pair in the input wins and only
            // one leaf results.
            var specsToUpdate = specificationsWithProducts
                .Where(x => ComboPriceListFilter.IsComboAvailable(x.combo, priceCategory, null, ServiceFactory.Instance.PriceList, isRms))
                .GroupBy(x => x.combo.SourceActionId).Select(g => g.First())
                .ToList();

            // Gathers leaves of the current kind from the root and from every category group, then
            // joins them with the new specifications on SourceActionId. First holds an existing
            // model and Second holds a new specification; either may be missing.
            var actions = comboActionsRoot.Children.OfType<IActionCreateComboModel>()
                .Concat(comboActionsRoot.Children.OfType<IComboCategoryGroupModel>()
                    .SelectMany(g => g.Children.OfType<IActionCreateComboModel>()))
                .Where(x => x.ComboSpecification.IsRmsCombo == isRms)
                .ToList()
                .FullOuterJoin(specsToUpdate, model => model.ComboSpecification.SourceActionId, combo => combo.combo.SourceActionId);

            var comboWithoutActions = new List<(Guid programId, ComboSpecification combo)>();
            foreach (var elem in actions)
            {
                // When both sides match, the existing model is kept and only its price is
                // refreshed; its specification is not replaced.
                if (elem.First.HasValue && elem.Second.HasValue)
                {
                    if (elem.First.Value is ActionCreateComboModel withPrice)
                    {
                        UpdateComboPrice(withPrice, elem.Second.Value.combo, isRms);
                    }
                    continue;
                }
                // A leaf with no matching specification is removed from the category group that
                // holds it, or from the root when no group holds it.
                if (elem.First.HasValue)
                {
                    var owner = comboActionsRoot.Children.OfType<IComboCategoryGroupModel>()
                        .FirstOrDefault(g => g.Children.Contains(elem.First.Value));
                    ((ILoyaltyActionGroupModel)owner ?? comboActionsRoot).RemoveChild(elem.First.Value);
                }
                if (elem.Second.HasValue)
                {
                    comboWithoutActions.Add(elem.Second.Value);
                }
            }
            // Combos with no category go straight under the root. The others reuse the category
            // group with the same Id, or get a new group that is attached to the root only after
            // it is filled.
            foreach (var combosByCategory in comboWithoutActions.GroupBy(x => x.combo.Category))
            {
                if (combosByCategory.Key == null)
                {
                    combosByCategory.ForEach(x => comboActionsRoot.AddChild(CreateComboActionModel(x.combo, x.programId, comboActionsRoot, isRms)));
                    continue;
                }

                var category = comboActionsRoot.Children.OfType<IComboCategoryGroupModel>().SingleOrDefault(g => g.Id == combosByCategory.Key.Id);
                var comboCategoryGroup = category ?? new ComboCategoryGroupModel(combosByCategory.Key, comboActionsRoot);
                combosByCategory.ForEach(x => comboCategoryGroup.AddChild(CreateComboActionModel(x.combo, x.programId, comboCategoryGroup, isRms)));
                if (category == null)
                {
                    comboActionsRoot.AddChild(comboCategoryGroup);
                }
            }
            // Removes category groups emptied by the removals above; ToList takes a snapshot
            // first, so the root's children are not changed while they are being enumerated.
            comboActionsRoot.Children.OfType<IComboCategoryGroupModel>().Where(g => g.Children.Count == 0).ToList().ForEach(comboActionsRoot.RemoveChild);
        }

        /// <summary>
        /// Only RMS leaves get a price when they are created; loyalty leaves are left with whatever
        /// price the model starts with.
        /// </summary>
        private ActionCreateComboModel CreateComboActionModel(ComboSpecification spec, Guid programId, ILoyaltyActionGroupModel parent, bool isRms)
        {
            var model = new ActionCreateComboModel(spec, programId, parent);
            if (isRms)
            {
                UpdateComboPrice(model, spec, isRms);
            }
            return model;
        }

        /// <summary>
        /// Does nothing for loyalty combos. For RMS combos, when no display price can be found,
        /// price, variation flag and size name are all cleared, so values from an earlier update do
        /// not linger.
        /// </summary>
        private void UpdateComboPrice(ActionCreateComboModel model, ComboSpecification spec, bool isRms)
        {
            if (!isRms)
            {
                return;
            }

            var displayPrice = ComboPriceCalculator.GetDisplayPrice(spec, priceCategory, ServiceFactory.Instance.PriceList);
            
            if (displayPrice.HasValue)
            {
                var (price, hasVariation, size) = displayPrice.Value;
                model.Price = price;
                model.HasPriceVariation = hasVariation;
                model.SizeName = size?.Name;
            }
            else
            {
                model.Price = null;
                model.HasPriceVariation = false;
                model.SizeName = null;
            }
        }
        /// <summary>
        /// At the root this is a no-op; elsewhere it moves to the current group's parent, which for
        /// a category group is the root.
        /// </summary>
        public void DrillUp()
        {
            if (ReferenceEquals(CurrentGroup, comboActionsRoot))
            {
                return;
            }
            CurrentGroup = CurrentGroup.Parent;
        }

        public void DrillDown(ILoyaltyActionGroupModel group)
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            // The group's children are marked as read before it becomes the shown group.
            group.MarkChildrenAsRead();
            CurrentGroup = group;
        }

        public ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel> Combos { get; }

        protected override IEnumerable<IBaseMenuTreeNodeModel> CurrentChildren
        {
            // Returns a copied list, so callers enumerate a snapshot rather than the live
            // children.
            get { return CurrentGroup.Children.ToList(); }
        }

        private void CurrentGroupChanged(DpChangedEventArgs<ILoyaltyActionGroupModel> args)
        {
            // Combos is null during the constructor's first CurrentGroup assignment, and a null
            // new group leaves the current source in place.
            if (Combos != null && args.NewValue != null)
            {
                Combos.SetSource(args.NewValue.Children);
            }
        }

        private static void CurrentGroupChanged_UpdateCache(ComboMenuModel self, DpChangedEventArgs<ILoyaltyActionGroupModel> e)
        {
            self.CurrentGroupChanged(e);
        }

        private ILoyaltyActionGroupModel CurrentGroup
        {
            get { return (ILoyaltyActionGroupModel)GetValue(CurrentGroupProperty); }
            set { SetValue(CurrentGroupProperty, value); }
        }

        /// <summary>
        /// Starts as true from its registered default until the first update computes it from the
        /// root's children.
        /// </summary>
        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
            private set { SetValue(IsEmptyPropertyKey, value); }
        }
    }
}
