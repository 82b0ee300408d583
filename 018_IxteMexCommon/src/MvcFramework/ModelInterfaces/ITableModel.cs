/*
 * A table in a section, with its open orders, nearest reserve, multiple-selection flag and alert
 * state. The order lists are observable and read-only, so views follow changes without editing
 * them. Order exposes one order, and SelectedAlertedOrder together with ShowAlert carry the alert.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ITableModel : IEntity, IWithId<Guid>, IDisposable
    {
        IReadOnlyObservableCollection<IOpenedOrderInfoModel> Orders { get; }

        IReadOnlyObservableCollection<IOpenedOrderInfoModel> CurrentUserVisibleOrders { get; }

        ITable Table { get; }

        int Number { get; }

        ISectionModel Section { get; }

        IReserveModel NearestReserve { get; set; }

        IOpenedOrderInfoModel Order { get; }

        bool InMultipleSelection { get; set; }

        IOpenedOrderInfoModel SelectedAlertedOrder { get; set; }

        bool ShowAlert { get; }
    }
}
