/*
 * Drives the closed-orders screen by reacting to static UI events: the user picks a search mode
 * (by date, by order number or by external number) or a group and order-type filter, the choice is
 * stored on the shared model, and UpdateOrders reloads the list. UpdateOrders chooses a loader
 * from model.SearchMode, clears session numbers from other cafe sessions when a license module is
 * active, applies both filters and writes the result into model.Items. Clicking an order opens its
 * details, with the filtered orders sorted by close time for navigation.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using log4net;
using Brarovo.Common;
using Brarovo.Common.Ui;
using IxteMex.Common.Ui;
using IxteMex.Controllers.Core;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src.Common;
using Brarovo.CashServer.Data;

namespace IxteMex.Controllers.CurrentOrders
{
    public sealed partial class CurrentClosedOrdersController : BaseCurrentOrdersController
    {
        /// <summary>
        /// The same model instance the base controller gets, typed here to reach search mode,
        /// selected date, number and external number, the filters and Items.
        /// </summary>
        readonly ICurrentClosedOrdersModel model;

        public CurrentClosedOrdersController(ICurrentClosedOrdersModel model) : base(model)
        {
            this.model = model;

            // The events are static, so every controller instance built here keeps receiving them.
            Common.Ui.MvcFramework.Events.SwitchToDocuments += SwitchToDocuments;
            Common.Ui.MvcFramework.Events.SwitchToOpenOrders += SwitchToOpenOrders;
            Common.Ui.MvcFramework.Events.SwitchToPreliminaryOrders += SwitchToPreliminaryOrders;
            Common.Ui.MvcFramework.Events.ChangeDateSearch += Events_OnChangeDateSearch;
            Common.Ui.MvcFramework.Events.ShowChooserOrdersSearchTypePopup += Events_ShowChooserOrdersSearchTypePopup;
            Common.Ui.MvcFramework.Events.ClosedOrderClick += ClosedOrderClick;
            Common.Ui.MvcFramework.Events.ShowChooserOrdersFilterPopup += Events_ShowChooserOrdersFilterPopup;
        }

        void Events_ShowChooserOrdersSearchTypePopup(object sender, RoutedEventArgs e)
        {
            // DefaultByDate is left out of the chooser because that mode is only ever set
            // implicitly, when a picked date is one of model.Dates.
            var searchMode = ViewManager.ShowChooserPopup(Enum.GetValues(typeof(ClosedOrdersSearchMode)).Cast<ClosedOrdersSearchMode>().Where(t => t != ClosedOrdersSearchMode.DefaultByDate), GetClosedOrdersSearchModeName, CurrentOrdersLocalResources.ChooserSearchTypeClosedOrdersTitlePopup);
            if (!searchMode.HasValue)
            {
                return;
            }

            // The mode is stored before the follow-up popup, so if that popup is cancelled the
            // model keeps the new mode but no reload happens.
            model.SearchMode = searchMode.Value;

            switch (searchMode.Value)
            {
                case ClosedOrdersSearchMode.AdvancedByDate:
                    // Opens on today and allows dates from three months back up to today.
                    var date = ViewManager.ShowDatePopup(DateTime.Today, DateTime.Today.AddMonths(-3), DateTime.Today);
                    if (!date.HasValue)
                    {
                        return;
                    }
                    // A date found in model.Dates falls back to DefaultByDate, otherwise
                    // AdvancedByDate; UpdateOrders loads both through LoadOrdersByDate with
                    // SelectedDate.
                    model.SearchMode = model.Dates.Contains(date.Value) ? ClosedOrdersSearchMode.DefaultByDate : ClosedOrdersSearchMode.AdvancedByDate;
                    model.SelectedDate = date.Value;
                    UpdateOrders();
                    break;
                case ClosedOrdersSearchMode.AdvancedByNumber:
                    var number = ViewManager.ShowPastOrderSearchPopup();
                    if (!number.HasValue)
                    {
                        return;
                    }
                    model.SearchMode = ClosedOrdersSearchMode.AdvancedByNumber;
                    model.SelectedNumber = number.Value;
                    UpdateOrders();
                    break;
                case ClosedOrdersSearchMode.AdvancedByExternalNumber:
                    // A null or empty keyboard entry counts as cancel.
                    var externalNumber = ViewManager.MessageBox.ShowKeyboard(PastOrdersLocalResources.SearchPastOrderByExNumberWindowHint, false);
                    if (externalNumber.IsNullOrEmpty())
                    {
                        return;
                    }
                    model.SearchMode = ClosedOrdersSearchMode.AdvancedByExternalNumber;
                    model.SelectedExternalNumber = externalNumber;
                    UpdateOrders();
                    break;
                default:
                    // Reached only for an enum value outside the four handled cases.
                    throw new InvalidEnumArgumentException(nameof(searchMode.Value), (int)searchMode.Value, typeof(ClosedOrdersSearchMode));
            }
        }

        void Events_ShowChooserOrdersFilterPopup(object sender, RoutedEventArgs e)
        {
            // Undefined means no order-type filtering, since FilterOrderByOrderType lets every
            // order through for it.
            var undefinedValue = OrderServiceTypes.Undefined;
            var items = new System.Collections.Generic.Dictionary<OrderServiceTypes, string>
            {
                { undefinedValue, undefinedValue.GetLocalizedFriendlyName() }
            };
            // The loop covers every enum value, Undefined included, which keeps its first place.
            foreach (OrderServiceTypes value in Enum.GetValues(typeof(OrderServiceTypes)))
                items[value] = value.GetLocalizedFriendlyName();

            // The popup gets the current group setting as a bool and the current order-type
            // filter; a null result means it was cancelled and nothing changes.
            var filterResult = ViewManager.ShowClosedOrdersFilterPopup(
                model.SelectedFilterMode == ClosedOrdersFilterMode.CurrentGroup, model.OrderTypeFilter, items);

            if (filterResult == null)
                return;

            model.UpdateFiltersData(filterResult.IsCurrentGroup, filterResult.OrderType);
            UpdateOrders();
        }

        void Events_OnChangeDateSearch(object sender, ModelEventArgs<DateTime> e)
        {
            model.SelectedDate = e.Model;
            // Same rule as the date popup: a date among model.Dates keeps DefaultByDate.
            // UpdateOrders reads mode and date only after both are set, so their order here does
            // not matter.
            model.SearchMode = model.Dates.Contains(e.Model) ? ClosedOrdersSearchMode.DefaultByDate : ClosedOrdersSearchMode.AdvancedByDate;
            UpdateOrders();
        }

        void ClosedOrderClick(object sender, ModelEventArgs<IClosedOrderBaseModel> e)
        {
            var order = e.Model;
            // A click without a model is treated as an error rather than ignored.
            if (order == null)
                throw new ArgumentException("Model is null.");

            // Details receive the filtered orders wrapped in a read-only collection sorted by
            // CloseTime, so stepping between orders follows close time. The current state stays in
            // history, and the permission check is skipped on opening.
            Controller.ViewManager.NavigateToClosedOrderDetails(
                order, initiallyCheckPermission: false,
                keepCurrentStateInHistory: true, filteredOrdersNavigation: ReadOnlySortingObservableCollection<IClosedOrderBaseModel>.Create(model.FilteredClosedOrders, new ByKeyComparer<IClosedOrderBaseModel, DateTime>(o => o.CloseTime)));
        }

        public void UpdateOrders()
        {
            // Both date modes use the same loader; only the number modes use different keys.
            var orders = model.SearchMode switch
            {
                ClosedOrdersSearchMode.DefaultByDate => LoadOrdersByDate(model.SelectedDate),
                ClosedOrdersSearchMode.AdvancedByDate => LoadOrdersByDate(model.SelectedDate),
                ClosedOrdersSearchMode.AdvancedByNumber => LoadOrdersByNumber(model.SelectedNumber),
                ClosedOrdersSearchMode.AdvancedByExternalNumber => LoadOrdersByExternalNumber(model.SelectedExternalNumber),
                _ => throw new InvalidEnumArgumentException(nameof(model.SearchMode))
            };
            // A null result empties the list, while a non-null sequence goes through filtering and
            // CollectionHelper.Set.
            if (orders == null)
            {
                model.Items.Clear();
                return;
            }

            // Only with this license module active: orders whose CafeSessionNumber is set but
            // differs from the server's current session get it cleared, and current-session orders
            // keep theirs. ToList is needed because ForEach is a List method.
            if (Services.License.IsBulgarianModuleActive(21071101))
            {
                var currentSessionNumber = ServiceFactory.Instance.CashServer.ServerInfo.CurrentCafeSessionNumber;
                orders.OfType<IClosedOrderInfoModel>().Where(o => o.CafeSessionNumber != null && o.CafeSessionNumber != currentSessionNumber).ToList().ForEach(o => { o.CafeSessionNumber = null; });
            }

            // Where is lazy: the filters run when CollectionHelper.Set enumerates, reading
            // model.SelectedFilterMode and model.OrderTypeFilter then, and both filter factories
            // are called again for each order.
            orders = orders.Where(x => FilterOrdersByGroup(model.SelectedFilterMode).Invoke(x) && FilterOrderByOrderType(model.OrderTypeFilter).Invoke(x));

            CollectionHelper.Set(model.Items, orders);
        }

        /// <summary>
        /// An order with no OrderType passes Undefined and Common but fails both delivery filters,
        /// because the null-conditional comparison yields false.
        /// </summary>
        static Func<IClosedOrderBaseModel, bool> FilterOrderByOrderType(OrderServiceTypes filter)
        {
            switch (filter)
            {
                case OrderServiceTypes.Undefined:
                    return x => true;
                case OrderServiceTypes.Common:
                    return x => x.OrderType == null || x.OrderType.OrderServiceType == OrderServiceTypes.Common;
                case OrderServiceTypes.DeliveryPickup:
                    return x => x.OrderType?.OrderServiceType == OrderServiceTypes.DeliveryPickup;
                case OrderServiceTypes.DeliveryByCourier:
                    return x => x.OrderType?.OrderServiceType == OrderServiceTypes.DeliveryByCourier;
                default:
                    // The returned delegate throws only when applied, so an unknown filter value
                    // fails during enumeration and only if there is at least one order.
                    return x => throw new InvalidEnumArgumentException("Undefined enum value: filter");
            }
        }

        static Func<IClosedOrderBaseModel, bool> FilterOrdersByGroup(ClosedOrdersFilterMode filter)
        {
            switch (filter)
            {
                case ClosedOrdersFilterMode.CurrentGroup:
                    // Compared with the configured current group at the moment each order is
                    // checked.
                    return x => x.RestaurantSection.Group == Controller.Services.Config.Group.Current;
                case ClosedOrdersFilterMode.AllGroups:
                    return x => true;
                default:
                    return x => throw new InvalidEnumArgumentException("Undefined enum value: filter");
            }
        }

        /// <summary>
        /// Supplies the chooser's labels; DefaultByDate has a name here even though the chooser
        /// never offers it.
        /// </summary>
        static string GetClosedOrdersSearchModeName(ClosedOrdersSearchMode searchMode)
        {
            switch (searchMode)
            {
                case ClosedOrdersSearchMode.DefaultByDate:
                    return CurrentOrdersLocalResources.SearchByDefaultClosedOrder;
                case ClosedOrdersSearchMode.AdvancedByDate:
                    return CurrentOrdersLocalResources.SearchByDateClosedOrder;
                case ClosedOrdersSearchMode.AdvancedByNumber:
                    return CurrentOrdersLocalResources.SearchByNumberClosedOrder;
                case ClosedOrdersSearchMode.AdvancedByExternalNumber:
                    return CurrentOrdersLocalResources.SearchByExternalNumberClosedOrder;
                default:
                    throw new InvalidEnumArgumentException(nameof(searchMode), (int)searchMode, typeof(ClosedOrdersSearchMode));
            }
        }
    }
}
