using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    /// <summary>
    /// The screen moving dishes between the order's guests: two guests shown side by side, the
    /// selection on one side moved to the other. Excluded guests are neither sources nor targets.
    /// What the buttons may do follows how the controller uses them: a move goes from the side
    /// holding the selection, a split takes exactly one selected dish.
    /// </summary>
    internal sealed class MoveDishesToAnotherGuestModel : DisposableModelBase<MoveDishesToAnotherGuestModel>, IMoveDishesToAnotherGuestModel
    {
        private const int MinGuestsCountOnScreen = 2;

        public static readonly DependencyProperty OrderProperty = Register<IBaseOrderEntity>(o => o.Order);
        public static readonly DependencyProperty LeftGuestProperty = Register<IGuestItem>(o => o.LeftGuest, OnGuestSideChanged);
        public static readonly DependencyProperty RightGuestProperty = Register<IGuestItem>(o => o.RightGuest, OnGuestSideChanged);
        private static readonly DependencyProperty CanChangeGuestsCountProperty = Register<bool>(o => o.CanChangeGuestsCount, true);
        // Raised by Update: the guests' dish lists changed.
        private static readonly DependencyProperty RevisionProperty = Register<int>(o => o.Revision);

        private static readonly DependencyPropertyKey CanMoveToRightGuestPropertyKey = RegisterReadOnly<bool>(o => o.CanMoveToRightGuest);
        private static readonly DependencyPropertyKey CanMoveToLeftGuestPropertyKey = RegisterReadOnly<bool>(o => o.CanMoveToLeftGuest);
        private static readonly DependencyPropertyKey CanMoveAllToLeftPropertyKey = RegisterReadOnly<bool>(o => o.CanMoveAllToLeft);
        private static readonly DependencyPropertyKey CanMoveAllToRightPropertyKey = RegisterReadOnly<bool>(o => o.CanMoveAllToRight);
        private static readonly DependencyPropertyKey CanMoveByOnePropertyKey = RegisterReadOnly<bool>(o => o.CanMoveByOne);
        private static readonly DependencyPropertyKey CanMoveMultiplePropertyKey = RegisterReadOnly<bool>(o => o.CanMoveMultiple);
        private static readonly DependencyPropertyKey CanSplitIntoEqualPartsPropertyKey = RegisterReadOnly<bool>(o => o.CanSplitIntoEqualParts);
        private static readonly DependencyPropertyKey CanSplitPropertyKey = RegisterReadOnly<bool>(o => o.CanSplit);
        private static readonly DependencyPropertyKey CanAddGuestPropertyKey = RegisterReadOnly<bool>(o => o.CanAddGuest);
        private static readonly DependencyPropertyKey CanRemoveGuestPropertyKey = RegisterReadOnly<bool>(o => o.CanRemoveGuest);
        private static readonly DependencyPropertyKey TwoGuestsModelPropertyKey = RegisterReadOnly<bool>(o => o.TwoGuestsModel);
        private static readonly DependencyPropertyKey HasAnyItemWithOpenPriceConflictPropertyKey =
            RegisterReadOnly<bool>(o => o.HasAnyItemWithOpenPriceConflict);

        private static readonly DependenciesTracker<MoveDishesToAnotherGuestModel> Tracker;

        static MoveDishesToAnotherGuestModel()
        {
            var leftSelection = ObjectPath.Create((MoveDishesToAnotherGuestModel m) => m.LeftGuest).Combine(GuestItem.SelectedItemsProperty);
            var rightSelection = ObjectPath.Create((MoveDishesToAnotherGuestModel m) => m.RightGuest).Combine(GuestItem.SelectedItemsProperty);
            var otherSidePaths = new ObjectPath.Path[] { RightGuestProperty, RevisionProperty, leftSelection, rightSelection };
            Tracker = new DependenciesTracker<MoveDishesToAnotherGuestModel>()
                .AddDependency(CanMoveToRightGuestPropertyKey, m => m.LeftGuest.SelectedItems.Any(), leftSelection, LeftGuestProperty)
                .AddDependency(CanMoveToLeftGuestPropertyKey, m => m.RightGuest.SelectedItems.Any(), rightSelection, RightGuestProperty)
                .AddDependency(CanMoveAllToLeftPropertyKey, m => HasItemsToMoveAll(m.RightGuest), RightGuestProperty, RevisionProperty)
                .AddDependency(CanMoveAllToRightPropertyKey, m => HasItemsToMoveAll(m.LeftGuest), LeftGuestProperty, RevisionProperty)
                .AddDependency(CanMoveByOnePropertyKey, m => m.SelectionSide() != null, LeftGuestProperty, otherSidePaths)
                .AddDependency(CanMoveMultiplePropertyKey, m => m.SelectionSide() != null, LeftGuestProperty, otherSidePaths)
                .AddDependency(CanSplitPropertyKey, m => m.SelectionSide()?.SelectedItems.Count == 1 && m.SelectionSide().SelectedItems.Single().CanSplit,
                               LeftGuestProperty, otherSidePaths)
                .AddDependency(CanSplitIntoEqualPartsPropertyKey,
                               m => m.LeftGuest.AvaliableItems.Any() || m.RightGuest.AvaliableItems.Any(), LeftGuestProperty, otherSidePaths)
                .AddDependency(CanAddGuestPropertyKey, m => m.CanChangeGuestsCount, CanChangeGuestsCountProperty)
                .AddDependency(CanRemoveGuestPropertyKey, m => m.CanChangeGuestsCount && m.AvaliableGuests.Count > MinGuestsCountOnScreen,
                               CanChangeGuestsCountProperty, RevisionProperty)
                .AddDependency(TwoGuestsModelPropertyKey, m => m.AvaliableGuests.Count == MinGuestsCountOnScreen, RevisionProperty)
                .AddDependency(HasAnyItemWithOpenPriceConflictPropertyKey,
                               m => m.Order.Items.WhereNotDeleted().Any(i => i.IsHasOpenPriceConflict()),
                               OrderProperty);
        }

        private readonly HashSet<Guid> excludedGuestIds;

        public MoveDishesToAnotherGuestModel(IBaseOrderEntity order, bool canMoveGuestToNewOrder, IBaseOrderGuest selectedGuest,
                                             IReadOnlyCollection<IBaseOrderGuest> excludedGuests)
        {
            Order = order ?? throw new ArgumentNullException(nameof(order));
            CanMoveGuestToNewOrder = canMoveGuestToNewOrder;
            excludedGuestIds = new HashSet<Guid>((excludedGuests ?? Array.Empty<IBaseOrderGuest>()).Select(g => g.Id));

            var now = ModelFactory.CurrentTime.CurrentTime;
            AvaliableGuests = new ObservableCollectionEx<IGuestItem>(
                order.Guests.Where(g => !excludedGuestIds.Contains(g.Id)).Select(g => (IGuestItem)new GuestItem(g.Id, order, now)));
            // The screen shows two guests: a lone guest gets a new one beside it.
            while (AvaliableGuests.Count < MinGuestsCountOnScreen)
                AddGuest();

            LeftGuest = AvaliableGuests.FirstOrDefault(g => g.Id == selectedGuest?.Id) ?? AvaliableGuests.First();
            RightGuest = AvaliableGuests.First(g => g != LeftGuest);
            StartTracking(Tracker);
        }

        public ObservableCollectionEx<IGuestItem> AvaliableGuests { get; }

        public IBaseOrderEntity Order
        {
            get => (IBaseOrderEntity)GetValue(OrderProperty);
            private set => SetValue(OrderProperty, value);
        }

        public IGuestItem LeftGuest
        {
            get => (IGuestItem)GetValue(LeftGuestProperty);
            set => SetValue(LeftGuestProperty, value);
        }

        public IGuestItem RightGuest
        {
            get => (IGuestItem)GetValue(RightGuestProperty);
            set => SetValue(RightGuestProperty, value);
        }

        /// <summary>
        /// The bill and new order buttons move guests into a new order.
        /// </summary>
        public bool IsOrderControlButtonsVisible => CanMoveGuestToNewOrder;

        public bool CanMoveGuestToNewOrder { get; }

        public bool CanMoveToRightGuest => (bool)GetValue(CanMoveToRightGuestPropertyKey.DependencyProperty);
        public bool CanMoveToLeftGuest => (bool)GetValue(CanMoveToLeftGuestPropertyKey.DependencyProperty);
        public bool CanMoveAllToLeft => (bool)GetValue(CanMoveAllToLeftPropertyKey.DependencyProperty);
        public bool CanMoveAllToRight => (bool)GetValue(CanMoveAllToRightPropertyKey.DependencyProperty);
        public bool CanMoveByOne => (bool)GetValue(CanMoveByOnePropertyKey.DependencyProperty);
        public bool CanMoveMultiple => (bool)GetValue(CanMoveMultiplePropertyKey.DependencyProperty);
        public bool CanSplitIntoEqualParts => (bool)GetValue(CanSplitIntoEqualPartsPropertyKey.DependencyProperty);
        public bool CanSplit => (bool)GetValue(CanSplitPropertyKey.DependencyProperty);
        public bool CanAddGuest => (bool)GetValue(CanAddGuestPropertyKey.DependencyProperty);
        public bool CanRemoveGuest => (bool)GetValue(CanRemoveGuestPropertyKey.DependencyProperty);
        public bool TwoGuestsModel => (bool)GetValue(TwoGuestsModelPropertyKey.DependencyProperty);
        public bool HasAnyItemWithOpenPriceConflict => (bool)GetValue(HasAnyItemWithOpenPriceConflictPropertyKey.DependencyProperty);

        /// <summary>
        /// Until the controller reports the permission check, adding and removing stay offered, so
        /// that pressing them asks for it.
        /// </summary>
        private bool CanChangeGuestsCount
        {
            get => (bool)GetValue(CanChangeGuestsCountProperty);
            set => SetValue(CanChangeGuestsCountProperty, value);
        }

        private int Revision
        {
            get => (int)GetValue(RevisionProperty);
            set => SetValue(RevisionProperty, value);
        }

        /// <summary>
        /// A new order reprices every guest's dishes (price list, discounts, time-paid services);
        /// without one only the screen's state follows the guests' dish lists.
        /// </summary>
        public void Update(IBaseOrderEntity order = null)
        {
            if (order != null)
            {
                Order = order;
                var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var now = ModelFactory.CurrentTime.CurrentTime;
                AvaliableGuests.ForEach(g => g.UpdatePrices(order, prices, now));
            }
            Revision++;
        }

        public void AddGuest()
        {
            var names = Order.Guests.Select(g => g.Name).Concat(AvaliableGuests.Select(g => g.Name));
            AvaliableGuests.Add(new GuestItem(names.GenerateNewGuestName()));
            Revision++;
        }

        /// <summary>
        /// A side showing the removed guest takes another guest.
        /// </summary>
        public void RemoveGuest(IGuestItem guest)
        {
            if (guest == null) throw new ArgumentNullException(nameof(guest));
            AvaliableGuests.Remove(guest);
            guest.Dispose();
            if (guest == LeftGuest)
                LeftGuest = AvaliableGuests.First(g => g != RightGuest);
            if (guest == RightGuest)
                RightGuest = AvaliableGuests.First(g => g != LeftGuest);
            Revision++;
        }

        public void SetAccessToChangeGuestsCount(bool canChangeGuestCount)
        {
            CanChangeGuestsCount = canChangeGuestCount;
        }

        protected override void DisposeCore()
        {
            AvaliableGuests.ForEach(g => g.Dispose());
            base.DisposeCore();
        }

        /// <summary>
        /// The guest whose dishes are selected; the controller keeps the selection on one side.
        /// </summary>
        private IGuestItem SelectionSide()
        {
            return LeftGuest.SelectedItems.Any() ? LeftGuest : RightGuest.SelectedItems.Any() ? RightGuest : null;
        }

        /// <summary>
        /// Moving all leaves combo parts, which go with their combo.
        /// </summary>
        private static bool HasItemsToMoveAll(IGuestItem guest)
        {
            return guest.AvaliableItems.OfType<IDishItem>().Any(i => !i.IsComboPart);
        }

        private static void OnGuestSideChanged(MoveDishesToAnotherGuestModel model, DpChangedEventArgs<IGuestItem> e)
        {
            if (model.LeftGuest == null || model.RightGuest == null)
                return;
            foreach (var guest in model.AvaliableGuests)
            {
                guest.IsLeftSelected = guest == model.LeftGuest;
                guest.IsRightSelected = guest == model.RightGuest;
            }
        }
    }
}
