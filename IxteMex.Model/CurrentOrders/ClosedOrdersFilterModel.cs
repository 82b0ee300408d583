/*
 * Holds the state of the closed-orders filter as WPF dependency properties: whether to show only
 * the current group, which order service type is selected, and the list of service-type options.
 * The full constructor fills all of these from its arguments and builds the title for the
 * current-group choice. The parameterless constructor leaves every property at its registered
 * default.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using System;

namespace IxteMex.Model.CurrentOrders
{
  internal class ClosedOrdersFilterModel : DisposableModelBase<ClosedOrdersFilterModel>, IClosedOrdersFilterModel
  {
    internal ClosedOrdersFilterModel()
    { }

    /// <summary>
    /// Each dictionary entry becomes one option, with the entry's value as Title and its key as
    /// Key. The current group's name is read from configuration when the object is built and is not
    /// refreshed afterwards.
    /// </summary>
    internal ClosedOrdersFilterModel(bool isCurrentGroup, OrderServiceTypes orderType, Dictionary<OrderServiceTypes, string> filterOptions)
    {
      IsCurrentGroup = isCurrentGroup;
      // The options collection is a new collection, so later changes to filterOptions do not reach
      // it.
      OrderServiceFilterOption =
        new ObservableCollection<IOrderServiceFilterOption>(filterOptions.Select(x => new OrderServiceFilterOption
        {
          Title = x.Value,
          Key = x.Key
        }));
      SelectedServiceTypes = orderType;

      var filterName = string.Format(CurrentOrdersLocalResources.FilterCurrentGroup, Services.Config.Group.Current.Name);
      // Splits the title before its first '(' so that the bracketed part shows on a second line.
      // For example, "Current group (Hall 1)" becomes "Current group " followed by a line break
      // and "(Hall 1)". If the formatted text has no '(', IndexOf returns -1 and Insert throws
      // ArgumentOutOfRangeException.
      CurrentGroupTitleText = filterName.Insert(filterName.IndexOf('('), Environment.NewLine);
    }

    public static readonly DependencyProperty IsCurrentGroupProperty =
      DependencyPropertyHelper<ClosedOrdersFilterModel>.Register<bool>(o => o.IsCurrentGroup);

    public bool IsCurrentGroup
    {
      get { return (bool)GetValue(IsCurrentGroupProperty); }
      set { SetValue(IsCurrentGroupProperty, value); }
    }

    public static readonly DependencyProperty CurrentGroupTitleTextProperty =
    DependencyPropertyHelper<ClosedOrdersFilterModel>.Register<string>(o => o.CurrentGroupTitleText);

    public string CurrentGroupTitleText
    {
      get { return (string)GetValue(CurrentGroupTitleTextProperty); }
      set { SetValue(CurrentGroupTitleTextProperty, value); }
    }

    public static readonly DependencyProperty SelectedServiceTypesProperty =
      DependencyPropertyHelper<ClosedOrdersFilterModel>.Register<OrderServiceTypes>(o => o.SelectedServiceTypes);

    public OrderServiceTypes SelectedServiceTypes
    {
      get => (OrderServiceTypes)GetValue(SelectedServiceTypesProperty);
      set => SetValue(SelectedServiceTypesProperty, value);
    }

    public static readonly DependencyProperty OrderServiceFilterOptionProperty =
     DependencyPropertyHelper<ClosedOrdersFilterModel>.Register<ObservableCollection<IOrderServiceFilterOption>>(o => o.OrderServiceFilterOption);

    public ObservableCollection<IOrderServiceFilterOption> OrderServiceFilterOption
    {
      get { return (ObservableCollection<IOrderServiceFilterOption>)GetValue(OrderServiceFilterOptionProperty); }
      set { SetValue(OrderServiceFilterOptionProperty, value); }
    }
  }
}
