/*
 * Backs a report-selection screen. It builds a flat list of report entries, each category preceded
 * by a header entry, and holds the selected report, its rendered body and the cafe session state.
 * It also exposes three flags that say whether refresh, print and settings are available. The
 * static constructor registers the dependency properties and a shared tracker that recomputes the
 * flags when server availability, the selected item or the session state changes. The constructor
 * sets the cash register first, then reads session state, builds the items, selects the matching
 * report and only then starts tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Print.Tags.Xml;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    internal sealed class ReportsModel : DisposableModelBase<ReportsModel>, IReportsModel
    {
        /// <summary>
        /// Shared by all instances; each instance attaches to it through StartTracking at the end
        /// of its constructor.
        /// </summary>
        private static readonly DependenciesTracker<ReportsModel> Tracker;

        public static readonly DependencyProperty SelectedReportItemProperty;
        private readonly List<IReportsItemModel> reportsItems = new List<IReportsItemModel>();
        public static readonly DependencyProperty SelectedReportBodyProperty;
        /// <summary>
        /// The key stays private so only this class can write the value, while the public property
        /// lets bindings and the tracker read it.
        /// </summary>
        private static readonly DependencyPropertyKey IsCafeSessionOpenPropertyKey;
        public static readonly DependencyProperty IsCafeSessionOpenProperty;
        public static readonly DependencyProperty CalculationStateProperty;
        private static readonly DependencyPropertyKey CanRefreshPropertyKey;
        public static readonly DependencyProperty CanRefreshProperty;
        private static readonly DependencyPropertyKey CanPrintPropertyKey;
        public static readonly DependencyProperty CanPrintProperty;
        private static readonly DependencyPropertyKey CanShowSettingsPropertyKey;
        public static readonly DependencyProperty CanShowSettingsProperty;

        static ReportsModel()
        {
            SelectedReportItemProperty = Register<IReportsItemReportModel>(o => o.SelectedReportItem);
            SelectedReportBodyProperty = Register<XElement>(o => o.SelectedReportBody);
            IsCafeSessionOpenPropertyKey = RegisterReadOnly<bool>(o => o.IsCafeSessionOpen);
            IsCafeSessionOpenProperty = IsCafeSessionOpenPropertyKey.DependencyProperty;
            CalculationStateProperty = Register<CalculationState>(o => o.CalculationState);
            CanRefreshPropertyKey = RegisterReadOnly<bool>(o => o.CanRefresh);
            CanRefreshProperty = CanRefreshPropertyKey.DependencyProperty;
            CanPrintPropertyKey = RegisterReadOnly<bool>(o => o.CanPrint);
            CanPrintProperty = CanPrintPropertyKey.DependencyProperty;
            CanShowSettingsPropertyKey = RegisterReadOnly<bool>(o => o.CanShowSettings);
            CanShowSettingsProperty = CanShowSettingsPropertyKey.DependencyProperty;
            // One merged set of triggers: server availability reached through the environment
            // info, the selected item, and whether the session is open.
            var dependencies = ObjectPath.Merge(
                ObjectPath.Create<ReportsModel>(_ => ModelFactoryBase.Instance.EnvironmentInfo).Combine(EnvironmentInfoModel.IsServerAvailableProperty),
                SelectedReportItemProperty,
                IsCafeSessionOpenProperty);
            // The three read-only flags are filled only by these calculations; CanPrint is
            // additionally recomputed when CalculationState changes.
            Tracker = new DependenciesTracker<ReportsModel>().AddDependency(CanRefreshPropertyKey, r => r.CalculateCanRefresh(), dependencies)
                .AddDependency(CanPrintPropertyKey, r => r.CalculateCanPrint(), dependencies, CalculationStateProperty)
                .AddDependency(CanShowSettingsPropertyKey, r => r.CalculateCanShowSettings(), dependencies);
        }

        /// <summary>
        /// Any requirement value other than the two checked below leaves the report refreshable.
        /// </summary>
        private bool CalculateCanRefresh()
        {
            if (SelectedReportItem == null || SelectedReportItem.Report.IsExternalReport)
            {
                return false;
            }

            // RequiresServer reports need the server, while CafeSessionIsOpen reports
            // need an open session instead; the server is not checked for them here.
            if (SelectedReportItem.Report.Requirements == ReportRequirements.RequiresServer
                && !ModelFactory.EnvironmentInfo.IsServerAvailable)
            {
                return false;
            }

            if (SelectedReportItem.Report.Requirements == ReportRequirements.CafeSessionIsOpen
                && !IsCafeSessionOpen)
            {
                return false;
            }

            return true;
        }

        private bool CalculateCanPrint()
        {
            // Example: with a refreshable report selected but CalculationState not yet Done,
            // CanPrint is false even though CanRefresh is true.
            return CalculateCanRefresh() && CalculationState == CalculationState.Done;
        }

        private bool CalculateCanShowSettings()
        {
            // The && short-circuits, so SelectedReportItem is not dereferenced when it is null,
            // because CalculateCanRefresh already returns false then.
            return CalculateCanRefresh() && SelectedReportItem.Report.HasSettingsDialog;
        }

        public ReportsModel(ICollection<IReport> reports, IReport selectedReport, ICashRegister cashRegister)
        {
            CashRegister = cashRegister;

            // Runs after CashRegister is assigned, because it looks the session up by that
            // register.
            UpdateCafeSessionInfo();

            reportsItems.AddRange(GetReportItems(reports, cashRegister));
            // A centred placeholder document is shown until a report body is assigned.
            SelectedReportBody = GetInitialReport();
            // OfType skips the category headers; SingleOrDefault yields null when no report equals
            // selectedReport and throws when more than one does.
            SelectedReportItem = reportsItems
                .OfType<ReportsItemReportModel>()
                .SingleOrDefault(item => item.Report.Equals(selectedReport));

            // Tracking starts last, so the flags are first computed from fully initialised state.
            StartTracking(Tracker);
        }

        /// <summary>
        /// A caller-supplied list (customReportsMode) is shown unfiltered; otherwise hidden reports
        /// are dropped, and so are session-dependent reports on a waiter station.
        /// </summary>
        private static bool ReportsFilter(IReport report, bool isWaiterStation, bool customReportsMode)
        {
            if (customReportsMode)
            {
                return true;
            }

            if (!report.IsReportVisible)
            {
                return false;
            }

            if (report.Requirements == ReportRequirements.CafeSessionIsOpen
                && isWaiterStation)
            {
                return false;
            }

            return true;
        }

        private static IEnumerable<ReportsItemModel> GetReportItems(
            ICollection<IReport> reports, ICashRegister cashRegister)
        {
            var isWaiterStation = ServiceFactory.Instance.LocalDevices.IsWaiterStation;

            // A null list means reports come from the service and are filtered. Each surviving
            // report gets this cash register. Sorting by category and then name lets GroupBy,
            // which keeps first-seen order, emit groups in category order. Example: categories
            // "B", "A" produce header A, A's reports, header B, B's reports. ToList runs the query
            // once.
            return (reports ?? Services.Reports.GetReports(false))
                .Where(r => ReportsFilter(r, isWaiterStation, reports != null))
                .Do(r => r.CashRegister = cashRegister)
                .OrderBy(r => r.Category, StringComparer.CurrentCulture)
                .ThenBy(r => r.Name, StringComparer.CurrentCulture)
                .GroupBy(r => r.Category)
                .SelectMany(group => group
                    .Select(r => new ReportsItemReportModel(r))
                    .StartWith<ReportsItemModel>(new ReportsItemCategoryModel(group.Key))).ToList();
        }

        private static Doc GetInitialReport()
        {
            return new Doc(new Center(ReportLocalResources.InitialReport));
        }

        public void UpdateCafeSessionInfo()
        {
            // A missing session counts as not open, the same as a closed one.
            var cafeSession = Services.CafeSessions[CashRegister];
            // This is the only place the flag is written, so callers must run this method again to
            // pick up a session change.
            IsCafeSessionOpen = cafeSession != null && !cafeSession.IsClosed;
        }

        /// <summary>
        /// Returns the backing list itself, typed as a read-only sequence.
        /// </summary>
        public IEnumerable<IReportsItemModel> ReportsItems
        {
            get { return reportsItems; }
        }

        public ICashRegister CashRegister { get; }

        public IReportsItemReportModel SelectedReportItem
        {
            get { return (IReportsItemReportModel)GetValue(SelectedReportItemProperty); }
            set { SetValue(SelectedReportItemProperty, value); }
        }

        public XElement SelectedReportBody
        {
            get { return (XElement)GetValue(SelectedReportBodyProperty); }
            set { SetValue(SelectedReportBodyProperty, value); }
        }

        public bool IsCafeSessionOpen
        {
            get { return (bool)GetValue(IsCafeSessionOpenProperty); }
            private set { SetValue(IsCafeSessionOpenPropertyKey, value); }
        }

        public CalculationState CalculationState
        {
            get { return (CalculationState)GetValue(CalculationStateProperty); }
            set { SetValue(CalculationStateProperty, value); }
        }

        /// <summary>
        /// There is no setter; the value comes only from the tracker through CanRefreshPropertyKey.
        /// </summary>
        public bool CanRefresh
        {
            get { return (bool)GetValue(CanRefreshProperty); }
        }

        public bool CanPrint
        {
            get { return (bool)GetValue(CanPrintProperty); }
        }

        public bool CanShowSettings
        {
            get { return (bool)GetValue(CanShowSettingsProperty); }
        }
    }
}
