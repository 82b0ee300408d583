using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;

namespace IxteMex.Model.Reserves
{
    /// <summary>
    /// The reserves of the day (or period) the reserves screen shows, filtered by type, by the
    /// search string and by the status groups the screen ticks, with a counter per status group.
    /// </summary>
    internal sealed class SelectedDateReservesModel : ReservesInTimeWindowModelBase<SelectedDateReservesModel>, ISelectedDateReservesModel
    {
        /// <summary>The status groups of the screen; a reserve is in exactly one.</summary>
        private enum StatusGroup
        {
            New,
            Started,
            CookingStarted,
            GuestLate,
            Conducted,
            Closed
        }

        private static readonly DependenciesTracker<SelectedDateReservesModel> Tracker;
        private readonly Subject<Unit> filterChanged = new Subject<Unit>();
        private readonly ReadOnlyFilterCollection<IReserveModel> filteredReserves;

        public static readonly DependencyProperty FilterSearchStringProperty = Register(o => o.FilterSearchString, (o, e) => o.filterChanged.OnNext(Unit.Default));
        public static readonly DependencyProperty ShowReservesForPeriodProperty = Register(o => o.ShowReservesForPeriod);
        public static readonly DependencyProperty SelectedOrderTypeFilterProperty = Register(o => o.SelectedOrderTypeFilter, ReserveFilterCriterion.AllTypes, (o, e) => o.filterChanged.OnNext(Unit.Default));
        public static readonly DependencyProperty ShowNewProperty = Register(o => o.ShowNew, true, (o, e) => o.filterChanged.OnNext(Unit.Default));
        public static readonly DependencyProperty ShowStartedProperty = Register(o => o.ShowStarted, true, (o, e) => o.filterChanged.OnNext(Unit.Default));
        public static readonly DependencyProperty ShowCookingStartedProperty = Register(o => o.ShowCookingStarted, true, (o, e) => o.filterChanged.OnNext(Unit.Default));
        public static readonly DependencyProperty ShowGuestLateProperty = Register(o => o.ShowGuestLate, true, (o, e) => o.filterChanged.OnNext(Unit.Default));
        public static readonly DependencyProperty ShowConductedProperty = Register(o => o.ShowConducted, true, (o, e) => o.filterChanged.OnNext(Unit.Default));
        public static readonly DependencyProperty ShowClosedProperty = Register(o => o.ShowClosed, true, (o, e) => o.filterChanged.OnNext(Unit.Default));

        private static readonly DependencyPropertyKey NewCountPropertyKey = RegisterReadOnly(o => o.NewCount);
        public static readonly DependencyProperty NewCountProperty = NewCountPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey StartedCountPropertyKey = RegisterReadOnly(o => o.StartedCount);
        public static readonly DependencyProperty StartedCountProperty = StartedCountPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey CookingStartedCountPropertyKey = RegisterReadOnly(o => o.CookingStartedCount);
        public static readonly DependencyProperty CookingStartedCountProperty = CookingStartedCountPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey GuestsLateCountPropertyKey = RegisterReadOnly(o => o.GuestsLateCount);
        public static readonly DependencyProperty GuestsLateCountProperty = GuestsLateCountPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ConductedCountPropertyKey = RegisterReadOnly(o => o.ConductedCount);
        public static readonly DependencyProperty ConductedCountProperty = ConductedCountPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ClosedCountPropertyKey = RegisterReadOnly(o => o.ClosedCount);
        public static readonly DependencyProperty ClosedCountProperty = ClosedCountPropertyKey.DependencyProperty;

        private static readonly ObjectPath.Path ReserveStatePath = ObjectPath.Merge(new[]
        {
            ObjectPath.Create<IReserveModel>(reserve => reserve.Status),
            ObjectPath.Create<IReserveModel>(reserve => reserve.CancelCause),
            ObjectPath.Create<IReserveModel>(reserve => reserve.TimeStatus)
        });

        static SelectedDateReservesModel()
        {
            var reserves = ObjectPath.Create<SelectedDateReservesModel>(o => o.Reserves);
            var states = new[]
            {
                reserves.Combine<IReserveModel>(reserve => reserve.CancelCause),
                reserves.Combine<IReserveModel>(reserve => reserve.TimeStatus)
            };
            var status = reserves.Combine<IReserveModel>(reserve => reserve.Status);
            Tracker = new DependenciesTracker<SelectedDateReservesModel>()
                .AddDependency(NewCountPropertyKey, o => o.CountOf(StatusGroup.New), status, states)
                .AddDependency(StartedCountPropertyKey, o => o.CountOf(StatusGroup.Started), status, states)
                .AddDependency(CookingStartedCountPropertyKey, o => o.CountOf(StatusGroup.CookingStarted), status, states)
                .AddDependency(GuestsLateCountPropertyKey, o => o.CountOf(StatusGroup.GuestLate), status, states)
                .AddDependency(ConductedCountPropertyKey, o => o.CountOf(StatusGroup.Conducted), status, states)
                .AddDependency(ClosedCountPropertyKey, o => o.CountOf(StatusGroup.Closed), status, states);
        }

        internal SelectedDateReservesModel(IReadOnlyObservableCollection<IReserveModel> allReserves)
            : base(allReserves)
        {
            AddDisposable(filterChanged);
            filteredReserves = AddDisposable(ReadOnlyFilterCollection<IReserveModel>.Create(Reserves, IsShown,
                filterChanged.Merge(PeriodChangedObservable.Select(_ => Unit.Default)),
                ReserveStatePath,
                ObjectPath.Create<IReserveModel>(reserve => reserve.Type),
                ObjectPath.Create<IReserveModel>(reserve => reserve.ClientStringView),
                ObjectPath.Create<IReserveModel>(reserve => reserve.Number),
                ObjectPath.Create<IReserveModel>(reserve => reserve.Comments)));
            StartTracking(Tracker);
        }

        public IReadOnlyObservableCollection<IReserveModel> FilteredReserves => filteredReserves;

        public string FilterSearchString
        {
            get { return (string)GetValue(FilterSearchStringProperty); }
            set { SetValue(FilterSearchStringProperty, value); }
        }

        public bool ShowReservesForPeriod
        {
            get { return (bool)GetValue(ShowReservesForPeriodProperty); }
            set { SetValue(ShowReservesForPeriodProperty, value); }
        }

        public ReserveFilterCriterion SelectedOrderTypeFilter
        {
            get { return (ReserveFilterCriterion)GetValue(SelectedOrderTypeFilterProperty); }
            set { SetValue(SelectedOrderTypeFilterProperty, value); }
        }

        public int NewCount => (int)GetValue(NewCountProperty);

        public int StartedCount => (int)GetValue(StartedCountProperty);

        public int CookingStartedCount => (int)GetValue(CookingStartedCountProperty);

        public int GuestsLateCount => (int)GetValue(GuestsLateCountProperty);

        public int ConductedCount => (int)GetValue(ConductedCountProperty);

        public int ClosedCount => (int)GetValue(ClosedCountProperty);

        public bool ShowNew
        {
            get { return (bool)GetValue(ShowNewProperty); }
            set { SetValue(ShowNewProperty, value); }
        }

        public bool ShowStarted
        {
            get { return (bool)GetValue(ShowStartedProperty); }
            set { SetValue(ShowStartedProperty, value); }
        }

        public bool ShowCookingStarted
        {
            get { return (bool)GetValue(ShowCookingStartedProperty); }
            set { SetValue(ShowCookingStartedProperty, value); }
        }

        public bool ShowGuestLate
        {
            get { return (bool)GetValue(ShowGuestLateProperty); }
            set { SetValue(ShowGuestLateProperty, value); }
        }

        public bool ShowConducted
        {
            get { return (bool)GetValue(ShowConductedProperty); }
            set { SetValue(ShowConductedProperty, value); }
        }

        public bool ShowClosed
        {
            get { return (bool)GetValue(ShowClosedProperty); }
            set { SetValue(ShowClosedProperty, value); }
        }

        /// <summary>
        /// Closed with the guests gone is conducted, closed otherwise (not arrived, refused, other)
        /// is closed; guests at the table is cooking started; a New reserve is late once overtime,
        /// started once its time is near, new before.
        /// </summary>
        private static StatusGroup GetStatusGroup(IReserveModel reserve)
        {
            switch (reserve.Status)
            {
                case ReserveStatus.Closed:
                    return reserve.CancelCause == ReserveCancelCause.Left ? StatusGroup.Conducted : StatusGroup.Closed;
                case ReserveStatus.Eating:
                    return StatusGroup.CookingStarted;
                default:
                    if (reserve.IsGuestLate)
                        return StatusGroup.GuestLate;
                    return reserve.TimeStatus == ReserveTimeStatus.EnoughTime ? StatusGroup.New : StatusGroup.Started;
            }
        }

        private int CountOf(StatusGroup group) => Reserves.Count(reserve => GetStatusGroup(reserve) == group);

        private bool IsShown(IReserveModel reserve)
        {
            var filter = SelectedOrderTypeFilter;
            var type = reserve.Type == ReserveType.Banquet ? ReserveFilterCriterion.TypeBanquet : ReserveFilterCriterion.TypeReserve;
            if ((filter & type) == 0)
                return false;

            var statuses = filter & ReserveFilterCriterion.AllStatuses;
            if (statuses != 0)
            {
                var active = (reserve.Status & ReserveStatus.OpenedStatuses) != 0;
                if ((statuses & (active ? ReserveFilterCriterion.StatusActive : ReserveFilterCriterion.StatusInactive)) == 0)
                    return false;
            }

            if (!FilterSearchString.IsNullOrWhiteSpace()
                && !ContainsIgnoreCase(reserve.ClientStringView, FilterSearchString)
                && !ContainsIgnoreCase(reserve.Number.ToString(), FilterSearchString)
                && !ContainsIgnoreCase(reserve.Comments, FilterSearchString))
                return false;

            switch (GetStatusGroup(reserve))
            {
                case StatusGroup.New: return ShowNew;
                case StatusGroup.Started: return ShowStarted;
                case StatusGroup.CookingStarted: return ShowCookingStarted;
                case StatusGroup.GuestLate: return ShowGuestLate;
                case StatusGroup.Conducted: return ShowConducted;
                default: return ShowClosed;
            }
        }

        private static bool ContainsIgnoreCase(string text, string part)
        {
            return text != null && text.IndexOf(part.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
