/*
 * Holds the editable state of the kitchen display's product filter. That state is which sections
 * are checked, which cooking statuses show in regular or recall mode, and which service types and
 * order-data fields are selected, plus sort mode, tab buttons, notification settings and time-peak
 * and lateness flags. The constructor builds the wrapper models from saved flag values and fills a
 * status-by-section table of product counts. Only after that does it start tracking property paths
 * on the wrappers. Afterwards, a section check change refreshes status visibility, names and
 * counts, and a status mode change refreshes the all-checked flags and per-section counts. A
 * service-type check change recounts the table and runs both refreshes, and the Aggregated
 * properties fold the current checks back into flag values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Kitchen
{
  internal sealed class KitchenProductsFilterEditModel : DisposableModelBase<KitchenProductsFilterEditModel>, IKitchenProductsFilterEditModel
  {
    private readonly ReadOnlyObservableCollection<IKitchenSectionFilterModel> sectionFilters;
    private readonly ReadOnlyObservableCollection<IKitchenServiceTypeFilterModel> serviceTypeFilters;
    private readonly ReadOnlyObservableCollection<IKitchenOrderDataFilterModel> orderDataFilters;
    private readonly ReadOnlyObservableCollection<IKitchenProductSortModeModel> kitchenProductSortModes;
    /// <summary>
    /// Product counts keyed first by status, then by section wrapper. The key set is fixed in the
    /// constructor (every status model crossed with every section), and only the counts are
    /// rewritten later.
    /// </summary>
    private readonly Dictionary<KitchenProductStatusFilter, Dictionary<IKitchenSectionFilterModel, int>> itemsInSectionCountByStatuses;
    /// <summary>
    /// Tab buttons for the settings screen, exposed read-only through AvailableTabButtonsTypes.
    /// </summary>
    private readonly ObservableCollectionEx<IKdsTabButtonModel> kdsTabButtonModels = new ObservableCollectionEx<IKdsTabButtonModel>();

    public IReadOnlyObservableCollection<IKitchenStatusFilterModel> StatusModels { get; }
    /// <summary>
    /// Re-evaluated on each enumeration, so it always reflects the IsVisible values last set by
    /// UpdateCookingStatusNamesAndVisibility.
    /// </summary>
    public IEnumerable<IKitchenStatusFilterModel> VisibleStatusModels => StatusModels.Where(s => s.IsVisible);
    public IKitchenServiceTypeFilterModel CommonServiceTypeModel { get; }
    public IKitchenServiceTypeFilterModel DeliveryServiceTypeModel { get; }
    public IKitchenServiceTypeFilterModel DeliveryPickupServiceTypeModel { get; }
    public IEnumerable<IKitchenOrderDataFilterModel> OrderDataFilters => orderDataFilters;
    public IEnumerable<IKitchenProductSortModeModel> KitchenProductSortModes => kitchenProductSortModes;
    public IReadOnlyObservableCollection<IKdsTabButtonModel> AvailableTabButtonsTypes { get; }
    public IEnumerable<IKitchenNotificationSettingModel> NotificationSettings { get; }

    /// <summary>
    /// Only one sort mode may be checked; two checked items make SingleOrDefault throw. When none
    /// is checked, Default is the result.
    /// </summary>
    public KitchenProductSortMode GetSelectedProductSortMode() =>
      KitchenProductSortModes.SingleOrDefault(x => x.IsChecked)?.SortMode ?? KitchenProductSortMode.Default;

    /// <summary>
    /// Section wrappers in name order, with their initial IsChecked taken from the selected
    /// kitchens passed to the constructor.
    /// </summary>
    public IEnumerable<IKitchenSectionFilterModel> Sections => sectionFilters;

    /// <summary>
    /// Maps each single status value to its model; GetStatusFilterModel reads it.
    /// </summary>
    private readonly Dictionary<KitchenProductStatusFilter, IKitchenStatusFilterModel> statusFilterMap;
    private readonly IAllKitchenProductsModel allKitchenProducts;
    /// <summary>
    /// Looks up a section wrapper by kitchen id while counting products; built with ToDictionary,
    /// so two kitchens with the same Id make the constructor throw.
    /// </summary>
    private readonly Dictionary<Guid, IKitchenSectionFilterModel> sectionById;

    public static readonly DependencyProperty SelectedSectionProperty =
      Register<IKitchenSectionFilterModel>(o => o.SelectedSection);
    public static readonly DependencyProperty SelectedRegularStatusProperty =
      Register<IKitchenStatusFilterModel>(o => o.SelectedRegularStatus);
    public static readonly DependencyProperty SelectedRecallStatusProperty =
      Register<IKitchenStatusFilterModel>(o => o.SelectedRecallStatus);
    public static readonly DependencyProperty IsAllStatusesCheckedProperty =
      Register<bool>(o => o.IsAllStatusesChecked);
    public static readonly DependencyProperty IsAllSectionsCheckedProperty =
      Register<bool>(o => o.IsAllSectionsChecked);
    public static readonly DependencyProperty IsAllRecallsCheckedProperty =
      Register<bool>(o => o.IsAllRecallsChecked);
    public static readonly DependencyProperty IsTimePeakProperty =
      Register<bool>(o => o.IsTimePeak);
    public static readonly DependencyProperty IsTimePeakByScheduleProperty =
      Register<bool>(o => o.IsTimePeakBySchedule);
    public static readonly DependencyProperty UseTimePeakScheduleProperty =
      Register<bool>(o => o.UseTimePeakSchedule);
    public static readonly DependencyProperty IsTimePeakSelectedProperty =
      Register<bool>(o => o.IsTimePeakSelected);
    public static readonly DependencyProperty UseTimePeakScheduleSelectedProperty =
      Register<bool>(o => o.UseTimePeakScheduleSelected);
    public static readonly DependencyProperty DisplayRemainingCookingTimeSelectedProperty =
      Register<bool>(o => o.DisplayRemainingCookingTimeSelected);
    public static readonly DependencyProperty DisplayRemainingCookingTimeProperty =
      Register<bool>(o => o.DisplayRemainingCookingTime);
    public static readonly DependencyProperty LatenessSelectedProperty =
      Register<bool>(o => o.LatenessSelected);
    public static readonly DependencyProperty LatenessProperty =
      Register<bool>(o => o.Lateness);
    public static readonly DependencyProperty IsLatenessButtonVisibleProperty =
      Register<bool>(o => o.IsLatenessButtonVisible);

    /// <summary>
    /// Path to IsChecked on every section wrapper in sectionFilters, so a check change on any one
    /// section raises PathDataChanged for the owning model.
    /// </summary>
    private static readonly Brarovo.Framework.Common.ObjectPaths.ObjectPath.Path PathToSectionIsCheckedProperty =
      Brarovo.Framework.Common.ObjectPaths.ObjectPath.Create<KitchenProductsFilterEditModel>(m => m.sectionFilters).Combine(KitchenSectionFilterModel.IsCheckedProperty);

    /// <summary>
    /// Path to StatusMode on every status model, watched the same way.
    /// </summary>
    private static readonly Brarovo.Framework.Common.ObjectPaths.ObjectPath.Path PathToStatusModeProperty =
      Brarovo.Framework.Common.ObjectPaths.ObjectPath.Create<KitchenProductsFilterEditModel>(m => m.StatusModels).Combine(KitchenStatusFilterModel.StatusModeProperty);

    /// <summary>
    /// Path to IsChecked on every service-type wrapper, watched the same way.
    /// </summary>
    private static readonly Brarovo.Framework.Common.ObjectPaths.ObjectPath.Path PathToServiceTypeIsCheckedPropeprty =
      Brarovo.Framework.Common.ObjectPaths.ObjectPath.Create<KitchenProductsFilterEditModel>(m => m.serviceTypeFilters).Combine(KitchenServiceTypeFilterModel.IsCheckedProperty);

    /// <summary>
    /// Handlers are attached once for the type; the second argument is the tracked instance, cast
    /// back so that instance refreshes its own data.
    /// </summary>
    static KitchenProductsFilterEditModel()
    {
      PathToSectionIsCheckedProperty.PathDataChanged += (_, model) => ((KitchenProductsFilterEditModel)model).RefreshSectionDependentData();
      PathToStatusModeProperty.PathDataChanged += (_, model) => ((KitchenProductsFilterEditModel)model).RefreshStatusDependentData();
      PathToServiceTypeIsCheckedPropeprty.PathDataChanged += (_, model) => ((KitchenProductsFilterEditModel)model).OnServiceTypeIsCheckedChanged();
    }

    public KitchenProductsFilterEditModel(
      IAllKitchenProductsModel allKitchenProducts,
      IEnumerable<ISectionModel> kitchenModels,
      IEnumerable<ISectionModel> selectedKitchenModels,
      KitchenProductStatusFilter regularStatus,
      KitchenProductStatusFilter recallStatus,
      KitchenServiceTypeFilter serviceTypes,
      KitchenOrderDataFilter orderData,
      KitchenProductSortMode productSortMode
      )
    {
      // All three sequences are required; the status, service-type and order-data flag arguments
      // are value types and need no check.
      if (allKitchenProducts == null)
        throw new ArgumentNullException("allKitchenProducts");
      if (kitchenModels == null)
        throw new ArgumentNullException("kitchenModels");
      if (selectedKitchenModels == null)
        throw new ArgumentNullException("selectedKitchenModels");

      this.allKitchenProducts = allKitchenProducts;
      // Materialized once so the name ordering and wrapper creation below enumerate a fixed set.
      var kitchenModelsArray = kitchenModels.ToArray();
      // Selection is matched by kitchen Id, not by object, so the selected list may hold different
      // instances of the same kitchens.
      var selectedSections = new HashSet<Guid>(selectedKitchenModels.Select(kitchen => kitchen.Id));
      // Each kitchen is wrapped and checked when its Id is in selectedSections; the wrappers are
      // copied into sectionFilters further down.
      var orderByName = kitchenModelsArray
        .OrderBy(kitchen => kitchen.Name)
        .Select(kitchen => new KitchenSectionFilterModel(kitchen))
        .Do(kitchenWrapper => kitchenWrapper.IsChecked = selectedSections.Contains(kitchenWrapper.Kitchen.Id));

      // Nine statuses in display order; the boolean argument is true only for ReadyToCourse and
      // Served.
      var statusModels = new ObservableCollection<IKitchenStatusFilterModel>
      {
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.ReadyForCooking, false)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.Cooking1, false)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.Cooking2, false)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.Cooking3, false)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.Cooking4, false)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.Completed, false)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.ReadyForServing, false)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.ReadyToCourse, true)),
        AddDisposable(new KitchenStatusFilterModel(KitchenProductStatusFilter.Served, true))
      };

      // The order here matters: CommonServiceTypeModel, DeliveryServiceTypeModel and
      // DeliveryPickupServiceTypeModel are read back by index 0, 1 and 2.
      var serviceTypeModels = new ObservableCollection<IKitchenServiceTypeFilterModel>
      {
        AddDisposable(new KitchenServiceTypeFilterModel(KitchenServiceTypeFilter.Common)),
        AddDisposable(new KitchenServiceTypeFilterModel(KitchenServiceTypeFilter.DeliveryByCourier)),
        AddDisposable(new KitchenServiceTypeFilterModel(KitchenServiceTypeFilter.DeliveryPickup))
      };
      // Flag test against the saved value, e.g. Common | DeliveryPickup checks the first and third
      // wrappers and leaves DeliveryByCourier unchecked.
      serviceTypeModels.ForEach(orderType => orderType.IsChecked = serviceTypes.HasFlag(orderType.ServiceType));

      var orderDataTypeModels = new ObservableCollection<IKitchenOrderDataFilterModel>
      {
        AddDisposable(new KitchenOrderDataFilterModel(KitchenOrderDataFilter.Phone)),
        AddDisposable(new KitchenOrderDataFilterModel(KitchenOrderDataFilter.Organization)),
        AddDisposable(new KitchenOrderDataFilterModel(KitchenOrderDataFilter.OrderComment)),
        AddDisposable(new KitchenOrderDataFilterModel(KitchenOrderDataFilter.DeliveryAddress)),
        AddDisposable(new KitchenOrderDataFilterModel(KitchenOrderDataFilter.Customer)),
        AddDisposable(new KitchenOrderDataFilterModel(KitchenOrderDataFilter.GuestWish))
      };
      // The first tab starts checked, so the order management tab is the one shown when the model
      // opens.
      kdsTabButtonModels.AddRange(new[]
      {
        AddDisposable(new KdsTabButtonModel(KitchenDisplayLocalResources.OrderManagmanetTab)
        {
          IsChecked = true
        }),
        AddDisposable(new KdsTabButtonModel(KitchenDisplayLocalResources.WorkshopsAndStatusesTab)),
        AddDisposable(new KdsTabButtonModel(KitchenDisplayLocalResources.NotificationTab))
      });
      // The WithoutDishes option is offered only in the bar routine; it is added before the flag
      // loop below so its check state is restored as well.
      if (Services.Config.Routine == CashServerRoutine.Bar)
      {
        orderDataTypeModels.Add(new KitchenOrderDataFilterModel(KitchenOrderDataFilter.WithoutDishes));
      }
      orderDataTypeModels.ForEach(data => data.IsChecked = orderData.HasFlag(data.OrderData));

      sectionFilters = new ReadOnlyObservableCollection<IKitchenSectionFilterModel>(new ObservableCollection<IKitchenSectionFilterModel>(orderByName));
      this.StatusModels = new ObservableCollectionEx<IKitchenStatusFilterModel>(statusModels).ReadOnlyView;
      this.serviceTypeFilters = new ReadOnlyObservableCollection<IKitchenServiceTypeFilterModel>(serviceTypeModels);
      this.orderDataFilters = new ReadOnlyObservableCollection<IKitchenOrderDataFilterModel>(orderDataTypeModels);
      // Keyed by each model's Status; the nine statuses above are distinct, so ToDictionary does
      // not hit a duplicate key.
      statusFilterMap = StatusModels.ToDictionary(model => model.Status);
      // Default is filtered out of the offered list, so only FastCode can be checked. A
      // saved Default mode leaves nothing checked, and GetSelectedProductSortMode then falls
      // back to Default.
      var productSortResults = new ObservableCollection<IKitchenProductSortModeModel>(new[]
      {
        new KitchenProductSortModeModel(KitchenProductSortMode.Default),
        new KitchenProductSortModeModel(KitchenProductSortMode.FastCode)
      }
      .Where(x => x.SortMode != KitchenProductSortMode.Default));

      // At most one entry matches the saved mode, which keeps the single-check rule
      // GetSelectedProductSortMode relies on.
      productSortResults.ForEach(x => x.IsChecked = x.SortMode == productSortMode);
      this.kitchenProductSortModes = new ReadOnlyObservableCollection<IKitchenProductSortModeModel>(productSortResults);

      // These indexes depend on the order in which serviceTypeModels was filled.
      CommonServiceTypeModel = serviceTypeFilters[0];
      DeliveryServiceTypeModel = serviceTypeFilters[1];
      DeliveryPickupServiceTypeModel = serviceTypeFilters[2];

      // Runs before the count table exists; it needs only the section check states set above.
      UpdateCookingStatusNamesAndVisibility();

      sectionById = sectionFilters.ToDictionary(x => x.Kitchen.Id, x => x);
      // Starts every status-by-section cell at zero so the update below can increment cells
      // directly.
      itemsInSectionCountByStatuses = StatusModels.ToDictionary(
        statusModel => statusModel.Status,
        statusModel => sectionFilters.ToDictionary(section => section, _ => 0));

      // Must follow the sectionById assignment, because the count loop looks up sections by
      // kitchen id.
      UpdateItemsInSectionCountByStatuses();

      // The current time-peak state is copied first, so the flags are correct before the first
      // value arrives on the observable below.
      var timePeakInfo = Services.CookingTime.CurrentCookingTimeInfo;

      IsTimePeak = timePeakInfo.IsTimePeak;
      UseTimePeakSchedule = timePeakInfo.BySchedule;
      IsTimePeakBySchedule = timePeakInfo.IsTimePeakBySchedule;

      // Pushed values are applied on the UI dispatcher; the subscription is registered with
      // AddDisposable so it ends when this model is disposed.
      AddDisposable(Services.CookingTime.CurrentCookingTimeInfoObservable.Subscribe(cookingTimeInfo => UiDispatcher.ExecuteAsync(() =>
      {
        IsTimePeak = cookingTimeInfo.IsTimePeak;
        UseTimePeakSchedule = cookingTimeInfo.BySchedule;
        IsTimePeakBySchedule = cookingTimeInfo.IsTimePeakBySchedule;
      })));

      // The display mode is read once here; this constructor does not subscribe to later changes.
      var cookingTimeDisplayMode = Services.Config.KitchenSettings.CookingTimeDisplayModeChanged.First();
      DisplayRemainingCookingTime = cookingTimeDisplayMode == CookingTimeDisplayMode.RemainingTime;

      // Lateness indication is likewise read once, at construction.
      var latenessIndication = Services.Config.KitchenSettings.LatenessIndicationChanged.First();
      Lateness = latenessIndication;

      // The lateness button is shown only when the licence check for that module passes.
      IsLatenessButtonVisible = Services.License.IsModulePresent(21081901);

      // Regular bits are applied first and recall bits then override them. For example, regular
      // Cooking1 | Completed with recall Completed leaves Cooking1 Regular, Completed Recall and
      // the rest None.
      SetAggregatedStatus(regularStatus);
      StatusModels.ForEach(statusModel =>
      {
        // Bitwise test: any shared bit puts the model into recall mode.
        if ((statusModel.Status & recallStatus) > 0)
        {
          statusModel.StatusMode = KitchenStatusFilterMode.Recall;
        }
      });

      this.AvailableTabButtonsTypes = this.kdsTabButtonModels.ReadOnlyView;

      NotificationSettings = new ObservableCollection<IKitchenNotificationSettingModel>
      {
        AddDisposable(new KitchenNotificationSettingModel(NotificationType.KitchenModifierAddedPopUpDuration)),
        AddDisposable(new KitchenNotificationSettingModel(NotificationType.KitchenCloseDeletedDishPopUpDuration)),
      };

      // The three select-all toggles arrive through these events; each handler reads the matching
      // IsAll flag as the requested state.
      Events.SelectAllSections += EventsOnSelectAllSections;
      Events.SelectAllRegularStatuses += EventsOnSelectAllRegularStatuses;
      Events.SelectAllRecallStatuses += EventsOnSelectallRecallStatuses;

      // Tracking starts only after every collection and lookup above is built, so the path
      // handlers never run against a half-filled model.
      StartTracking(PathToSectionIsCheckedProperty);
      StartTracking(PathToStatusModeProperty);
      StartTracking(PathToServiceTypeIsCheckedPropeprty);

      // One pass of both refreshes aligns the all-checked flags, visibility, names and counts with
      // the state set during construction.
      Update();
    }

    #region Individual filter logic
    /// <summary>
    /// Runs whenever any status model's StatusMode changes.
    /// </summary>
    private void RefreshStatusDependentData()
    {
      // True also when no status is visible, since All over an empty sequence returns true.
      IsAllRecallsChecked = VisibleStatusModels.All(status => status.StatusMode == KitchenStatusFilterMode.Recall);
      // Statuses with AlwaysInRecall set are left out, so only the regular statuses decide whether
      // all statuses count as checked.
      IsAllStatusesChecked = VisibleStatusModels.Where(model => !model.AlwaysInRecall)
        .All(status => status.StatusMode != KitchenStatusFilterMode.None);
      UpdateSectionsProductsCount();
    }

    /// <summary>
    /// Gives each section the sum over visible, non-None statuses. For example, a section with 2
    /// items in Cooking1 and 3 in Completed gets 5 when both are on, and 2 when Completed is None.
    /// </summary>
    private void UpdateSectionsProductsCount()
    {
      // Collects the per-section count maps of the statuses that are shown and switched on, in
      // either regular or recall mode.
      var checkedStatuses = VisibleStatusModels
        .Where(statusModel => statusModel.StatusMode != KitchenStatusFilterMode.None)
        .Select(statusModel => itemsInSectionCountByStatuses[statusModel.Status])
        .ToList();

      Sections.ForEach(section => section.ProductsCount = checkedStatuses.Sum(x => x[section]));
    }

    /// <summary>
    /// If the toggle is now on, statuses that were None become Regular and those already in Recall
    /// keep their mode. If it is now off, all regular candidates are cleared, including any in
    /// Recall, but only when every one was on.
    /// </summary>
    private void EventsOnSelectAllRegularStatuses(object sender, RoutedEventArgs e)
    {
      // Array so the same set is used for both the check and the update below.
      var visibleStatuses = VisibleStatusModels.Where(model => !model.AlwaysInRecall).ToArray();
      if (IsAllStatusesChecked)
      {
        visibleStatuses
          .Where(model => model.StatusMode == KitchenStatusFilterMode.None)
          .ForEach(model => model.StatusMode = KitchenStatusFilterMode.Regular);
        return;
      }

      // Guards the clear path: the statuses are reset only when every candidate was on before.
      var visibleCheckedModels = visibleStatuses.All(model => model.StatusMode != KitchenStatusFilterMode.None);

      if (visibleCheckedModels)
      {
        visibleStatuses
          .ForEach(model => model.StatusMode = KitchenStatusFilterMode.None);
      }
    }

    /// <summary>
    /// Runs on any section check change and from Update and EventsOnSelectAllSections.
    /// </summary>
    private void RefreshSectionDependentData()
    {
      // True also when there are no sections at all.
      IsAllSectionsChecked = this.Sections.All(model => model.IsChecked);
      // Visibility is refreshed before counting, so the loop below fills counts only for statuses
      // that are visible now; hidden ones keep their previous ProductsCount.
      UpdateCookingStatusNamesAndVisibility();
      foreach (var statusModel in VisibleStatusModels)
      {
        // Sums a status's cells over the checked sections, e.g. 4 in section A and 1 in unchecked
        // section B gives 4.
        var totalProductsInCheckedSections = itemsInSectionCountByStatuses[statusModel.Status]
          .Where(section => IsAllSectionsChecked || section.Key.IsChecked)
          .Sum(x => x.Value);
        statusModel.ProductsCount = totalProductsInCheckedSections;
      }
    }

    /// <summary>
    /// Each status is shown when the stage before it is active in at least one selected section's
    /// cooking scenario. ReadyForCooking and ReadyToCourse need only one selected section, and
    /// Served falls through to false, so it is never visible.
    /// </summary>
    private void UpdateCookingStatusNamesAndVisibility()
    {
      // With no section selected, every status ends up hidden.
      var sections = GetSelectedSections();
      if (VisibleStatusModels == null)
        return;
      foreach (var statusModel in StatusModels)
      {
        statusModel.IsVisible = statusModel.Status switch
        {
          KitchenProductStatusFilter.ReadyForCooking => !sections.IsEmpty(),
          KitchenProductStatusFilter.Cooking1        => sections.Any(k => k.CookingScenario.ReadyForCookingSettings.IsActive),
          KitchenProductStatusFilter.Cooking2        => sections.Any(k => k.CookingScenario.Cooking1Settings.IsActive),
          KitchenProductStatusFilter.Cooking3        => sections.Any(k => k.CookingScenario.Cooking2Settings.IsActive),
          KitchenProductStatusFilter.Cooking4        => sections.Any(k => k.CookingScenario.Cooking3Settings.IsActive),
          KitchenProductStatusFilter.Completed       => sections.Any(k => k.CookingScenario.Cooking4Settings.IsActive),
          KitchenProductStatusFilter.ReadyForServing    => sections.Any(k => k.CookingScenario.CompletedSettings.IsActive),
          KitchenProductStatusFilter.ReadyToCourse   => !sections.IsEmpty(),
          _ => false
        };
        if (!statusModel.IsVisible)
        {
          continue;
        }

        // Only visible statuses are renamed; the name comes from the first kitchen status mapped
        // from the filter value and depends on the selected sections.
        statusModel.Name = statusModel.Status.StatusFilterToKitchenStatus().First().GetCookingStatusName(sections);
      }
    }

    /// <summary>
    /// If the toggle is now on, every section is checked. If it is now off, every section is
    /// unchecked, but only when all were checked. The refresh then recomputes visibility and counts
    /// for the new selection.
    /// </summary>
    private void EventsOnSelectAllSections(object sender, RoutedEventArgs e)
    {
      if (IsAllSectionsChecked)
      {
        this.Sections.ForEach(section => section.IsChecked = true);
      }
      else if (this.Sections.All(model => model.IsChecked))
      {
        this.Sections.ForEach(section => section.IsChecked = false);
      }
      RefreshSectionDependentData();
    }

    /// <summary>
    /// If the toggle is now on, every visible status goes to Recall, including those with
    /// AlwaysInRecall. If it is now off and every visible regular status was in Recall, regular
    /// ones return to Regular and AlwaysInRecall ones become None.
    /// </summary>
    private void EventsOnSelectallRecallStatuses(object sender, RoutedEventArgs e)
    {
      if (IsAllRecallsChecked)
      {
        VisibleStatusModels.ForEach(model => model.StatusMode = KitchenStatusFilterMode.Recall);
        return;
      }

      if (VisibleStatusModels
        .Where(model => !model.AlwaysInRecall)
        .All(model => model.StatusMode == KitchenStatusFilterMode.Recall))
      {
        foreach (var model in VisibleStatusModels)
        {
          model.StatusMode = model.AlwaysInRecall
            ? KitchenStatusFilterMode.None
            : KitchenStatusFilterMode.Regular;
        }
      }
    }
    #endregion

    /// <summary>
    /// The map holds only the nine single statuses, so None or a combined flag value throws
    /// KeyNotFoundException.
    /// </summary>
    public IKitchenStatusFilterModel GetStatusFilterModel(KitchenProductStatusFilter statusFilter) =>
      statusFilterMap[statusFilter];

    /// <summary>
    /// Overwrites every status model, including those in Recall: any bit shared with
    /// aggregatedStatus makes it Regular, anything else None.
    /// </summary>
    public void SetAggregatedStatus(KitchenProductStatusFilter aggregatedStatus) =>
      this.StatusModels.ForEach(statusModel =>
        statusModel.StatusMode =
          (statusModel.Status & aggregatedStatus) > 0 ? KitchenStatusFilterMode.Regular : KitchenStatusFilterMode.None);

    /// <summary>
    /// Returns the restaurant sections of the checked wrappers as a new array; it is empty when
    /// nothing is checked.
    /// </summary>
    public ICollection<IRestaurantSection> GetSelectedSections() =>
      this.IsAllSectionsChecked
        ? Sections.Select(x => x.Kitchen.RestaurantSection).ToArray()
        : Sections.Where(section => section.IsChecked).Select(x => x.Kitchen.RestaurantSection).ToArray();

    /// <summary>
    /// Status refresh runs first so the all-statuses and all-recalls flags are current. The section
    /// refresh then sets visibility, names and per-status counts.
    /// </summary>
    private void Update()
    {
      RefreshStatusDependentData();
      RefreshSectionDependentData();
    }

    /// <summary>
    /// A service-type change alters which items count, so the table is rebuilt before both
    /// refreshes read it.
    /// </summary>
    private void OnServiceTypeIsCheckedChanged()
    {
      UpdateItemsInSectionCountByStatuses();
      Update();
    }

    /// <summary>
    /// Zeroes every cell, then counts each product and its separates whose kitchen is a kitchen,
    /// whose section is not deleted and whose order matches a checked service type. An item whose
    /// kitchen is not among the constructor's kitchens makes the sectionById lookup throw.
    /// </summary>
    private void UpdateItemsInSectionCountByStatuses()
    {
      foreach (var statusValues in itemsInSectionCountByStatuses.Values)
      {
        // Keys are copied to a list first because assigning through the indexer while enumerating
        // Keys would invalidate the enumerator.
        statusValues.Keys.ToList().ForEach(sectionKey => statusValues[sectionKey] = 0);
      }

      this.allKitchenProducts.AllProducts.SelectMany(product => product.WithSeparates())
        .Where(item => item.Kitchen is {IsKitchen: true, RestaurantSection.Deleted: false} && IsMatchServiceType(item.Order))
        .ForEach(item =>
        {
          itemsInSectionCountByStatuses[item.Status.CookingStatus.ToKitchenProductStatusFilter()][sectionById[item.Kitchen.Id]] += 1;
        });
    }

    /// <summary>
    /// An order without an order type counts as Common. With no service type checked, nothing
    /// matches and every count becomes zero.
    /// </summary>
    private bool IsMatchServiceType(IKitchenOrderModel kitchenOrderModel) =>
      serviceTypeFilters.Any(type => type.IsChecked && type.ServiceType.ToOrderServiceTypes() == (kitchenOrderModel.OrderType?.OrderServiceType ?? OrderServiceTypes.Common));

    /// <summary>
    /// ORs the Status of each Regular model, e.g. Cooking1 and Completed in Regular give Cooking1 |
    /// Completed; nothing in Regular gives None.
    /// </summary>
    public KitchenProductStatusFilter AggregatedRegularStatus => this.StatusModels.Where(statusModel => statusModel.StatusMode == KitchenStatusFilterMode.Regular)
      .Aggregate(KitchenProductStatusFilter.None, (current, statusModel) => current | statusModel.Status);

    /// <summary>
    /// Same fold over models in Recall mode.
    /// </summary>
    public KitchenProductStatusFilter AggregatedRecallStatus => this.StatusModels.Where(statusModel => statusModel.StatusMode == KitchenStatusFilterMode.Recall)
      .Aggregate(KitchenProductStatusFilter.None, (current, statusModel) => current | statusModel.Status);

    /// <summary>
    /// ORs the checked service types back into one flag value, which is None when none are checked.
    /// </summary>
    public KitchenServiceTypeFilter AggregatedServiceType => this.serviceTypeFilters.Where(serviceType => serviceType.IsChecked)
      .Aggregate(KitchenServiceTypeFilter.None, (current, serviceType) => current | serviceType.ServiceType);

    /// <summary>
    /// ORs the checked order-data options, including WithoutDishes when it was added for the bar
    /// routine.
    /// </summary>
    public KitchenOrderDataFilter AggregatedOrderData => this.orderDataFilters.Where(orderData => orderData.IsChecked)
      .Aggregate(KitchenOrderDataFilter.None, (current, orderData) => current | orderData.OrderData);

    public IKitchenSectionFilterModel SelectedSection
    {
      get => (IKitchenSectionFilterModel)GetValue(SelectedSectionProperty);
      set => SetValue(SelectedSectionProperty, value);
    }

    public IKitchenStatusFilterModel SelectedRegularStatus
    {
      get => (IKitchenStatusFilterModel)GetValue(SelectedRegularStatusProperty);
      set => SetValue(SelectedRegularStatusProperty, value);
    }

    public IKitchenStatusFilterModel SelectedRecallStatus
    {
      get => (IKitchenStatusFilterModel)GetValue(SelectedRecallStatusProperty);
      set => SetValue(SelectedRecallStatusProperty, value);
    }

    public bool IsAllStatusesChecked
    {
      get => (bool)GetValue(IsAllStatusesCheckedProperty);
      set => this.SetValue(IsAllStatusesCheckedProperty, value);
    }

    /// <summary>
    /// Written by RefreshSectionDependentData and also read by the select-all handler as the
    /// requested toggle state.
    /// </summary>
    public bool IsAllSectionsChecked
    {
      get => (bool)GetValue(IsAllSectionsCheckedProperty);
      set => this.SetValue(IsAllSectionsCheckedProperty, value);
    }

    public bool IsAllRecallsChecked
    {
      get => (bool)GetValue(IsAllRecallsCheckedProperty);
      set => this.SetValue(IsAllRecallsCheckedProperty, value);
    }

    /// <summary>
    /// Set from the cooking-time service at construction and again on each value the service
    /// pushes.
    /// </summary>
    public bool IsTimePeak
    {
      get => (bool) GetValue(IsTimePeakProperty);
      set => this.SetValue(IsTimePeakProperty, value);
    }

    public bool IsTimePeakBySchedule
    {
      get => (bool) GetValue(IsTimePeakByScheduleProperty);
      set => this.SetValue(IsTimePeakByScheduleProperty, value);
    }

    public bool UseTimePeakSchedule
    {
      get => (bool) GetValue(UseTimePeakScheduleProperty);
      set => this.SetValue(UseTimePeakScheduleProperty, value);
    }

    public bool IsTimePeakSelected
    {
      get => (bool) GetValue(IsTimePeakSelectedProperty);
      set => this.SetValue(IsTimePeakSelectedProperty, value);
    }

    public bool UseTimePeakScheduleSelected
    {
      get => (bool) GetValue(UseTimePeakScheduleSelectedProperty);
      set => this.SetValue(UseTimePeakScheduleSelectedProperty, value);
    }

    public bool DisplayRemainingCookingTimeSelected
    {
      get => (bool) GetValue(DisplayRemainingCookingTimeSelectedProperty);
      set => this.SetValue(DisplayRemainingCookingTimeSelectedProperty, value);
    }

    /// <summary>
    /// True when the configured display mode at construction was RemainingTime.
    /// </summary>
    public bool DisplayRemainingCookingTime
    {
      get => (bool) GetValue(DisplayRemainingCookingTimeProperty);
      set => this.SetValue(DisplayRemainingCookingTimeProperty, value);
    }

    public bool LatenessSelected
    {
      get => (bool) GetValue(LatenessSelectedProperty);
      set => this.SetValue(LatenessSelectedProperty, value);
    }

    /// <summary>
    /// Holds the lateness indication setting read at construction.
    /// </summary>
    public bool Lateness
    {
      get => (bool) GetValue(LatenessProperty);
      set => this.SetValue(LatenessProperty, value);
    }

    /// <summary>
    /// Set once from the licence check in the constructor.
    /// </summary>
    public bool IsLatenessButtonVisible
    {
      get => (bool) GetValue(IsLatenessButtonVisibleProperty);
      set => this.SetValue(IsLatenessButtonVisibleProperty, value);
    }

    /// <summary>
    /// Sums ProductsCount over checked sections only; those counts come from
    /// UpdateSectionsProductsCount and so cover visible, switched-on statuses.
    /// </summary>
    public int AllProductsCount =>
      this.Sections
        .Where(s => s.IsChecked)
        .Sum(s => s.ProductsCount);
  }
}
