using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Sections
{
    /// <summary>
    /// The hall plan of a group over a list of reserves: the group's sections (the front's shared
    /// section models), the section shown, multiple table selection, and each table's nearest
    /// reserve.
    /// </summary>
    internal class SectionSchemaModel : DisposableModelBase<SectionSchemaModel>, ISectionSchemaModel
    {
        private static readonly DependenciesTracker<SectionSchemaModel> Tracker;

        private readonly Guid groupId;
        private readonly ObservableCollectionEx<ISectionModel> sections = new ObservableCollectionEx<ISectionModel>();

        public static readonly DependencyProperty CurrentSectionProperty = Register(o => o.CurrentSection);

        public static readonly DependencyProperty MultipleSelectionModeProperty = Register(o => o.MultipleSelectionMode);

        private static readonly DependencyPropertyKey IsCurrentSectionHasSchemaPropertyKey = RegisterReadOnly(o => o.IsCurrentSectionHasSchema);
        public static readonly DependencyProperty IsCurrentSectionHasSchemaProperty = IsCurrentSectionHasSchemaPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey HasTablesInMultipleSelectionPropertyKey = RegisterReadOnly(o => o.HasTablesInMultipleSelection);
        public static readonly DependencyProperty HasTablesInMultipleSelectionProperty = HasTablesInMultipleSelectionPropertyKey.DependencyProperty;

        static SectionSchemaModel()
        {
            Tracker = new DependenciesTracker<SectionSchemaModel>()
                .AddDependency(IsCurrentSectionHasSchemaPropertyKey,
                    o => o.CurrentSection != null && o.CurrentSection.HasSectionSchema, CurrentSectionProperty)
                .AddDependency(HasTablesInMultipleSelectionPropertyKey,
                    o => o.Sections.Any(section => section.HasTablesInMultipleSelection),
                    ObjectPath.Create<SectionSchemaModel>(o => o.Sections).Combine(SectionModel.HasTablesInMultipleSelectionProperty));
        }

        public SectionSchemaModel(IGroup group, IReservesInTimeWindowModelBase reserves)
        {
            if (group == null) throw new ArgumentNullException(nameof(group));

            groupId = group.Id;
            ReservesList = reserves ?? throw new ArgumentNullException(nameof(reserves));
            Sections = sections.ReadOnlyView;

            AddDisposable(ReservesList.Reserves.CreateObservableForCollectionChanged().Subscribe(_ => UpdateNearestReserves()));
            StartTracking(Tracker);
        }

        /// <summary>The reserves the plan shows (the window the plan's day is in).</summary>
        protected IReservesInTimeWindowModelBase ReservesList { get; }

        public IReadOnlyObservableCollection<ISectionModel> Sections { get; }

        public ISectionModel CurrentSection
        {
            get { return (ISectionModel)GetValue(CurrentSectionProperty); }
            set { SetValue(CurrentSectionProperty, value); }
        }

        public bool IsCurrentSectionHasSchema => (bool)GetValue(IsCurrentSectionHasSchemaProperty);

        public bool MultipleSelectionMode
        {
            get { return (bool)GetValue(MultipleSelectionModeProperty); }
            set { SetValue(MultipleSelectionModeProperty, value); }
        }

        public bool HasTablesInMultipleSelection => (bool)GetValue(HasTablesInMultipleSelectionProperty);

        /// <summary>
        /// Takes the group's hall sections as the server has them now (kitchens without tables are
        /// not part of the plan); the section shown stays if it is still there.
        /// </summary>
        internal void Update()
        {
            var group = Services.ServerEntities.TryGet<IGroup>(groupId);
            sections.Set(group?.RestaurantSections
                    .Where(section => !section.Deleted && (!section.IsKitchen || section.Tables.Count > 0))
                    .Select(section => ModelFactory.GetSection(section)).ToList()
                ?? Enumerable.Empty<ISectionModel>());

            if (CurrentSection == null || !sections.Contains(CurrentSection))
                CurrentSection = sections.FirstOrDefault();

            UpdateNearestReserves();
        }

        /// <summary>
        /// Gives each table the earliest reserve still waiting for its guests (status New) among
        /// the plan's reserves. The nearest reserve is a fact of the present moment, so only a plan
        /// whose window holds now sets it: a plan showing another day leaves the tables as they
        /// are.
        /// </summary>
        public void UpdateNearestReserves()
        {
            var now = DateTime.Now;
            if (now < ReservesList.DateFrom || now > ReservesList.DateTo)
                return;

            var waiting = ReservesList.Reserves.Where(reserve => reserve.Status == ReserveStatus.New)
                .OrderBy(reserve => reserve.DateTime).ToList();
            foreach (var table in sections.SelectMany(section => section.TableModels))
            {
                table.NearestReserve = waiting.FirstOrDefault(reserve => reserve.Tables.Any(t => t.Id == table.Id));
            }
        }
    }
}
