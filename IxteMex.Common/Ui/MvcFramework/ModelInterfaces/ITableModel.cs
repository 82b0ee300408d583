/*
 * Defines a table model identified by a Guid. It holds the table, its number and section, and
 * observable lists of all orders and of the orders the current user can see. It also carries the
 * nearest reserve, a single order, the alert state and a multiple-selection flag.
 */
using System;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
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
