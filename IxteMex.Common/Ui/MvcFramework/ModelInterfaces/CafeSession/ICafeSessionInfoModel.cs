/*
 * Defines the data gathered about a cafe session. This covers the session with its number, id and
 * open date; unclosed orders and deliveries, with flags for urgent and outdated ones; preliminary
 * orders; reports; encashment setup; and a lock token. Three methods refresh the unclosed or
 * preliminary orders or add closed orders, so the lists read after those calls can change.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using System;
using System.Collections.Generic;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
    public interface ICafeSessionInfoModel : IDisposable
    {
        ICafeSession CafeSession { get; }

        bool HasUnclosedDeliveries { get; }

        bool HasUrgentPaidDeliveries { get; }

        bool HasUrgentPrepaidDeliveries { get; }

        bool HasOutdatedDeliveries { get; }

        ProblemDeliveriesFilterInfo ProblemDeliveriesFilterInfo { get; }

        IReadOnlyList<IOrderBaseCloseInfoModel> UnclosedOrdersAndDeliveries { get; }

        IReadOnlyList<IOrderOpenedCloseInfoModel> UnclosedOrders { get; }

        IReadOnlyList<IPreliminaryOrderDeleteInfoModel> PreliminaryOrders { get; }

        CafeSessionRelatedEntities RelatedEntities { get; }

        IReadOnlyCollection<IReport> MandatoryReports { get; }

        IEnumerable<IReportBaseCloseInfoModel> ReportsAndCategories { get; }

        IList<IReportCloseInfoModel> Reports { get; }

        bool IsCashRegisterVirtual { get; }

        bool IsNoSalesWarningVisible { get; }

        CafeSessionCloseEncashmentSetup EncashmentSetup { get; }

        bool IsCustomEncashment { get; }
        int SessionNumber { get; }
        Guid SessionId { get; }
        DateTime SessionOpenDate { get; }
        ILockedObjectsToken LockedObjectsToken { get;}
        /// <summary>
        /// Takes the session settings as an argument, so the refreshed unclosed order lists depend
        /// on the settings passed in each call.
        /// </summary>
        void UpdateUnclosedOrders(ICafeSessionSettings cafeSessionSettings);
        void UpdatePreliminaryOrders();
        /// <summary>
        /// Receives a lock token of its own alongside the orders, separate from the
        /// LockedObjectsToken property.
        /// </summary>
        void AddClosedOrders(ICollection<IBaseOrderEntity> additionalClosedOrders, ILockedObjectsToken token);
        bool ShowPrintCashRegisterTape { get; }
    }
}
