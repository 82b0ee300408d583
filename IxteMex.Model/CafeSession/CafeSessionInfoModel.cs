/*
 * Gathers what is needed to close a cafe session: cash-register flags, the encashment mode,
 * visible reports grouped under categories, the reports marked for printing on close, open
 * non-banquet orders, non-deleted preliminary orders and deliveries up to a daily cutoff. The
 * constructor computes all of this once. UpdateUnclosedOrders and UpdatePreliminaryOrders later
 * refill their two observable collections. UnclosedOrdersAndDeliveries is a live composite over
 * the open-orders collection and a fixed delivery list, so an orders refill shows up in it.
 * AddClosedOrders locks extra orders, extends LockedObjectsToken and registers the orders with
 * RelatedEntities. Those extra locks are held until the model is disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.Core;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using Brarovo.Framework.Common;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ReportRequirements = Brarovo.CashServer.Services.Data.Reports.ReportRequirements;

namespace IxteMex.Model.CafeSession {
    internal sealed class CafeSessionInfoModel : DisposableModelBase<CafeSessionInfoModel>, ICafeSessionInfoModel {
        private readonly ICollection<IReportBaseCloseInfoModel> reportsAndCategories;
        private readonly IReadOnlyCollection<IReport> mandatoryReports;
        private readonly bool hasUrgentPaidDeliveries;
        private readonly bool hasUrgentPrepaidDeliveries;
        private readonly bool hasOutdatedDeliveries;
        private readonly ProblemDeliveriesFilterInfo problemDeliveriesFilterInfo;

        /// <summary>
        /// Backing store for UnclosedOrders and the first half of the composite view. It is
        /// refilled in place through Set, so both views see each refresh.
        /// </summary>
        private readonly ObservableCollectionEx<IOrderOpenedCloseInfoModel> unclosedOrdersInternal;

        private readonly bool showPrintCashRegisterTape;

        private readonly ObservableCollectionEx<IPreliminaryOrderDeleteInfoModel> preliminaryOrdersInternal;

        public ICafeSession CafeSession { get; private set; }
        public CafeSessionRelatedEntities RelatedEntities { get; private set; }
        public ILockedObjectsToken LockedObjectsToken { get; private set; }
        public bool IsCashRegisterVirtual { get; private set; }
        public bool IsNoSalesWarningVisible { get; private set; }
        public CafeSessionCloseEncashmentSetup EncashmentSetup { get; private set; }
        public bool IsCustomEncashment { get; private set; }

        public bool ShowPrintCashRegisterTape => showPrintCashRegisterTape;

        public int SessionNumber { get; private set; }
        public Guid SessionId { get; private set; }
        public DateTime SessionOpenDate { get; private set; }

        public IReadOnlyList<IOrderOpenedCloseInfoModel> UnclosedOrders => unclosedOrdersInternal.ReadOnlyView;

        /// <summary>
        /// Assigned once, at the end of the constructor. Until then it is null, so nothing in the
        /// constructor should read it.
        /// </summary>
        public IReadOnlyList<IOrderBaseCloseInfoModel> UnclosedOrdersAndDeliveries { get; private set; }

        public IReadOnlyList<IPreliminaryOrderDeleteInfoModel> PreliminaryOrders => preliminaryOrdersInternal.ReadOnlyView;

        public IReadOnlyCollection<IReport> MandatoryReports => mandatoryReports;

        public IEnumerable<IReportBaseCloseInfoModel> ReportsAndCategories => reportsAndCategories;

        public IList<IReportCloseInfoModel> Reports => ReportsAndCategories.OfType<IReportCloseInfoModel>().ToList();

        /// <summary>
        /// ProblemDeliveriesFilterInfo is created only when at least one delivery falls on or
        /// before the day-close cutoff. This flag therefore means "some such delivery exists".
        /// </summary>
        public bool HasUnclosedDeliveries => ProblemDeliveriesFilterInfo != null;

        public bool HasUrgentPaidDeliveries => hasUrgentPaidDeliveries;

        public bool HasUrgentPrepaidDeliveries => hasUrgentPrepaidDeliveries;

        public bool HasOutdatedDeliveries => hasOutdatedDeliveries;

        public ProblemDeliveriesFilterInfo ProblemDeliveriesFilterInfo => problemDeliveriesFilterInfo;

        // Заказы, заблокированные только нами
        private readonly CompositeDisposable additionalClosedOrderLocks = new CompositeDisposable();

        /// <summary>
        /// All four arguments are required. The token passed here is only stored, not disposed by
        /// this class; only locks added later through AddClosedOrders are released on disposal.
        /// </summary>
        public CafeSessionInfoModel(ICafeSession cafeSession, CafeSessionRelatedEntities relatedEntities, ICafeSessionSettings cafeSessionSettings, ILockedObjectsToken token) {
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            if (relatedEntities == null) throw new ArgumentNullException(nameof(relatedEntities));
            if (cafeSessionSettings == null) throw new ArgumentNullException(nameof(cafeSessionSettings));
            if (token == null) throw new ArgumentNullException(nameof(token));

            LockedObjectsToken = token;

            CafeSession = cafeSession;
            RelatedEntities = relatedEntities;

            IsCashRegisterVirtual = cafeSession.CashRegister.IsVirtual();
            // The warning applies only to a real register whose session has no payments. A virtual
            // register never shows it.
            IsNoSalesWarningVisible = !IsCashRegisterVirtual && !cafeSession.GetPayments().Any();

            // A virtual register forces COMPLETE encashment. Otherwise the mode comes from
            // ModelFactory.CafeSetup, not from the cafeSessionSettings argument.
            EncashmentSetup = IsCashRegisterVirtual ? CafeSessionCloseEncashmentSetup.COMPLETE : ModelFactory.CafeSetup.CafeSessionSettings.EncashmentSetup;
            IsCustomEncashment = EncashmentSetup == CafeSessionCloseEncashmentSetup.CUSTOM;

            showPrintCashRegisterTape = Services.Config.CashServerConfig.CanPrintCashRegisterTape && cafeSession.CashRegister.IsCashRegisterTapeSupported();

            SessionNumber = cafeSession.Number;
            SessionOpenDate = cafeSession.OpenDate;
            SessionId = cafeSession.Id;

            // The X report for this session's register is combined with the general report list.
            // Both the category listing and the mandatory list below therefore consider it.
            var allReports = Services.Reports.GetReports(false).ContinueWith(Services.Reports.GetXReport(cafeSession.CashRegister)).ToList();
            reportsAndCategories = SelectReportsAndCategories(allReports).ToList();
            // Unlike SelectReportsAndCategories, this list does not drop reports that are hidden
            // or have null Properties. It keeps every report that PrintOnSessionClose accepts for
            // this register.
            mandatoryReports = allReports.Where(r => r.PrintOnSessionClose(cafeSession.CashRegister)).ToList();

            unclosedOrdersInternal = new ObservableCollectionEx<IOrderOpenedCloseInfoModel>();
            // The collection must exist before this call, because UpdateUnclosedOrders fills it
            // through Set.
            UpdateUnclosedOrders(cafeSessionSettings);

            preliminaryOrdersInternal = new ObservableCollectionEx<IPreliminaryOrderDeleteInfoModel>();
            UpdatePreliminaryOrders();

            // The cutoff is midnight of the current local date plus the Minutes value of
            // DayCloseTime. For example, a Minutes value of 30 gives 00:30 today, and deliveries
            // scheduled later than that are left out.
            var dayCloseDateTime = DateTime.Now.Date.AddMinutes(Services.Config.RestarauntDepartment.OperationalDaySettings.DayCloseTime.Minutes);
            var deliveriesActual = ModelFactory
                .GetDeliveriesForCloseCafeSession(SessionId)
                .Where( d => d.Delivery.DateTime <= dayCloseDateTime)
                .ToList();

            // Sorted by delivery number. This collection becomes the delivery half of the
            // composite view, and nothing in this class refreshes it after construction.
            var deliveriesForFilter = new ObservableCollection<IOrderDeliveryCloseInfoModel>(deliveriesActual.OrderBy(d => d.Delivery.Number));

            hasUrgentPaidDeliveries = deliveriesForFilter.Any(d => d.Status == OrderDeliveryCloseInfoStatus.Paid);
            hasUrgentPrepaidDeliveries = deliveriesForFilter.Any(d => d.Status == OrderDeliveryCloseInfoStatus.Prepaid);
            hasOutdatedDeliveries = deliveriesForFilter.Any(d => d.Status == OrderDeliveryCloseInfoStatus.Outdated);

            // Filter priority: paid deliveries first, then prepaid, otherwise every delivery
            // before the cutoff. For example, a paid delivery at 10:00 and a prepaid one at 09:00
            // give a filter of 10:00 to 10:00 built from the paid one only. With no deliveries,
            // the filter stays null.
            if (deliveriesForFilter.Any())
            {
                if (hasUrgentPaidDeliveries)
                {
                    var deliveries = deliveriesForFilter.Where(d => d.Status == OrderDeliveryCloseInfoStatus.Paid).ToList();
                    problemDeliveriesFilterInfo = new ProblemDeliveriesFilterInfo(deliveries.Max(d => d.Delivery.DateTime), deliveries.Min(d => d.Delivery.DateTime), deliveries.Select(d => d.Delivery.DeliveryOrderStatus).Distinct().ToList());
                }
                else if (hasUrgentPrepaidDeliveries)
                {
                    var deliveries = deliveriesForFilter.Where(d => d.Status == OrderDeliveryCloseInfoStatus.Prepaid).ToList();
                    problemDeliveriesFilterInfo = new ProblemDeliveriesFilterInfo(deliveries.Max(d => d.Delivery.DateTime), deliveries.Min(d => d.Delivery.DateTime), deliveries.Select(d => d.Delivery.DeliveryOrderStatus).Distinct().ToList());
                }
                else
                {
                    // This fallback covers outdated deliveries and any other status, using the
                    // full pre-cutoff list rather than one status group.
                    problemDeliveriesFilterInfo = new ProblemDeliveriesFilterInfo(deliveriesActual.Max(d => d.Delivery.DateTime), deliveriesActual.Min(d => d.Delivery.DateTime), deliveriesActual.Select(d => d.Delivery.DeliveryOrderStatus).Distinct().ToList());
                }
            }
            // Registered through AddDisposable so the composite's subscriptions end with the
            // model. The up-casting wrappers let both item types appear as
            // IOrderBaseCloseInfoModel.
            UnclosedOrdersAndDeliveries = AddDisposable(new CompositeCollectionEx<IOrderBaseCloseInfoModel>(
                ReadOnlyUpCastingObservableCollection<IOrderBaseCloseInfoModel, IOrderOpenedCloseInfoModel>.Create(unclosedOrdersInternal),
                ReadOnlyUpCastingObservableCollection<IOrderBaseCloseInfoModel, IOrderDeliveryCloseInfoModel>.Create(deliveriesForFilter)));
        }

        /// <summary>
        /// Lazily yields a flat sequence: each category entry, in ascending key order, is followed
        /// by that category's reports sorted by name. Reports that are not visible or have null
        /// Properties are dropped before grouping.
        /// </summary>
        private static IEnumerable<IReportBaseCloseInfoModel> SelectReportsAndCategories(IEnumerable<IReport> allReports) {
            var reportsByCategory = allReports.Where(report => report.IsReportVisible).Where(report => report.Properties != null).GroupBy(report => report.Category);
            foreach (var group in reportsByCategory.OrderBy(group => group.Key)) {
                yield return ModelFactory.GetReportCategoryCloseInfo(group.Key);
                foreach (var report in group.OrderBy(report => report.Name)) {
                    var printOnCloseSettings = report.Properties.PrintOnCafeSessionClose;
                    // A report can print on close unless it is marked to print on close and also
                    // has requirements. For example, PrintOnCafeSessionClose true with
                    // requirements other than None gives false, and PrintOnCafeSessionClose false
                    // always gives true.
                    var canPrintOnClose = !printOnCloseSettings || report.Requirements == ReportRequirements.None;
                    yield return ModelFactory.GetReportCloseInfo(report, printOnCloseSettings, canPrintOnClose);
                }
            }
        }

        /// <summary>
        /// The argument must be non-null and non-empty, and the token must be non-null. The lock is
        /// taken before the entities are touched, and the token is widened with the newly locked
        /// objects.
        /// </summary>
        public void AddClosedOrders(ICollection<IBaseOrderEntity> additionalClosedOrders, ILockedObjectsToken token) {
            if (additionalClosedOrders == null) throw new ArgumentNullException(nameof(additionalClosedOrders));
            if (token == null) throw new ArgumentNullException(nameof(token));
            if (additionalClosedOrders.Count == 0) throw new ArgumentException("Additional orders sequence is empty", nameof(additionalClosedOrders));

            var locker = additionalClosedOrders.GetLock(token);
            additionalClosedOrderLocks.Add(locker);
            // LockedObjectsToken is replaced by a concatenated token rather than mutated. Callers
            // holding the old token reference keep the narrower set.
            LockedObjectsToken = LockedObjectsToken.Concat(locker.LockedObjects);

            RelatedEntities.AddClosedOrders(additionalClosedOrders);

            // Orders with an empty ReserveId have no reserve and are skipped. TryGetByIds may
            // return fewer reserves than there are ids.
            var reserveIds = additionalClosedOrders.Select(o => o.ReserveId).Where(id => id != Guid.Empty).ToArray();
            RelatedEntities.AddClosedReserves(Services.FrontEntities.TryGetByIds<IReserveEntity>(reserveIds));
        }

        /// <summary>
        /// Banquet orders are excluded. The rest are sorted by section name, then table number,
        /// then order number. Each order gets two flags from the session's open-orders setup: one
        /// true for CLOSE_ALL and one true for MANAGER; any other setup leaves both false.
        /// </summary>
        public void UpdateUnclosedOrders(ICafeSessionSettings cafeSessionSettings) {
            var orders = ModelFactory.AllOrders.CurrentOpenedOrders
                                     .Where(o => !o.BaseOrder.IsBanquetOrder())
                                     .OrderBy(o => o.FirstTable.Section.Name)
                                     .ThenBy(o => o.FirstTable.Number)
                                     .ThenBy(o => o.Number)
                                     .Select(o => ModelFactory.GetOrderOpenedCloseInfo(o, cafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL,
                                                                                       cafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.MANAGER));
            unclosedOrdersInternal.Set(orders);
        }

        public void UpdatePreliminaryOrders() {
            // Only preliminary orders not marked deleted are listed, oldest first.
            var orders = Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted)
                                 .OrderBy(o => o.CreateTime)
                                 .Select(ModelFactory.GetPreliminaryOrderDeleteInfo);
            preliminaryOrdersInternal.Set(orders);
        }

        /// <summary>
        /// Releases every lock acquired through AddClosedOrders before the base disposal runs.
        /// </summary>
        protected override void DisposeCore() {
            additionalClosedOrderLocks.Dispose();

            base.DisposeCore();
        }
    }
}
