/*
 * Describes the closed-orders tab model: a read-only observable view of closed orders, settable
 * item and date collections, a selected date and number, a search mode, and settable storno and
 * delete mode switches.
 */
using System;
using System.Collections.ObjectModel;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Search;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CurrentOrders {
    public interface ICurrentClosedOrdersModel : IBaseCurrentOrdersModel {
        IReadOnlyObservableCollection<IClosedOrderBaseModel> FilteredClosedOrders { get; }
        ObservableCollection<IClosedOrderBaseModel> Items { get; set; }
        ObservableCollection<DateTime> Dates { get; set; }

        bool CanStorno { get; }
        bool StornoMode { get; set; }
        bool DeleteMode { get; set; }

        DateTime SelectedDate { get; set; }
        int SelectedNumber { get; set; }

        ClosedOrdersSearchMode SearchMode { get; set; }
    }
}
