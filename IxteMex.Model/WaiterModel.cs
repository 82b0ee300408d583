using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Localization.Resources;
using IxteMex.Model.Orders;

namespace IxteMex.Model
{
    /// <summary>
    /// A waiter of the hall: the open orders he owns, laid out in slot groups of
    /// <see cref="SlotsInGroup"/> positions (the blocks the cash server fills when it chooses a
    /// free position), his session and his counters.
    /// </summary>
    internal sealed class WaiterModel : DisposableModelBase<WaiterModel>, IWaiterModel
    {
        /// <summary>Positions a slot group holds (the cash server's block of free positions).</summary>
        internal const int SlotsInGroup = 12;

        private static readonly DependenciesTracker<WaiterModel> Tracker;

        private readonly ObservableCollectionEx<ISlotGroup> slotGroups = new ObservableCollectionEx<ISlotGroup>();
        private readonly ObservableCollectionEx<IWaiterSlot> slots = new ObservableCollectionEx<IWaiterSlot>();
        private readonly ReadOnlyFilterCollection<IOpenedOrderInfoModel> openedOrders;
        private WaiterTeamModel waiterTeam;

        private static readonly DependencyPropertyKey NamePropertyKey = RegisterReadOnly(o => o.Name);
        public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey WaiterTeamPropertyKey = RegisterReadOnly(o => o.WaiterTeam);
        public static readonly DependencyProperty WaiterTeamProperty = WaiterTeamPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SessionStartDatePropertyKey = RegisterReadOnly(o => o.SessionStartDate);
        public static readonly DependencyProperty SessionStartDateProperty = SessionStartDatePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsSessionOpenPropertyKey = RegisterReadOnly(o => o.IsSessionOpen);
        public static readonly DependencyProperty IsSessionOpenProperty = IsSessionOpenPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanHaveOrdersPropertyKey = RegisterReadOnly(o => o.CanHaveOrders);
        public static readonly DependencyProperty CanHaveOrdersProperty = CanHaveOrdersPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsCurrentUserPropertyKey = RegisterReadOnly(o => o.IsCurrentUser);
        public static readonly DependencyProperty IsCurrentUserProperty = IsCurrentUserPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey AllOpenedOrdersCountPropertyKey = RegisterReadOnly(o => o.AllOpenedOrdersCount);
        public static readonly DependencyProperty AllOpenedOrdersCountProperty = AllOpenedOrdersCountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey NewOrdersCountPropertyKey = RegisterReadOnly(o => o.NewOrdersCount);
        public static readonly DependencyProperty NewOrdersCountProperty = NewOrdersCountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey BillOrdersCountPropertyKey = RegisterReadOnly(o => o.BillOrdersCount);
        public static readonly DependencyProperty BillOrdersCountProperty = BillOrdersCountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SessionCashAmountPropertyKey = RegisterReadOnly(o => o.SessionCashAmount);
        public static readonly DependencyProperty SessionCashAmountProperty = SessionCashAmountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsVisiblePropertyKey = RegisterReadOnly(o => o.IsVisible);
        public static readonly DependencyProperty IsVisibleProperty = IsVisiblePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanFlushGroupsPropertyKey = RegisterReadOnly(o => o.CanFlushGroups);
        public static readonly DependencyProperty CanFlushGroupsProperty = CanFlushGroupsPropertyKey.DependencyProperty;

        public static readonly DependencyProperty SelectedGroupProperty = Register(o => o.SelectedGroup);

        static WaiterModel()
        {
            // The counters follow the set of orders and each order's state and sum; the waiter is
            // shown while his session is open for orders or while he still owns an order.
            var orders = ObjectPath.Create<WaiterModel>(o => o.OpenedOrders);
            Tracker = new DependenciesTracker<WaiterModel>()
                .AddDependency(AllOpenedOrdersCountPropertyKey, o => o.OpenedOrders.Count, orders)
                .AddDependency(NewOrdersCountPropertyKey,
                    o => o.OpenedOrders.Count(order => order.State == TableServiceState.New),
                    orders.Combine(OpenedOrderInfoModel.StateProperty))
                .AddDependency(BillOrdersCountPropertyKey,
                    o => o.OpenedOrders.Count(order => order.State == TableServiceState.BillPrinted),
                    orders.Combine(OpenedOrderInfoModel.StateProperty))
                .AddDependency(SessionCashAmountPropertyKey,
                    o => o.OpenedOrders.Sum(order => order.Sum),
                    orders.Combine(OpenedOrderInfoModel.SumProperty))
                .AddDependency(IsVisiblePropertyKey,
                    o => o.IsSessionOpen && o.CanHaveOrders || o.AllOpenedOrdersCount > 0,
                    IsSessionOpenProperty, CanHaveOrdersProperty, AllOpenedOrdersCountProperty);
        }

        internal WaiterModel(IUser user)
        {
            User = user ?? throw new ArgumentNullException(nameof(user));

            openedOrders = AddDisposable(ReadOnlyFilterCollection<IOpenedOrderInfoModel>.Create(
                ModelFactory.AllOrders.CurrentOpenedOrders,
                order => order.Waiter != null && order.Waiter.Id == Id,
                OpenedOrderInfoModel.WaiterProperty));
            SlotGroups = slotGroups.ReadOnlyView;
            Orders = slots.ReadOnlyView;
            Children = ReadOnlyUpCastingObservableCollection<IWaiterItem, ISlotGroup>.Create(slotGroups);
            AddCollectionWithDisposableItems(slotGroups);

            LayOutOrders();
            // A new order, a closed one or a moved one changes which slot holds what.
            AddDisposable(openedOrders.CreateObservableForCollectionChanged().Select(_ => Unit.Default)
                .Merge(CollectionItemsPathObservable<IOpenedOrderInfoModel>.Create(openedOrders,
                    OpenedOrderInfoModel.PositionInWaiterOrdersProperty).Select(_ => Unit.Default))
                .Subscribe(_ => LayOutOrders()));

            StartTracking(Tracker);
        }

        public Guid Id => User.Id;

        public IUser User { get; }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            private set { SetValue(NamePropertyKey, value); }
        }

        public IWaiterTeamModel WaiterTeam
        {
            get { return (IWaiterTeamModel)GetValue(WaiterTeamProperty); }
            private set { SetValue(WaiterTeamPropertyKey, value); }
        }

        public DateTime SessionStartDate
        {
            get { return (DateTime)GetValue(SessionStartDateProperty); }
            private set { SetValue(SessionStartDatePropertyKey, value); }
        }

        public bool IsSessionOpen
        {
            get { return (bool)GetValue(IsSessionOpenProperty); }
            private set { SetValue(IsSessionOpenPropertyKey, value); }
        }

        public bool CanHaveOrders
        {
            get { return (bool)GetValue(CanHaveOrdersProperty); }
            private set { SetValue(CanHaveOrdersPropertyKey, value); }
        }

        public bool IsCurrentUser
        {
            get { return (bool)GetValue(IsCurrentUserProperty); }
            private set { SetValue(IsCurrentUserPropertyKey, value); }
        }

        public int AllOpenedOrdersCount => (int)GetValue(AllOpenedOrdersCountProperty);

        public int NewOrdersCount => (int)GetValue(NewOrdersCountProperty);

        public int BillOrdersCount => (int)GetValue(BillOrdersCountProperty);

        /// <summary>The total of the open orders the waiter holds.</summary>
        public decimal SessionCashAmount => (decimal)GetValue(SessionCashAmountProperty);

        public bool IsVisible => (bool)GetValue(IsVisibleProperty);

        /// <summary>True when empty groups stand after the last group that holds an order.</summary>
        public bool CanFlushGroups
        {
            get { return (bool)GetValue(CanFlushGroupsProperty); }
            private set { SetValue(CanFlushGroupsPropertyKey, value); }
        }

        public ISlotGroup SelectedGroup
        {
            get { return (ISlotGroup)GetValue(SelectedGroupProperty); }
            set { SetValue(SelectedGroupProperty, value); }
        }

        public IReadOnlyObservableCollection<ISlotGroup> SlotGroups { get; }

        public IReadOnlyObservableCollection<IWaiterSlot> Orders { get; }

        public IReadOnlyObservableCollection<IOpenedOrderInfoModel> OpenedOrders => openedOrders;

        public IReadOnlyList<IWaiterItem> Children { get; }

        public bool HasChildren => true;

        public bool IncludeInLinearList => true;

        /// <summary>
        /// Rereads the user's name, team, session and rights, and whether he is the current user.
        /// </summary>
        internal void Update()
        {
            Name = User.Name;
            IsSessionOpen = Services.Users.HasPersonalSession(User);
            SessionStartDate = IsSessionOpen ? Services.Users.GetPersonalSessionStartDate(User) : DateTime.MinValue;
            CanHaveOrders = User.Allowed(Permission.CAN_HAVE_ORDERS);
            IsCurrentUser = CurrentUser != null && CurrentUser.Id == Id;

            var team = User.TryGetWaiterTeam();
            if (team?.Id != waiterTeam?.Id)
            {
                waiterTeam?.Dispose();
                waiterTeam = team == null ? null : new WaiterTeamModel(team);
                WaiterTeam = waiterTeam;
            }
        }

        public ILockHolder<IBaseOrderEntity> CreateCashServerOrder(TablesList tables, int position, int guestCount, IOrderType orderType,
            OrderIdAndNum groupOrderInfo = null, Guid? parentOrderId = null)
        {
            const int MaxGuestCountForCashServerOrder = 1000;
            if (guestCount > MaxGuestCountForCashServerOrder)
                throw new ArgumentOutOfRangeException(nameof(guestCount), guestCount,
                    $"Guest count cannot be greater than {MaxGuestCountForCashServerOrder}");

            var lockHolder = Services.Orders.GetNewOrder(User, tables, orderType, parentOrderId: parentOrderId);
            if (!lockHolder.IsSuccessLock)
                return LockableExtensions.GetFailedLock<IBaseOrderEntity>();

            // -1 keeps the free position the order service chose.
            if (position != -1)
                lockHolder.Target.PositionInWaiterOrders = position;
            lockHolder.Target.InitialGuestsAmount = guestCount;
            lockHolder.Target.GroupOrderInfo = groupOrderInfo;
            var guestCountToShow = Math.Min(guestCount,
                lockHolder.Target.RestaurantSection.ShowGuestsInOrder ? Services.Config.MaxInitialRealGuestCount : 1);
            foreach (var i in Enumerable.Range(0, guestCountToShow))
            {
                Services.Orders.AddGuest(lockHolder.Target,
                    string.Format(System.Globalization.CultureInfo.CurrentUICulture, OrderScreenLocalResources.GuestNumFormat, i + 1));
            }
            var newOrder = lockHolder.Target.ToBaseOrder();
            newOrder.Save(lockHolder.LockedObjects);
            return lockHolder.WrapWith(newOrder);
        }

        /// <summary>
        /// Drops the empty groups after the last group that holds an order (one group always
        /// stays).
        /// </summary>
        public void FlushGroups()
        {
            var needed = GetNeededGroupCount();
            while (slotGroups.Count > needed)
            {
                var group = slotGroups[slotGroups.Count - 1];
                slotGroups.RemoveAt(slotGroups.Count - 1);
                slots.RemoveRange(group.Slots);
                group.Dispose();
            }

            if (SelectedGroup != null && !slotGroups.Contains(SelectedGroup))
                SelectedGroup = slotGroups.LastOrDefault();
            CanFlushGroups = false;
        }

        private int GetNeededGroupCount()
        {
            var maxPosition = openedOrders.Select(order => order.PositionInWaiterOrders).DefaultIfEmpty(-1).Max();
            return Math.Max(1, maxPosition / SlotsInGroup + 1);
        }

        /// <summary>
        /// Adds the groups the orders' positions reach (groups are not dropped here, only by
        /// <see cref="FlushGroups"/>) and puts each positioned order in its slot.
        /// </summary>
        private void LayOutOrders()
        {
            var needed = GetNeededGroupCount();
            while (slotGroups.Count < needed)
            {
                var number = slotGroups.Count;
                var groupSlots = Enumerable.Range(number * SlotsInGroup, SlotsInGroup)
                    .Select(position => ModelFactory.GetPositionOrderWaiter(position, this))
                    .ToList();
                slots.AddRange(groupSlots);
                slotGroups.Add(ModelFactory.GetSlotGroup(this, number, groupSlots));
            }

            var orderByPosition = openedOrders.Where(order => order.PositionInWaiterOrders >= 0)
                .GroupBy(order => order.PositionInWaiterOrders)
                .ToDictionary(g => g.Key, g => g.First());
            foreach (var slot in slots)
            {
                orderByPosition.TryGetValue(slot.Position, out var order);
                if (slot.Order != order)
                    slot.Order = order;
            }

            if (SelectedGroup == null)
                SelectedGroup = slotGroups.FirstOrDefault();
            CanFlushGroups = slotGroups.Count > needed;
        }
    }
}
