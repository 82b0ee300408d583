/*
 * Base class for kitchen product screens that page through a list of items, with the page height
 * read from the KdsRowsCount application resource. Subclasses fill itemsInternal while callers see
 * only the read-only wrapper, and subclasses supply SelectItem, UpdateSelection and the current
 * visible count. Scrolling moves FirstVisibleColumnIndex. The change handler then moves the
 * selection onto the newly visible page, except while the selection is being updated or after
 * disposal.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.Core.Collections;
using System.Collections.Generic;
using IxteMex.Common.Reactive;
using IxteMex.Common.Ui.MvcFramework.BusinessModels;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Clients;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Model.Clients;
using Brarovo.Framework.Common.AsyncExtensions;


namespace IxteMex.Model.Kitchen
{
    internal abstract class ScrollableKitchenProductsBaseModel<T> : KitchenProductsBaseModel
	{
        private protected readonly ObservableCollectionEx<T> itemsInternal;
        private protected readonly ReadOnlyCollection<T> items;

	    public ICollection<T> Items => items;

        private protected readonly int screenHeight;
        public int ScreenHeight => screenHeight;

        protected ScrollableKitchenProductsBaseModel(IAllKitchenProductsModel allKitchenProducts) : base(allKitchenProducts)
        {
            // The resource is unboxed straight to int. It must exist and hold an int, and
            // Application.Current must be set, when a subclass is constructed.
            screenHeight = (int)Application.Current.Resources["KdsRowsCount"];
            
            itemsInternal = new ObservableCollectionEx<T>();
            items = new ReadOnlyObservableCollection<T>(itemsInternal);
        }

        private protected int selectedItemIndex;

        public abstract void SelectItem(T selectedBlockItem);

        private protected bool updatingSelection;

        /// <summary>
        /// A negative first index counts as zero items above the screen.
        /// </summary>
        private protected int CalcPreviousVisibleProductsCount()
        {
            if (FirstVisibleColumnIndex >= 0)
            {
                return FirstVisibleColumnIndex;
            }
            return 0;
        }

        /// <summary>
        /// Counts the items below the screen. For example, 30 items with 10 above and 10 shown
        /// leave 10 below.
        /// </summary>
        private protected int CalcNextVisibleProductsCount() =>
            items.Count - PreviousVisibleProductsCount - CurrentVisibleProductsCount;

        private protected abstract int CalcCurrentVisibleProductsCount();

        protected override void FirstVisibleColumnIndexChanged()
        {
            if (IsDisposed || updatingSelection)
            {
                return;
            }
            // Keeps the selection if it still lies on the visible page. With first index 10 and
            // height 8, the page covers 10 to 17, so index 12 stays selected.
            if (selectedItemIndex >= FirstVisibleColumnIndex && selectedItemIndex < FirstVisibleColumnIndex + ScreenHeight
                && selectedItemIndex < Items.Count)
            {
                return;
            }

            // If the selection fell above the new page, the page's first item is chosen. If it
            // fell below, the page's last item is chosen. When nothing is visible, SelectItem
            // receives default(T).
            var itemToSelect = selectedItemIndex < FirstVisibleColumnIndex
                ? Items.Skip(FirstVisibleColumnIndex).FirstOrDefault()
                : Items.Skip(FirstVisibleColumnIndex).Take(ScreenHeight).LastOrDefault();
            SelectItem(itemToSelect);
        }

        public override void ResetSelection()
        {
            SelectItem(Items.FirstOrDefault());
        }

        private protected abstract void UpdateSelection();

        public void ScrollPageUp()
        {
            // The index is clamped at zero, so first index 5 with height 10 moves to 0.
            FirstVisibleColumnIndex = Math.Max(FirstVisibleColumnIndex - ScreenHeight, 0);
        }

        public void ScrollPageDown()
        {
            // Nothing moves once the rest of the list fits on one page. With 25 items, height 10
            // and first index 20, the index stays at 20.
            if (items.Count - FirstVisibleColumnIndex <= ScreenHeight)
                return;
            FirstVisibleColumnIndex = FirstVisibleColumnIndex + ScreenHeight;
        }
    }
}
