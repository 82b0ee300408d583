/*
 * Multi-selection chooser that starts with no items and keeps the read-only CanConfirmSelection
 * property current through one static dependency tracker. The tracker recomputes the property when
 * the Items collection or any item's Selected property changes, and each instance joins it in the
 * constructor. SetSelectedItems marks the items whose objects appear in the given set and scrolls
 * to the first marked item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.MVCFramework.ModelInterfaces.Chooser;

namespace IxteMex.Model.Chooser
{
    internal sealed class MultipleChooserModel<TObj>: BaseChooserModel<TObj, IMultipleChooserModel<TObj>>, IMultipleChooserModel<TObj>
    {
        private static readonly DependenciesTracker<MultipleChooserModel<TObj>> Tracker;
        
        private readonly int minSelectedItemsCount;

        private static readonly DependencyPropertyKey CanConfirmSelectionPropertyKey =
            DependencyPropertyHelper<MultipleChooserModel<TObj>>.RegisterReadOnly(o => o.CanConfirmSelection);
        public static readonly DependencyProperty CanConfirmSelectionProperty = CanConfirmSelectionPropertyKey.DependencyProperty;

        static MultipleChooserModel()
        {
            // The watched path combines the collection with each item's SelectedProperty. Because
            // of this, the property updates both when items are added or removed and when an
            // existing item is toggled.
            Tracker = new DependenciesTracker<MultipleChooserModel<TObj>>()
                .AddDependency(
                    CanConfirmSelectionPropertyKey,
                    m => m.Items.Where(p => p.Selected).AtLeast(m.minSelectedItemsCount),
                    ObjectPath.Create((MultipleChooserModel<TObj> m) => m.Items).Combine(ChooserItemModel<TObj>.SelectedProperty));
        }
        
        protected override IMultipleChooserModel<TObj> Self
        {
            get { return this; }
        }

        public MultipleChooserModel(int minSelectedItemsCount): base(Enumerable.Empty<IChooserItemModel<TObj>>())
        {
            this.minSelectedItemsCount = minSelectedItemsCount;
            // Tracking starts only after minSelectedItemsCount is stored, because the tracked
            // expression reads that value.
            StartTracking(Tracker);
        }

        public void SetSelectedItems(IEnumerable<TObj> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            // Each lookup in the hash set takes constant time. Duplicate inputs collapse into one
            // entry, and matching relies on TObj's equality.
            HashSet<TObj> hash = items.ToHashSet();
            
            Items.ForEach(p => p.Selected = hash.Contains(p.Object));
            
            // Math.Max turns a negative index into 0 when no item is selected, so the view goes to
            // the top. If the first selected item is at index 4, the offset becomes 4.
            ItemsProxy.ItemOffset = Math.Max(0, Items.IndexOf(p => p.Selected));
        }
        
        public bool CanConfirmSelection
        {
            get { return (bool)GetValue(CanConfirmSelectionProperty); }
        }
    }
}
