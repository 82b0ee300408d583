using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Buttons
{
    /// <summary>
    /// Multiple-choice dialog: any number of buttons can be selected, and the selection can be
    /// confirmed while the count of selected items lies between the minimum and the maximum.
    /// Closing without confirming cancels.
    /// </summary>
    internal sealed class MultipleChooserModel<TObj> : BaseButtonsModel<TObj, IMultipleChooserModel<TObj>>, IMultipleChooserModel<TObj>
    {
        private static readonly DependenciesTracker<MultipleChooserModel<TObj>> Tracker;

        private static readonly DependencyPropertyKey CanConfirmSelectionPropertyKey =
            DependencyPropertyHelper<MultipleChooserModel<TObj>>.RegisterReadOnly(o => o.CanConfirmSelection);
        public static readonly DependencyProperty CanConfirmSelectionProperty = CanConfirmSelectionPropertyKey.DependencyProperty;

        private readonly int minSelectedItemsCount;
        private readonly int maxSelectedItemsCount;

        static MultipleChooserModel()
        {
            Tracker = new DependenciesTracker<MultipleChooserModel<TObj>>()
                .AddDependency(
                    CanConfirmSelectionPropertyKey,
                    m => m.CalculateCanConfirmSelection(),
                    ObjectPath.Create((MultipleChooserModel<TObj> m) => m.Items).Combine(ButtonItemModel<TObj>.SelectedProperty));
        }

        /// <summary>
        /// Starts with no items; they are added through AddItem.
        /// </summary>
        public MultipleChooserModel(int minSelectedItemsCount, int maxSelectedItemsCount)
            : base(Enumerable.Empty<IButtonItemModel<TObj>>())
        {
            if (minSelectedItemsCount < 0 || minSelectedItemsCount > maxSelectedItemsCount)
                throw new ArgumentOutOfRangeException(nameof(minSelectedItemsCount));

            this.minSelectedItemsCount = minSelectedItemsCount;
            this.maxSelectedItemsCount = maxSelectedItemsCount;
            StartTracking(Tracker);
        }

        protected override IMultipleChooserModel<TObj> Self => this;

        public override string CloseButtonTextDefault => CommonUILocalResources.CANCEL;

        public override DialogResult CloseButtonResult => DialogResult.Cancel;

        public bool CanConfirmSelection => (bool)GetValue(CanConfirmSelectionProperty);

        /// <summary>
        /// Selects exactly the buttons whose objects are given and scrolls to the first of them.
        /// </summary>
        public void SetSelectedItems(IEnumerable<TObj> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            var selected = new HashSet<TObj>(items);
            Items.ForEach(i => i.Selected = selected.Contains(i.Object));
            ItemsProxy.ItemOffset = Math.Max(0, Items.IndexOf(Items.FirstOrDefault(i => i.Selected)));
        }

        private bool CalculateCanConfirmSelection()
        {
            var count = Items.Count(i => i.Selected);
            return count >= minSelectedItemsCount && count <= maxSelectedItemsCount;
        }
    }
}
