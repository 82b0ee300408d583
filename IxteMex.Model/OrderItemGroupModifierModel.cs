/*
 * Models one group-modifier row of an order item: a container for the child modifiers chosen under
 * a fixed group choice binding, plus placeholder rows for bindings that have a default amount but
 * no real modifier. Its Children list merges the visible real modifiers with the placeholders and
 * sorts them by binding rank, while its Price and CanDelete come from dependency-tracking rules.
 * Changes come in through a proxy: GetProxy snapshots the available modifiers while the row is
 * still Added, the proxy's amounts are edited, and ApplyProxy adds, resizes or removes children
 * along a marked-multi-quantity, marked-single or unmarked path.
 * TryCreateChildrenForModifiersWithDefaultAmount builds children for default-amount bindings,
 * asking a callback for commodity marks. Most mutations end with
 * UpdateZeroAmountModifiersAndAllergenGroups, which resyncs the placeholders and the
 * HasAllergenGroups flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Orders.CommodityMarks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.CustomControls.Implementation;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using Brarovo.Framework.Src.Common.ObjectPaths;

namespace IxteMex.Model
{
    internal sealed class OrderItemGroupModifierModel :
        OrderItemModifierModelBase,
        IOrderItemGroupModifierModel
    {
        /// <summary>
        /// Dependency rules shared by every instance. They are built once in the static constructor
        /// and attached to each instance by StartTracking at the end of the main constructor.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemGroupModifierModel> Tracker;

        /// <summary>
        /// Sorted read-only view over the visible real modifiers and the placeholders, returned by
        /// Children.
        /// </summary>
        private readonly ReadOnlySortingObservableCollection<IOrderItemModel> children;
        /// <summary>
        /// Placeholder rows for bindings with a default amount. Only
        /// UpdateZeroAmountModifiersAndAllergenGroups adds or removes them, and it disposes each
        /// one it removes.
        /// </summary>
        private readonly ObservableCollectionEx<OrderItemZeroAmountModifierModel> zeroAmountModifiers;
        /// <summary>
        /// Real child modifiers, including ones filtered out of Children. Removal goes through
        /// RemoveAndDispose, usually after the child's amount has been set to 0.
        /// </summary>
        private readonly ObservableCollectionEx<IOrderItemChildModifierModel> modifiers;

        #region constructors

        static OrderItemGroupModifierModel()
        {
            // Paths naming what triggers a recompute: items of the modifiers collection, and the
            // ParentProduct of the base model.
            var path = ObjectPath.Create<OrderItemGroupModifierModel>(o => o.modifiers);
            var parent = ObjectPath.Create<OrderItemModifierModelBase>(o => o.ParentProduct);

            // CanDelete requires the parent to be deletable, the base rule to pass, and either a
            // zero binding minimum or a row that is unprinted and whose parent dish cannot take a
            // mark per unit. It is re-evaluated when the parent's CanDelete or State changes.
            // Price sums the non-deleted modifiers and recomputes on any child Price or Deleted
            // change, e.g. children priced 10 and 5 with the 5 deleted give 10.
            Tracker = GetWrapperFor<OrderItemGroupModifierModel>()
                .OverrideDependency(CanDeletePropertyKey, (m, baseEvaluator) => m.ParentProduct.CanDelete && (m.ChoiceBinding.MinimumAmount == 0 || !m.IsPrinted && !m.ParentProduct.Dish.CanSetMarkPerUnit()) && baseEvaluator(),
                    parent.Combine(CanDeleteProperty), parent.Combine(OrderItemWithChildrenModelBase.StateProperty))
                .AddDependency(PricePropertyKey, m => m.modifiers.Where(modifier => !modifier.Deleted).Sum(modifier => modifier.Price), path.Combine(PriceProperty),
                    path.Combine(DeletedProperty));
        }

        /// <summary>
        /// The base constructor runs before the null check on choiceBinding. The steps are ordered:
        /// modifiers must exist before the filter wraps it, both sources before the sorted
        /// composite, and placeholders are synced before Tracker is started and InitFinished is
        /// called.
        /// </summary>
        public OrderItemGroupModifierModel([NotNull] Guid id, [NotNull] IOrderItemProductModel orderItemProduct, [NotNull] IOrderModel order, [NotNull] IFixedGroupChoiceBinding choiceBinding)
            : base(id, orderItemProduct, order)
        {
            if (ReferenceEquals(choiceBinding, null))
                throw new ArgumentNullException("choiceBinding");
            ChoiceBinding = choiceBinding;
            modifiers = AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemChildModifierModel>());
            // Hides children for which IsPayFreeModifierThatMustBeHidden holds, given the parent
            // amount, the child price and the binding's default amount; the filter re-runs when a
            // child's Amount or Price changes. Hidden children stay in modifiers, so they still
            // count in Amount, Price and IsEmpty.
            var modifierSource = AddDisposable(ReadOnlyFilterCollection<IOrderItemChildModifierModel>.Create(modifiers,
                m => !m.ChoiceBindingEntry.IsPayFreeModifierThatMustBeHidden(m.ParentProduct.Amount, m.Price, m.ChoiceBindingEntry.GetDefaultAmount(orderItemProduct.BaseOrderItem)),
                OrderItemLeafModifierModel.AmountProperty, OrderItemModifierModelBase.PriceProperty));
            var modifierSourceCasting = ReadOnlyUpCastingObservableCollection<IOrderItemModel, IOrderItemChildModifierModel>.Create(modifierSource);

            // Watches Price on every item of Modifiers. Any change calls UpdateSalePrice, which
            // pushes sale prices down to all children; AddModifier suspends this for the instance
            // while it adds.
            modifiersPath = ObjectPath.Create<IOrderItemGroupModifierModel>(groupModifier => groupModifier.Modifiers).Combine(OrderItemModifierModelBase.PriceProperty);
            modifiersPath.PathDataChanged += OnPathDataChangedHandler;
            StartTracking(modifiersPath);

            zeroAmountModifiers = AddCollectionWithDisposableItems(new ObservableCollectionEx<OrderItemZeroAmountModifierModel>());
            var zeroAmountModifiersSource = ReadOnlyUpCastingObservableCollection<IOrderItemModel, OrderItemZeroAmountModifierModel>.Create(zeroAmountModifiers);

            // Both sources are merged and ordered by GroupModifiersComparer, so real and
            // placeholder rows interleave by binding rank.
            children = AddDisposable(ReadOnlySortingObservableCollection<IOrderItemModel>.Create(
                new CompositeCollectionEx<IOrderItemModel>(
                    modifierSourceCasting,
                    zeroAmountModifiersSource),
                new GroupModifiersComparer()));

            // modifiers is still empty here, so every child binding that passes the placeholder
            // conditions gets a placeholder row.
            UpdateZeroAmountModifiersAndAllergenGroups();

            StartTracking(Tracker);
            InitFinished();
        }

        protected override void DisposeCore()
        {
            // Unsubscribes before base disposal so a late path change cannot call UpdateSalePrice
            // on a disposed model.
            modifiersPath.PathDataChanged -= OnPathDataChangedHandler;
            base.DisposeCore();
        }

        /// <summary>
        /// Keeps availableModifier, which GetProxy, ApplyProxy, HasDifferencesWith and
        /// TryCreateChildrenForModifiersWithDefaultAmount read. A model built with the first
        /// constructor leaves it null.
        /// </summary>
        public OrderItemGroupModifierModel([NotNull] Guid id, [NotNull] IOrderItemProductModel orderItemProduct, [NotNull] IOrderModel order, [NotNull] IAvailableGroupModifierModel availableModifier)
            : this(id, orderItemProduct, order, availableModifier.ChoiceBinding)
        {
            this.availableModifier = availableModifier;
        }
        #endregion

        #region IOrderItemGroupModifierModel

        public IProductGroup ModifierProductGroup
        {
            get { return ChoiceBinding.ProductGroup; }
        }

        public int Rank
        {
            get { return ChoiceBinding.Rank; }
        }

        /// <summary>
        /// The group itself never carries a mark; marks live on the child entries.
        /// </summary>
        public ICommodityMarkInfo CommodityMark
        {
            get { return null; }
        }

        public IReadOnlyObservableCollection<IOrderItemChildModifierModel> Modifiers
        {
            get { return modifiers.ReadOnlyView; }
        }

        /// <summary>
        /// True only when there are no real children (hidden and deleted ones included) and no
        /// placeholders.
        /// </summary>
        public bool IsEmpty
        {
            get { return modifiers.IsEmpty() && zeroAmountModifiers.IsEmpty(); }
        }

        /// <summary>
        /// Unchecking is allowed only for a group whose binding minimum is zero.
        /// </summary>
        public bool CanUncheck
        {
            get { return ChoiceBinding.MinimumAmount == 0; }
        }

        /// <summary>
        /// Sums every real child, with no Deleted filter (unlike Price), and includes children
        /// hidden from Children.
        /// </summary>
        public decimal Amount
        {
            get { return modifiers.Sum(m => m.Amount); }
        }

        public override string Name
        {
            get
            {
                return ChoiceBinding.ProductGroup.Name;
            }
        }

        // ReSharper disable once MemberCanBeMadeStatic.Global It's an unimplemented property for IProductTreeEntity
        public string Code => string.Empty;

        public IFixedGroupChoiceBinding ChoiceBinding { get; }

        /// <summary>
        /// The group has no dish entry of its own, so reading this always throws.
        /// </summary>
        public IDishOrderEntryBuilder BaseOrderEntry
        {
            get { throw new NotSupportedException("Property BaseOrderEntry is not supported for GroupModifier"); }
        }

        public override IReadOnlyList<IOrderItemModel> Children
        {
            get { return children; }
        }

        /// <summary>
        /// Always true, even when both child sources are empty.
        /// </summary>
        public override bool HasChildren
        {
            get { return true; }
        }


        /// <summary>
        /// The group row itself is left out of linear lists; only its children are meant to appear
        /// there.
        /// </summary>
        public override bool IncludeInLinearList
        {
            get { return false; }
        }

        #endregion

        #region IUpdatePriceableItem

        /// <summary>
        /// Both arguments are ignored; any price change on any child re-prices the whole group.
        /// </summary>
        private void OnPathDataChangedHandler(ObjectPath.Path path, DependencyObject o)
        {
            UpdateSalePrice();
        }

        /// <summary>
        /// Does nothing once disposed or while the order builder has no items. It uses the given
        /// prices, falling back to Order.OrderPrices, and forwards them to every real child,
        /// deleted ones included.
        /// </summary>
        public override void UpdateSalePrice(IOrderPrices orderPrices = null)
        {
            if (IsDisposed) return;

            if (Order.Builder.Items.Count == 0) return;

            var prices = orderPrices ?? Order.OrderPrices;
            modifiers.ForEach(m => m.UpdateSalePrice(prices));
        }

        public override void UpdatePredefinedPriceIfNeed()
        {
            // Delegates to each real child; the group holds no predefined price of its own.
            modifiers.ForEach(m => m.UpdatePredefinedPriceIfNeed());
        }

        public decimal GetSalePriceIgnoringPredefinedPrice()
        {
            // Sum over all real children, deleted ones included.
            return modifiers.Sum(m => m.GetSalePriceIgnoringPredefinedPrice());
        }

        #endregion

        #region ILeafOrderItem

        public void ChangeAmount(decimal amount)
        {
            // The group amount is derived from its children, so it cannot be set directly.
            throw new NotSupportedException();
        }

        public override void SetPriceListDocumentId(Guid? priceListDocumentId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// After the base update, every real and placeholder child is pointed at the new Order so
        /// the whole subtree shares one order.
        /// </summary>
        protected override void OrderChanged(IOrderModel previousOrder, IOrderModel currentOrder)
        {
            base.OrderChanged(previousOrder, currentOrder);
            foreach (var modifier in modifiers)
            {
                modifier.Order = Order;
            }

            foreach (var zeroAmountModifier in zeroAmountModifiers)
            {
                zeroAmountModifier.Order = Order;
            }
        }

        #endregion

        protected override void OnInMultipleSelectionChanged()
        {
            // Entering multiple selection throws before the base handler runs, so only leaving it
            // is ever propagated.
            if (InMultipleSelection)
                throw new InvalidOperationException("Group modifier can't be in multiple selection");

            base.OnInMultipleSelectionChanged();
        }

        #region methods

        /// <summary>
        /// A null modifier throws. Tracking of modifiersPath is suspended for this instance during
        /// the add and the placeholder resync, and then exactly one UpdateSalePrice runs with the
        /// caller's prices.
        /// </summary>
        public void AddModifier(IOrderItemChildModifierModel modifier, IOrderPrices orderPrices)
        {
            if (ReferenceEquals(modifier, null))
                throw new ArgumentNullException("modifier");
            using (modifiersPath.WithoutTrackingOf(this))
            {
                modifiers.Add(modifier);
                UpdateZeroAmountModifiersAndAllergenGroups();
            }
            UpdateSalePrice(orderPrices);
        }

        protected override void OnFirstTimePrinted()
        {
            // Once printed, availableModifier is dropped. After that
            // TryCreateChildrenForModifiersWithDefaultAmount throws InvalidOperationException, and
            // the proxy constructor that GetProxy calls rejects the null.
            availableModifier = null;
        }

        #endregion

        public override void SetDeleted()
        {
            throw new NotSupportedException("OrderItemGroupModifierModel does not support deletion");
        }

        public override string ToActionLogString()
        {
            // Produces text in the form "Modifier <Name> id=<Id>, amount=<Amount>".
            return string.Format("Modifier {0} id={1}, amount={2}", Name, Id, Amount);
        }

        private IAvailableGroupModifierModel availableModifier;
        private readonly ObjectPath.LinearPath modifiersPath;

        /// <summary>
        /// Only an Added row can be edited; any other state throws InvalidOperationException.
        /// </summary>
        public IOrderItemGroupModifierProxy GetProxy(bool isNew)
        {
            if (State != OrderProductState.Added)
                throw new InvalidOperationException();
            return new OrderItemGroupModifierProxy(availableModifier, isNew);
        }

        public void ApplyProxy([NotNull] IOrderItemGroupModifierProxy proxy)
        {
            // Rejects a null proxy, then an item that is no longer in the Added state.
            if (ReferenceEquals(proxy, null))
                throw new ArgumentNullException("proxy");
            if (State != OrderProductState.Added)
                throw new InvalidOperationException();

            // Pairs current and proxied amounts by position, which matches proxies from GetProxy
            // because they are built in AvailableModifiers order; Zip stops at the shorter list.
            // Only changed pairs are kept, e.g. current [0,2,1] and proxy [1,2,0] give the first
            // and third pairs.
            var pairs = availableModifier.AvailableModifiers
                .Zip(proxy.Modifiers, (am, pm) => new { am, pm })
                .Where(pair => pair.am.Amount != pair.pm.Amount)
                .ToList();

            // The license flag is read once, so every pair in this call takes the same marked
            // path.
            var isMultiQtyMarksActive = Services.License.IsMultiQtyMarksActive;

            foreach (var modifierChange in pairs)
            {
                // Products that can take a mark go to a marked path; all others change plain
                // amounts.
                if (modifierChange.pm.Product.BaseProduct.CanSetMark())
                {
                    if (isMultiQtyMarksActive)
                    {
                        ApplyProxyForMultiQtyMarks(modifierChange.am, modifierChange.pm);
                    }
                    else
                    {
                        ApplyProxyForSingleMark(modifierChange.am, modifierChange.pm);
                    }
                }
                else
                {
                    ApplyProxyForNonMarkedModifier(modifierChange.am, modifierChange.pm);
                }
            }
            // Placeholders are resynced once after all pairs, so bindings whose real child was
            // removed get a placeholder again.
            UpdateZeroAmountModifiersAndAllergenGroups();
        }

        /// <summary>
        /// Keeps at most one marked child (all codes merged into one entry) and one unmarked child
        /// per product. A requested amount of 0 zeroes and removes every non-deleted child of the
        /// product and returns early.
        /// </summary>
        private void ApplyProxyForMultiQtyMarks(IAvailableChildModifierModel availableChildModifierModel, IOrderItemChildModifierProxy proxyModifier)
        {
            if (proxyModifier.Amount == 0)
            {
                foreach (var child in modifiers.Where(m => m.ChoiceBinding.Product == availableChildModifierModel.ChoiceBinding.Product && !m.Deleted).ToList())
                {
                    child.ChangeAmount(0);
                    modifiers.RemoveAndDispose(child);
                }
                return;
            }

            // Number of marked entries the proxy found for this product when it was created.
            var currentMarkCount = proxyModifier.CurrentMarkModifiers.Count();

            // Fewer units requested than marked entries: the first Amount entries are kept and
            // codes are stripped from the rest. For example, 3 marked entries and amount 2 keep
            // two entries, delete the third's codes and give a marked child of amount 2.
            if (currentMarkCount > proxyModifier.Amount)
            {
                //Remove additional marking of this product
                var leftModifier = proxyModifier.CurrentMarkModifiers.Take(proxyModifier.Amount).ToList();
                var discardedModifiers = proxyModifier.CurrentMarkModifiers.Skip(proxyModifier.Amount).ToList();
                foreach (var discardedModifier in discardedModifiers)
                {
                    // Flattens the per-unit code lists, skipping null units, into code ids. A null
                    // Codes gives a null list, and that entry is skipped.
                    var internalCodes = discardedModifier.Codes?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
                                                                .Select(c => c.Id)
                                                                .ToList();

                    if (internalCodes != null && internalCodes.Any())
                    {
                        discardedModifier.DeleteIdentifierCodes(internalCodes);
                    }
                }

                UpdateOrCreateModifierWithMarks(availableChildModifierModel, leftModifier, proxyModifier.Amount);
            }
            else
            {
                // Marks cover only part of the amount. For example, 1 marked entry and amount 3
                // give a marked child of 1 and an unmarked child of 2; with no marked entries the
                // marked child is removed and the unmarked one gets 3.
                var othersCount = proxyModifier.Amount - currentMarkCount;
                UpdateOrCreateModifierWithMarks(availableChildModifierModel, proxyModifier.CurrentMarkModifiers, currentMarkCount);
                if (othersCount > 0)
                {
                    UpdateOrCreateModifierWithoutMarks(availableChildModifierModel, othersCount);
                }
            }

            //If we have created (with marking) or updated (by adding mark) enough amount of this product, then we need to delete child modifier without marking if it is exist
            if (currentMarkCount >= proxyModifier.Amount)
            {
                // When marks cover the whole amount, the unmarked remainder is removed. The equal
                // case reaches here through the else branch, which leaves the unmarked child
                // untouched when othersCount is 0.
                var childModifier = FindModifier(availableChildModifierModel, false);
                if (childModifier != null)
                {
                    childModifier.ChangeAmount(0);
                    modifiers.RemoveAndDispose(childModifier);
                }
            }
        }

        /// <summary>
        /// With a positive markCount, merges every entry's codes into one entry and sets that
        /// child's amount to markCount. If no marked child exists, the first entry becomes the new
        /// child's entry and its Id the child's Id. Callers pass a markCount no larger than the
        /// entry count, so First has an item. A markCount of 0 removes the marked child.
        /// </summary>
        private void UpdateOrCreateModifierWithMarks(
            IAvailableChildModifierModel availableChildModifierModel, 
            ICollection<IChoiceBindingEntryBuilder> currentMarkModifiers, 
            int markCount)
        {
            var childModifier = FindModifier(availableChildModifierModel, true);
            if (markCount > 0)
            { 
                if (childModifier != null)
                {
                    var existingEntry = childModifier.ChoiceBindingEntry;
                    //Combine all identifier codes in one existing entry
                    CombineMarksIntoEntry(existingEntry 
                        ,currentMarkModifiers.Where(m => m != existingEntry));

                    childModifier.ChangeAmount(markCount);
                }
                else
                {
                    var firstEntry = currentMarkModifiers.First();
                    CombineMarksIntoEntry(firstEntry
                        , currentMarkModifiers.Skip(1));

                    modifiers.Add(new OrderItemChildModifierModel(
                                            firstEntry.Id,
                                            ParentProduct,
                                            Order,
                                            this,
                                            availableChildModifierModel,
                                            firstEntry,
                                            markCount
                                        ));
                }
            }
            else if (childModifier != null)
            {
                childModifier.ChangeAmount(0);
                modifiers.RemoveAndDispose(childModifier);
            }
        }

        /// <summary>
        /// Copies each source's flattened codes into the target's unit; sources with null or empty
        /// codes are skipped. The sources themselves are not changed here.
        /// </summary>
        private static void CombineMarksIntoEntry(
            IChoiceBindingEntryBuilder targetEntry,
            IEnumerable<IChoiceBindingEntryBuilder> sourceEntries )
        {
            foreach (var sourceEntry in sourceEntries)
            {
                var identifierCodes = sourceEntry.Codes?.SelectMany(unit => unit ?? Enumerable.Empty<OrderItemIdentifierCode>())
                                                        .ToArray();
                if (identifierCodes != null && identifierCodes.Length > 0)
                {
                    targetEntry.AddIdentifierCodesToUnit(identifierCodes);
                }
            }
        }

        /// <summary>
        /// Sets the unmarked child of the product to count, creating it if missing; a count of 0 or
        /// less removes an existing one.
        /// </summary>
        private void UpdateOrCreateModifierWithoutMarks(IAvailableChildModifierModel availableChildModifierModel, int count)
        {
            var childModifier = FindModifier(availableChildModifierModel, false);
            if (count > 0)
            { 
                if (childModifier != null)
                {
                    childModifier.ChangeAmount(count);
                }
                else
                {
                    AddModifierWithoutMarks(availableChildModifierModel, count);
                }
            }
            else if (childModifier != null)
            {
                childModifier.ChangeAmount(0);
                modifiers.RemoveAndDispose(childModifier);
            }
        }

        /// <summary>
        /// Returns the first non-deleted child of the same product whose skip flag differs from
        /// withMarkingRequired: true finds a marked child, false finds one whose mark scanning was
        /// skipped. Returns null when none matches.
        /// </summary>
        private IOrderItemChildModifierModel FindModifier(IAvailableChildModifierModel availableChildModifierModel, bool withMarkingRequired)
        {
            return modifiers.FirstOrDefault(m =>
                m.ChoiceBinding.Product == availableChildModifierModel.ChoiceBinding.Product
                && !m.Deleted
                && m.ChoiceBindingEntry.IsCommodityMarkScanningSkipped != withMarkingRequired);
        }

        /// <summary>
        /// Single-mark mode gives each marked entry its own child of amount 1. Entries new to the
        /// group are added, children of this product whose entry left the proxy are removed, and
        /// the rest of the amount becomes one new unmarked child. For example, amount 3 with one
        /// already-present entry leaves that child and adds an unmarked child of 2.
        /// </summary>
        private void ApplyProxyForSingleMark(IAvailableChildModifierModel availableChildModifierModel, IOrderItemChildModifierProxy proxyModifier)
        {
            //Finding the changes of modifiers
            var (newModifiers, oldModifiers, otherCount) = GetProxyModifierChanges(availableChildModifierModel, proxyModifier);

            //Adding new modifiers
            foreach (var newModifierEntry in newModifiers)
            {
                modifiers.Add(new OrderItemChildModifierModel(
                    newModifierEntry.Id, 
                    ParentProduct,
                    Order, 
                    this,
                    availableChildModifierModel,
                    newModifierEntry,
                    1));
            }

            RemoveOldModifiers(oldModifiers);

            AddModifierWithoutMarks(availableChildModifierModel, otherCount);
        }

        private void ApplyProxyForNonMarkedModifier(IAvailableChildModifierModel availableChildModifierModel, IOrderItemChildModifierProxy proxyModifier)
        {
            // Switches on the current amount. From 0 a new child with a fresh id takes the proxied
            // amount. From a positive amount to another positive one, the existing child is
            // resized. A drop to 0 falls through to the removal below.
            switch (availableChildModifierModel.Amount)
            {
                case 0:
                    modifiers.Add(new OrderItemChildModifierModel(
                        Guid.NewGuid(),
                        ParentProduct,
                        Order,
                        this,
                        availableChildModifierModel,
                        proxyModifier.Amount));
                    return;

                case > 0 when proxyModifier.Amount > 0:
                    // Relies on exactly one child for this product; Single throws on none or
                    // several.
                    modifiers.Single(m => m.ChoiceBinding.Product == availableChildModifierModel.ChoiceBinding.Product)
                                .ChangeAmount(proxyModifier.Amount);
                    break;
            }

            //Remove zero amount modifier
            if (proxyModifier.Amount == 0)
            {
                // Zeroes the amount before removal, as the other removal paths also do.
                var modifier = modifiers.Single(m => m.ChoiceBinding.Product == availableChildModifierModel.ChoiceBinding.Product);
                modifier.ChangeAmount(0);
                modifiers.RemoveAndDispose(modifier);
            }
        }

        /// <summary>
        /// New entries are proxy entries that back no child anywhere in the group; old ones are
        /// this product's child entries missing from the proxy. Both use the entries' default
        /// equality. otherCount can go negative, e.g. amount 1 with 2 entries gives -1, which
        /// AddModifierWithoutMarks ignores.
        /// </summary>
        private (IChoiceBindingEntryBuilder[] newModifiers, IChoiceBindingEntryBuilder[] oldModifiers, int otherCount) GetProxyModifierChanges(IAvailableChildModifierModel availableModifier, IOrderItemChildModifierProxy proxyModifier)
        {
            var newModifiers = proxyModifier.CurrentMarkModifiers.Except(modifiers.Select(m => m.ChoiceBindingEntry)).ToArray();

            var oldModifiers = modifiers
                .Where(m => m.ChoiceBinding.Product == availableModifier.ChoiceBinding.Product)
                .Select(m => m.ChoiceBindingEntry)
                .Except(proxyModifier.CurrentMarkModifiers)
                .ToArray();

            var otherCount = proxyModifier.Amount - proxyModifier.CurrentMarkModifiers.Count();

            return (newModifiers, oldModifiers, otherCount);
        }

        /// <summary>
        /// Finds the single child backed by each entry, zeroes it, then removes and disposes it.
        /// Single throws if an entry backs no child or several.
        /// </summary>
        private void RemoveOldModifiers(IChoiceBindingEntryBuilder[] childrenToRemove)
        {
            //Removing of old modifiers
            foreach (var childToRemove in childrenToRemove.Select(item =>
                modifiers.Single(m => m.ChoiceBindingEntry == item)))
            {
                childToRemove.ChangeAmount(0);
                modifiers.RemoveAndDispose(childToRemove);
            }
        }

        private void AddModifierWithoutMarks(IAvailableChildModifierModel availableChildModifierModel, int count)
        {
            // A zero or negative remainder, as GetProxyModifierChanges can produce, adds nothing.
            if (count <= 0)
            {
                return;
            }

            var choiceBindingEntry = Services.Orders.GetNewChoiceBindingEntry(
                Guid.NewGuid(),
                availableChildModifierModel.ChoiceBinding,
                ModifierProductGroup,
                Rank);

            // Flagged as skipped so FindModifier with withMarkingRequired false finds this child
            // later.
            choiceBindingEntry.IsCommodityMarkScanningSkipped = true;

            modifiers.Add(new OrderItemChildModifierModel(
                choiceBindingEntry.Id,
                ParentProduct,
                Order,
                this,
                availableChildModifierModel,
                choiceBindingEntry,
                count
            ));
        }

        /// <summary>
        /// Rejects a null array. Removes and disposes the listed children, then resyncs so their
        /// default-amount bindings can come back as placeholders.
        /// </summary>
        public void RemoveRealModifiersWithZeroAmount([NotNull] params IOrderItemChildModifierModel[] childModifiersToRemove)
        {
            if (childModifiersToRemove == null)
                throw new ArgumentNullException("childModifiersToRemove");
            modifiers.RemoveAndDispose(childModifiersToRemove);
            UpdateZeroAmountModifiersAndAllergenGroups();
        }

        /// <summary>
        /// Only allowed in the Added state. True when the total differs or any positional pair
        /// differs, e.g. current [2,1] and proxy [1,2] both total 3 but still differ.
        /// </summary>
        public bool HasDifferencesWith([NotNull] IOrderItemGroupModifierProxy proxy)
        {
            if (State != OrderProductState.Added)
                throw new InvalidOperationException();
            return
                Amount != proxy.Amount ||
                availableModifier.AvailableModifiers
                    .Zip(proxy.Modifiers, (am, p) => am.Amount == p.Amount)
                    .Any(equility => !equility);
        }

        #region ZeroAmountModifiers

        /// <summary>
        /// Conditions, when a zero amount modifier is expected for a child binding:
        /// 1. ChoiceBinding default amount != 0
        /// 2. HideIfDefaultAmount is true or relative number of modifiers is displayed
        /// 3. No real modifier for binding.
        /// 4. Binding is not a zero mutex modifier.
        /// 
        /// Zero amount modifiers that are no longer expected are removed.
        /// </summary>
        private void UpdateZeroAmountModifiersAndAllergenGroups()
        {
            // Keyed by binding. Keys stay unique because only this method adds placeholders, and
            // only for bindings without one.
            var zeroAmountModifierByBinding = zeroAmountModifiers.ToDictionary(m => m.ChoiceBinding);

            // Includes deleted real children, so a deleted modifier still suppresses its
            // placeholder.
            var realModifierProductIds = modifiers.Select(m => m.ChoiceBinding.Product.Id).ToHashSet();

            // Read on every call, so a config change takes effect at the next resync.
            var showDeltaAmount = Services.Config.CafeSetup.Instance.DisplayRelativeNumberOfModifiers;

            // For example, a binding with default amount 1, HideIfDefaultAmount false, relative
            // display on, no real child and not a zero mutex modifier is expected to have a
            // placeholder.
            var expectedZeroAmountModifiers = ChoiceBinding
                .ChildBindings
                .Where(cb =>
                    cb.DefaultAmount > 0
                    && (cb.HideIfDefaultAmount || showDeltaAmount)
                    && !realModifierProductIds.Contains(cb.Product.Id)
                    && !cb.IsZeroMutexModifier(Parent.BaseOrderItem, ChoiceBinding)
                ).ToHashSet();

            var toAdd = expectedZeroAmountModifiers.Except(zeroAmountModifierByBinding.Keys);

            foreach (var child in toAdd)
            {
                zeroAmountModifiers.Add(new OrderItemZeroAmountModifierModel(Guid.NewGuid(), Order, ParentProduct, this, child, ChoiceBinding.ProductGroup));
            }

            // Placeholders whose binding no longer qualifies, e.g. one whose product now has a
            // real child, are removed and disposed.
            var toRemove = zeroAmountModifierByBinding.Values.Where(x => !expectedZeroAmountModifiers.Contains(x.ChoiceBinding));

            foreach (var child in toRemove)
            {
                zeroAmountModifiers.Remove(child);
                child.Dispose();
            }

            // Recomputed here after every resync, from the product ids of the real children.
            HasAllergenGroups = GetAllergenGroups().Any();
        }

        #endregion

        #region GroupModifiersComparer

        /// <summary>
        /// Orders children by binding rank, with equal ranks comparing as 0. An item that is
        /// neither a child modifier nor a zero-amount modifier throws an InvalidCastException.
        /// </summary>
        private sealed class GroupModifiersComparer : IComparer<IOrderItemModel>
        {
            public int Compare(IOrderItemModel x, IOrderItemModel y)
            {
                Func<IOrderItemModel, int> getRank = item =>
                {
                    if (item is IOrderItemChildModifierModel model) return model.ChoiceBinding.Rank;
                    return ((IOrderItemZeroAmountModifierModel)item).ChoiceBinding.Rank;
                };

                return getRank(x).CompareTo(getRank(y));
            }
        }

        #endregion
              
        #region OrderItemGroupModifierProxy

        /// <summary>
        /// Editable snapshot used by GetProxy. It holds one child proxy per available modifier, in
        /// AvailableModifiers order, which ApplyProxy and HasDifferencesWith rely on when they pair
        /// by position. Its Amount, CanAddOne and IsValid are derived from the children.
        /// </summary>
        private sealed class OrderItemGroupModifierProxy
            : DisposableModelBase<OrderItemGroupModifierProxy>,
                IOrderItemGroupModifierProxy
        {
            private readonly ObservableCollectionEx<IOrderItemChildModifierProxy> modifiers;
            private readonly IAvailableGroupModifierModel availableModifier;

            public OrderItemGroupModifierProxy([NotNull] IAvailableGroupModifierModel availableModifier, bool isNew)
            {
                // Rejects a null availableModifier, which is the case once the group has been
                // printed.
                if (ReferenceEquals(availableModifier, null))
                    throw new ArgumentNullException("availableModifier");
                this.availableModifier = availableModifier;
                Owner = availableModifier.Owner;
                IsNew = isNew;
                ModifierProductGroup = availableModifier.ChoiceBinding.ProductGroup;
                Rank = availableModifier.ChoiceBinding.Rank;
                modifiers = AddCollectionWithDisposableItems(new ObservableCollectionEx<IOrderItemChildModifierProxy>());
                // Each child proxy gets the marked entries found for its product.
                modifiers.Set(availableModifier.AvailableModifiers.Select(am => new OrderItemChildModifierProxy(am, this, GetMarkModifiersForAvailableModifier(am))));
                ModifiersProxy = AddDisposable(ScrollProxyList<IOrderItemChildModifierProxy>.Create(modifiers, true));

                StartTracking(Tracker);
            }

            /// <summary>
            /// Scans every group modifier of the owner, not only this one, for children whose dish
            /// matches the product, can take a mark and require one. The sequence is lazy, and the
            /// child proxy constructor materialises it.
            /// </summary>
            private IEnumerable<IChoiceBindingEntryBuilder> GetMarkModifiersForAvailableModifier(IAvailableChildModifierModel modifier)
            {
                return Owner.Modifiers.Where(x => x is IOrderItemGroupModifierModel).OfType<IOrderItemGroupModifierModel>()
                    .SelectMany(x => x.Modifiers)
                    .Where(m =>
                        m.BaseOrderEntry.Dish.Id == modifier.Product.BaseProduct.Id
                        && m.BaseOrderEntry.Dish.CanSetMark()
                        && m.IsCommodityMarkRequired)
                    .Select(m => m.ChoiceBindingEntry);
            }

            #region properties

            /// <summary>
            /// Read-only and set only by Tracker, as the sum of child amounts.
            /// </summary>
            private static readonly DependencyPropertyKey AmountPropertyKey =
                RegisterReadOnly((OrderItemGroupModifierProxy o) => o.Amount, 0);

            public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

            public int Amount
            {
                get { return (int)GetValue(AmountProperty); }
            }

            public int MinimumAmount
            {
                get
                {
                    return availableModifier.MinimumAmount;
                }
            }

            public int MaximumAmount
            {
                get { return availableModifier.MaximumAmount; }
            }

            private static readonly DependencyPropertyKey CanAddOnePropertyKey =
                RegisterReadOnly((OrderItemGroupModifierProxy o) => o.CanAddOne, false);

            public static readonly DependencyProperty CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;

            public bool CanAddOne
            {
                get { return (bool)GetValue(CanAddOneProperty); }
            }

            private static readonly DependencyPropertyKey IsValidPropertyKey =
                RegisterReadOnly((OrderItemGroupModifierProxy o) => o.IsValid, false);

            public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

            public bool IsValid
            {
                get { return (bool)GetValue(IsValidProperty); }
            }

            #endregion

            #region comands

            public string Name
            {
                get { return availableModifier.ProductTreeNode.Name; }
            }

            public IReadOnlyObservableCollection<IOrderItemChildModifierProxy> Modifiers
            {
                get { return modifiers.ReadOnlyView; }
            }

            public ScrollProxyList<IOrderItemChildModifierProxy> ModifiersProxy { get; }

            public IProductGroup ModifierProductGroup { get; }

            public IOrderItemProductModel Owner { get; }

            public int Rank { get; }

            public bool IsNew { get; }

            public IUser GroupModifiersAdditionCancelAuthUser { get; set; }

            #endregion

            #region tracking

            /// <summary>
            /// Amount is the sum of child amounts and updates when any child's Amount changes.
            /// CanAddOne is Amount below MaximumAmount. IsValid needs all children valid and Amount
            /// within the group's range. For example, min 1, max 3 and child amounts 2 and 2 give
            /// Amount 4, CanAddOne false and IsValid false.
            /// </summary>
            private static readonly DependenciesTracker<OrderItemGroupModifierProxy> Tracker =
                new DependenciesTracker<OrderItemGroupModifierProxy>()
                    .AddDependency(AmountPropertyKey, o => o.modifiers.Sum(m => m.Amount),
                        ObjectPath.Create<OrderItemGroupModifierProxy>(o => o.modifiers).Combine(OrderItemChildModifierProxy.AmountProperty))
                    .AddDependency(CanAddOnePropertyKey, o => o.Amount < o.MaximumAmount, AmountProperty)
                    .AddDependency(IsValidPropertyKey,
                        o => (o.modifiers.All(m => m.IsValid)) && (o.Amount >= o.MinimumAmount) && (o.Amount <= o.MaximumAmount),
                        ObjectPath.Create<OrderItemGroupModifierProxy>(o => o.modifiers)
                        .Combine(OrderItemChildModifierProxy.IsValidProperty), AmountProperty);

            #endregion
        }

        #endregion

        #region OrderItemChildModifierProxy

        /// <summary>
        /// Proxy for one available child modifier. Its Amount is the editable value, and its limits
        /// come from the available modifier at creation.
        /// </summary>
        private sealed class OrderItemChildModifierProxy :
            DisposableModelBase<OrderItemChildModifierProxy>,
            IOrderItemChildModifierProxy
        {
            private readonly int max;
            private readonly IOrderItemGroupModifierProxy group;

            public OrderItemChildModifierProxy([NotNull] IAvailableChildModifierModel availableModifier, IOrderItemGroupModifierProxy group, [NotNull] IEnumerable<IChoiceBindingEntryBuilder> markModifiers)
            {
                // Rejects null availableModifier and markModifiers; group is stored without a
                // check.
                if (ReferenceEquals(availableModifier, null))
                    throw new ArgumentNullException("availableModifier");
                if (ReferenceEquals(markModifiers, null))
                    throw new ArgumentNullException("markModifiers");
                Product = availableModifier.Product;
                FixedChoiceBinding = availableModifier.ChoiceBinding;
                this.group = group;
                // Copied into a list, so later changes to the owner's modifiers do not change this
                // snapshot.
                CurrentMarkModifiers = markModifiers.ToList();
                // Starts from the current amount, so an unedited proxy produces no change pair in
                // ApplyProxy.
                Amount = availableModifier.Amount;
                MinAmount = availableModifier.MinimumAmount;
                max = availableModifier.MaximumAmount;
                AmountIndependentOfParentAmount = availableModifier.ChoiceBinding.AmountIndependentOfParentAmount;
                SalePrice = availableModifier.SalePrice;
                StartTracking(Tracker);
            }

            #region properties

            public static readonly DependencyProperty AmountProperty =
                DependencyPropertyHelper<OrderItemChildModifierProxy>.Register(o => o.Amount, 0);

            public int Amount
            {
                get { return (int)GetValue(AmountProperty); }
                set { SetValue(AmountProperty, value); }
            }

            public int MinAmount { get; }

            private static readonly DependencyPropertyKey CanAddOnePropertyKey =
                RegisterReadOnly((OrderItemChildModifierProxy o) => o.CanAddOne, false);

            public static readonly DependencyProperty CanAddOneProperty = CanAddOnePropertyKey.DependencyProperty;

            public bool CanAddOne
            {
                get { return (bool)GetValue(CanAddOneProperty); }
            }

            private static readonly DependencyPropertyKey CanRemoveOnePropertyKey =
                RegisterReadOnly((OrderItemChildModifierProxy o) => o.CanRemoveOne, false);

            public static readonly DependencyProperty CanRemoveOneProperty = CanRemoveOnePropertyKey.DependencyProperty;

            public bool CanRemoveOne
            {
                get { return (bool)GetValue(CanRemoveOneProperty); }
            }

            private static readonly DependencyPropertyKey IsValidPropertyKey =
                RegisterReadOnly((OrderItemChildModifierProxy o) => o.IsValid, false);

            public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

            public bool IsValid
            {
                get { return (bool)GetValue(IsValidProperty); }
            }

            #endregion

            public IProductModel Product { get; }

            public string Name
            {
                get { return Product.Name; }
            }

            public string LocalizedName
            {
                get { return Product.LocalizedName; }
            }

            public bool AmountIndependentOfParentAmount { get; }

            public IFixedChildChoiceBinding FixedChoiceBinding { get; }

            public ICollection<IChoiceBindingEntryBuilder> CurrentMarkModifiers { get; }

            public decimal SalePrice { get; }

            #region tracking

            /// <summary>
            /// CanAddOne needs this child below its maximum and the group still able to grow.
            /// CanRemoveOne needs the amount above the minimum, and IsValid needs it within both.
            /// For example, max 2 and amount 1 in a group already at its maximum gives CanAddOne
            /// false.
            /// </summary>
            private static readonly DependenciesTracker<OrderItemChildModifierProxy> Tracker = new DependenciesTracker<OrderItemChildModifierProxy>()
                .AddDependency(CanAddOnePropertyKey,
                    o => o.Amount < o.max && o.group.CanAddOne,
                    AmountProperty, ObjectPath.Create<OrderItemChildModifierProxy>(o => o.group).Combine(OrderItemGroupModifierProxy.CanAddOneProperty))
                .AddDependency(CanRemoveOnePropertyKey,
                    o => o.Amount > o.MinAmount,
                    AmountProperty)
                .AddDependency(IsValidPropertyKey,
                    o => (o.Amount >= o.MinAmount) && (o.Amount <= o.max),
                    AmountProperty);

            #endregion

            public override string ToString()
            {
                return Product.Name;
            }
        }

        #endregion

        /// <summary>
        /// Throws when availableModifier is null. Builds children for default-amount bindings with
        /// no current amount into a local list, which is added to modifiers only if every build
        /// succeeds. Returns true and resyncs placeholders even when nothing qualified.
        /// </summary>
        public bool TryCreateChildrenForModifiersWithDefaultAmount(
            Func<IOrderModel, IDishOrderEntry, IProductOrderItem, bool, IReadOnlyCollection<string>,
                (CommodityMarkState, ICommodityMarkInfo, List<string>)> getCommodityMarkForDish)
        {
            if (availableModifier is null)
                throw new InvalidOperationException();

            var availableModifiers = availableModifier.AvailableModifiers
                .Where(availableChildModifier => availableChildModifier.Amount == 0 && availableChildModifier.DefaultAmount > 0)
                .ToList();
            if (availableModifiers.Any())
            { 
                var groupModifiers = new List<IOrderItemChildModifierModel>();

                var isMultiQtyMarksActive = Services.License.IsMultiQtyMarksActive;
                // Any stops at the first failure, so later modifiers are not attempted. On false
                // nothing is added and placeholders are not resynced.
                if (availableModifiers.Select(availableGroupModifier =>
                        isMultiQtyMarksActive
                            ? TryCreateMultiQtyMarkGroupModifier(availableGroupModifier, groupModifiers, getCommodityMarkForDish)
                            : TryCreateSingleMarkGroupModifier(availableGroupModifier, groupModifiers, getCommodityMarkForDish)
                    )
                    .Any(success => !success))
                {
                    return false;
                }

                modifiers.AddRange(groupModifiers);
            }

            UpdateZeroAmountModifiersAndAllergenGroups();
            return true;
        }

        private bool TryCreateMultiQtyMarkGroupModifier(IAvailableChildModifierModel availableGroupModifier,
            ICollection<IOrderItemChildModifierModel> groupModifiers,
            Func<IOrderModel, IDishOrderEntry, IProductOrderItem, bool, IReadOnlyCollection<string>,
                (CommodityMarkState, ICommodityMarkInfo, List<string>)> getCommodityMarkForDish)

        {
            // A fresh entry for this binding, placed under the group's product group and rank.
            var tempChoiceBindingEntry = Services.Orders.GetNewChoiceBindingEntry(
                Guid.NewGuid(),
                availableGroupModifier.ChoiceBinding,
                availableModifier.ChoiceBinding.ProductGroup,
                availableModifier.ChoiceBinding.Rank);

            // The last argument lists mark barcodes already held by children built earlier in this
            // call.
            var (markState, commodityMark, codeValues) = getCommodityMarkForDish(
                Order,
                tempChoiceBindingEntry,
                availableModifier.Owner.ProductOrderItem,
                false,
                groupModifiers.Where(m => m.CommodityMark?.MarkBarcode != null).Select(m => m.CommodityMark.MarkBarcode).ToList());

            // CannotSetMark fails the whole call. Canceled or NotRequired gives one unmarked child
            // with the full default amount.
            switch (markState)
            {
                case CommodityMarkState.CannotSetMark:
                    return false;
                case CommodityMarkState.Canceled or CommodityMarkState.NotRequired:
                    groupModifiers.Add(
                        new OrderItemChildModifierModel(
                            tempChoiceBindingEntry.Id,
                            ParentProduct,
                            Order,
                            this,
                            availableGroupModifier,
                            tempChoiceBindingEntry,
                            availableGroupModifier.DefaultAmount ));
                    return true;
                default:
                    // Returned codes become identifier codes on the entry, and the child's amount
                    // is the code count rather than the default amount, e.g. default 3 and two
                    // codes give amount 2.
                    if (codeValues != null && codeValues.Count > 0)
                    {
                        var ids = codeValues.Select(codeValue =>
                            new OrderItemIdentifierCode(
                                Guid.NewGuid(), 
                                new IdentifierCode(codeValue),
                                IdentifierCodeFlags.Egais | IdentifierCodeFlags.IsMultiMark | IdentifierCodeFlags.RequestedDeclaration))
                            .ToArray();

                        tempChoiceBindingEntry.AddIdentifierCodesToUnit(ids);

                        tempChoiceBindingEntry.SetMark(commodityMark, codeValues);

                        groupModifiers.Add(
                            new OrderItemChildModifierModel(
                                tempChoiceBindingEntry.Id,
                                ParentProduct,
                                Order,
                                this,
                                availableGroupModifier,
                                tempChoiceBindingEntry,
                                codeValues.Count ));
                        return true;
                    }

                    // Without codes, Skipped either adds the default amount to a skipped child
                    // already built for this product or adds a new flagged child; any other state
                    // fails.
                    if (markState == CommodityMarkState.Skipped)
                    {
                        var existingChild = groupModifiers.FirstOrDefault(m => m.ChoiceBinding.Product == tempChoiceBindingEntry.Dish && m.ChoiceBindingEntry.IsCommodityMarkScanningSkipped);
                        if (existingChild != null)
                        {
                            existingChild.ChangeAmount(existingChild.Amount + availableGroupModifier.DefaultAmount);
                        }
                        else
                        {
                            tempChoiceBindingEntry.IsCommodityMarkScanningSkipped = true;

                            groupModifiers.Add(
                                new OrderItemChildModifierModel(
                                    tempChoiceBindingEntry.Id,
                                    ParentProduct,
                                    Order,
                                    this,
                                    availableGroupModifier,
                                    tempChoiceBindingEntry,
                                    availableGroupModifier.DefaultAmount));
                        }

                        return true;
                    }
                    else
                        return false;
            }
        }

        private bool TryCreateSingleMarkGroupModifier(IAvailableChildModifierModel availableGroupModifier,
            ICollection<IOrderItemChildModifierModel> groupModifiers,
            Func<IOrderModel, IDishOrderEntry, IProductOrderItem, bool, IReadOnlyCollection<string>,
                (CommodityMarkState, ICommodityMarkInfo, List<string>)> getCommodityMarkForDish)

        {
            // Asks the callback once per unit, index 0 to DefaultAmount - 1.
            foreach (var unitIndex in Enumerable.Range(0, availableGroupModifier.DefaultAmount))
            {
                var choiceBindingEntry = Services.Orders.GetNewChoiceBindingEntry(
                    Guid.NewGuid(),
                    availableGroupModifier.ChoiceBinding,
                    availableModifier.ChoiceBinding.ProductGroup,
                    availableModifier.ChoiceBinding.Rank);

                var (markState, commodityMark, codeValues) = getCommodityMarkForDish(
                    Order,
                    choiceBindingEntry,
                    availableModifier.Owner.ProductOrderItem,
                    false,
                    groupModifiers.Where(m => m.CommodityMark?.MarkBarcode != null).Select(m => m.CommodityMark.MarkBarcode).ToList());

                // Fails the whole call; the caller discards the partial list.
                if (markState == CommodityMarkState.CannotSetMark)
                    return false;

                // Cancel stops the loop and adds one row with the units that were not yet added
                // before it.
                if (markState == CommodityMarkState.Canceled)
                {
                    groupModifiers.Add(
                        new OrderItemChildModifierModel(
                            choiceBindingEntry.Id,
                            ParentProduct,
                            Order,
                            this,
                            availableGroupModifier,
                            choiceBindingEntry,
                            availableGroupModifier.DefaultAmount - unitIndex));
                    break;
                }

                // Set for every other state, including Skipped, so skipped units carry the flag.
                choiceBindingEntry.SetMark(commodityMark, codeValues);
                choiceBindingEntry.IsCommodityMarkScanningSkipped = markState == CommodityMarkState.Skipped;

                // Skipped units merge into one child, e.g. states scanned, skipped, skipped for
                // default 3 give a marked child of 1 and a skipped child of 2.
                if (markState == CommodityMarkState.Skipped)
                {
                    var existingChild = groupModifiers.FirstOrDefault(
                        m => m.ChoiceBinding.Product == choiceBindingEntry.Dish
                             && m.ChoiceBindingEntry.IsCommodityMarkScanningSkipped);

                    if (existingChild != null)
                    {
                        existingChild.ChangeAmount(existingChild.Amount + 1);
                        continue;
                    }
                }

                // Each unit that is not skipped gets its own child of amount 1.
                groupModifiers.Add(
                    new OrderItemChildModifierModel(
                        choiceBindingEntry.Id,
                        ParentProduct,
                        Order,
                        this,
                        availableGroupModifier,
                        choiceBindingEntry,
                        1));
            }

            return true;
        }

        public IDisposable InTransaction()
        {
            // Delegates to the modifiers collection; disposing the returned object ends the
            // transaction.
            return modifiers.InTransaction();
        }
        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups()
        {
            // Product ids of every real child, deleted ones included, are passed to the allergen
            // service.
            var childIds = modifiers.Select(m => m.ChoiceBinding.Product.Id).ToArray();
            return Services.AllergenGroup.GetAllergenGroupsForProducts(childIds);
        }
        /// <summary>
        /// Written by UpdateZeroAmountModifiersAndAllergenGroups after each resync.
        /// </summary>
        public bool HasAllergenGroups { get; set; }
    }
}
