using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.TimeManagement
{
    /// <summary>
    /// One attendance (timesheet entry) of an employee. Confirmed is the interval the entry holds
    /// and the one sent back to the server; Effective is what really happened (the personal
    /// session, when the entry has one). Accepting a closed attendance confirms it with its
    /// effective interval; not accepting it confirms it with no time counted.
    /// </summary>
    internal sealed class AttendanceModel : DisposableModelBase<AttendanceModel>, IAttendanceModel
    {
        private static readonly DependenciesTracker<AttendanceModel> Tracker;

        private TimeSpan? maxAttendanceLength;
        private readonly bool autoClosed;

        private static readonly DependencyPropertyKey ConfirmedPropertyKey = RegisterReadOnly(o => o.Confirmed);
        public static readonly DependencyProperty ConfirmedProperty = ConfirmedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsOpenPropertyKey = RegisterReadOnly(o => o.IsOpen);
        public static readonly DependencyProperty IsOpenProperty = IsOpenPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsConfirmedPropertyKey = RegisterReadOnly(o => o.IsConfirmed);
        public static readonly DependencyProperty IsConfirmedProperty = IsConfirmedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsAcceptedPropertyKey = RegisterReadOnly(o => o.IsAccepted);
        public static readonly DependencyProperty IsAcceptedProperty = IsAcceptedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsConfirmedModifiedPropertyKey = RegisterReadOnly(o => o.IsConfirmedModified);
        public static readonly DependencyProperty IsConfirmedModifiedProperty = IsConfirmedModifiedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey LengthExceedMaxAttendanceLengthPropertyKey = RegisterReadOnly(o => o.LengthExceedMaxAttendanceLength);
        public static readonly DependencyProperty LengthExceedMaxAttendanceLengthProperty = LengthExceedMaxAttendanceLengthPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsInGrayZonePropertyKey = RegisterReadOnly(o => o.IsInGrayZone);
        public static readonly DependencyProperty IsInGrayZoneProperty = IsInGrayZonePropertyKey.DependencyProperty;

        public static readonly DependencyProperty AccountedTimeProperty = Register(o => o.AccountedTime);

        public static readonly DependencyProperty CommentProperty = Register(o => o.Comment);

        static AttendanceModel()
        {
            var confirmedEnd = ObjectPath.CreatePath(ConfirmedProperty).Combine(TimeIntervalModel.EndProperty);
            var confirmedBegin = ObjectPath.CreatePath(ConfirmedProperty).Combine(TimeIntervalModel.BeginProperty);
            Tracker = new DependenciesTracker<AttendanceModel>()
                .AddDependency(IsOpenPropertyKey, o => o.Confirmed.End == null, confirmedEnd)
                .AddDependency(IsConfirmedModifiedPropertyKey,
                    o => o.Confirmed.Begin != o.Effective.Begin || o.Confirmed.End != o.Effective.End,
                    confirmedBegin, confirmedEnd)
                .AddDependency(LengthExceedMaxAttendanceLengthPropertyKey, o => o.CalculateLengthExceedMax(), confirmedBegin, confirmedEnd)
                .AddDependency(IsInGrayZonePropertyKey,
                    o => !o.IsConfirmed && !o.IsOpen && (o.autoClosed || o.LengthExceedMaxAttendanceLength),
                    IsConfirmedProperty, IsOpenProperty, LengthExceedMaxAttendanceLengthProperty);
        }

        /// <summary>An attendance loaded from the server.</summary>
        internal AttendanceModel(EmployeeModel employee, EmployeeAttendanceEntry entry, IAttendancesTimeIntervalModel timeInterval)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            Employee = employee ?? throw new ArgumentNullException(nameof(employee));
            TimeInterval = timeInterval ?? throw new ArgumentNullException(nameof(timeInterval));
            Id = entry.Id;
            Department = entry.Department;
            AttendanceTypeId = entry.AttendanceType?.Id;
            Role = entry.Role == null ? null : Services.ServerEntities.TryGet<IRole>(entry.Role.Id);
            IsHandMade = entry.PersonalSessionStart == null;
            autoClosed = entry.AutoClosed;
            Comment = entry.Comment;

            var begin = entry.DateFrom.GetValueOrDefault();
            Confirmed = new TimeIntervalModel(begin, entry.DateTo);
            Effective = IsHandMade
                ? new TimeIntervalModel(begin, entry.DateTo)
                : new TimeIntervalModel(entry.PersonalSessionStart.Value, entry.PersonalSessionEnd ?? entry.DateTo);
            IsConfirmed = entry.ConfirmedManually;
            IsAccepted = IsConfirmed ? Confirmed.Length != TimeSpan.Zero : null;
            StartTracking(Tracker);
        }

        /// <summary>A copy of another attendance for another (copied) employee.</summary>
        internal AttendanceModel(EmployeeModel employee, IAttendanceModel source, IFrontSessionsProperties frontSessionsProperties,
            IAttendancesTimeIntervalModel timeInterval)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            Employee = employee ?? throw new ArgumentNullException(nameof(employee));
            TimeInterval = timeInterval ?? throw new ArgumentNullException(nameof(timeInterval));
            Id = source.Id;
            Department = source.Department;
            AttendanceTypeId = source.AttendanceTypeId;
            Role = source.Role;
            IsHandMade = source.IsHandMade;
            autoClosed = (source as AttendanceModel)?.autoClosed ?? false;
            Comment = source.Comment;
            Confirmed = new TimeIntervalModel(source.Confirmed.Begin, source.Confirmed.End);
            Effective = new TimeIntervalModel(source.Effective.Begin, source.Effective.End);
            IsConfirmed = source.IsConfirmed;
            IsAccepted = source.IsAccepted;
            AccountedTime = source.AccountedTime;
            StartTracking(Tracker);
            UpdateMaxAttendanceLengthRestriction(frontSessionsProperties);
        }

        /// <summary>An attendance entered by hand (confirmed and accepted as entered).</summary>
        internal AttendanceModel(EmployeeModel employee, TimeIntervalModel interval, string comment,
            IFrontSessionsProperties frontSessionsProperties, IAttendancesTimeIntervalModel timeInterval)
        {
            if (interval == null) throw new ArgumentNullException(nameof(interval));

            Employee = employee ?? throw new ArgumentNullException(nameof(employee));
            TimeInterval = timeInterval ?? throw new ArgumentNullException(nameof(timeInterval));
            Id = Guid.NewGuid();
            Department = Services.Config.RestarauntDepartment.ConvertTo();
            Role = employee.User.MainRole;
            IsHandMade = true;
            Comment = comment;
            Confirmed = interval;
            Effective = new TimeIntervalModel(interval.Begin, interval.End);
            IsConfirmed = true;
            IsAccepted = true;
            StartTracking(Tracker);
            UpdateMaxAttendanceLengthRestriction(frontSessionsProperties);
        }

        public Guid Id { get; }

        public IEmployeeModel Employee { get; }

        /// <summary>The period the attendance was loaded for.</summary>
        internal IAttendancesTimeIntervalModel TimeInterval { get; }

        public ITimeIntervalModel Effective { get; }

        public ITimeIntervalModel Confirmed
        {
            get { return (ITimeIntervalModel)GetValue(ConfirmedProperty); }
            private set { SetValue(ConfirmedPropertyKey, value); }
        }

        public bool IsOpen => (bool)GetValue(IsOpenProperty);

        public bool IsConfirmed
        {
            get { return (bool)GetValue(IsConfirmedProperty); }
            private set { SetValue(IsConfirmedPropertyKey, value); }
        }

        /// <summary>Null until the attendance is confirmed; then whether its time counts.</summary>
        public bool? IsAccepted
        {
            get { return (bool?)GetValue(IsAcceptedProperty); }
            private set { SetValue(IsAcceptedPropertyKey, value); }
        }

        /// <summary>Not confirmed, closed, and closed by the system or longer than allowed.</summary>
        public bool IsInGrayZone => (bool)GetValue(IsInGrayZoneProperty);

        public bool IsConfirmedModified => (bool)GetValue(IsConfirmedModifiedProperty);

        public bool IsHandMade { get; }

        public TimeSpan AccountedTime
        {
            get { return (TimeSpan)GetValue(AccountedTimeProperty); }
            set { SetValue(AccountedTimeProperty, value); }
        }

        public bool LengthExceedMaxAttendanceLength => (bool)GetValue(LengthExceedMaxAttendanceLengthProperty);

        public DepartmentEntity Department { get; }

        public Guid? AttendanceTypeId { get; }

        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        public IRole Role { get; }

        /// <summary>Only attendances of this restaurant's department are edited here.</summary>
        public bool IsEditable => Department == null || Department.Id == Services.Config.RestarauntDepartment.Id;

        /// <summary>Confirms the attendance with its effective interval (its time counts).</summary>
        public void Accept()
        {
            if (IsOpen) throw new InvalidOperationException("An open attendance cannot be accepted.");

            Confirmed.Begin = Effective.Begin;
            Confirmed.End = Effective.End;
            IsConfirmed = true;
            IsAccepted = true;
        }

        /// <summary>Confirms the attendance with no time counted.</summary>
        public void DontAccept()
        {
            if (IsOpen) throw new InvalidOperationException("An open attendance cannot be rejected.");

            Confirmed.End = Confirmed.Begin;
            IsConfirmed = true;
            IsAccepted = false;
        }

        /// <summary>Takes the longest attendance the session settings allow (none: no limit).</summary>
        internal void UpdateMaxAttendanceLengthRestriction(IFrontSessionsProperties frontSessionsProperties)
        {
            maxAttendanceLength = frontSessionsProperties?.MaximumSessionDuration;
            SetValue(LengthExceedMaxAttendanceLengthPropertyKey, CalculateLengthExceedMax());
        }

        private bool CalculateLengthExceedMax()
        {
            return maxAttendanceLength.HasValue && Confirmed.Length.HasValue && Confirmed.Length.Value > maxAttendanceLength.Value;
        }
    }
}
