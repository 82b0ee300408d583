/*
 * Exposes the visibility and enabled flags of a screen of extra operations on cafe sessions, cash
 * registers, orders, documents, personnel and system functions as read-only dependency properties.
 * A static DependenciesTracker computes most flags from the active session's permissions, the
 * group settings, the personal session state, license modules and the local terminal type, and
 * recomputes each one when one of its listed sources changes. The constructor fixes a few plain
 * values, creates the personal information model, snapshots the cash registers and their session
 * state, subscribes to the preliminary orders observable, and then starts tracking. Callers
 * refresh register and operational-day data through the public Update methods. The extended cash
 * register commands flag is worked out on a worker thread and posted back to the UI dispatcher. A
 * nested class captures per-register session details for display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.Extensions;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Localization.Resources;
using IxteMex.Model.PersonalInformation;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
    internal sealed partial class AdditionalOperationsModel :
        DisposableModelBase<AdditionalOperationsModel>,
        IAdditionalOperationsModel
    {
        #region Dependency tracking
        /// <summary>
        /// Built once in the static constructor and shared by every instance; StartTracking in the
        /// constructor attaches an instance to it. Each entry pairs one read-only property key with
        /// a computing lambda and the sources whose changes make that lambda run again.
        /// </summary>
        static readonly DependenciesTracker<AdditionalOperationsModel> Tracker;
        #endregion Dependency tracking

        #region Fields

        /// <summary>
        /// Each property in this region is a pair: the private key is needed to write the value,
        /// and the public DependencyProperty is used for reading, binding and as a tracker source.
        /// Because writing needs the key, only this class and the tracker it was handed to can
        /// change these values.
        /// </summary>
        private static readonly DependencyPropertyKey PersonalInformationPropertyKey =
            RegisterReadOnly(o => o.PersonalInformation);
        /// <summary>
        /// Besides binding, this field is the first step of isPersonalSessionOpenedPath, so most
        /// permission flags depend on the personal information model stored here.
        /// </summary>
        public static readonly DependencyProperty PersonalInformationProperty =
            PersonalInformationPropertyKey.DependencyProperty;

        /// <summary>
        /// Written only by UpdateOperationDayProperties. The shutdown checks and the cash block
        /// visibility read it, so it stays at its default false until that method runs.
        /// </summary>
        private static readonly DependencyPropertyKey IsOperationalDayExplicitPropertyKey =
            RegisterReadOnly(o => o.IsOperationalDayExplicit);
        public static readonly DependencyProperty IsOperationalDayExplicitProperty =
            IsOperationalDayExplicitPropertyKey.DependencyProperty;

        /// <summary>
        /// Refreshed only while the day is explicit; the shutdown checks combine it with
        /// IsOperationalDayExplicit.
        /// </summary>
        private static readonly DependencyPropertyKey IsOperationalDayOpenPropertyKey =
            RegisterReadOnly(o => o.IsOperationalDayOpen);
        public static readonly DependencyProperty IsOperationalDayOpenProperty =
            IsOperationalDayOpenPropertyKey.DependencyProperty;

        /// <summary>
        /// Nullable; it holds whatever GetOperationalDayStart returned the last time an explicit
        /// day was read, and null before that.
        /// </summary>
        private static readonly DependencyPropertyKey OperationalDayOpenTimePropertyKey =
            RegisterReadOnly(o => o.OperationalDayOpenTime);
        public static readonly DependencyProperty OperationalDayOpenTimeProperty =
            OperationalDayOpenTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Holds the user returned for the operational day; it can be null, as the CanBeNull
        /// attribute on the property allows.
        /// </summary>
        private static readonly DependencyPropertyKey OperationalDayManagerPropertyKey =
            RegisterReadOnly(o => o.OperationalDayManager);
        public static readonly DependencyProperty OperationalDayManagerProperty =
            OperationalDayManagerPropertyKey.DependencyProperty;

        /// <summary>
        /// Set by SetSingleCafeSessionInfo to whether the one register's session is open; it is one
        /// of the inputs of the cash block visibility.
        /// </summary>
        private static readonly DependencyPropertyKey ShowSingleCashRegisterInfoPropertyKey =
            RegisterReadOnly(o => o.ShowSingleCashRegisterInfo);
        public static readonly DependencyProperty ShowSingleCashRegisterInfoProperty =
           ShowSingleCashRegisterInfoPropertyKey.DependencyProperty;

        /// <summary>
        /// Set by SetMultipleCafeSessionInfo to whether any of several registers has an open
        /// session.
        /// </summary>
        private static readonly DependencyPropertyKey ShowMultipleCashRegistersInfoPropertyKey =
            RegisterReadOnly(o => o.ShowMultipleCashRegistersInfo);
        public static readonly DependencyProperty ShowMultipleCashRegistersInfoProperty =
            ShowMultipleCashRegistersInfoPropertyKey.DependencyProperty;

        /// <summary>
        /// Open and closed counts are written together by the single- and multiple-register
        /// methods; with one register they are 1 and 0 or 0 and 1.
        /// </summary>
        private static readonly DependencyPropertyKey OpenSessionsCountPropertyKey =
            RegisterReadOnly(o => o.OpenSessionsCount);
        public static readonly DependencyProperty OpenSessionsCountProperty =
            OpenSessionsCountPropertyKey.DependencyProperty;

        /// <summary>
        /// Set together with OpenSessionsCount; with several registers it is the register count
        /// minus the open count.
        /// </summary>
        private static readonly DependencyPropertyKey ClosedSessionsCountPropertyKey =
            RegisterReadOnly(o => o.ClosedSessionsCount);
        public static readonly DependencyProperty ClosedSessionsCountProperty =
            ClosedSessionsCountPropertyKey.DependencyProperty;

        /// <summary>
        /// Written by UpdateCafeSessionsProperties from its register snapshot before either info
        /// method runs, because SetMultipleCafeSessionInfo derives the closed count from it.
        /// </summary>
        private static readonly DependencyPropertyKey CashRegistersCountPropertyKey =
            RegisterReadOnly(o => o.CashRegistersCount);
        public static readonly DependencyProperty CashRegistersCountProperty =
            CashRegistersCountPropertyKey.DependencyProperty;

        /// <summary>
        /// Assigned only on the single-register path while that session is open; it can be null
        /// before then.
        /// </summary>
        private static readonly DependencyPropertyKey SingleCashRegisterPropertyKey =
            RegisterReadOnly(o => o.SingleCashRegister);
        public static readonly DependencyProperty SingleCashRegisterProperty =
            SingleCashRegisterPropertyKey.DependencyProperty;

        /// <summary>
        /// Copied from the cafe session service rather than derived from the counts. The
        /// open-session, X report, summary report, cash drawer and waiter debt calculations all
        /// read it.
        /// </summary>
        private static readonly DependencyPropertyKey IsAllCafeSessionsOpenPropertyKey =
            RegisterReadOnly(o => o.IsAllCafeSessionsOpen);
        public static readonly DependencyProperty IsAllCafeSessionsOpenProperty =
            IsAllCafeSessionsOpenPropertyKey.DependencyProperty;

        /// <summary>
        /// Copied from the session service; closing a session and pay-in or pay-out are offered
        /// only while it is false.
        /// </summary>
        private static readonly DependencyPropertyKey IsAllCafeSessionsClosedPropertyKey =
            RegisterReadOnly(o => o.IsAllCafeSessionsClosed);
        public static readonly DependencyProperty IsAllCafeSessionsClosedProperty =
            IsAllCafeSessionsClosedPropertyKey.DependencyProperty;

        /// <summary>
        /// Like the other Can flags below, this has only a getter; the tracker writes it through
        /// the key it was given in the static constructor.
        /// </summary>
        private static readonly DependencyPropertyKey CanOpenCashDrawerPropertyKey =
            RegisterReadOnly(o => o.CanOpenCashDrawer);
        public static readonly DependencyProperty CanOpenCashDrawerProperty =
            CanOpenCashDrawerPropertyKey.DependencyProperty;

        /// <summary>
        /// Computed from the same conditions as CanOpenCashDrawer plus the mapping setting, but it
        /// is not among the inputs of the cash block visibility.
        /// </summary>
        private static readonly DependencyPropertyKey CanManageCashDrawersPropertyKey =
            RegisterReadOnly(o => o.CanManageCashDrawers);
        public static readonly DependencyProperty CanManageCashDrawersProperty =
            CanManageCashDrawersPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanPrintCashRegisterTapePropertyKey =
            RegisterReadOnly(o => o.CanPrintCashRegisterTape);
        public static readonly DependencyProperty CanPrintCashRegisterTapeProperty =
            CanPrintCashRegisterTapePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanChangeCashierPropertyKey =
            RegisterReadOnly(o => o.CanChangeCashier);
        public static readonly DependencyProperty CanChangeCashierProperty =
            CanChangeCashierPropertyKey.DependencyProperty;

        /// <summary>
        /// Besides the listed sources, the lambda reads whether the cash register service supports
        /// storno, so a change to that support alone does not refresh this flag.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewStornoPropertyKey =
            RegisterReadOnly(o => o.CanViewStorno);
        public static readonly DependencyProperty CanViewStornoProperty =
            CanViewStornoPropertyKey.DependencyProperty;

        /// <summary>
        /// Requires the fiscal register commands permission, the same permission that gates
        /// ShowCashRegisterExtendedCommands.
        /// </summary>
        private static readonly DependencyPropertyKey CanCorrectionChequePropertyKey =
            RegisterReadOnly(o => o.CanCorrectionCheque);
        public static readonly DependencyProperty CanCorrectionChequeProperty =
            CanCorrectionChequePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanViewExpenseChequePropertyKey =
            RegisterReadOnly(o => o.CanViewExpenseCheque);
        public static readonly DependencyProperty CanViewExpenseChequeProperty =
            CanViewExpenseChequePropertyKey.DependencyProperty;

        /// <summary>
        /// Feeds the cash block visibility, which recomputes when this flag changes.
        /// </summary>
        private static readonly DependencyPropertyKey CanOpenCafeSessionPropertyKey =
            RegisterReadOnly(o => o.CanOpenCafeSession);
        public static readonly DependencyProperty CanOpenCafeSessionProperty =
            CanOpenCafeSessionPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanCloseCafeSessionPropertyKey =
            RegisterReadOnly(o => o.CanCloseCafeSession);
        public static readonly DependencyProperty CanCloseCafeSessionProperty =
            CanCloseCafeSessionPropertyKey.DependencyProperty;

        /// <summary>
        /// Feeds CanViewGuests, so the guests block can show through reserves alone.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewReservesPropertyKey =
            RegisterReadOnly(o => o.CanViewReserves);
        public static readonly DependencyProperty CanViewReservesProperty =
            CanViewReservesPropertyKey.DependencyProperty;

        /// <summary>
        /// Any one of three order-related permissions is enough, together with an open personal
        /// session.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewOpenOrdersPropertyKey =
            RegisterReadOnly(o => o.CanViewOpenOrders);
        public static readonly DependencyProperty CanViewOpenOrdersProperty =
            CanViewOpenOrdersPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanViewClosedOrdersPropertyKey =
            RegisterReadOnly(o => o.CanViewClosedOrders);
        public static readonly DependencyProperty CanViewClosedOrdersProperty =
            CanViewClosedOrdersPropertyKey.DependencyProperty;

        /// <summary>
        /// Also needs IsPreliminaryOrdersScreenEnabled, which is a private writable property and
        /// not a read-only one.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewPreliminaryOrdersPropertyKey =
            RegisterReadOnly(o => o.CanViewPreliminaryOrders);
        public static readonly DependencyProperty CanViewPreliminaryOrdersProperty =
            CanViewPreliminaryOrdersPropertyKey.DependencyProperty;

        /// <summary>
        /// Registered with Register and not RegisterReadOnly, so the private setter writes it
        /// directly; the default is false, and it is listed as a source of
        /// CanViewPreliminaryOrders.
        /// </summary>
        private static readonly DependencyProperty IsPreliminaryOrdersScreenEnabledProperty =
            Register(o => o.IsPreliminaryOrdersScreenEnabled, false);

        /// <summary>
        /// Uses exactly the same condition as CanViewClosedOrders, so the two flags change
        /// together.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewPastOrdersPropertyKey =
            RegisterReadOnly(o => o.CanViewPastOrders);
        public static readonly DependencyProperty CanViewPastOrdersProperty =
            CanViewPastOrdersPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanViewAttendancesPropertyKey =
            RegisterReadOnly(o => o.CanViewAttendances);
        public static readonly DependencyProperty CanViewAttendancesProperty =
            CanViewAttendancesPropertyKey.DependencyProperty;

        /// <summary>
        /// Feeds the service block visibility; on a KDS terminal it is false whatever the
        /// permissions.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewReportsPropertyKey =
            RegisterReadOnly(o => o.CanViewReports);
        public static readonly DependencyProperty CanViewReportsProperty =
            CanViewReportsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanPrintXReportPropertyKey =
            RegisterReadOnly(o => o.CanPrintXReport);
        public static readonly DependencyProperty CanPrintXReportProperty =
            CanPrintXReportPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanPrintCafeSessionSummaryReportPropertyKey =
            RegisterReadOnly(o => o.CanPrintCafeSessionSummaryReport);
        public static readonly DependencyProperty CanPrintCafeSessionSummaryReportProperty =
            CanPrintCafeSessionSummaryReportPropertyKey.DependencyProperty;

        /// <summary>
        /// Pay-in and pay-out are computed by identical methods and so always hold equal values.
        /// </summary>
        private static readonly DependencyPropertyKey CanPayInPropertyKey =
            RegisterReadOnly(o => o.CanPayIn);
        public static readonly DependencyProperty CanPayInProperty =
            CanPayInPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanPayOutPropertyKey =
            RegisterReadOnly(o => o.CanPayOut);
        public static readonly DependencyProperty CanPayOutProperty =
            CanPayOutPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanEditMenuPropertyKey =
            RegisterReadOnly(o => o.CanEditMenu);
        public static readonly DependencyProperty CanEditMenuProperty =
            CanEditMenuPropertyKey.DependencyProperty;

        /// <summary>
        /// Its calculation does not read the model; the tracker wraps it in a lambda that discards
        /// the instance.
        /// </summary>
        private static readonly DependencyPropertyKey CanRunOfficePropertyKey =
            RegisterReadOnly(o => o.CanRunOffice);
        public static readonly DependencyProperty CanRunOfficeProperty =
            CanRunOfficePropertyKey.DependencyProperty;

        /// <summary>
        /// Together with CanShutdownTerminal it is blocked by an open explicit operational day.
        /// </summary>
        private static readonly DependencyPropertyKey CanShutdownFrontPropertyKey =
            RegisterReadOnly(o => o.CanShutdownFront);
        public static readonly DependencyProperty CanShutdownFrontProperty =
            CanShutdownFrontPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanShutdownTerminalPropertyKey =
            RegisterReadOnly(o => o.CanShutdownTerminal);
        public static readonly DependencyProperty CanShutdownTerminalProperty =
            CanShutdownTerminalPropertyKey.DependencyProperty;

        /// <summary>
        /// Computed inline in the static constructor from one permission and the personal session
        /// state.
        /// </summary>
        private static readonly DependencyPropertyKey CanSubstituteCardPropertyKey =
            RegisterReadOnly(o => o.CanSubstituteCard);
        public static readonly DependencyProperty CanSubstituteCardProperty =
            CanSubstituteCardPropertyKey.DependencyProperty;

        /// <summary>
        /// Either of the two emergency permissions is enough; the personal session state is not
        /// checked.
        /// </summary>
        private static readonly DependencyPropertyKey CanExecuteEmergencyOperationsPropertyKey =
            RegisterReadOnly(o => o.CanExecuteEmergencyOperations);
        public static readonly DependencyProperty CanExecuteEmergencyOperationsProperty =
            CanExecuteEmergencyOperationsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanViewBarcodeEditorPropertyKey =
            RegisterReadOnly(o => o.CanViewBarcodeEditor);
        public static readonly DependencyProperty CanViewBarcodeEditorProperty =
            CanViewBarcodeEditorPropertyKey.DependencyProperty;

        /// <summary>
        /// Needs the kitchen display mode to be visible in the group settings and one of two
        /// kitchen permissions.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewKitchenDisplayPropertyKey =
            RegisterReadOnly(o => o.CanViewKitchenDisplay);
        public static readonly DependencyProperty CanViewKitchenDisplayProperty =
            CanViewKitchenDisplayPropertyKey.DependencyProperty;

        /// <summary>
        /// Copies the kitchen display mode enabled setting; CanViewKitchenDisplayProperty is also
        /// listed as a source, so this re-evaluates when that flag changes too.
        /// </summary>
        private static readonly DependencyPropertyKey IsViewKitchenEnabledPropertyKey =
            RegisterReadOnly(o => o.IsViewKitchenEnabled);
        public static readonly DependencyProperty IsViewKitchenEnabledProperty =
            IsViewKitchenEnabledPropertyKey.DependencyProperty;

        /// <summary>
        /// Copies the product stocks visibility setting with no permission check.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewProductStocksPropertyKey =
            RegisterReadOnly(o => o.CanViewProductStocks);
        public static readonly DependencyProperty CanViewProductStocksProperty =
            CanViewProductStocksPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsProductStockEnabledPropertyKey =
            RegisterReadOnly(o => o.IsProductStockEnabled);
        public static readonly DependencyProperty IsProductStockEnabledProperty =
            IsProductStockEnabledPropertyKey.DependencyProperty;

        /// <summary>
        /// Its inputs include a remote payment check that is queried on each evaluation but is not
        /// a listed source.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewWaiterDebtPropertyKey =
            RegisterReadOnly(o => o.CanViewWaiterDebt);
        public static readonly DependencyProperty CanViewWaiterDebtProperty =
            CanViewWaiterDebtPropertyKey.DependencyProperty;

        /// <summary>
        /// Needs a current user allowed any of the document action permissions returned by the
        /// documents service, and IsBraratroLite to be false.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewDocumentsPropertyKey =
            RegisterReadOnly(o => o.CanViewDocuments);
        public static readonly DependencyProperty CanViewDocumentsProperty =
            CanViewDocumentsPropertyKey.DependencyProperty;

        /// <summary>
        /// True only when documents can be viewed and license module 800 is present.
        /// </summary>
        private static readonly DependencyPropertyKey IsViewDocumentsEnabledPropertyKey =
            RegisterReadOnly(o => o.IsViewDocumentsEnabled);
        public static readonly DependencyProperty IsViewDocumentsEnabledProperty =
            IsViewDocumentsEnabledPropertyKey.DependencyProperty;

        /// <summary>
        /// Computed by CalcCanViewCreateDocumentButton; only permission changes trigger it.
        /// </summary>
        private static readonly DependencyPropertyKey CanCreateDocumentsPropertyKey =
            RegisterReadOnly(o => o.CanCreateDocuments);
        public static readonly DependencyProperty CanCreateDocumentsProperty =
            CanCreateDocumentsPropertyKey.DependencyProperty;

        /// <summary>
        /// Needs an open personal session and the guest access permission.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewCustomersPropertyKey =
            RegisterReadOnly(o => o.CanViewCustomers);
        public static readonly DependencyProperty CanViewCustomersProperty =
            CanViewCustomersPropertyKey.DependencyProperty;

        /// <summary>
        /// Combines CanViewCustomers with CanEditOrganizations, which is fixed at construction, so
        /// only customer visibility changes refresh it.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewOrganizationsPropertyKey =
            RegisterReadOnly(o => o.CanViewOrganizations);
        public static readonly DependencyProperty CanViewOrganizationsProperty =
            CanViewOrganizationsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanViewDiscountCardsPropertyKey =
            RegisterReadOnly(o => o.CanViewDiscountCards);
        public static readonly DependencyProperty CanViewDiscountCardsProperty =
            CanViewDiscountCardsPropertyKey.DependencyProperty;

        /// <summary>
        /// Computed by CalcCanViewGuests, which also reads delivery access from the active session.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewGuestsPropertyKey =
            RegisterReadOnly(o => o.CanViewGuests);
        public static readonly DependencyProperty CanViewGuestsProperty =
            CanViewGuestsPropertyKey.DependencyProperty;

        /// <summary>
        /// Both EGAIS flags read their settings through Services.Config, while egaisSettingsPath
        /// only signals when to recompute them.
        /// </summary>
        private static readonly DependencyPropertyKey CanViewEgaisUnsealTarePropertyKey =
            RegisterReadOnly(o => o.CanViewEgaisUnsealTare);
        public static readonly DependencyProperty CanViewEgaisUnsealTareProperty =
            CanViewEgaisUnsealTarePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanViewEgaisInvoicesPropertyKey =
            RegisterReadOnly(o => o.CanViewEgaisInvoices);
        public static readonly DependencyProperty CanViewEgaisInvoicesProperty =
            CanViewEgaisInvoicesPropertyKey.DependencyProperty;

        /// <summary>
        /// Not managed by the tracker; UpdateHasCashRegisterExtendedCommands sets it from a
        /// background query.
        /// </summary>
        private static readonly DependencyPropertyKey ShowCashRegisterExtendedCommandsPropertyKey =
            RegisterReadOnly(o => o.ShowCashRegisterExtendedCommands);
        public static readonly DependencyProperty ShowCashRegisterExtendedCommandsProperty =
            ShowCashRegisterExtendedCommandsPropertyKey.DependencyProperty;

        /// <summary>
        /// The block visibility flags decide whether whole groups of operations are shown; each one
        /// is an OR over its group's individual flags, plus a few extra conditions.
        /// </summary>
        private static readonly DependencyPropertyKey IsPersonnelBlockVisiblePropertyKey =
            RegisterReadOnly(o => o.IsPersonnelBlockVisible);
        public static readonly DependencyProperty IsPersonnelBlockVisibleProperty =
            IsPersonnelBlockVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// The service block also needs an open personal session on top of any of its seven
        /// individual flags.
        /// </summary>
        private static readonly DependencyPropertyKey IsServiceBlockVisiblePropertyKey =
            RegisterReadOnly(o => o.IsServiceBlockVisible);
        public static readonly DependencyProperty IsServiceBlockVisibleProperty =
            IsServiceBlockVisiblePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsCashBlockVisiblePropertyKey =
            RegisterReadOnly(o => o.IsCashBlockVisible);
        public static readonly DependencyProperty IsCashBlockVisibleProperty =
            IsCashBlockVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// Some of its inputs (front status and plugins button) are plain values fixed at
        /// construction and are not listed as sources.
        /// </summary>
        private static readonly DependencyPropertyKey IsSystemBlockVisiblePropertyKey =
            RegisterReadOnly(o => o.IsSystemBlockVisible);
        public static readonly DependencyProperty IsSystemBlockVisibleProperty =
            IsSystemBlockVisiblePropertyKey.DependencyProperty;

        /// <summary>
        /// Needs an open personal session and either viewing or creating documents.
        /// </summary>
        private static readonly DependencyPropertyKey IsDocumentsBlockVisiblePropertyKey =
            RegisterReadOnly(o => o.IsDocumentsBlockVisible);
        public static readonly DependencyProperty IsDocumentsBlockVisibleProperty =
            IsDocumentsBlockVisiblePropertyKey.DependencyProperty;

        #endregion

        /// <summary>
        /// Runs once for the type, before first use, and builds the shared Tracker. The lambdas
        /// passed to ObjectPath.Create ignore the instance and read the static ModelFactory, so
        /// those paths watch global state shared by all instances.
        /// </summary>
        static AdditionalOperationsModel()
        {
            // The object paths let the tracker re-evaluate when the session's permissions, the
            // group settings, the personal session state, the EGAIS settings or delivery access
            // change, not only when this model's own properties change.
            var permissionsPath = ObjectPath.Create<AdditionalOperationsModel>(_ => ModelFactory.ActiveSession.CurrentUserPermissions);
            // Base path to the group settings; it is extended into the waiter station, routine,
            // kitchen display and product stock paths.
            var groupSettingsPath = ObjectPath.Create<AdditionalOperationsModel>(_ => ModelFactory.GroupSettings);
            var isWaiterStationPath = groupSettingsPath.Combine(GroupSettingsModel.IsWaiterStationProperty);
            var routinePath = groupSettingsPath.Combine(GroupSettingsModel.RoutineProperty);
            // Starts from this model's own PersonalInformation property and continues to the
            // IsPersonalSessionOpened flag of the model stored there.
            var isPersonalSessionOpenedPath = ObjectPath.CreatePath(PersonalInformationProperty)
                .Combine(PersonalInformationModel.IsPersonalSessionOpenedProperty);
            // Follows the EGAIS settings held by the cafe setup model; the EGAIS calculations use
            // this only as a trigger for re-evaluation.
            var egaisSettingsPath = ObjectPath.Create<AdditionalOperationsModel>(_ => ModelFactory.CafeSetup)
                .Combine(CafeSetupModel.EgaisSettingsProperty);
            // Lets CanViewGuests react to delivery access on the active session, which its
            // calculation reads directly.
            var canViewDeliveryPath = ObjectPath.Create<AdditionalOperationsModel>(_ => ModelFactory.ActiveSession)
                .Combine(SessionModel.CanViewDeliveryProperty);

            // Each entry lists the sources that trigger recomputation. A value the lambda reads
            // but does not list will not cause it to refresh. The block-visibility entries depend
            // on other tracked properties, so they are computed after the properties they depend
            // on.
            Tracker = new DependenciesTracker<AdditionalOperationsModel>()
                .AddDependency(IsPersonnelBlockVisiblePropertyKey, m =>
                        (m.CanViewAttendances || m.CanSubstituteCard || m.CanViewWaiterDebt) && !IsBraratroLite(),
                    CanViewAttendancesProperty, CanSubstituteCardProperty, CanViewWaiterDebtProperty)
                .AddDependency(IsServiceBlockVisiblePropertyKey, m =>
                        (m.CanViewReports || m.CanEditMenu || m.CanViewBarcodeEditor || m.CanViewKitchenDisplay ||
                         m.CanViewProductStocks || m.CanViewEgaisUnsealTare || m.CanViewEgaisInvoices) &&
                        m.PersonalInformation.IsPersonalSessionOpened,
                    CanViewReportsProperty, CanEditMenuProperty, CanViewBarcodeEditorProperty, CanViewKitchenDisplayProperty,
                    CanViewProductStocksProperty, CanViewEgaisUnsealTareProperty, CanViewEgaisInvoicesProperty,
                    isPersonalSessionOpenedPath)
                .AddDependency(IsCashBlockVisiblePropertyKey, CalcIsCashBlockVisible,
                    IsOperationalDayExplicitProperty,
                    ShowSingleCashRegisterInfoProperty, ShowMultipleCashRegistersInfoProperty,
                    CanOpenCafeSessionProperty, CanCloseCafeSessionProperty, CanPayInProperty, CanPayOutProperty,
                    CanViewOpenOrdersProperty, CanViewPreliminaryOrdersProperty, CanViewClosedOrdersProperty, CanPrintXReportProperty,
                    CanPrintCafeSessionSummaryReportProperty, CanOpenCashDrawerProperty, CanPrintCashRegisterTapeProperty,
                    CanExecuteEmergencyOperationsProperty)
                .AddDependency(CanViewGuestsPropertyKey, CalcCanViewGuests,
                    canViewDeliveryPath,
                    CanViewReservesProperty, CanViewCustomersProperty, CanViewOrganizationsProperty)
                .AddDependency(IsSystemBlockVisiblePropertyKey, m =>
                        m.CanViewFrontStatus || m.CanShowPluginsButton || m.CanRunOffice || m.CanExecuteEmergencyOperations ||
                        m.CanShutdownFront || m.CanShutdownTerminal,
                    CanRunOfficeProperty, CanExecuteEmergencyOperationsProperty, CanShutdownFrontProperty,
                    CanShutdownTerminalProperty)
                .AddDependency(CanOpenCafeSessionPropertyKey, CalcCanOpenCafeSession,
                    IsAllCafeSessionsOpenProperty, permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanCloseCafeSessionPropertyKey, CalcCanCloseCafeSession,
                    IsAllCafeSessionsClosedProperty, permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanViewReservesPropertyKey, CalcCanViewReserves,
                    permissionsPath,
                    routinePath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanViewOpenOrdersPropertyKey, CalcCanViewOpenOrders,
                    permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanViewPreliminaryOrdersPropertyKey, CalcCanViewPreliminaryOrders,
                    permissionsPath,
                    isPersonalSessionOpenedPath,
                    IsPreliminaryOrdersScreenEnabledProperty)
                .AddDependency(CanViewClosedOrdersPropertyKey, CalcCanViewClosedOrders,
                    permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanViewPastOrdersPropertyKey, CalcCanViewPastOrders,
                    permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanViewReportsPropertyKey, CalcCanViewReports,
                    permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanEditMenuPropertyKey, CalcCanEditMenu,
                    permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanViewEgaisUnsealTarePropertyKey, CalcCanViewEgaisUnsealTare,
                    permissionsPath,
                    isPersonalSessionOpenedPath,
                    egaisSettingsPath)
                .AddDependency(CanViewEgaisInvoicesPropertyKey, CalcCanViewEgaisInvoices,
                    permissionsPath,
                    isPersonalSessionOpenedPath,
                    egaisSettingsPath)
                .AddDependency(CanPrintXReportPropertyKey, CalcPrintXReport,
                    IsAllCafeSessionsOpenProperty, permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanPrintCafeSessionSummaryReportPropertyKey, CalcPrintCafeSessionSummaryReport,
                    IsAllCafeSessionsOpenProperty, permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanPayInPropertyKey, CalcCanPayIn, IsAllCafeSessionsClosedProperty, permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanPayOutPropertyKey, CalcCanPayOut, IsAllCafeSessionsClosedProperty, permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanOpenCashDrawerPropertyKey, CalcOpenCashDrawer,
                    IsAllCafeSessionsOpenProperty, permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanManageCashDrawersPropertyKey, CalcManageCashDrawers,
                    IsAllCafeSessionsOpenProperty, permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanPrintCashRegisterTapePropertyKey, CalcPrintCashRegisterTape,
                    permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanChangeCashierPropertyKey, CalcChangeCashier,
                    permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanCorrectionChequePropertyKey, CalcCorrectionCheque,
                    permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanViewExpenseChequePropertyKey, CalcExpenseCheque,
                    permissionsPath,
                    isWaiterStationPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanRunOfficePropertyKey, m => CalcCanRunOffice(),
                    permissionsPath)
                .AddDependency(CanShutdownFrontPropertyKey, CalcCanShutdownFront,
                    permissionsPath,
                    IsOperationalDayOpenProperty, IsOperationalDayExplicitProperty)
                .AddDependency(CanShutdownTerminalPropertyKey, CalcCanShutdownTerminal,
                    permissionsPath,
                    IsOperationalDayOpenProperty, IsOperationalDayExplicitProperty)
                .AddDependency(CanViewAttendancesPropertyKey, CalcCanViewAttendances,
                    permissionsPath)
                .AddDependency(CanSubstituteCardPropertyKey, m =>
                        HasPermission(Permission.CAN_SUBSTITUTE_CARD) && m.PersonalInformation.IsPersonalSessionOpened,
                        permissionsPath,
                    isPersonalSessionOpenedPath)
                .AddDependency(CanExecuteEmergencyOperationsPropertyKey, _ =>
                        HasAnyPermission(Permission.CAN_CLOSE_SESSION_IN_EMERGENCY, Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL),
                        permissionsPath)
                .AddDependency(CanViewBarcodeEditorPropertyKey, _ => HasPermission(Permission.CAN_EDIT_BARCODES) && !IsBraratroLite(),
                        permissionsPath)
                .AddDependency(CanViewKitchenDisplayPropertyKey,
                    _ => ModelFactory.GroupSettings.IsKitchenDisplayModeVisible && HasAnyPermission(Permission.CAN_VIEW_KITCHEN_DISPLAY, Permission.CAN_EDIT_KITCHEN_SETTINGS),
                        groupSettingsPath.Combine(GroupSettingsModel.IsKitchenDisplayModeVisibleProperty),
                        permissionsPath)
                .AddDependency(IsViewKitchenEnabledPropertyKey,
                    _ => ModelFactory.GroupSettings.IsKitchenDisplayModeEnabled,
                        groupSettingsPath.Combine(GroupSettingsModel.IsKitchenDisplayModeEnabledProperty),
                        CanViewKitchenDisplayProperty)
                .AddDependency(CanViewProductStocksPropertyKey,
                    _ => ModelFactory.GroupSettings.IsProductStocksModeVisible,
                        groupSettingsPath.Combine(GroupSettingsModel.IsProductStocksModeVisibleProperty))
                .AddDependency(IsProductStockEnabledPropertyKey,
                    _ => ModelFactory.GroupSettings.IsProductStocksModeEnabled,
                    groupSettingsPath.Combine(GroupSettingsModel.IsProductStocksModeEnabledProperty))
                .AddDependency(CanViewWaiterDebtPropertyKey, CalcCanViewWaitersDebts,
                    IsAllCafeSessionsOpenProperty, permissionsPath,
                    OpenSessionsCountProperty, isPersonalSessionOpenedPath)
                .AddDependency(CanViewDocumentsPropertyKey, m =>
                        CurrentUser != null && CurrentUser.AllowedAny(Services.Documents.GetAllDocumentActionPermissions()) &&
                        !IsBraratroLite(), permissionsPath)
                .AddDependency(IsViewDocumentsEnabledPropertyKey, m =>
                        m.CanViewDocuments && Services.License.IsModulePresent(800),
                    permissionsPath)
                .AddDependency(CanCreateDocumentsPropertyKey, m =>
                        CalcCanViewCreateDocumentButton(), permissionsPath)
                .AddDependency(IsDocumentsBlockVisiblePropertyKey, m =>
                        m.PersonalInformation.IsPersonalSessionOpened && (m.CanViewDocuments || m.CanCreateDocuments),
                    CanViewDocumentsProperty, CanCreateDocumentsProperty, isPersonalSessionOpenedPath)
                .AddDependency(CanViewCustomersPropertyKey, m =>
                        m.PersonalInformation.IsPersonalSessionOpened && HasPermission(Permission.CAN_ACCESS_GUEST),
                    isPersonalSessionOpenedPath,
                    permissionsPath)
                .AddDependency(CanViewOrganizationsPropertyKey, m =>
                        m.CanViewCustomers && m.CanEditOrganizations, CanViewCustomersProperty)
                .AddDependency(CanViewStornoPropertyKey, m =>
                    m.PersonalInformation.IsPersonalSessionOpened && Services.CashRegister.IsStornoSupported &&
                    HasAnyPermission(Permission.CAN_STORN_CLOSED_ORDERS, Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF),
                    isPersonalSessionOpenedPath,
                    permissionsPath)
                .AddDependency(CanViewDiscountCardsPropertyKey, m =>
                    m.PersonalInformation.IsPersonalSessionOpened && HasPermission(Permission.CAN_USE_DISCOUNT_SYSTEM),
                    isPersonalSessionOpenedPath,
                    permissionsPath);
        }

        /// <summary>
        /// Unlike most calculations here it does not check the personal session, so attendances can
        /// show before a personal session is opened; the result feeds IsPersonnelBlockVisible.
        /// </summary>
        private static bool CalcCanViewAttendances(AdditionalOperationsModel m)
        {
            // On a KDS terminal attendances are always hidden, whatever the permissions.
            return !Services.LocalDevices.LocalTerminal.IsKdsTerminal &&
                   HasPermission(Permission.CAN_VIEW_OPENED_SESSIONS);
        }

        /// <summary>
        /// Example: on a normal terminal with every listed flag false except CanPayIn, the result
        /// is true. CanManageCashDrawers, CanChangeCashier, CanCorrectionCheque,
        /// CanViewExpenseCheque, CanViewPastOrders and CanViewWaiterDebt are not among the flags it
        /// checks.
        /// </summary>
        private static bool CalcIsCashBlockVisible(AdditionalOperationsModel m)
        {
            // A KDS terminal never shows the cash block. Otherwise any single cash item or
            // register-info flag makes it visible.
            return !Services.LocalDevices.LocalTerminal.IsKdsTerminal && (m.IsOperationalDayExplicit ||
                   m.ShowSingleCashRegisterInfo || m.ShowMultipleCashRegistersInfo ||
                   m.CanOpenCafeSession || m.CanCloseCafeSession || m.CanPayIn || m.CanPayOut ||
                   m.CanViewOpenOrders || m.CanViewPreliminaryOrders || m.CanViewClosedOrders || m.CanPrintXReport ||
                   m.CanPrintCafeSessionSummaryReport ||
                   m.CanOpenCashDrawer || m.CanPrintCashRegisterTape || m.CanExecuteEmergencyOperations);
        }

        /// <summary>
        /// Example: on a normal terminal with license module 10 present, delivery access true and
        /// reserves, customers and organizations false, the result is true.
        /// </summary>
        private static bool CalcCanViewGuests(AdditionalOperationsModel m)
        {
            // Delivery access alone is enough to show the guests block, except on KDS terminals or
            // when IsBraratroLite is true.
            return !Services.LocalDevices.LocalTerminal.IsKdsTerminal &&
                   (ModelFactory.ActiveSession.CanViewDelivery || m.CanViewReserves || m.CanViewCustomers ||
                    m.CanViewOrganizations) && !IsBraratroLite();
        }

        /// <summary>
        /// Example: with one register whose session is open, the service reports all sessions open,
        /// so this returns false even with the permission.
        /// </summary>
        private static bool CalcCanOpenCafeSession(AdditionalOperationsModel model)
        {
            // Opening a session is offered only while at least one session is not yet open, never
            // on a waiter station, and only with an open personal session.
            return HasPermission(Permission.CAN_OPEN_CAFE_SESSION) && !model.IsAllCafeSessionsOpen &&
                   !ModelFactory.GroupSettings.IsWaiterStation &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Offered while at least one session is still open. Example: three registers with one open
        /// session means not all are closed, so closing is offered if the other conditions hold.
        /// </summary>
        private static bool CalcCanCloseCafeSession(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_CLOSE_SESSION) && !model.IsAllCafeSessionsClosed &&
                   !ModelFactory.GroupSettings.IsWaiterStation &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// The group settings routine must equal CashServerRoutine.TableService; any other routine
        /// gives false.
        /// </summary>
        private static bool CalcCanViewReserves(AdditionalOperationsModel model)
        {
            // Reserves are tied to the Banquet routine; any other routine hides them even with the
            // permissions.
            return HasAnyPermission(Permission.CAN_VIEW_RESERVES, Permission.CAN_EDIT_RESERVES) &&
                   ModelFactory.GroupSettings.Routine == CashServerRoutine.TableService &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// No session-state check: open orders can be viewed whether or not cafe sessions are open.
        /// </summary>
        private static bool CalcCanViewOpenOrders(AdditionalOperationsModel model)
        {
            return HasAnyPermission(Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES, Permission.CAN_AUTH_PAYMENT) &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        private static bool CalcCanViewPreliminaryOrders(AdditionalOperationsModel model)
        {
            // Stays false until the preliminary orders observable has fired at least once.
            return model.IsPreliminaryOrdersScreenEnabled && HasAnyPermission(
                Permission.CAN_HAVE_ORDERS, Permission.CAN_ACCESS_OTHERS_TABLES,
                Permission.CAN_AUTH_PAYMENT) && model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Needs only the closed orders permission and an open personal session.
        /// </summary>
        private static bool CalcCanViewClosedOrders(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_VIEW_CLOSED_ORDERS) &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Identical to CalcCanViewClosedOrders; both read the same permission.
        /// </summary>
        private static bool CalcCanViewPastOrders(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_VIEW_CLOSED_ORDERS) &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// A KDS terminal hides reports even when the user has the front reports permission.
        /// </summary>
        private static bool CalcCanViewReports(AdditionalOperationsModel model)
        {
            return !Services.LocalDevices.LocalTerminal.IsKdsTerminal && HasPermission(Permission.CAN_VIEW_FRONT_REPORTS) &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Needs only the menu permission and an open personal session; the terminal type is not
        /// checked.
        /// </summary>
        private static bool CalcCanEditMenu(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_EDIT_MENU)
                   && model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Unlike CalcCanViewEgaisInvoices, this does not exclude KDS terminals and uses the bottle
        /// unsealing permission.
        /// </summary>
        private static bool CalcCanViewEgaisUnsealTare(AdditionalOperationsModel model)
        {
            // The EgaisSettings null check must come before Settings.Any() so a missing
            // configuration does not throw; an empty settings list also hides the item.
            return Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.EGAIS)
                   && HasPermission(Permission.CAN_UNSEAL_BOTTLE)
                   && model.PersonalInformation.IsPersonalSessionOpened
                   && Services.Config.RestarauntDepartment.EgaisSettings != null
                   && Services.Config.RestarauntDepartment.EgaisSettings.Settings.Any();
        }

        /// <summary>
        /// The same chain as the unseal check, with the KDS exclusion first and the EGAIS documents
        /// permission instead.
        /// </summary>
        private static bool CalcCanViewEgaisInvoices(AdditionalOperationsModel model)
        {
            return !Services.LocalDevices.LocalTerminal.IsKdsTerminal
                   && Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.EGAIS)
                   && HasPermission(Permission.CAN_EDIT_EGAIS_DOCUMENTS)
                   && model.PersonalInformation.IsPersonalSessionOpened
                   && Services.Config.RestarauntDepartment.EgaisSettings != null
                   && Services.Config.RestarauntDepartment.EgaisSettings.Settings.Any();
        }

        private static bool CalcPrintXReport(AdditionalOperationsModel model)
        {
            // The X report needs all sessions open, unlike pay-in and pay-out, which only need
            // them not all closed.
            return HasPermission(Permission.CAN_RECALCULATE_AND_X_REPORT)
                   && model.IsAllCafeSessionsOpen && !ModelFactory.GroupSettings.IsWaiterStation &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// The conditions are the same as in CalcPrintXReport, so the two flags are always equal.
        /// </summary>
        private static bool CalcPrintCafeSessionSummaryReport(AdditionalOperationsModel model)
        {
            // The cafe session's summary report is printed on the registers as the X report is.
            return HasPermission(Permission.CAN_RECALCULATE_AND_X_REPORT)
                   && model.IsAllCafeSessionsOpen && !ModelFactory.GroupSettings.IsWaiterStation &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        private static bool CalcCanPayIn(AdditionalOperationsModel model)
        {
            // Allowed as long as at least one session is not closed.
            return HasPermission(Permission.CAN_AUTH_PAY_IN_OUT)
                   && !model.IsAllCafeSessionsClosed
                   && model.PersonalInformation.IsPersonalSessionOpened
                   && !IsBraratroLite();
        }

        /// <summary>
        /// Identical to CalcCanPayIn.
        /// </summary>
        private static bool CalcCanPayOut(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_AUTH_PAY_IN_OUT)
                   && !model.IsAllCafeSessionsClosed
                   && model.PersonalInformation.IsPersonalSessionOpened
                   && !IsBraratroLite();
        }

        /// <summary>
        /// Requires every session to be open, not just one, and is not offered on waiter stations.
        /// </summary>
        private static bool CalcOpenCashDrawer(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_OPEN_DRAWER)
                   && model.IsAllCafeSessionsOpen && !ModelFactory.GroupSettings.IsWaiterStation &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        private static bool CalcManageCashDrawers(AdditionalOperationsModel model)
        {
            // Needs the same conditions as CalcOpenCashDrawer, plus cash drawer mapping being
            // enabled.
            return Services.CashDrawers.UseCashDrawersMapping
                   && HasPermission(Permission.CAN_OPEN_DRAWER)
                   && model.IsAllCafeSessionsOpen && !ModelFactory.GroupSettings.IsWaiterStation &&
                   model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Uses the X report permission rather than a tape-specific one; the config flag is read on
        /// each evaluation but is not a tracked source.
        /// </summary>
        private static bool CalcPrintCashRegisterTape(AdditionalOperationsModel model)
        {
            return Services.Config.CashServerConfig.CanPrintCashRegisterTape
                   && !ModelFactory.GroupSettings.IsWaiterStation
                   && HasPermission(Permission.CAN_RECALCULATE_AND_X_REPORT)
                   && model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Uses the open-session permission; it does not check whether any session is currently
        /// open.
        /// </summary>
        private static bool CalcChangeCashier(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_OPEN_CAFE_SESSION)
                   && !ModelFactory.GroupSettings.IsWaiterStation
                   && model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Also the permission required before ShowCashRegisterExtendedCommands can become true.
        /// </summary>
        private static bool CalcCorrectionCheque(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS)
                   && !ModelFactory.GroupSettings.IsWaiterStation
                   && model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Needs the buy receipt fiscalization permission, no waiter station, and an open personal
        /// session.
        /// </summary>
        private static bool CalcExpenseCheque(AdditionalOperationsModel model)
        {
            return HasPermission(Permission.CAN_FISCALIZE_BUY_RECEIPT)
                   && !ModelFactory.GroupSettings.IsWaiterStation
                   && model.PersonalInformation.IsPersonalSessionOpened;
        }

        /// <summary>
        /// Whether the back office is installed is read on each evaluation, but only a permission
        /// change triggers one.
        /// </summary>
        private static bool CalcCanRunOffice()
        {
            return Services.Config.IsBackOfficeInstalled && HasPermission(Permission.CAN_RUN_OFFICE);
        }

        /// <summary>
        /// Before UpdateOperationDayProperties has run, both day flags are false, so the permission
        /// alone decides.
        /// </summary>
        private static bool CalcCanShutdownFront(AdditionalOperationsModel model)
        {
            // Shutdown is blocked only while an explicit operational day is open; with an implicit
            // day the permission alone decides.
            return !(model.IsOperationalDayOpen && model.IsOperationalDayExplicit) &&
                   HasPermission(Permission.CAN_CLOSE_APPLICATION);
        }

        /// <summary>
        /// Same rule as CalcCanShutdownFront, using the terminal shutdown permission.
        /// </summary>
        private static bool CalcCanShutdownTerminal(AdditionalOperationsModel model)
        {
            return !(model.IsOperationalDayOpen && model.IsOperationalDayExplicit) &&
                   HasPermission(Permission.CAN_SHUTDOWN_TERMINAL);
        }

        /// <summary>
        /// OpenSessionsCount is a listed source but is not read here; the remote payment state is
        /// queried on each evaluation and must equal RemotePaymentState.Ok.
        /// </summary>
        private static bool CalcCanViewWaitersDebts(AdditionalOperationsModel model)
        {
            // Besides the permissions and open sessions, this needs remote payment to be possible.
            return HasAnyPermission(Permission.CAN_VIEW_PERSONAL_SALARY_DATA, Permission.CAN_SEE_WAITERS_DEBT) &&
                   model.IsAllCafeSessionsOpen && model.PersonalInformation.IsPersonalSessionOpened && Services.PayInOut.IsRemotePaymentPossible() == RemotePaymentState.Ok;
        }

        /// <summary>
        /// Checks CurrentUser for null before asking it about the create and edit permissions
        /// returned by the documents service.
        /// </summary>
        private static bool CalcCanViewCreateDocumentButton()
        {
            return Services.License.IsModulePresent(800) && CurrentUser != null &&
                   CurrentUser.AllowedAny(Services.Documents.GetCreateAndEditPermissions()) &&
                   !IsBraratroLite();
        }

        /// <summary>
        /// The license is not a tracked source, so a license change alone does not recompute the
        /// flags that use this.
        /// </summary>
        private static bool IsBraratroLite()
        {
            // The lite mode is identified by a missing license module, so true means the module is
            // absent.
            return !Services.License.IsModulePresent(10);
        }

        private static bool HasPermission(Permission permission)
        {
            // Throws if ActiveSession or its permission set is null. All the Calc methods rely on
            // a logged-in session.
            return ModelFactory.ActiveSession.CurrentUserPermissions.Contains(permission);
        }

        /// <summary>
        /// Passes the set's Contains as a method group, so each permission in the list is tested
        /// against the active session's current set.
        /// </summary>
        private static bool HasAnyPermission(params Permission[] permissions)
        {
            // Returns true as soon as one listed permission matches; an empty list gives false.
            return permissions.Any(ModelFactory.ActiveSession.CurrentUserPermissions.Contains);
        }

        #region Properties

        /// <summary>
        /// Assigned once in the constructor from ModelFactory and disposed with this model.
        /// </summary>
        [NotNull]
        public IPersonalInformationModel PersonalInformation
        {
            get => (IPersonalInformationModel)GetValue(PersonalInformationProperty);
            private set => SetValue(PersonalInformationPropertyKey, value);
        }

        public bool IsOperationalDayExplicit
        {
            get => (bool)GetValue(IsOperationalDayExplicitProperty);
            private set => SetValue(IsOperationalDayExplicitPropertyKey, value);
        }

        public bool IsOperationalDayOpen
        {
            get => (bool)GetValue(IsOperationalDayOpenProperty);
            private set => SetValue(IsOperationalDayOpenPropertyKey, value);
        }

        /// <summary>
        /// Null until an explicit operational day has been read with a start time.
        /// </summary>
        public DateTime? OperationalDayOpenTime
        {
            get => (DateTime?)GetValue(OperationalDayOpenTimeProperty);
            private set => SetValue(OperationalDayOpenTimePropertyKey, value);
        }

        /// <summary>
        /// Null until UpdateOperationDayProperties reads a user for an explicit day.
        /// </summary>
        [CanBeNull]
        public IUser OperationalDayManager
        {
            get => (IUser)GetValue(OperationalDayManagerProperty);
            private set => SetValue(OperationalDayManagerPropertyKey, value);
        }

        public bool ShowSingleCashRegisterInfo
        {
            get => (bool)GetValue(ShowSingleCashRegisterInfoProperty);
            private set => SetValue(ShowSingleCashRegisterInfoPropertyKey, value);
        }

        public bool ShowMultipleCashRegistersInfo
        {
            get => (bool)GetValue(ShowMultipleCashRegistersInfoProperty);
            private set => SetValue(ShowMultipleCashRegistersInfoPropertyKey, value);
        }

        /// <summary>
        /// Not reset when there are no registers; it keeps the last value written by an info
        /// method.
        /// </summary>
        public int OpenSessionsCount
        {
            get => (int)GetValue(OpenSessionsCountProperty);
            private set => SetValue(OpenSessionsCountPropertyKey, value);
        }

        public int ClosedSessionsCount
        {
            get => (int)GetValue(ClosedSessionsCountProperty);
            private set => SetValue(ClosedSessionsCountPropertyKey, value);
        }

        public int CashRegistersCount
        {
            get => (int)GetValue(CashRegistersCountProperty);
            private set => SetValue(CashRegistersCountPropertyKey, value);
        }

        /// <summary>
        /// Can be null: it is assigned only on the single-register path with an open session.
        /// </summary>
        [CanBeNull]
        public ICashRegisterInfoModel SingleCashRegister
        {
            get => (ICashRegisterInfoModel)GetValue(SingleCashRegisterProperty);
            private set => SetValue(SingleCashRegisterPropertyKey, value);
        }

        public bool IsAllCafeSessionsOpen
        {
            get => (bool)GetValue(IsAllCafeSessionsOpenProperty);
            private set => SetValue(IsAllCafeSessionsOpenPropertyKey, value);
        }

        public bool IsAllCafeSessionsClosed
        {
            get => (bool)GetValue(IsAllCafeSessionsClosedProperty);
            private set => SetValue(IsAllCafeSessionsClosedPropertyKey, value);
        }

        /// <summary>
        /// A plain property, not a dependency property, so replacing the list raises no change
        /// notification; it stays null until the multiple-register path runs.
        /// </summary>
        public IList<ICashRegisterInfoModel> MultipleCashRegisters { get; private set; }

        /// <summary>
        /// The snapshot taken by UpdateCafeSessionsProperties; the background task in
        /// UpdateHasCashRegisterExtendedCommands also reads it.
        /// </summary>
        private IList<ICashRegister> CashRegisters { get; set; }

        /// <summary>
        /// The computed flags from here on expose only a getter; the tracker writes their values
        /// through the private keys.
        /// </summary>
        public bool CanOpenCashDrawer => (bool)GetValue(CanOpenCashDrawerProperty);

        public bool CanManageCashDrawers => (bool)GetValue(CanManageCashDrawersProperty);

        public bool CanPrintCashRegisterTape => (bool)GetValue(CanPrintCashRegisterTapeProperty);

        public bool CanChangeCashier => (bool)GetValue(CanChangeCashierProperty);

        public bool CanViewStorno => (bool)GetValue(CanViewStornoProperty);

        public bool CanCorrectionCheque => (bool)GetValue(CanCorrectionChequeProperty);

        public bool CanViewExpenseCheque => (bool)GetValue(CanViewExpenseChequeProperty);

        public bool CanOpenCafeSession => (bool)GetValue(CanOpenCafeSessionProperty);

        public bool CanCloseCafeSession => (bool)GetValue(CanCloseCafeSessionProperty);

        public bool CanViewReserves => (bool)GetValue(CanViewReservesProperty);

        public bool CanViewOpenOrders => (bool)GetValue(CanViewOpenOrdersProperty);

        public bool CanViewClosedOrders => (bool)GetValue(CanViewClosedOrdersProperty);

        public bool CanViewPreliminaryOrders => (bool)GetValue(CanViewPreliminaryOrdersProperty);

        /// <summary>
        /// The setter writes through the DependencyProperty itself, because this property was
        /// registered as writable.
        /// </summary>
        private bool IsPreliminaryOrdersScreenEnabled
        {
            get => (bool)GetValue(IsPreliminaryOrdersScreenEnabledProperty);
            set => SetValue(IsPreliminaryOrdersScreenEnabledProperty, value);
        }

        public bool CanViewPastOrders => (bool)GetValue(CanViewPastOrdersProperty);

        public bool CanViewAttendances => (bool)GetValue(CanViewAttendancesProperty);

        public bool CanViewReports => (bool)GetValue(CanViewReportsProperty);

        public bool CanPrintXReport => (bool)GetValue(CanPrintXReportProperty);

        public bool CanPrintCafeSessionSummaryReport => (bool)GetValue(CanPrintCafeSessionSummaryReportProperty);

        public bool CanPayIn => (bool)GetValue(CanPayInProperty);

        public bool CanPayOut => (bool)GetValue(CanPayOutProperty);

        public bool CanEditMenu => (bool)GetValue(CanEditMenuProperty);

        public bool CanRunOffice => (bool)GetValue(CanRunOfficeProperty);

        public bool CanShutdownFront => (bool)GetValue(CanShutdownFrontProperty);

        public bool CanShutdownTerminal => (bool)GetValue(CanShutdownTerminalProperty);

        public bool CanSubstituteCard => (bool)GetValue(CanSubstituteCardProperty);

        public bool CanExecuteEmergencyOperations => (bool)GetValue(CanExecuteEmergencyOperationsProperty);

        public bool CanViewBarcodeEditor => (bool)GetValue(CanViewBarcodeEditorProperty);

        public bool CanViewKitchenDisplay => (bool)GetValue(CanViewKitchenDisplayProperty);

        public bool IsViewKitchenEnabled => (bool)GetValue(IsViewKitchenEnabledProperty);

        public bool CanViewProductStocks => (bool)GetValue(CanViewProductStocksProperty);

        public bool IsProductStockEnabled => (bool)GetValue(IsProductStockEnabledProperty);

        public bool CanViewWaiterDebt => (bool)GetValue(CanViewWaiterDebtProperty);

        public bool CanViewDocuments => (bool)GetValue(CanViewDocumentsProperty);

        public bool IsViewDocumentsEnabled => (bool)GetValue(IsViewDocumentsEnabledProperty);

        public bool CanCreateDocuments => (bool)GetValue(CanCreateDocumentsProperty);

        /// <summary>
        /// The plain get-only values from here on are fixed in the constructor and do not raise
        /// change notifications.
        /// </summary>
        public bool CanShowPluginsButton { get; }

        public bool CanShowAnyPlugins { get; }

        public bool CanViewFrontStatus { get; }

        public bool CanViewCustomers => (bool)GetValue(CanViewCustomersProperty);

        public bool CanEditOrganizations { get; }

        public bool CanViewOrganizations => (bool)GetValue(CanViewOrganizationsProperty);

        public bool CanViewDiscountCards => (bool)GetValue(CanViewDiscountCardsProperty);

        public bool CanViewGuests => (bool)GetValue(CanViewGuestsProperty);

        public bool CanViewEgaisUnsealTare => (bool)GetValue(CanViewEgaisUnsealTareProperty);

        public bool CanViewEgaisInvoices => (bool)GetValue(CanViewEgaisInvoicesProperty);

        public bool ShowCashRegisterExtendedCommands
        {
            get => (bool)GetValue(ShowCashRegisterExtendedCommandsProperty);
            private set => SetValue(ShowCashRegisterExtendedCommandsPropertyKey, value);
        }

        /// <summary>
        /// Set in the constructor from the presence of license module 21082001.
        /// </summary>
        public bool CanViewCurrentCafeSessionOrders { get; }

        public bool IsPersonnelBlockVisible => (bool)GetValue(IsPersonnelBlockVisibleProperty);

        public bool IsServiceBlockVisible => (bool)GetValue(IsServiceBlockVisibleProperty);

        public bool IsCashBlockVisible => (bool)GetValue(IsCashBlockVisibleProperty);

        public bool IsSystemBlockVisible => (bool)GetValue(IsSystemBlockVisibleProperty);

        public bool IsDocumentsBlockVisible => (bool)GetValue(IsDocumentsBlockVisibleProperty);

        #endregion Properties

        #region Construction

        /// <summary>
        /// HasPermission here reads ModelFactory.ActiveSession, so a session with a permission set
        /// must exist before construction. The evaluator runs only when the plugins button
        /// permission is present, because the &amp;&amp; short-circuits.
        /// </summary>
        public AdditionalOperationsModel(Func<bool> hasOldPluginsConfigPagesEvaluator)
        {
            // Evaluated once at construction, so later permission changes do not update it. The
            // tracker reads it but has no dependency registered on it.
            CanShowPluginsButton = HasPermission(Permission.SHOW_PLUGINS_BUTTON) && hasOldPluginsConfigPagesEvaluator();

            // Unlike the plugins button, this does not call the evaluator; either of the two
            // plugin permissions is enough.
            CanShowAnyPlugins = HasAnyPermission(Permission.SHOW_USER_PLUGINS, Permission.SHOW_ADMIN_PLUGINS);

            // Read from the cash server config once; the system block visibility uses it.
            CanViewFrontStatus = Services.Config.CashServerConfig.EnableFrontStatus;

            // Plain get-only values are fixed at construction. Dependencies that read
            // CanEditOrganizations or CanViewFrontStatus only re-evaluate when their other listed
            // sources change.
            CanEditOrganizations = Services.Config.CafeSetup.Instance.InputRequisitesType ==
                                 InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS;

            // Read once from the license; no dependency recomputes it.
            CanViewCurrentCafeSessionOrders = Services.License.IsModulePresent(21082001);

            // Added to the disposables so the personal information model is released together with
            // this model. The isPersonalSessionOpened dependency path goes through this property.
            PersonalInformation = AddDisposable(ModelFactory.GetPersonalInformation(CurrentUser, mustLogoutOnBack: false));

            // Must run after PersonalInformation is assigned and before StartTracking, so the
            // session counts and the all-open and all-closed flags are in place when the tracker
            // first evaluates the Calc methods.
            UpdateCafeSessionsProperties();

            // Reads PersonalInformation and CashRegisters, so it must come after both have been
            // assigned above.
            UpdateHasCashRegisterExtendedCommands();

            // The observable only ever switches the flag to true; no code here sets it back to
            // false. ObserveOn moves the notification onto the UI thread before the dependency
            // property is written.
            AddDisposable(Services.PreliminaryOrders.PreliminaryOrdersScreenEnabledObservable
                .ObserveOn(UiDispatcher.DispatcherScheduler).Subscribe(_ => { IsPreliminaryOrdersScreenEnabled = true; }));

            // Tracking starts last, so every dependency lambda sees a non-null PersonalInformation
            // and populated session properties.
            StartTracking(Tracker);
        }
        #endregion Construction

        /// <summary>
        /// Called only when exactly one cash register is present, so index 0 exists.
        /// SingleCashRegister is assigned only while the session is open; otherwise it keeps
        /// whatever value it had before.
        /// </summary>
        private void SetSingleCafeSessionInfo()
        {
            // The session state is read once here and both counts come from it;
            // CashRegisters.First() below refers to the same element as index 0.
            var isCafeSessionOpen = Services.CafeSessions.IsCafeSessionOpen(CashRegisters[0]);
            var isCafeSessionClosed = !isCafeSessionOpen;

            // With one register the two counts always add up to 1, for example an open session
            // gives 1 and 0.
            OpenSessionsCount = isCafeSessionOpen ? 1 : 0;
            ClosedSessionsCount = isCafeSessionClosed ? 1 : 0;

            if (isCafeSessionOpen)
            {
                // A new info model is created on each call with an open session; its constructor
                // asks the session service again whether the session is open.
                SingleCashRegister = new CashRegisterInfoModel(CashRegisters.First());
            }

            // The single-register info block is shown only while its session is open.
            ShowSingleCashRegisterInfo = isCafeSessionOpen;
        }

        /// <summary>
        /// Example: three registers with two open sessions gives a list of two, OpenSessionsCount
        /// 2, ClosedSessionsCount 1, and the info block shown.
        /// </summary>
        private void SetMultipleCafeSessionInfo()
        {
            // Each register whose session is open gets an info row; the counts add up to the
            // number of registers.
            MultipleCashRegisters = CashRegisters
                .Where(cashRegister => Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                .Select(cashRegister => (ICashRegisterInfoModel)new CashRegisterInfoModel(cashRegister))
                .ToList();
            // MultipleCashRegisters holds only the registers with open sessions, so its count is
            // the open count.
            OpenSessionsCount = MultipleCashRegisters.Count;
            // Depends on CashRegistersCount already holding the new snapshot's size, which
            // UpdateCafeSessionsProperties sets before calling this method.
            ClosedSessionsCount = CashRegistersCount - OpenSessionsCount;

            // The multiple-register info block is shown while any of their sessions is open.
            ShowMultipleCashRegistersInfo = OpenSessionsCount > 0;
        }

        /// <summary>
        /// Public, so callers can refresh after sessions change. Once tracking has started, each
        /// property set here makes the tracker recompute the flags that list it as a source.
        /// </summary>
        public void UpdateCafeSessionsProperties()
        {
            // Takes a snapshot of the local registers; the background query in
            // UpdateHasCashRegisterExtendedCommands reads this list later.
            CashRegisters = new List<ICashRegister>(Services.LocalDevices.CashRegisters);

            // Set before the branch, because SetMultipleCafeSessionInfo reads it to derive the
            // closed count.
            CashRegistersCount = CashRegisters.Count;
            // With zero registers neither branch runs, so the counts, SingleCashRegister and the
            // show flags keep their previous values.
            if (CashRegistersCount == 1)
            {
                SetSingleCafeSessionInfo();
            }
            else if (CashRegistersCount > 1)
            {
                SetMultipleCafeSessionInfo();
            }

            // These flags come from the session service and are not derived from the counts above;
            // the open and close permissions depend on them.
            IsAllCafeSessionsOpen = Services.CafeSessions.IsAllCafeSessionsOpen;
            // Example: with no registers the counts keep their old values while these two flags
            // still reflect whatever the service reports.
            IsAllCafeSessionsClosed = Services.CafeSessions.IsAllCafeSessionsClosed;
        }

        /// <summary>
        /// Not called by the constructor, so the operational-day properties stay at their defaults
        /// until a caller invokes it.
        /// </summary>
        public void UpdateOperationDayProperties()
        {
            // Always refreshed, even when the other operational-day properties are not.
            IsOperationalDayExplicit = Services.CafeSessions.IsOperationalDayExplicit();
            // When the day is not explicit, IsOperationalDayOpen, the open time and the manager
            // keep their previous values. This does not affect shutdown, because the shutdown
            // checks need both flags to be true.
            if (IsOperationalDayExplicit)
            {
                IsOperationalDayOpen = Services.CafeSessions.IsOperationalDayOpen();
                OperationalDayOpenTime = Services.CafeSessions.GetOperationalDayStart();
                OperationalDayManager = Services.CafeSessions.GetOperationalDayUser();
            }
        }

        /// <summary>
        /// A new task is started on each call; only the constructor calls it.
        /// </summary>
        private void UpdateHasCashRegisterExtendedCommands()
        {
            // Leaves ShowCashRegisterExtendedCommands at its default false on waiter stations,
            // without the fiscal register permission, or when the personal session is closed. The
            // value is computed only once, in the constructor, so later changes to these
            // conditions do not recompute it.
            if (ModelFactory.GroupSettings.IsWaiterStation || !HasPermission(Permission.CAN_EXECUTE_FISCAL_REGISTER_COMMANDS) ||
                PersonalInformation.IsPersonalSessionOpened == false) return;

            // Runs on a worker thread because each register is asked for its extended commands;
            // the result is applied back through the UI dispatcher, since the property is a
            // dependency property and may only be set on the UI thread.
            Task.Run(() =>
            {
                // Any returns false when there are no cash registers. A null command list counts
                // as no commands, because a null Count compared with 0 is false.
                var showCashRegisterExtendedCommands =
                   CashRegisters.Any(cr => Services.CashRegister.GetExtendedCommands(cr)?.Count > 0);

                // The model can be disposed while the query runs; checking here keeps a disposed
                // model from being updated. A disposal after this check but before the dispatcher
                // runs the setter is not caught.
                if (IsDisposed) return;

                // The setter runs on the UI thread; the value computed on the worker thread is
                // captured in the closure.
                UiDispatcher.Execute(() => ShowCashRegisterExtendedCommands = showCashRegisterExtendedCommands);
            });
        }

        /// <summary>
        /// An immutable snapshot of one register's session, taken when the object is built; it does
        /// not follow later session changes.
        /// </summary>
        private sealed class CashRegisterInfoModel : ICashRegisterInfoModel
        {
            /// <summary>
            /// The register's friendly name, filled for both open and closed sessions.
            /// </summary>
            public string Name { get; }

            public bool IsOpened { get; }

            public int Number { get; }

            public DateTime? OpenDate { get; }

            public string ManagerName { get; }

            public string Cashier { get; }

            /// <summary>
            /// For an open session it reads the session through the service indexer, so the session
            /// must exist for that register.
            /// </summary>
            public CashRegisterInfoModel([NotNull] ICashRegister cashRegister)
            {
                // The name is set before the open check, so it is present even for a closed
                // session.
                Name = cashRegister.FriendlyName;
                // Number, manager, cashier and OpenDate are filled only for an open session; for a
                // closed one they stay at their default values.
                IsOpened = Services.CafeSessions.IsCafeSessionOpen(cashRegister);
                if (IsOpened)
                {
                    // Looked up only after IsCafeSessionOpen returned true for this register.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    Number = cafeSession.Number;
                    // Reads the responsible manager's name directly, with no null check on the
                    // manager.
                    ManagerName = cafeSession.ResponsibleManager.Name;
                    var cashier = Services.CashRegister.TryGetCashier(cafeSession);
                    // When no cashier can be found, a localized placeholder text is shown instead.
                    Cashier = cashier != null ? cashier.Name : AdditionalOperationsLocalResources.CurrentCashier;
                    // Stored as given by the session; the property is nullable and stays null for
                    // a closed session.
                    OpenDate = cafeSession.OpenDate;
                }
            }
        }
    }
}
