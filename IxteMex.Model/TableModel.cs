/*
 * Represents one table in a section and the open orders seated at it. The constructor builds two
 * live filtered views over the shared order lists in ModelFactory.AllOrders, each keeping only
 * orders whose Tables include this table's Id: one over all current opened orders and one over the
 * orders visible to the current user. A static tracker then keeps Order (the top order by state
 * and open time) and ShowAlert (whether any order has alerts) in step as those orders change.
 * Computing Order also writes SelectedAlertedOrder.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Data;
using Brarovo.Common.Ui;
using IxteMex.Common.Ui.DependencyTracking;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Model.Orders;

namespace IxteMex.Model
{
    internal sealed class TableModel : DisposableModelBase<TableModel>, ITableModel
    {
        /// <summary>
        /// Shared by all instances and built in the static constructor. It can use the property
        /// keys there because static field initializers run before the static constructor body.
        /// </summary>
        private static readonly DependenciesTracker<TableModel> Tracker;

        private readonly ITable table;
        private readonly ReadOnlyFilterCollection<IOpenedOrderInfoModel> orders;
        private readonly ReadOnlyFilterCollection<IOpenedOrderInfoModel> currentUserVisibleOrders;

        #region Routing data members

        /// <summary>
        /// Path to an order's Tables, passed to both filtered collections together with a predicate
        /// that reads the same property.
        /// </summary>
        private static readonly ObjectPath.Path PathToOrderTables = ObjectPath.Create<IOpenedOrderInfoModel>(order => order.Tables);

        public TableModel(ITable table, ISectionModel sectionModel)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            if (sectionModel == null)
                throw new ArgumentNullException("sectionModel");

            // table must be assigned before the filters are created, because their predicates read
            // Id, which reads table.Id.
            this.table = table;
            Section = sectionModel;
            orders = AddDisposable(ReadOnlyFilterCollection<IOpenedOrderInfoModel>.Create(
                ModelFactory.AllOrders.CurrentOpenedOrders,
                order => order.Tables.Any(t => t.Id == Id),
                PathToOrderTables));
            currentUserVisibleOrders = AddDisposable(ReadOnlyFilterCollection<IOpenedOrderInfoModel>.Create(
                ModelFactory.AllOrders.CurrentUserVisibleOrders,
                order => order.Tables.Any(t => t.Id == Id),
                PathToOrderTables));

           
            // Computed directly from the filtered orders before tracking starts; the tracker uses
            // the same expression for later changes.
            ShowAlert = orders.Any(o => o.Alerts.Count > 0);

            StartTracking(Tracker);
        }

        private static readonly DependencyPropertyKey SectionPropertyKey = RegisterReadOnly<ISectionModel>(o => o.Section);
        public static readonly DependencyProperty SectionProperty = SectionPropertyKey.DependencyProperty;

        public static readonly DependencyProperty NearestReserveProperty =
            Register<IReserveModel>(o => o.NearestReserve);

        /// <summary>
        /// Order has no setter, so its value is written only through this key, by the tracker
        /// calling CalculateTopOrder.
        /// </summary>
        private static readonly DependencyPropertyKey OrderPropertyKey = RegisterReadOnly<IOpenedOrderInfoModel>(o => o.Order);
        public static readonly DependencyProperty OrderProperty = OrderPropertyKey.DependencyProperty;

        public static readonly DependencyProperty InMultipleSelectionProperty =
            Register<bool>(o => o.InMultipleSelection);

        /// <summary>
        /// Callers can set this, but CalculateTopOrder overwrites it with the top order whenever it
        /// finds one.
        /// </summary>
        public static readonly DependencyProperty SelectedAlertedOrderProperty =
            Register<IOpenedOrderInfoModel>(o => o.SelectedAlertedOrder);

        private static readonly DependencyPropertyKey ShowAlertPropertyKey =
            RegisterReadOnly<bool>(o => o.ShowAlert);
        public static readonly DependencyProperty ShowAlertProperty = ShowAlertPropertyKey.DependencyProperty;

        static TableModel()
        {
            var pathToOrderTableAlerts = ObjectPath
                .Create<TableModel>(t => t.Orders)
                .Combine<IOpenedOrderInfoModel>(o => o.Alerts);

            // Order is recalculated when the Orders collection or the State of any order in it
            // changes, and ShowAlert when any order's Alerts change. Both follow Orders rather
            // than CurrentUserVisibleOrders, so orders hidden from the current user still count.
            Tracker = new DependenciesTracker<TableModel>()
                .AddDependency(OrderPropertyKey,
                    t => t.CalculateTopOrder(),
                    ObjectPath.Create<TableModel>(t => t.Orders)
                        .Combine(OpenedOrderInfoModel.StateProperty)
                )
                .AddDependency(ShowAlertPropertyKey,
                    t => t.Orders.Any(o => o.Alerts.Count > 0),
                    pathToOrderTableAlerts);
        }

        /// <summary>
        /// Returns null when there are no orders, leaving SelectedAlertedOrder unchanged in that
        /// case. One order is taken as is. With several, it sorts by State using
        /// SectionSchemaTableServiceStateComparer, breaks ties by earlier OpenTime, and takes the
        /// first; for example, two orders in the same state opened at 12:00 and 12:30 give the
        /// 12:00 one.
        /// </summary>
        private IOpenedOrderInfoModel CalculateTopOrder()
        {
            IOpenedOrderInfoModel topOrder;
            switch (Orders.Count)
            {
                case 0:
                    return null;
                case 1:
                    topOrder = Orders[0];
                    break;
                default:
                    topOrder = Orders
                        .OrderBy(o => o.State, SectionSchemaTableServiceStateComparer.Instance)
                        .ThenBy(o => o.OpenTime)
                        .First();
                    break;
            }

            SelectedAlertedOrder = topOrder;
            return topOrder;
        }

        public Guid Id
        {
            get { return table.Id; }
        }

        /// <summary> Номер стола </summary>
        public int Number
        {
            // Read from the wrapped table; ToString shows only this number.
            get { return Table.Num; }
        }
        /// <summary> Список заказов, в которых сидят гости за столом </summary>
        public IReadOnlyObservableCollection<IOpenedOrderInfoModel> Orders
        {
            get { return orders; }
        }
        /// <summary> Список заказов, в которых сидят гости за столом, открытых t если мы поиключали группу скрытых столов </summary>
        public IReadOnlyObservableCollection<IOpenedOrderInfoModel> CurrentUserVisibleOrders
        {
            get { return currentUserVisibleOrders; }
        }

        public ITable Table
        {
            get { return table; }
        }

        public override string ToString()
        {
            return Number.ToString();
        }

        public ISectionModel Section
        {
            get { return GetValue<ISectionModel>(SectionProperty); }
            private set { SetValue(SectionPropertyKey, value); }
        }

        public IReserveModel NearestReserve
        {
            get { return GetValue<IReserveModel>(NearestReserveProperty); }
            set { SetValue(NearestReserveProperty, value); }
        }

        public IOpenedOrderInfoModel Order
        {
            get { return GetValue<IOpenedOrderInfoModel>(OrderProperty); }
        }

        public bool InMultipleSelection
        {
            get { return GetValue<bool>(InMultipleSelectionProperty); }
            set { SetValue(InMultipleSelectionProperty, value); }
        }

        public IOpenedOrderInfoModel SelectedAlertedOrder
        {
            get { return GetValue<IOpenedOrderInfoModel>(SelectedAlertedOrderProperty); }
            set { SetValue(SelectedAlertedOrderProperty, value); }
        }

        public bool ShowAlert
        {
            get { return GetValue<bool>(ShowAlertProperty); }
            private set { SetValue(ShowAlertPropertyKey, value); }
        }

        #endregion
    }
}
