/*
 * Builds an alphabetically sorted list of stop-list rows from the stop-list service and rebuilds
 * it on the UI dispatcher each time StopListChanged fires. After each rebuild it picks a selected
 * row from how the list changed. If the list grew or kept its size, it picks the first row absent
 * from the previous list. If it shrank, it picks the row that stood just before the removed one.
 * It also exposes a product region filtered for the stop list, and enables settings only on the
 * main cash.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Model.Products.Menus.ProductTreeFilters;
using Brarovo.Framework.Common;
using System.Windows;

namespace IxteMex.Model
{
    internal sealed class StopListEditModel : DisposableModelBase<StopListEditModel>, IStopListEditModel
    {
        public static readonly DependencyProperty SelectedItemProperty = Register<IStopListItemModel>(o => o.SelectedItem);

        public ObservableCollectionEx<IStopListItemModel> StopListItems { get; }

        public IDynamicRegionModel DynamicRegion { get; }

        public bool IsStopListSettingsEnabled { get; }

        public StopListEditModel()
        {
            Log.Info("Start to fill up stop list");
            var sw = System.Diagnostics.Stopwatch.StartNew();
            // The region is registered with AddDisposable, so it is disposed together with this
            // model.
            DynamicRegion = AddDisposable(ModelFactory.GetDynamicRegion(new StopListProductTreeFilter(), ModelFactory.GetProductPriceProvider()));
            StopListItems = new ObservableCollectionEx<IStopListItemModel>();
            IsStopListSettingsEnabled = Services.MainCash.IsMainCash;
            // The initial load runs synchronously before the subscription, and ObserveOn makes
            // every later Update run on the dispatcher thread that owns the collection.
            Update(Services.StopList.GetStopList());
            sw.Stop();
            Log.DebugFormat("End to fill up stop list. Process duration {0}.", sw.Elapsed);
            AddDisposable(
                Services.StopList.StopListChanged
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(Update));
        }

        private void Update(System.Collections.Generic.IReadOnlyDictionary<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.StopListItem> stopListItemsDictionary)
        {
            // Each dictionary entry becomes a row from its key's product and size plus the stored
            // item, ordered by localized name.
            var stopListItems = stopListItemsDictionary.Select(kvp => new StopListItemModel(kvp.Key.Product, kvp.Value, kvp.Key.ProductSize)).OrderBy(i => i.LocalizedName).ToArray();
            if (stopListItems.Length == 0)
            {
                StopListItems.Clear();
                SelectedItem = null;
                return;
            }
            // The count must be read before StopListItems.Set replaces it. For example, old
            // [A,B,C] and new [A,C] gives 2 < 3, so the removal path runs: B is found at index 1,
            // its predecessor A is at index 0 in the new list, and A is selected.
            var selectedItemIndex = stopListItems.Length >= StopListItems.Count
                ? FindFirstNewItemIndex(stopListItems, StopListItems)
                : FindPreviousItemIndexAfterRemoval(stopListItems, StopListItems);
            StopListItems.Set(stopListItems);
            // A null index, meaning nothing new or nothing removed was found, falls back to the
            // first row.
            SelectedItem = selectedItemIndex.HasValue ? stopListItems[selectedItemIndex.Value] : stopListItems.FirstOrDefault();
        }

        /// <summary>
        /// The comparison includes Amount, so a row whose amount changed counts as new. With old
        /// [A:5] and new [A:3, B:0], index 0 (A) is returned.
        /// </summary>
        private static int? FindFirstNewItemIndex(System.Collections.Generic.IReadOnlyList<IStopListItemModel> newItems,
            System.Collections.Generic.IReadOnlyList<IStopListItemModel> oldItems)
        {
            return newItems.Select((item, index) => new
                {
                    item,
                    index
                })
                .FirstOrDefault(x => !oldItems.Any(old => old.Product.Id == x.item.Product.Id &&
                                                          old.ProductSize == x.item.ProductSize &&
                                                          old.Amount == x.item.Amount))?.index;
        }

        private static int? FindPreviousItemIndexAfterRemoval(System.Collections.Generic.IReadOnlyList<IStopListItemModel> newItems,
            System.Collections.Generic.IReadOnlyList<IStopListItemModel> oldItems)
        {
            // Only id and size are compared here, so a row whose amount changed is not treated as
            // removed.
            var removedItem = oldItems.FirstOrDefault(old => !newItems.Any(newItem => newItem.Product.Id == old.Product.Id && newItem.ProductSize == old.ProductSize));
            if (removedItem == null)
            {
                return null;
            }

            var removedItemIndex = oldItems.IndexOf(removedItem);
            var prevOldItem = removedItemIndex > 0
                ? oldItems[removedItemIndex - 1]
                : null;

            // When the first old row was the one removed, there is no predecessor, and index 0
            // selects the new first row.
            return prevOldItem != null
                ? newItems.IndexOf(newItems.FirstOrDefault(x => x.Product.Id == prevOldItem.Product.Id && x.ProductSize == prevOldItem.ProductSize))
                : 0;
        }

        public IStopListItemModel SelectedItem
        {
            get { return (IStopListItemModel)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
    }
}
