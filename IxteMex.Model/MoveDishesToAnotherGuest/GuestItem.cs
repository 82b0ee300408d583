/*
 * Holds one guest's dishes while dishes are being moved between guests. It is built either from a
 * guest already in an order, with prices and discounts worked out, or as a new empty guest.
 * Top-level dishes live in `items`. Each change to them ends in UpdateAvaliableItems, which
 * rebuilds the flat AvaliableItems list (each dish followed by its components), the Id map and
 * TotalCost. The remove methods return what they took out, whole or split off, so a caller can
 * pass it to another guest's AddDishItem or AddDishItems. A static tracker keeps SelectedItems in
 * step with the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    [System.Diagnostics.DebuggerDisplay("{Id}: {Name}")]
    internal sealed class GuestItem : DisposableModelBase<GuestItem>, IGuestItem
    {
        /// <summary>
        /// Prices are computed before discounts because GetDiscounts needs them.
        /// </summary>
        public GuestItem(Guid id, IBaseOrderEntity baseOrder, DateTime now)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            Id = id;
            // Single throws unless exactly one guest in the order has this id.
            var guestItem = baseOrder.Guests.Single(p => p.Id == id);
            var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(baseOrder);
            var discounts = GetDiscounts(baseOrder, prices);
            Name = guestItem.Name;
            items = DishHelper.CreateDishItems(id, baseOrder, prices, discounts, now).ToList();
            // Every created dish is refreshed with the same prices, discounts and time, so all
            // dishes start from one consistent calculation.
            items.ForEach(p => p.Update(baseOrder, prices, discounts, now));


            UpdateAvaliableItems();
            StartTracking(Tracker);
        }

        /// <summary>
        /// Создает новый элемент гостя.
        /// </summary>
        /// <param name="name">Имя гостя.</param>
        public GuestItem(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            // A new guest gets a random Id and no dishes. UpdateAvaliableItems is not called here,
            // so AvaliableItems stays empty and TotalCost keeps its default.
            Id = Guid.NewGuid();
            Name = name;
            items = new List<IDishItem>();
            StartTracking(Tracker);
        }

        /// <summary>
        /// Only selected top-level dishes count. A selected component is left out, because moving
        /// its parent dish already carries the component along.
        /// </summary>
        private static IReadOnlyCollection<IDishItem> CalcSelectedSourceItems(GuestItem model)
        {
            return model.AvaliableItems.OfType<IDishItem>().Where(p => p.IsSelected && p.IsTopLevel).ToList();
        }

        public Guid Id { get; }

        private readonly List<IDishItem> items;
        /// <summary>
        /// Keyed by the Id of every entry in AvaliableItems, components included. The remove
        /// methods use it to check that a dish belongs to this guest. Dictionary.Add throws if two
        /// entries share an Id.
        /// </summary>
        private readonly IDictionary<Guid, IDishListItem> avaliableItemsMap = new Dictionary<Guid, IDishListItem>();

        public ObservableCollectionEx<IDishListItem> AvaliableItems { get; } = new ObservableCollectionEx<IDishListItem>();

        /// <summary>
        /// Refreshes each IDishItem in the flat list, components included, and then rebuilds the
        /// list so that TotalCost reflects the new prices.
        /// </summary>
        public void UpdatePrices(IBaseOrderEntity baseOrder, IOrderPrices prices, DateTime now)
        {
            if (baseOrder == null)
                throw new ArgumentNullException(nameof(baseOrder));

            if (prices == null)
                throw new ArgumentNullException(nameof(prices));

            var discounts = GetDiscounts(baseOrder, prices);

            foreach (var item in AvaliableItems.OfType<IDishItem>())
                item.Update(baseOrder, prices, discounts, now);

            UpdateAvaliableItems();
        }

        public void SelectAll()
        {
            // Acts as a toggle. If any dish is unselected, all are selected. If all are already
            // selected, or there are none, all are cleared. With two selected and one not, the
            // result is all three selected.
            var value = AvaliableItems.OfType<IDishItem>().Any(p => !p.IsSelected);

            AvaliableItems.OfType<IDishItem>().ForEach(p => p.IsSelected = value);
        }

        public void UnselectAll()
        {
            AvaliableItems.OfType<IDishItem>().ForEach(p => p.IsSelected = false);
        }

        public void AddDishItem(IDishItem itemToAdd, bool canMerge)
        {
            if (itemToAdd == null)
                throw new ArgumentNullException(nameof(itemToAdd));

            // Merging applies only to a dish that was split off earlier. If the dish it was split
            // from is still here, matched by reference or Equals, the amounts are merged into that
            // dish. Otherwise the piece is added as a separate dish.
            if (canMerge && itemToAdd.SplittedFrom != null)
            {
                var existItem = items.FirstOrDefault(i =>
                    ReferenceEquals(i.SplittedFrom, itemToAdd.SplittedFrom) ||
                    i.Equals(itemToAdd.SplittedFrom));

                if (existItem != null)
                {
                    existItem.Merge(itemToAdd);
                }
                else
                {
                    items.Add(itemToAdd);
                }
            }
            else
            {
                items.Add(itemToAdd);
            }

            UpdateAvaliableItems();
        }

        public void AddDishItems(IReadOnlyCollection<IDishItem> itemsToAdd)
        {
            if (itemsToAdd == null)
                throw new ArgumentNullException(nameof(itemsToAdd));

            items.AddRange(itemsToAdd);

            UpdateAvaliableItems();
        }

        /// <summary>
        /// If the requested amount covers the whole dish, the dish itself is removed and returned.
        /// Otherwise a part is split off and returned. With Amount 3, a request for 1 splits off 1,
        /// while a request for 3 or 5 removes the dish.
        /// </summary>
        public IDishItem RemoveDishItem(IDishItem itemToRemove, decimal amount)
        {
            if (itemToRemove == null)
                throw new ArgumentNullException(nameof(itemToRemove));

            if (!avaliableItemsMap.ContainsKey(itemToRemove.Id))
                throw new ArgumentException($"The dish '{itemToRemove.Id}' doesn't exist.", nameof(itemToRemove));

            var result = itemToRemove;

            // Cleared so that the returned dish does not arrive at its new owner still selected.
            itemToRemove.IsSelected = false;

            if (itemToRemove.Amount <= amount)
            {
                items.Remove(itemToRemove);
            }
            else
            {
                result = itemToRemove.Split(amount);
            }

            UpdateAvaliableItems();

            return result;
        }

        /// <summary>
        /// Removes each listed dish whole, whatever its amount, and returns them in the same order.
        /// </summary>
        public IReadOnlyCollection<IDishItem> RemoveDishItems(IReadOnlyCollection<IDishItem> itemsToRemove)
        {
            if (itemsToRemove == null)
                throw new ArgumentNullException(nameof(itemsToRemove));

            var result = new List<IDishItem>();

            foreach (var item in itemsToRemove)
            {
                if (!avaliableItemsMap.ContainsKey(item.Id))
                    throw new ArgumentException($"The dish '{item.Id}' doesn't exist.", nameof(item));

                item.IsSelected = false;
                items.Remove(item);
                result.Add(item);
            }

            UpdateAvaliableItems();

            return result;
        }

        /// <summary>
        /// The same amount is applied to each dish on its own. With amount 2, a dish of 1 is
        /// removed whole and a dish of 5 gives up a split part of 2.
        /// </summary>
        public IReadOnlyCollection<IDishItem> RemoveDishItems(IReadOnlyCollection<IDishItem> itemsToRemove, decimal amount)
        {
            if (itemsToRemove == null)
                throw new ArgumentNullException(nameof(itemsToRemove));

            var result = new List<IDishItem>();

            foreach (var item in itemsToRemove)
            {
                if (!avaliableItemsMap.ContainsKey(item.Id))
                    throw new ArgumentException($"The dish '{item.Id}' doesn't exist.", nameof(item));

                item.IsSelected = false;
                if (item.Amount <= amount)
                {
                    items.Remove(item);
                    result.Add(item);
                }
                else
                {
                    result.Add(item.Split(amount));
                }
            }

            UpdateAvaliableItems();

            return result;
        }

        private void UpdateAvaliableItems()
        {
            // Flattens in order: each top-level dish, then its components.
            AvaliableItems.Set(items.SelectMany(p => p.Components.StartWith(p)));
            avaliableItemsMap.Clear();
            foreach (var itm in AvaliableItems)
            {
                avaliableItemsMap.Add(itm.Id, itm);
            }

            // Rate schedule entries count as zero. Every other entry adds its Price, so a dish at
            // 100 with a component at 20 gives 120.
            TotalCost = AvaliableItems.Sum(p => p is IRateScheduleItem ? 0 : p.Price);
        }

        /// <summary>
        /// Read-only from outside, and set only by the constructors.
        /// </summary>
        private static readonly DependencyPropertyKey NamePropertyKey =
          RegisterReadOnly<string>(o => o.Name);

        public static readonly System.Windows.DependencyProperty NameProperty =
            NamePropertyKey.DependencyProperty;

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            private set { SetValue(NamePropertyKey, value); }
        }

        /// <exclude />
        public static readonly System.Windows.DependencyProperty IsLeftSelectedProperty =
            Register<bool>(o => o.IsLeftSelected);

        public bool IsLeftSelected
        {
            get { return (bool)GetValue(IsLeftSelectedProperty); }
            set { SetValue(IsLeftSelectedProperty, value); }
        }


        /// <exclude />
        public static readonly System.Windows.DependencyProperty IsRightSelectedProperty =
            Register<bool>(o => o.IsRightSelected);

        public bool IsRightSelected
        {
            get { return (bool)GetValue(IsRightSelectedProperty); }
            set { SetValue(IsRightSelectedProperty, value); }
        }

        private static readonly DependencyPropertyKey SelectedItemsPropertyKey =
            RegisterReadOnly<IReadOnlyCollection<IDishItem>>(o => o.SelectedItems);

        public static readonly System.Windows.DependencyProperty SelectedItemsProperty =
            SelectedItemsPropertyKey.DependencyProperty;

        /// <summary>
        /// Has no setter, because its value is written by Tracker through SelectedItemsPropertyKey.
        /// </summary>
        public IReadOnlyCollection<IDishItem> SelectedItems
        {
            get { return (IReadOnlyCollection<IDishItem>)GetValue(SelectedItemsProperty); }
        }

        private static readonly DependencyPropertyKey TotalCostPropertyKey =
            RegisterReadOnly<decimal>(o => o.TotalCost);

        public static readonly System.Windows.DependencyProperty TotalCostProperty =
            TotalCostPropertyKey.DependencyProperty;

        public decimal TotalCost
        {
            get { return (decimal)GetValue(TotalCostProperty); }
            private set { SetValue(TotalCostPropertyKey, value); }
        }

        /// <summary>
        /// Shared by all instances and switched on per instance by StartTracking in both
        /// constructors. It recomputes SelectedItems whenever AvaliableItems changes or IsSelected
        /// changes on any entry in it.
        /// </summary>
        private static readonly DependenciesTracker<GuestItem> Tracker =
            new DependenciesTracker<GuestItem>()
                .AddDependency(SelectedItemsPropertyKey, CalcSelectedSourceItems, ObjectPath.Create((GuestItem m) => m.AvaliableItems).Combine(DishListItemBase.IsSelectedProperty));

        /// <summary>
        /// Returns the total discount per order entry, covering only entries named by at least one
        /// simple discount. Every other entry is absent from the dictionary, not mapped to zero.
        /// </summary>
        private static IDictionary<IDishOrderEntry, decimal> GetDiscounts(IBaseOrder order, IOrderPrices prices)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (prices == null)
                throw new ArgumentNullException(nameof(prices));

            // Discounts with zero amounts are included too, so a dish named by a discount worth
            // nothing still gets an entry, with a sum of 0.
            var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(order, prices).ToList();

            var dishesWithDiscount = new HashSet<Guid>(discounts.Select(p => p.Discount).OfType<ISimpleDiscountItem>()
                .Where(p => p.ApplicableEntryIds != null).SelectMany(p => p.ApplicableEntryIds.Keys).Distinct(GuidComparer.Default), GuidComparer.Default);

            // Child entries are searched as well as top-level ones. Each entry's value sums the
            // amounts that every discount gives it, so two discounts of 5 and 3 on one dish give
            // 8.
            return order.Items.WithIncludedChildren().Where(p => dishesWithDiscount.Contains(p.Id)).ToDictionary(p => p, p => discounts.Sum(d => d.GetDiscountSumFor(p)));
        }

        /// <summary>
        /// Shows the name and Id for logging and debugging.
        /// </summary>
        public override string ToString()
        {
            return $"{Name} (Id = {Id})";
        }
    }
}
