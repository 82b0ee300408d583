using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Model.Orders;

namespace IxteMex.Model.Sections
{
    /// <summary>
    /// A hall section: its tables (one model per table, shared by every screen), the objects of
    /// its schema and the counters of the open orders seated in it.
    /// </summary>
    internal sealed class SectionModel : DisposableModelBase<SectionModel>, ISectionModel
    {
        private static readonly DependenciesTracker<SectionModel> Tracker;

        private readonly ObservableCollectionEx<ITableModel> tableModels = new ObservableCollectionEx<ITableModel>();
        private readonly ObservableCollectionEx<ISectionSchemaObjectModel> schemaObjects = new ObservableCollectionEx<ISectionSchemaObjectModel>();
        private readonly ReadOnlyFilterCollection<IOpenedOrderInfoModel> orders;

        private static readonly DependencyPropertyKey NamePropertyKey = RegisterReadOnly(o => o.Name);
        public static readonly DependencyProperty NameProperty = NamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PayWithoutPrechequeAllowedPropertyKey = RegisterReadOnly(o => o.PayWithoutPrechequeAllowed);
        public static readonly DependencyProperty PayWithoutPrechequeAllowedProperty = PayWithoutPrechequeAllowedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey NewOrdersCountPropertyKey = RegisterReadOnly(o => o.NewOrdersCount);
        public static readonly DependencyProperty NewOrdersCountProperty = NewOrdersCountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey BillOrdersCountPropertyKey = RegisterReadOnly(o => o.BillOrdersCount);
        public static readonly DependencyProperty BillOrdersCountProperty = BillOrdersCountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey HasTablesInMultipleSelectionPropertyKey = RegisterReadOnly(o => o.HasTablesInMultipleSelection);
        public static readonly DependencyProperty HasTablesInMultipleSelectionProperty = HasTablesInMultipleSelectionPropertyKey.DependencyProperty;

        static SectionModel()
        {
            var orderStates = ObjectPath.Create<SectionModel>(o => o.Orders).Combine(OpenedOrderInfoModel.StateProperty);
            Tracker = new DependenciesTracker<SectionModel>()
                .AddDependency(NewOrdersCountPropertyKey,
                    o => o.Orders.Count(order => order.State == TableServiceState.New), orderStates)
                .AddDependency(BillOrdersCountPropertyKey,
                    o => o.Orders.Count(order => order.State == TableServiceState.BillPrinted), orderStates)
                .AddDependency(HasTablesInMultipleSelectionPropertyKey,
                    o => o.TableModels.Any(table => table.InMultipleSelection),
                    ObjectPath.Create<SectionModel>(o => o.TableModels).Combine(TableModel.InMultipleSelectionProperty));
        }

        internal SectionModel(IRestaurantSection section)
        {
            RestaurantSection = section ?? throw new ArgumentNullException(nameof(section));
            TableModels = tableModels.ReadOnlyView;
            SectionSchemaObjects = schemaObjects.ReadOnlyView;
            AddCollectionWithDisposableItems(tableModels);
            orders = AddDisposable(ReadOnlyFilterCollection<IOpenedOrderInfoModel>.Create(
                ModelFactory.AllOrders.CurrentOpenedOrders,
                order => order.Section == this,
                OpenedOrderInfoModel.SectionProperty));

            Update(section);
            StartTracking(Tracker);
        }

        public Guid Id => RestaurantSection.Id;

        public IRestaurantSection RestaurantSection { get; private set; }

        public IRestaurantSectionSchema SectionSchema => RestaurantSection.SectionSchema;

        public bool HasSectionSchema => SectionSchema != null;

        public IReadOnlyObservableCollection<ISectionSchemaObjectModel> SectionSchemaObjects { get; }

        public IReadOnlyObservableCollection<ITableModel> TableModels { get; }

        /// <summary>The open orders seated in this section.</summary>
        public IReadOnlyObservableCollection<IOpenedOrderInfoModel> Orders => orders;

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            private set { SetValue(NamePropertyKey, value); }
        }

        public bool PayWithoutPrechequeAllowed
        {
            get { return (bool)GetValue(PayWithoutPrechequeAllowedProperty); }
            private set { SetValue(PayWithoutPrechequeAllowedPropertyKey, value); }
        }

        public bool MixEnabled => RestaurantSection.MixEnabled;

        public bool OrderItemCommentEnabled => RestaurantSection.OrderItemCommentEnabled;

        public bool ConfirmPrechequePrint => RestaurantSection.ConfirmPrechequePrint;

        public bool IsKitchen => RestaurantSection.IsKitchen;

        public RgbColor? KitchenColor => RestaurantSection.KitchenColor;

        public bool ShowCourses => RestaurantSection.ShowCourses;

        public bool WaiterCanOpenOthersOrders => RestaurantSection.WaiterCanOpenOthersOrders;

        public int NewOrdersCount => (int)GetValue(NewOrdersCountProperty);

        public int BillOrdersCount => (int)GetValue(BillOrdersCountProperty);

        public bool HasTablesInMultipleSelection => (bool)GetValue(HasTablesInMultipleSelectionProperty);

        internal bool TryGetTable(ITable table, out ITableModel tableModel)
        {
            tableModel = tableModels.FirstOrDefault(model => model.Id == table.Id);
            return tableModel != null;
        }

        /// <summary>
        /// Takes the section as the server has it now: its settings, its tables (a table model
        /// lives as long as its table stays in the section) and the objects of its schema.
        /// </summary>
        internal void Update(IRestaurantSection section)
        {
            RestaurantSection = section;
            Name = section.Name;
            PayWithoutPrechequeAllowed = section.PayWithoutPrechequeAllowed;

            var schemaTables = section.SectionSchema?.Objects.OfType<IRestaurantSectionTable>().Select(o => o.Table)
                ?? Enumerable.Empty<ITable>();
            var tables = section.Tables.Concat(schemaTables)
                .Where(table => table != null && !table.Deleted)
                .GroupBy(table => table.Id).Select(g => g.First()).ToList();
            var ids = new HashSet<Guid>(tables.Select(table => table.Id));
            foreach (var gone in tableModels.Where(model => !ids.Contains(model.Id)).ToList())
            {
                tableModels.Remove(gone);
                gone.Dispose();
            }
            tableModels.AddRange(tables.Where(table => !TryGetTable(table, out _))
                .Select(table => new TableModel(table, this)).ToList());

            schemaObjects.Set(section.SectionSchema?.Objects.Select(o => new SectionSchemaObjectModel(o,
                    o is IRestaurantSectionTable schemaTable && TryGetTable(schemaTable.Table, out var tableModel) ? tableModel : null))
                .ToList() ?? new List<SectionSchemaObjectModel>());
        }

        public override string ToString() => Name;
    }
}
