/*
 * Closed-orders tab built on the shared current-orders contract. It holds the loaded orders, a
 * filtered observable view and its items, selectable dates, a filter mode and an order-type
 * filter. Search works by date, number or external number under a search mode. UpdateFiltersData
 * takes the current-group flag and an order type. Storno and delete are separate settable modes,
 * and CanStorno is exposed alongside them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders
{
	public interface ICurrentClosedOrdersModel : IBaseCurrentOrdersModel
	{
		IReadOnlyObservableCollection<IClosedOrderBaseModel> FilteredClosedOrders { get; }
		ObservableCollection<DateTime> Dates { get; set; }
		IEnumerable<IClosedOrderBaseModel> LoadedOrders { get; set; }
		ClosedOrdersFilterMode SelectedFilterMode { get; set; }
		OrderServiceTypes OrderTypeFilter { get; set; }
		ObservableCollection<IClosedOrderBaseModel> Items { get; }
		void UpdateFiltersData(bool isCurrentGroup, OrderServiceTypes orderType);
		
		bool CanStorno { get; }
		bool StornoMode { get; set; }
		bool DeleteMode { get; set; }
		
		DateTime SelectedDate { get; set; }
		int SelectedNumber { get; set; }
		string SelectedExternalNumber { get; set; }
		string SelectedFilterText { get; }
		ClosedOrdersSearchMode SearchMode { get; set; }
	}
}
