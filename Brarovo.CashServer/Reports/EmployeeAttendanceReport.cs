/*
 * Builds the printable employee attendance report: for the period in the settings it lists each
 * employee's attendances, grouped by role, with begin and end times, accounted time and a total,
 * then a signature block for the session's last user. When the report is made with the
 * parameterless constructor, Calculate loads employees, attendances and schedule from the server
 * and hands them to the attendance model on the main thread, or marks the report as failed.
 * GetBodyMarkup then reads that model on the main thread, filters the attendances by the settings
 * and renders either the tables or an error page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ReportSettings;
using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.ValueConverters;
using IxteMex.Controllers;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;
using ReportSource = Brarovo.Data.ReportSource;
using Table = Brarovo.Framework.Common.Print.Tags.Xml.Table;

namespace Brarovo.CashServer.Reports
{
    public sealed partial class EmployeeAttendanceReport : RegularReport
    {
        /// <summary>
        /// Replaced through the Settings setter or the settings dialog, and read again on each
        /// filtering and time-marking call, so a change takes effect on the next body render.
        /// </summary>
        private EmployeeAttendanceReportSettings settings;
        /// <summary>
        /// Holds the employees and attendances that the body is built from; on the server path
        /// Calculate fills it.
        /// </summary>
        readonly IEmployeesAttendancesModel employeeAttendances;

        /// <summary>
        /// Reset at the start of each server Calculate and set by the error callback; while it is
        /// true the body is an error page instead of tables.
        /// </summary>
        private bool failed;
        /// <summary>
        /// Only the parameterless constructor sets this, so a report built around a supplied model
        /// never loads data in Calculate and renders the model as it was passed in.
        /// </summary>
        private readonly bool isServerReport;

        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get
            {
                return DiHelper.Container.Resolve<IMainThreadDispatcher>();
            }
        }

        public EmployeeAttendanceReport()
            : this(ModelFactory.GetEmployeesAttendances())
        {
            isServerReport = true;
        }

        private readonly TimeSpanToStringConverter spanConverter = new TimeSpanToStringConverter();

        public EmployeeAttendanceReport(IEmployeesAttendancesModel employeesAttendancesModel)
        {
            employeeAttendances = employeesAttendancesModel;
            // Times are shown by default; the filtering flags keep their defaults from the
            // settings type.
            settings = new EmployeeAttendanceReportSettings { ShowTime = true };
        }

        public override string Id
        {
            get { return ReportSource.EMPLOYEES_ATTENDANCES_REPORT._Value; }
        }

        public override string Name
        {
            get { return ReportLocalResources.EmployeeAttendanceReportName; }
        }

        public override string Category
        {
            get { return ReportCategories.Special; }
        }

        public override ReportRequirements Requirements
        {
            get { return ReportRequirements.None; }
        }

        public override bool HasSettingsDialog
        {
            get { return true; }
        }

        public override IReportSettings Settings
        {
            get { return settings; }
            // The cast means any settings object of another type throws InvalidCastException here.
            set { settings = (EmployeeAttendanceReportSettings) value; }
        }

        /// <summary>
        /// Both callbacks push their model update through the main-thread dispatcher, because the
        /// body is also built there.
        /// </summary>
        public override void Calculate()
        {
            base.Calculate();

            if (!isServerReport)
            {
                return;
            }

            failed = false;
            // Only users flagged as employees are passed to the model.
            var users = Services.ServerEntities.GetAll<IUser>(u => u.IsEmployee);
            var timeInterval = ModelFactory.GetArbitraryAttendancesTimeInterval(settings.DateBegin, settings.DateEnd);
            new TimeManagementServerDataAccessor(false).GetAllTimeManagementData(timeInterval,
                delegate(IList<EmployeeAttendanceEntry> attendances, IList<EmployeeScheduleItem> schedule)
                {
                    // The model gets the same interval that was queried, together with the users
                    // and the received attendances and schedule.
                    MainThreadDispatcher.Execute(
                        () =>
                            employeeAttendances.SetData(timeInterval, users, attendances, schedule));
                },
                delegate(Exception e)
                {
                    // The model is emptied for the interval first, so no earlier data is left in
                    // it, and only then is the report marked as failed.
                    MainThreadDispatcher.Execute(() => employeeAttendances.SetEmptyData(timeInterval));

                    Log.Error(@"Receiving attendances data failed.", e);
                    failed = true;
                });
        }

        /// <summary>
        /// Each triplet is one employee, one role (null when the attendances carry none) and that
        /// role's attendances. Example: an employee with attendances under no role and under
        /// "Cashier" gives two triplets, and since a null role sorts as the empty string, the
        /// roleless group comes first.
        /// </summary>
        private IEnumerable<Triplet<IEmployeeModel, IRole, IEnumerable<IAttendanceModel>>> GetReportData()
        {
            // The filter chain is lazy and reads the settings only when the result is enumerated.
            // ToDictionary throws if the same employee model appears twice.
            return employeeAttendances.Employees
                .Where(emp => emp.Attendances.Count > 0)
                .ToDictionary(emp => emp, 
                              emp => emp.Attendances
                                        .Where(att => settings.IncludeOpenAttendances || !att.IsOpen)
                                        .Where(AttendanceFilterPredicate))
                .Where(keyValue => keyValue.Value.Any())
                .SelectMany(keyValue => keyValue.Value.GroupBy(attendance => attendance.Role)
                                   .Select(@group => Tuples.Triplet(keyValue.Key, @group.Key, @group.AsEnumerable())))
                .OrderBy(item => item.First.Name)
                .ThenBy(item => item.Second?.Name ?? string.Empty);

        }

        public override object GetBodyMarkup()
        {
            return MainThreadDispatcher.Execute(GetBodyReportImpl);
        }

        /// <summary>
        /// Runs on the main thread through GetBodyMarkup, so it reads the model on the same thread
        /// that the Calculate callbacks write to it.
        /// </summary>
        private object GetBodyReportImpl()
        {
            if (failed)
                return GetErrorReportMarkup(ReportLocalResources.UnaccessibleReport);

            // Materialised once here, so the filters run a single time per render.
            var reportData = GetReportData().ToList();

            var user = ModelFactory.ActiveSession.LastUser;
            // Each group becomes a name line, optionally with the role in brackets, and a
            // two-column table: period text on the left, accounted time right-aligned on the
            // right.
            return new object[]
                       {
                           new Line(),
                           new Left(ReportLocalResources.EmployeeName),
                           new Pair(ReportLocalResources.AttendanceTimeHeader, ReportLocalResources.AttendanceAccountedHeader),
                           new Line(),
                           reportData
                               .Select(item => 
                               new XElement[]
                               {
                                   item.Second == null
                                        ? new Left(item.First.Name)
                                        : new Left(item.First.Name + " (" + item.Second.Name + ")"),
                                   new Table(
                                       new Columns(
                                           new Column(AlignAttr.Left),
                                           new Column(AlignAttr.Right, new AutoWidthAttr())),
                                       GetEmployeeTableCells(item.Third)),
                                   new Br(),
                                   new Line()
                               })
                               .ToList(),
                           new Np(),
                           new Table(
                               new Columns(
                                   new Column(AlignAttr.Right), new Column(AlignAttr.Right)),
                               new Cells(
                                   new TextCell(ReportLocalResources.ResponsibleUser),
                                   new TextCell(user?.Name ?? string.Empty),
                                   new Cell(new ColSpanAttr(0), new Np()),
                                   new Cell(new ColSpanAttr(0), new Np()),
                                   new LineCell("-"),
                                   new TextCell(ReportLocalResources.UserSignature))),
                           new Np(),
                           new Np(),
                           new Np()
                       };
        }

        /// <summary>
        /// The report has an empty footer.
        /// </summary>
        protected override IEnumerable<XElement> GetFooterMarkup()
        {
            yield break;
        }

        private Cells GetEmployeeTableCells(IEnumerable<IAttendanceModel> attendances)
        {
            // Each attendance adds two cells, filling one row of the two-column table, and the
            // total row follows a spacer cell. The attendances are enumerated twice, once for the
            // rows and once for the sum.
            return new Cells(
                attendances.SelectMany(GetAttendanceCells),
                new Cell(new ColSpanAttr(0), new Np()),
                new TextCell(ReportLocalResources.AttendanceAccountedTotal),
                new TextCell(SpanToString(attendances.Select(a => a.AccountedTime).Sum())));
        }

        /// <summary>
        /// One row per attendance: its confirmed begin and end (marked where they lie outside the
        /// period) and its accounted time.
        /// </summary>
        private IEnumerable<XElement> GetAttendanceCells(IAttendanceModel attendance)
        {
            yield return new TextCell(BeginTimeToString(attendance.Confirmed.Begin) + " - " + EndTimeToString(attendance.Confirmed.End));
            yield return new TextCell(SpanToString(attendance.AccountedTime));
        }

        /// <summary>
        /// Drops attendances that start before the period, or end after it, unless the matching
        /// setting allows them. An open attendance has no end, so it always passes the second
        /// check; open attendances are handled by IncludeOpenAttendances in GetReportData.
        /// </summary>
        private bool AttendanceFilterPredicate(IAttendanceModel attendance)
        {
            if (!settings.IncludeAttendancesOpenedBeforePeriodBegin && attendance.Confirmed.Begin < settings.DateBegin)
                return false;

            if (!settings.IncludeAttendancesClosedAfterPeriodEnd)
                if (attendance.Confirmed.End.HasValue)
                    if (attendance.Confirmed.End.Value > settings.DateEnd)
                        return false;
            return true;
        }

        /// <summary>
        /// An asterisk before the time marks a begin earlier than the period start, the same case
        /// the filter can include.
        /// </summary>
        private string BeginTimeToString(DateTime date)
        {
            if (date < settings.DateBegin)
                return "*" + TimeToString(date);
            return TimeToString(date);
        }

        /// <summary>
        /// An open attendance shows the localized no-date text; an end after the period gets a
        /// trailing asterisk.
        /// </summary>
        private string EndTimeToString(DateTime? date)
        {
            if (!date.HasValue)
                return AttendanceLocalResources.NoDate;

            if (date.Value > settings.DateEnd)
                return TimeToString(date.Value) + "*";
            return TimeToString(date.Value);
        }

        private static string TimeToString(DateTime date)
        {
            // The ':' in the format is the culture time separator, while '.' is printed literally.
            return date.ToString(@"dd.MM.yy HH:mm");
        }

        private string SpanToString(TimeSpan span)
        {
            return (string)spanConverter.Convert(span, null, null, null);
        }

        /// <summary>
        /// Used in place of the normal body when loading the data failed.
        /// </summary>
        private XElement GetErrorReportMarkup(string message)
        {
            return new Doc(
                FormatterAttr.Split,
                new Center(Name),
                new Np(),
                new Center(message));
        }

        public override bool ShowSettingsDialog(bool canCancelSettings = true)
        {
            var newSettings = Controller.ViewManager.ShowEmployeeAttendancesReportSettings(
                                settings,
                                Name,
                                Report.Services.Config.CanSelectPeriodInServerReports,
                                canCancelSettings);
            // A null result means the dialog was cancelled, so the current settings stay as they
            // are.
            if (newSettings == null)
                return false;
            Settings = newSettings;
            return true;
        }
    }
}
