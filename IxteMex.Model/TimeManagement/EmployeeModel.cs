/*
 * Models one employee's attendances and schedule shifts for a time-management view, and keeps
 * derived values in step with them: accounted-time totals, an attendance state, shift violations
 * and a flag for exceeding a role's maximum session length. Attendance and shift models are built
 * from entries given to the constructor or SetData, and subscriptions on collection changes and
 * attendance properties call the handlers that recompute these values, exposed as read-only
 * dependency properties. The nested AccountedTimeCalculator writes each attendance's
 * AccountedTime, and those writes in turn refresh the totals. Front-session properties arrive only
 * through UpdateMaxAttendanceLengthRestriction, and the employee position only through Update or a
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using DateInterval = Brarovo.CashServer.Services.Core.DateInterval;

namespace IxteMex.Model.TimeManagement
{
    [DebuggerDisplay("{ToActionLogString()}")]
    internal sealed class EmployeeModel : EntityModelBase<EmployeeModel>, IActionLogDisplayable, IEmployeeModel
    {
        /// <summary>
        /// Owns the attendance models; DisposeCore disposes them, and the calculator, shifts and
        /// every subscription below observe this same instance.
        /// </summary>
        private readonly EntityObservableSet<IAttendanceModel> attendances = new EntityObservableSet<IAttendanceModel>();
        /// <summary>
        /// Filtered view over attendances that feeds HaveVisibleAttendances and
        /// VisibleTotalAccountedTime.
        /// </summary>
        private readonly ReadOnlyFilterCollection<IAttendanceModel> visibleAttendances;
        private readonly EntityObservableSet<IShiftModel> schedule = new EntityObservableSet<IShiftModel>();
        private IEmployeePositionModel emplPosition;
        /// <summary>
        /// Created after the attendance and shift sets are filled, so the EmployeePosition setter
        /// must not run before it exists.
        /// </summary>
        private readonly AccountedTimeCalculator accountedTimeCalculator;

        public IUser User { get; }
        public string Name { get; }

        public IEmployeePositionModel EmployeePosition
        {
            get { return emplPosition; }
            // Switches the calculator between schedule-based and time-based accounting; a null
            // position means time-based.
            private set
            {
                emplPosition = value;
                accountedTimeCalculator.BySchedule = emplPosition != null && emplPosition.AttendancesAccountedBySchedule;
            }
        }

        public IReadOnlyObservableCollection<IAttendanceModel> Attendances => attendances.ReadOnlyView;
        public IReadOnlyObservableCollection<IAttendanceModel> VisibleAttendances => visibleAttendances;

        public IReadOnlyObservableCollection<IShiftModel> Schedule => schedule.ReadOnlyView;

        public bool FromCurrentDepartment { get; }

        /// <summary>
        /// Null until UpdateMaxAttendanceLengthRestriction runs; while null, the max-session flag
        /// stays false and attendances are created without restriction data.
        /// </summary>
        private IFrontSessionsProperties frontSessionsProps;

        public EmployeeModel(
            IUser user,
            IFilterModel<IAttendanceModel> attendancesFilter,
            IEnumerable<EmployeeAttendanceEntry> attendanceEntries,
            IEnumerable<EmployeeScheduleItem> scheduleItems,
            IAttendancesTimeIntervalModel timeInterval)
            : base(user)
        {
            if (attendancesFilter == null) throw new ArgumentNullException(nameof(attendancesFilter));
            if (attendanceEntries == null) throw new ArgumentNullException(nameof(attendanceEntries));
            if (scheduleItems == null) throw new ArgumentNullException(nameof(scheduleItems));
            if (timeInterval == null) throw new ArgumentNullException(nameof(timeInterval));

            User = user;
            Name = user.Name;
            FromCurrentDepartment = user.AssignedToCurrentDepartment;

            TimeInterval = timeInterval;

            // Attendances are added before any handler is attached, so the initial fill triggers
            // no handler and UpdateCalculatingProps at the end sets the starting values instead.
            attendances.AddRange(attendanceEntries.Select(a => new AttendanceModel(this, a, TimeInterval)));
            attendances.CollectionChanged += AttendancesCollectionChanged;
            // Each subscription calls a handler with no arguments, so the handlers recompute from
            // the whole collection rather than from the changed item.
            AddDisposable(SubscribeForAttendancesChanges(attendances, AttendanceIsOpenPropertyChanged, AttendanceModel.IsOpenProperty));
            AddDisposable(SubscribeForAttendancesChanges(attendances, AttendanceAccountedTimePropertyChanged, AttendanceModel.AccountedTimeProperty));
            // Watches the Begin and End of each attendance's Confirmed interval, which drive shift
            // violations and the max-session check.
            AddDisposable(SubscribeForAttendancesChanges(attendances, AttendanceAccountedIntervalChanged, ObjectPath.CreatePath(AttendanceModel.ConfirmedProperty).Combine(TimeIntervalModel.BeginProperty), ObjectPath.CreatePath(AttendanceModel.ConfirmedProperty).Combine(TimeIntervalModel.EndProperty)));

            // The filter's Check predicate decides visibility, and its CriterionChanged signal and
            // the IsConfirmed property are passed along as triggers to re-evaluate it.
            visibleAttendances = AddDisposable(ReadOnlyFilterCollection<IAttendanceModel>.Create(attendances, attendancesFilter.Check, attendancesFilter.CriterionChanged, AttendanceModel.IsConfirmedProperty));
            AddDisposable(visibleAttendances.CreateObservableForCollectionChanged().Subscribe(_ => VisibleAttendancesCollectionChanged()));
            AddDisposable(SubscribeForAttendancesChanges(visibleAttendances, VisibleAttendanceAccountedTimePropertyChanged, AttendanceModel.AccountedTimeProperty));

            // Shifts receive the live attendances set, the same one UpdateSheduleViolations later
            // passes to them.
            schedule.AddRange(scheduleItems.Select(s => new ShiftModel(s, attendances)));
            // The calculator runs Calculate once on creation; no position is set yet, so this
            // first pass is time-based.
            accountedTimeCalculator = AddDisposable(new AccountedTimeCalculator(attendances, schedule));

            UpdateCalculatingProps();
        }
    
        /// <summary>
        /// Builds a copy with new attendance and shift models made from the source's; the copy
        /// starts with no front-session properties and receives the source's at the end.
        /// </summary>
        private EmployeeModel(EmployeeModel employee)
            : base(employee)
        {
            User = employee.User;
            Name = employee.Name;
            FromCurrentDepartment = employee.FromCurrentDepartment;

            TimeInterval = employee.TimeInterval;

            attendances.AddRange(employee.attendances.Select(a => new AttendanceModel(this, a, frontSessionsProps, TimeInterval)));
            attendances.CollectionChanged += AttendancesCollectionChanged;
            AddDisposable(SubscribeForAttendancesChanges(attendances, AttendanceIsOpenPropertyChanged, AttendanceModel.IsOpenProperty));
            AddDisposable(SubscribeForAttendancesChanges(attendances, AttendanceAccountedTimePropertyChanged, AttendanceModel.AccountedTimeProperty));
            AddDisposable(SubscribeForAttendancesChanges(attendances, AttendanceAccountedIntervalChanged, ObjectPath.CreatePath(AttendanceModel.ConfirmedProperty).Combine(TimeIntervalModel.BeginProperty), ObjectPath.CreatePath(AttendanceModel.ConfirmedProperty).Combine(TimeIntervalModel.EndProperty)));

            // In the copy every attendance is visible, and no visible-collection or visible
            // accounted-time subscription is made, so visible values change only through
            // UpdateCalculatingProps.
            visibleAttendances = AddDisposable(ReadOnlyFilterCollection<IAttendanceModel>.Create(attendances, _ => true));
            
            schedule.AddRange(employee.schedule.Select(s => new ShiftModel(s)));
            accountedTimeCalculator = AddDisposable(new AccountedTimeCalculator(attendances, schedule));
            // Set only after the calculator exists, because the setter writes its BySchedule flag
            // and may trigger a recalculation.
            EmployeePosition = employee.EmployeePosition;

            UpdateCalculatingProps();
            // Applies the source's front-session properties to the freshly created attendances and
            // recomputes the max-session flag.
            UpdateMaxAttendanceLengthRestriction(employee.frontSessionsProps);
        }

        /// <summary>
        /// Generic so both the attendance set and the filtered view can be observed; the emitted
        /// value is discarded and the callback recomputes from scratch.
        /// </summary>
        private static IDisposable SubscribeForAttendancesChanges<TCollection>(TCollection attendances, Action callback, ObjectPath.Path path,
            params ObjectPath.Path[] paths)
            where TCollection : class, IReadOnlyList<IAttendanceModel>, System.Collections.Specialized.INotifyCollectionChanged
        {
            return CollectionItemsPathObservable<IAttendanceModel>.Create(attendances, path, paths).Subscribe(_ => callback());
        }

        /// <summary>
        /// Stores the properties for attendances created later by AddAttendance and pushes them
        /// into every current attendance; the cast holds because this class creates only
        /// AttendanceModel items.
        /// </summary>
        internal void UpdateMaxAttendanceLengthRestriction(IFrontSessionsProperties frontSessionsProperties)
        {
            frontSessionsProps = frontSessionsProperties;
            foreach (var attendance in attendances)
            {
                ((AttendanceModel) attendance).UpdateMaxAttendanceLengthRestriction(frontSessionsProperties);
            }
            CalculateTotalAttendancesLengthExceedMaxSessionLength();
        }

        internal void Update(IEmployeePositionModel employeePosition)
        {
            // Goes through the EmployeePosition setter, so a change to
            // AttendancesAccountedBySchedule recalculates every attendance's accounted time.
            EmployeePosition = employeePosition;
        }

        /// <summary>
        /// Replaces all attendances and shifts at once for a new time interval.
        /// </summary>
        public void SetData(IAttendancesTimeIntervalModel timeInterval, IEnumerable<EmployeeAttendanceEntry> attendanceEntries, IEnumerable<EmployeeScheduleItem> scheduleItems)
        {
            TimeInterval = timeInterval;

            // Both sets are replaced inside their transactions, which close before the restriction
            // update so the new attendances receive the stored front-session properties.
            using (attendances.InTransaction())
            using (schedule.InTransaction())
            {
                attendances.Set(attendanceEntries.Select(a => new AttendanceModel(this, a, timeInterval)));
                // Shifts are rebuilt after attendances so they are constructed against the
                // already-replaced attendance set.
                schedule.Set(scheduleItems.Select(s => new ShiftModel(s, attendances)));
            }
            UpdateMaxAttendanceLengthRestriction(frontSessionsProps);

            UpdateCalculatingProps();
        }

        /// <summary>
        /// Creates an attendance from the edited Begin and End with the current front-session
        /// properties and time interval; adding it fires AttendancesCollectionChanged, and
        /// UpdateCalculatingProps then refreshes the visible and total values.
        /// </summary>
        public IAttendanceModel AddAttendance(IAttendanceEditModel accountedInterval, string comment)
        {
            var a = new AttendanceModel(this, new TimeIntervalModel(accountedInterval.Begin, accountedInterval.End), comment, frontSessionsProps, TimeInterval);
            attendances.Add(a);

            UpdateCalculatingProps();

            return a;
        }

        /// <summary>
        /// Removal fires AttendancesCollectionChanged, which recomputes state, violations and the
        /// max-session flag; UpdateCalculatingProps refreshes the totals.
        /// </summary>
        public void DeleteAttendance(IAttendanceModel attendance)
        {
            attendances.Remove(attendance);

            UpdateCalculatingProps();
        }

        /// <summary>
        /// Re-evaluates each shift's violations against the current attendances; the cast holds
        /// because only ShiftModel items are added to the schedule.
        /// </summary>
        private void UpdateSheduleViolations()
        {
            foreach (var shift in schedule)
            {
                ((ShiftModel) shift).UpdateViolations(attendances);
            }
        }

        public IEmployeeModel CreateCopy() => new EmployeeModel(this);

        #region event handlers

        /// <summary>
        /// Runs on every add, remove or replace in the attendance set.
        /// </summary>
        private void AttendancesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            AttendancesState = CalculateAttendancesState();
            UpdateSheduleViolations();
            CalculateTotalAttendancesLengthExceedMaxSessionLength();
        }

        private void AttendanceIsOpenPropertyChanged()
        {
            AttendancesState = CalculateAttendancesState();
        }

        private void AttendanceAccountedTimePropertyChanged()
        {
            TotalAccountedTime = CalculateTotalAccountedTime(attendances);
        }

        private void VisibleAttendanceAccountedTimePropertyChanged()
        {
            VisibleTotalAccountedTime = CalculateTotalAccountedTime(visibleAttendances);
        }

        private void VisibleAttendancesCollectionChanged()
        {
            HaveVisibleAttendances = visibleAttendances.Count > 0;
            VisibleTotalAccountedTime = CalculateTotalAccountedTime(visibleAttendances);
        }

        /// <summary>
        /// A moved Begin or End can create or clear shift violations and change the
        /// confirmed-length sum, so both are recomputed.
        /// </summary>
        private void AttendanceAccountedIntervalChanged()
        {
            UpdateSheduleViolations();
            CalculateTotalAttendancesLengthExceedMaxSessionLength();
        }

        /// <summary>
        /// Called when either total changes, so the comparison sees whichever total was just
        /// written and the other's current value.
        /// </summary>
        private void TotalAccountedTimeChanged()
        {
            IsVisibleTotalAccountedTimeCoversAllAttendances = VisibleTotalAccountedTime == TotalAccountedTime;
        }

        #endregion

        /// <summary>
        /// Writes visible values first and the overall total second, so the final coverage
        /// comparison uses both new totals.
        /// </summary>
        private void UpdateCalculatingProps()
        {
            HaveVisibleAttendances = visibleAttendances.Count > 0;
            VisibleTotalAccountedTime = CalculateTotalAccountedTime(visibleAttendances);
            TotalAccountedTime = CalculateTotalAccountedTime(attendances);
            AttendancesState = CalculateAttendancesState();
        }

        /// <summary>
        /// Precedence: any shift with violations wins, then open versus closed attendances, and an
        /// empty set gives NoAttendances.
        /// </summary>
        private AttendancesState CalculateAttendancesState()
        {
            if (schedule.Any(s => s.Violations.Count > 0))
            {
                return AttendancesState.ScheduleViolations;
            }
            if (attendances.Count > 0)
            {
                return attendances.Any(a => a.IsOpen) ? AttendancesState.OpenAttendances : AttendancesState.ClosedAttendances;
            }
            return AttendancesState.NoAttendances;
        }

        /// <summary>
        /// An empty sequence sums to TimeSpan.Zero.
        /// </summary>
        private static TimeSpan CalculateTotalAccountedTime(IEnumerable<IAttendanceModel> attendances)
        {
            return attendances.Select(a => a.AccountedTime).Sum();
        }

        /// <summary>
        /// Sums the Confirmed.Length of attendances that have one and compares it strictly with the
        /// role's maximum: with a 12h limit, 8h plus 5h is 13h and sets the flag, while exactly 12h
        /// does not; attendances without a length add nothing.
        /// </summary>
        private void CalculateTotalAttendancesLengthExceedMaxSessionLength()
        {
            if (frontSessionsProps == null)
            {
                TotalAttendancesLengthExceedMaxSessionLength = false;
                return;
            }
            // An employee whose user has no main role has no position, and so no role limit.
            if (EmployeePosition == null || !frontSessionsProps.MaximumSessionDurationForRole.TryGetValue(EmployeePosition.Role, out var maximumSessionDuration))
            {
                TotalAttendancesLengthExceedMaxSessionLength = false;
                return;
            }
            var aggregate = attendances.Where(a => a.Confirmed.Length.HasValue)
                .Aggregate(TimeSpan.Zero, (accum, attendance) => accum + attendance.Confirmed.Length.Value);
            TotalAttendancesLengthExceedMaxSessionLength = aggregate > maximumSessionDuration;
        }

        #region Dependency Props

        /// <summary>
        /// Its change callback re-evaluates the coverage flag alongside the TotalAccountedTime
        /// callback.
        /// </summary>
        private static readonly DependencyPropertyKey VisibleTotalAccountedTimePropertyKey =
            RegisterReadOnly(o => o.VisibleTotalAccountedTime, TimeSpan.Zero, VisibleTotalAccountedTimeChanged_UpdateCache);
        public static readonly DependencyProperty VisibleTotalAccountedTimeProperty = VisibleTotalAccountedTimePropertyKey.DependencyProperty;

        public TimeSpan VisibleTotalAccountedTime
        {
            get { return (TimeSpan)GetValue(VisibleTotalAccountedTimeProperty); }
            private set { SetValue(VisibleTotalAccountedTimePropertyKey, value); }
        }

        private static void VisibleTotalAccountedTimeChanged_UpdateCache(EmployeeModel self, DpChangedEventArgs<TimeSpan> e)
        {
            self.TotalAccountedTimeChanged();
        }

        private static readonly DependencyPropertyKey TotalAccountedTimePropertyKey =
            RegisterReadOnly(o => o.TotalAccountedTime, TimeSpan.Zero, TotalAccountedTimeChanged_UpdateCache);
        public static readonly DependencyProperty TotalAccountedTimeProperty = TotalAccountedTimePropertyKey.DependencyProperty;

        public TimeSpan TotalAccountedTime
        {
            get { return (TimeSpan)GetValue(TotalAccountedTimeProperty); }
            private set { SetValue(TotalAccountedTimePropertyKey, value); }
        }

        private static void TotalAccountedTimeChanged_UpdateCache(EmployeeModel self, DpChangedEventArgs<TimeSpan> e)
        {
            self.TotalAccountedTimeChanged();
        }

        /// <summary>
        /// True when the visible total equals the overall total, for example when the filter hides
        /// no attendance with accounted time.
        /// </summary>
        private static readonly DependencyPropertyKey IsVisibleTotalAccountedTimeCoversAllAttendancesPropertyKey =
            RegisterReadOnly(o => o.IsVisibleTotalAccountedTimeCoversAllAttendances);
        public static readonly DependencyProperty IsVisibleTotalAccountedTimeCoversAllAttendancesProperty = IsVisibleTotalAccountedTimeCoversAllAttendancesPropertyKey.DependencyProperty;

        public bool IsVisibleTotalAccountedTimeCoversAllAttendances
        {
            get { return (bool)GetValue(IsVisibleTotalAccountedTimeCoversAllAttendancesProperty); }
            private set { SetValue(IsVisibleTotalAccountedTimeCoversAllAttendancesPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey HaveVisibleAttendancesPropertyKey =
            RegisterReadOnly(o => o.HaveVisibleAttendances, false);
        public static readonly DependencyProperty HaveVisibleAttendancesProperty = HaveVisibleAttendancesPropertyKey.DependencyProperty;

        public bool HaveVisibleAttendances
        {
            get { return (bool)GetValue(HaveVisibleAttendancesProperty); }
            private set { SetValue(HaveVisibleAttendancesPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey AttendancesStatePropertyKey = RegisterReadOnly(o => o.AttendancesState);
        public static readonly DependencyProperty AttendancesStateProperty = AttendancesStatePropertyKey.DependencyProperty;

        public AttendancesState AttendancesState
        {
            get { return (AttendancesState)GetValue(AttendancesStateProperty); }
            private set { SetValue(AttendancesStatePropertyKey, value); }
        }

        private static readonly DependencyPropertyKey TimeIntervalPropertyKey =
            RegisterReadOnly(o => o.TimeInterval);
        public static readonly DependencyProperty TimeIntervalProperty = TimeIntervalPropertyKey.DependencyProperty;

        public IAttendancesTimeIntervalModel TimeInterval
        {
            get { return (IAttendancesTimeIntervalModel)GetValue(TimeIntervalProperty); }
            private set { SetValue(TimeIntervalPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey TotalAttendancesLengthExceedMaxSessionLengthPropertyKey =
            RegisterReadOnly(o => o.TotalAttendancesLengthExceedMaxSessionLength);

        public static readonly DependencyProperty TotalAttendancesLengthExceedMaxSessionLengthProperty =
            TotalAttendancesLengthExceedMaxSessionLengthPropertyKey.DependencyProperty;

        public bool TotalAttendancesLengthExceedMaxSessionLength
        {
            get { return (bool) GetValue(TotalAttendancesLengthExceedMaxSessionLengthProperty); }
            private set { SetValue(TotalAttendancesLengthExceedMaxSessionLengthPropertyKey, value); }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Writes AccountedTime into every attendance, recomputing all of them whenever the set
        /// changes, any confirmed length changes, or the accounting mode switches.
        /// </summary>
        internal sealed class AccountedTimeCalculator : IDisposable
        {
            private readonly IList<IAttendanceModel> attendances;
            private readonly ObservableCollectionEx<IShiftModel> schedule;
            private bool bySchedule;
            private readonly IDisposable subscription;

            internal AccountedTimeCalculator(ObservableCollection<IAttendanceModel> attendances, ObservableCollectionEx<IShiftModel> schedule)
            {
                if (attendances == null) throw new ArgumentNullException(nameof(attendances));
                if (schedule == null) throw new ArgumentNullException(nameof(schedule));

                this.attendances = attendances;
                this.schedule = schedule;

                // Both sources are mapped to Unit so one subscription recalculates on either kind
                // of change.
                subscription = Observable.Merge(
                    attendances.CreateObservableForCollectionChanged().Select(_ => Unit.Default),
                    CollectionItemsPathObservable<IAttendanceModel>.Create(attendances, ObjectPath.CreatePath(AttendanceModel.ConfirmedProperty).Combine(TimeIntervalModel.LengthProperty)).Select(_ => Unit.Default)
                ).Subscribe(_ => Calculate());

                Calculate();
            }

            internal bool BySchedule
            {
                get { return bySchedule; }
                set
                {
                    // Skipping an unchanged value avoids a full recalculation when the same
                    // position is set again.
                    if (value == bySchedule) return;
                    bySchedule = value; 
                    Calculate();
                }
            }

            private void Calculate()
            {
                if (BySchedule) CalculateBySchedule();
                else CalculateByTime();
            }
            
            /// <summary>
            /// An attendance with no confirmed length, such as one without an End, gets zero.
            /// </summary>
            private void CalculateByTime()
            {
                foreach (var a in attendances)
                {
                    a.AccountedTime = a.Confirmed.Length.GetValueOrDefault();
                }
            }

            /// <summary>
            /// Counts only time inside shifts, deducting each shift's break time from the earliest
            /// overlapping attendances first; results accumulate across shifts.
            /// </summary>
            private void CalculateBySchedule()
            {
                foreach (var ai in attendances)
                {
                    ai.AccountedTime = TimeSpan.Zero;
                }

                // With no shifts every attendance keeps the zero written above.
                if (schedule.Count == 0) return;

                // Only attendances with a confirmed End take part, ordered by Begin then End so
                // break time is taken from the earliest overlap.
                var intervals = attendances.Where(a => a.Confirmed.End.HasValue).ToDictionary(a => a, a => new DateInterval(a.Confirmed.Begin, a.Confirmed.End.Value)).OrderBy(a => a.Value.Begin).ThenBy(a => a.Value.End).ToList();
                foreach (var s in schedule.OrderBy(s => s))
                {
                    var breaksTimeLeft = s.BreaksLength;
                    var si = new DateInterval(s.Begin, s.End);
                    foreach (var a in intervals)
                    {
                        var len = si.IntersectionLength(a.Value);
                        if (len == TimeSpan.Zero) continue;

                        // Example: shift 09:00 to 17:00 with 1h of breaks; an attendance from
                        // 08:00 to 12:00 overlaps 3h, uses the whole hour of breaks and gets 2h; a
                        // later one from 13:00 to 18:00 overlaps 4h with no breaks left and gets
                        // 4h.
                        var breakLen = TimeSpanUtils.Min(breaksTimeLeft, len);
                        breaksTimeLeft -= breakLen;
                        a.Key.AccountedTime += len - breakLen;
                    }
                }
            }

            public void Dispose()
            {
                subscription.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Also used by the DebuggerDisplay attribute; a null Name shows as an empty string.
        /// </summary>
        public string ToActionLogString() => Name ?? "";

        protected override void DisposeCore()
        {
            // Detaches the handler before disposing and clearing items, so clearing does not run
            // recalculation handlers on a model being torn down.
            attendances.CollectionChanged -= AttendancesCollectionChanged;
            attendances.DisposeItemsAndClear();
            schedule.Clear();
            base.DisposeCore();
            // Clears the field directly rather than through the setter, so the already-registered
            // calculator is not asked to recalculate.
            emplPosition = null;
        }
    }
}
