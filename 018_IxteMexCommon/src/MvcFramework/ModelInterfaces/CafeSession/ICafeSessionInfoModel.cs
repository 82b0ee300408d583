/*
 * Read-mostly view of one cafe session while it is being closed. It carries delivery flags, lists
 * of unclosed orders, preliminary orders and reports, the encashment setup, and the session's
 * number, id and open date. Three methods change its contents. UpdateUnclosedOrders refreshes the
 * unclosed orders for given session settings, UpdatePreliminaryOrders refreshes preliminary
 * orders, and AddClosedOrders takes extra closed orders with a lock token. It is disposable, so
 * its creator must dispose it.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using Brarovo.Framework.Data;
using Brarovo.Framework.Ui.ComponentModel;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface ICafeSessionInfoModel : IDisposable
    {
        ICafeSession CafeSession { get; }

        bool HasUnclosedDeliveries { get; }

        bool HasPaidDeliveries { get; }

        bool HasPrepaidDeliveries { get; }

        bool HasOutdatedDeliveries { get; }

        ProblemDeliveriesFilterInfo ProblemDeliveriesFilterInfo { get; }

        /// <summary>
        /// Typed to the base close-info entry, so opened orders and deliveries can sit in one list;
        /// UnclosedOrders below is typed to opened orders only.
        /// </summary>
        IReadOnlyList<IOrderBaseCloseInfoModel> UnclosedOrdersAndDeliveries { get; }

        IReadOnlyList<IOrderOpenedCloseInfoModel> UnclosedOrders { get; }

        IReadOnlyList<IPreliminaryOrderDeleteInfoModel> PreliminaryOrders { get; }

        CafeSessionRelatedEntities RelatedEntities { get; }

        IReadOnlyCollection<IReport> MandatoryReports { get; }

        /// <summary>
        /// Typed to the base report entry, so report rows and category rows can be interleaved;
        /// Reports is a mutable list of report rows only.
        /// </summary>
        IEnumerable<IReportBaseCloseInfoModel> ReportsAndCategories { get; }

        IList<IReportCloseInfoModel> Reports { get; }
        bool IsCashRegisterVirtual { get; }
        Boolean IsNoSalesWarningVisible { get; }

        CafeSessionCloseEncashmentSetup EncashmentSetup { get; }
        Boolean IsCustomEncashment { get; }
        int SessionNumber { get; }
        Guid SessionId { get; }

        DateTime SessionOpenDate { get; }

        ILockedObjectsToken LockedObjectsToken { get; }

        void UpdateUnclosedOrders(ICafeSessionSettings cafeSessionSettings);
        void UpdatePreliminaryOrders();
        void AddClosedOrders(ICollection<IBaseOrderEntity> additionalClosedOrders, ILockedObjectsToken token);

        Boolean ShowPrintCashRegisterTape { get; }
    }
}
