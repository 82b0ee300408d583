/*
 * Keeps a list of the selected day's closed orders in step with the shared closed-orders
 * collection, and exposes a search-filtered view of it. The filtered view is built on a search
 * algorithm that every instance shares, and it is refilled through SetSearchString. The group and
 * order-type filter choices are not stored in the model: they are read from and written to the
 * service configuration, so they persist between instances. A static dependency tracker derives
 * the hint text and the empty-search-result flag from other properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Model.CurrentOrders
{
  internal sealed class CurrentClosedOrdersModel : BaseCurrentOrdersModel, ICurrentClosedOrdersModel
  {
    /// <summary>
    /// Built once, by the first instance that is constructed, and frozen after that. Every later
    /// instance reuses it.
    /// </summary>
    private static SearchAlgorithm<IClosedOrderBaseModel> searchAlgorithm;
    /// <summary>
    /// Created in the static constructor after the property keys it refers to exist. Each instance
    /// starts it at the end of its constructor.
    /// </summary>
    private static readonly DependenciesTracker<CurrentClosedOrdersModel> Tracker;

    /// <summary>
    /// Writes both choices to configuration through the property setters, then rebuilds
    /// SelectedFilterText. The text is built by reading those same properties back, so it has to be
    /// rebuilt after both are set.
    /// </summary>
    public void UpdateFiltersData(bool isCurrentGroup, OrderServiceTypes orderType)
    {
      SelectedFilterMode = isCurrentGroup
        ? ClosedOrdersFilterMode.CurrentGroup
        : ClosedOrdersFilterMode.AllGroups;
      OrderTypeFilter = orderType;
      UpdateSelectedFiltersText();
    }

    private void UpdateSelectedFiltersText()
    {
      // Combines the localized name of the order type with the description of the group scope in
      // the SelectedFilters resource format.
      SelectedFilterText = string.Format(CurrentOrdersLocalResources.SelectedFilters,
        OrderTypeFilter.GetLocalizedFriendlyName(), GetLocalizateTextBasedOnEnumValue(SelectedFilterMode));
    }

    /// <summary>
    /// Only CurrentGroup and AllGroups are accepted. Any other value throws
    /// InvalidEnumArgumentException. The current-group text reads the group name at the time of the
    /// call.
    /// </summary>
    private static string GetLocalizateTextBasedOnEnumValue(ClosedOrdersFilterMode value)
    {
      switch (value)
      {
        case ClosedOrdersFilterMode.CurrentGroup:
          return string.Format(CurrentOrdersLocalResources.FilterCurrentGroup, Services.Config.Group.Current.Name);
        case ClosedOrdersFilterMode.AllGroups:
          return CurrentOrdersLocalResources.FilterAllGroups;
        default:
          throw new InvalidEnumArgumentException("Undefined enum value: value");
      }
    }

    public OrderServiceTypes OrderTypeFilter
    {
      get
      {
        var orderServiceTypes = ServiceFactory.Instance.Config.CurrentClosedOrdersViewOrderTypeFilterSelected;
        // An unset config value reads as Undefined (every order type passes) and is written
        // back through the setter.
        return orderServiceTypes == OrderServiceTypes.Undefined
        ? OrderTypeFilter = OrderServiceTypes.Undefined
        : orderServiceTypes;
      }
      // Writes straight to configuration with no change notification from this model, so bindings
      // that need the new value depend on SelectedFilterText being rebuilt.
      set { ServiceFactory.Instance.Config.CurrentClosedOrdersViewOrderTypeFilterSelected = value; }
    }


    /// <summary>
    /// Список закрытых заказов, загруженных с сервера в клиент
    /// </summary>
    public ObservableCollection<IClosedOrderBaseModel> Items { get; set; }

    /// <summary>
    /// Stored in configuration as one boolean. Setting any value other than AllGroups stores false,
    /// which reads back as CurrentGroup.
    /// </summary>
    public ClosedOrdersFilterMode SelectedFilterMode
    {
      get
        => ServiceFactory.Instance.Config.CurrentClosedOrdersViewIsAllGroupsFilterSelected
        ? ClosedOrdersFilterMode.AllGroups
        : ClosedOrdersFilterMode.CurrentGroup;
      set => ServiceFactory.Instance.Config.CurrentClosedOrdersViewIsAllGroupsFilterSelected = (value == ClosedOrdersFilterMode.AllGroups);
    }

    /// <summary>
    /// Builds the search algorithm only when none exists yet. The table-service properties are
    /// therefore included only if Routine was TableService at the first construction. The culture
    /// used to format close times is the one current at that moment.
    /// </summary>
    private static void EnsureSearchAlgorithmsFilled()
    {
      if (searchAlgorithm != null)
        return;

      var culture = CultureInfo.CurrentCulture;

      // Most fields use fuzzy matching. The total sum must match exactly, and the close time is
      // searched as text in hour:minute day.month.year form.
      searchAlgorithm = new SearchAlgorithm<IClosedOrderBaseModel>()
        .AddProperty(o => o.Number.ToString(), PropertySearchMode.CleanFuzzy)
        .AddProperty(o => o.CloseTime.ToString("HH:mm dd.MM.yyyy", culture), PropertySearchMode.CleanFuzzy)
        .AddProperty(o => o.TotalSum, PropertySearchMode.Strict)
        .AddProperty(o => o.FiscalChequeNumbersString, PropertySearchMode.CleanFuzzy)
        .AddProperty(o => o.CashierName, PropertySearchMode.CleanFuzzy)
        .AddProperty(o => o.ProductListStringView, PropertySearchMode.CleanFuzzy)
        .AddProperty(o => o.ExternalNumber, PropertySearchMode.CleanFuzzy);
      if (Routine == CashServerRoutine.TableService)
      {
        searchAlgorithm
          .AddProperty(o => o.TableNumber, PropertySearchMode.BeginningWithYield)
          .AddProperty(o => o.SectionName, PropertySearchMode.CleanFuzzy)
          .AddProperty(o => o is IClosedOrderInfoModel && o.ClientCardBinding != null ? o.ClientCardBinding.CardTrack : null, PropertySearchMode.CleanFuzzy);
      }
      // Called last, so that the table-service properties are part of the frozen algorithm.
      searchAlgorithm.Freeze();
    }

    #region Ctor / Dispose

    /// <summary>
    /// The read-only properties (CanStorno and SelectedFilterText) keep their keys private, so only
    /// this class can set them. The SelectedDate default is taken once, when the type is
    /// initialized.
    /// </summary>
    static CurrentClosedOrdersModel()
    {
      CanStornoPropertyKey = DependencyPropertyHelper<CurrentClosedOrdersModel>.RegisterReadOnly<bool>(o => o.CanStorno);
      CanStornoProperty = CanStornoPropertyKey.DependencyProperty;
      StornoModeProperty = DependencyPropertyHelper<CurrentClosedOrdersModel>.Register<bool>(o => o.StornoMode, false);
      DeleteModeProperty = DependencyPropertyHelper<CurrentClosedOrdersModel>.Register<bool>(o => o.DeleteMode, false);
      SelectedDateProperty = DependencyPropertyHelper<CurrentClosedOrdersModel>.Register<DateTime>(o => o.SelectedDate,
        DateTime.Today);
      SelectedNumberProperty = DependencyPropertyHelper<CurrentClosedOrdersModel>.Register<int>(o => o.SelectedNumber);
      SelectedExternalNumberProperty = DependencyPropertyHelper<CurrentClosedOrdersModel>.Register<string>(o => o.SelectedExternalNumber);
      SelectedFilterTextPropertyKey = DependencyPropertyHelper<CurrentClosedOrdersModel>.RegisterReadOnly<string>(o => o.SelectedFilterText);
      SelectedFilterTextProperty = SelectedFilterTextPropertyKey.DependencyProperty;
      SearchModeProperty = DependencyPropertyHelper<CurrentClosedOrdersModel>.Register<ClosedOrdersSearchMode>(o => o.SearchMode, ClosedOrdersSearchMode.DefaultByDate);

      // The hint is the storno prompt while StornoMode is on, and null otherwise. The result
      // counts as empty only when a search string is entered and matches nothing, so an empty
      // search never shows as an empty result. That flag is recalculated when the search-string
      // flag or the filtered collection changes.
      Tracker = new DependenciesTracker<CurrentClosedOrdersModel>()
        .AddDependency(HintTextPropertyKey, m =>
          m.StornoMode
            ? CurrentOrdersLocalResources.SelectOrderForStorno
            : null, StornoModeProperty)
        .AddDependency(
          IsSearchResultEmptyPropertyKey,
          m => !m.IsSearchStringEmpty && m.FilteredClosedOrders.Count == 0,
          IsSearchStringEmptyProperty,
          ObjectPath.Create<CurrentClosedOrdersModel>(m => m.FilteredClosedOrders));
    }

    /// <summary>
    /// Steps in order: subscribe to the shared collection, make sure the search algorithm exists,
    /// and then create Items before the filtered collection that is built over it. The filtered
    /// collection is registered with AddDisposable, so it is disposed together with the model.
    /// </summary>
    public CurrentClosedOrdersModel() : base(true)
    {
      ModelFactory.AllOrders.CurrentClosedOrders.CollectionChanged += CurrentClosedOrders_CollectionChanged;
      EnsureSearchAlgorithmsFilled();
      // Set again here because the registered default may be from an earlier day if the type was
      // initialized then.
      SelectedDate = DateTime.Today;
      // Offsets 0 to 6 give seven dates, from today back to six days ago, newest first.
      Dates = new ObservableCollection<DateTime>(Enumerable.Range(0, 7).Select(offset => DateTime.Today.AddDays(-offset)));
      Items = new ObservableCollection<IClosedOrderBaseModel>();
      filteredClosedOrders =
        AddDisposable(StringSearchCollection<IClosedOrderBaseModel>.Create(Items, searchAlgorithm));
      // Storno needs all cafe sessions open and a cash register that supports storno. Both values
      // are read once, at construction.
      CanStorno = Services.CafeSessions.IsAllCafeSessionsOpen && Services.CashRegister.IsStornoSupported;
      IsAllCafeSessionsOpen = Services.CafeSessions.IsAllCafeSessionsOpen;

      UpdateSelectedFiltersText();
      StartTracking(Tracker);
    }

    protected override void DisposeCore()
    {
      // Unsubscribes from the shared collection, so that a disposed model stops receiving adds and
      // is no longer referenced by the event.
      ModelFactory.AllOrders.CurrentClosedOrders.CollectionChanged -= CurrentClosedOrders_CollectionChanged;
      base.DisposeCore();
    }

    #endregion

    #region Загруженные в клиент заказы (Items) и результаты запросов поиска по заказам (FilteredClosedOrders)

    private readonly StringSearchCollection<IClosedOrderBaseModel> filteredClosedOrders;

    public IReadOnlyObservableCollection<IClosedOrderBaseModel> FilteredClosedOrders => filteredClosedOrders;

    /// <summary>
    /// Даты, по которым можно просматривать список закрытых заказов
    /// </summary>
    public ObservableCollection<DateTime> Dates { get; set; }

    #endregion

    #region Ui

    private static readonly DependencyPropertyKey CanStornoPropertyKey;

    public static readonly DependencyProperty CanStornoProperty;

    public bool CanStorno
    {
      get { return (bool)GetValue(CanStornoProperty); }
      private set { SetValue(CanStornoPropertyKey, value); }
    }

    public static readonly DependencyProperty StornoModeProperty;

    public bool StornoMode
    {
      get { return (bool)GetValue(StornoModeProperty); }
      set { SetValue(StornoModeProperty, value); }
    }

    public static readonly DependencyProperty DeleteModeProperty;

    public bool DeleteMode
    {
      get { return (bool)GetValue(DeleteModeProperty); }
      set { SetValue(DeleteModeProperty, value); }
    }

    /// <summary>
    /// Последние заказы или результат поиска
    /// </summary>
    public IEnumerable<IClosedOrderBaseModel> LoadedOrders { get; set; }

    public static readonly DependencyProperty SelectedDateProperty;

    public DateTime SelectedDate
    {
      get { return (DateTime)GetValue(SelectedDateProperty); }
      set { SetValue(SelectedDateProperty, value); }
    }

    public static readonly DependencyProperty SelectedNumberProperty;

    public int SelectedNumber
    {
      get { return (int)GetValue(SelectedNumberProperty); }
      set { SetValue(SelectedNumberProperty, value); }
    }


    public static readonly DependencyProperty SelectedExternalNumberProperty;

    public string SelectedExternalNumber
    {
      get { return (string)GetValue(SelectedExternalNumberProperty); }
      set { SetValue(SelectedExternalNumberProperty, value); }
    }

    /// <summary>
    /// A snapshot taken in the constructor. It does not follow later changes to the sessions.
    /// </summary>
    public bool IsAllCafeSessionsOpen { get; }

    private static readonly DependencyPropertyKey SelectedFilterTextPropertyKey;

    public static readonly DependencyProperty SelectedFilterTextProperty;

    public string SelectedFilterText
    {
      get { return (string)GetValue(SelectedFilterTextProperty); }
      private set { SetValue(SelectedFilterTextPropertyKey, value); }
    }

    public static readonly DependencyProperty SearchModeProperty;

    public ClosedOrdersSearchMode SearchMode
    {
      get { return (ClosedOrdersSearchMode)GetValue(SearchModeProperty); }
      set { SetValue(SearchModeProperty, value); }
    }

    #endregion

    /// <summary>
    /// Forwards the search text to the filtered collection, which applies the shared algorithm to
    /// Items.
    /// </summary>
    protected override void SetSearchString(string searchString)
    {
      filteredClosedOrders.SetSearchString(searchString);
    }

    /// <summary>
    /// Only Add and Remove are handled. Reset, Replace and Move leave Items unchanged.
    /// </summary>
    private void CurrentClosedOrders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // Added orders are kept only if their close time falls within SelectedDate, from the
          // start of the day to its end. An order closed the day before is not added.
          Items.AddRange(e.NewItems.Cast<IClosedOrderBaseModel>().Where(o => o.CloseTime.InRange(
            SelectedDate.StartOfDay(), SelectedDate.EndOfDay())));
          break;
        case NotifyCollectionChangedAction.Remove:
          // Removed orders are taken out whatever their date. Orders that were never in Items are
          // covered by the same call.
          Items.RemoveAll(e.OldItems.Cast<IClosedOrderBaseModel>().ToList());
          break;
      }
    }
  }
}
