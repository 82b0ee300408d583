/*
 * List of closed orders, with a search summary and number, a selection-mode flag and a settable
 * selected order.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPastOrdersModel : IDisposable
    {
        IReadOnlyList<IClosedOrderBaseModel> Items { get; }

        String SearchResultSummary { get; }

        int SearchNumber { get; }

        bool SelectionMode { get; }

        IClosedOrderBaseModel SelectedItem { get; set; }
    }
}
